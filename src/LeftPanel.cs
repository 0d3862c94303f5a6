/*
 * Slides this panel between local x 268 and 340 over half a second on each click, and records in
 * MainUITransition.isDisplayList whether it sits at 340. The flag changes only when the tween
 * completes, so a click during a slide still sees the old state.
 */
using UnityEngine;
using UnityEngine.UI;


public class LeftPanel : MonoBehaviour 
{
	
    public GameObject mainUIController;

    void Awake()
    {
        
    }

    public void ClickLeftPanel() {

        if (mainUIController.GetComponent<MainUITransition>().isDisplayList)
        {
            LeanTween.moveLocalX(this.gameObject, 268, 0.5f).setEase(LeanTweenType.easeInOutCirc).setOnComplete(delegate ()
            {
                 mainUIController.GetComponent<MainUITransition>().isDisplayList = false;
            });
        }
        else
        {
            GuideSystem.instance.SetActive(false);

            LeanTween.moveLocalX(this.gameObject, 340, 0.5f).setEase(LeanTweenType.easeInOutCirc).setOnComplete(delegate ()
            {
                mainUIController.GetComponent<MainUITransition>().isDisplayList = true;
            });
        }
    }

	
} 
