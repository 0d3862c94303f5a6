/*
 * Keeps a marker at the fill level of an image and shows the chosen character's skill sprite.
 */
using MiveVex;
using MoreMountains.Tools;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Neng : MonoBehaviour
{
    public Image image;
    public GameObject nen;
    public Image SkillImage;
    //型ごとのイメージ取扱い
    public List<Sprite> SkillImageList = new List<Sprite>();
    public float Max_y = 179;
    public float Mix_y = -110;
    void Start()
    {
        SkillImage.sprite = SkillImageList[GameDataManager.Instance.userData.selectedCharacterIndex];
    }

    public void FixedUpdate()
    {
        // Maps fillAmount linearly to height, e.g. 0.5 gives -110 + 289 * 0.5 = 34.5.
        nen.transform.localPosition = new Vector3(0, Mix_y + ((Max_y - Mix_y) * image.fillAmount), 100);

        // The marker becomes transparent when the image is empty.
        if (image.fillAmount > 0) nen.GetComponent<Image>().color = new Color(1, 1, 1, 1);
        else
        {
            nen.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        }
    }
    
}
