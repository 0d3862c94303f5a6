/*
 * Gallery button that switches to the GALLERY overlay and shows a badge with the total count of
 * completed images. Update polls every frame but changes the badge only when the count changes,
 * and a count of zero hides the badge.
 */
using MiveVex;
using MoreMountains.Tools;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MainGalleryBtn : MonoBehaviour
{
    public MainUITransition mainUITransition;
    public Button btn;

    public GameObject noti;
    public TextMeshProUGUI notiText;

    /// <summary>
    /// -1 forces the first poll to update the badge, even when the count is 0.
    /// </summary>
    private int lastTotalCount = -1;

    private void Awake()
    {
        btn.onClick.AddListener(() =>
        {
            mainUITransition.Switch(MainUITransition.GALLERY);
        });
    }

    private void OnDestroy()
    {
        // Removes the click listener added in Awake.
        btn.onClick.RemoveAllListeners();
    }
    private void Update()
    {
        if (Singleton<GameDataManager>.IsExist() && Singleton<GameDataManager>.Instance.chapterData != null)
        {
            int totalCount = Singleton<GameDataManager>.Instance.chapterData.GetTotalCompleteImageCount();
            if (lastTotalCount != totalCount)
            {
                ShowNoti(totalCount);
            }
            lastTotalCount = totalCount;
        }
    }

    private void ShowNoti(int totalCount)
    {
        if(totalCount == 0)
        {
            noti.SetActive(false);
            return;
        }

        noti.SetActive(true);
        notiText.text = string.Format("{0}", totalCount);
    }
}
