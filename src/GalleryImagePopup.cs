/*
 * Shows one gallery image as a popup with its title and an artist and year caption, and closes it
 * from either of two buttons or from the back button. ShowImage pushes a close job onto the shared
 * back-button stack. Close pops the top entry before hiding, so a button close keeps pushes and
 * pops paired. The pushed job calls only CloseAction, so closing through the back button does not
 * pop a second time.
 */
using MiveVex;
using MiveVex.UI;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using MoreMountains.Tools;
using TMPro;
using MovementEffects;

public class GalleryImagePopup : MonoBehaviour
{
    public Button CloseButton;
    public Button CloseBtn2;

    public Image backgroundImage;
    public TextMeshProUGUI ImageTitle;
    public TextMeshProUGUI ImageAuthor;

    void Awake()
    {
        CloseButton.onClick.AddListener(Close);
        CloseBtn2.onClick.AddListener(Close);
    }

    public void ShowImage(GalleryImage imageObj)
    {
        backgroundImage.sprite = Resources.Load<Sprite>("Gallery/" + imageObj.imagePath);
        ImageTitle.text = imageObj.name;

        var artist = imageObj.artist;
        string year;
        // Year 9999 shows as "?", and negative years lose their sign behind "BC". For example,
        // -500 becomes "BC 500".
        if (imageObj.year == 9999)
            year = "?";
        else if (imageObj.year >= 0)
            year = imageObj.year.ToString();
        else
            year = "BC " + ((imageObj.year) * -1).ToString();
        ImageAuthor.text = $"{artist}\n({year})";

        base.gameObject.SetActive(true);
        MiveVex.UI.MainUIInputManager.backBtnJobStack.Push(() =>
        {
            CloseAction();
        });
    }

    public void Close()
    {
        if (MiveVex.UI.MainUIInputManager.backBtnJobStack.Count > 0)
            MiveVex.UI.MainUIInputManager.backBtnJobStack.Pop();
        CloseAction();
    }

    public void CloseAction()
    {
        base.gameObject.SetActive(false);
    }
}
