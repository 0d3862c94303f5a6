/*
 * Plays a rewarded ad under the "freePlay" placement and, when it finishes or is skipped, starts
 * the stage given to Init. A failed ad only logs an error.
 */
using UnityEngine;
using UnityEngine.UI;
using MoreMountains.Tools;
using MiveVex;

public class FreePlayAdButton : MonoBehaviour {
    
    [HideInInspector]
    public int uiOrder;

    private Chapter chapter;

    /// <summary>
    /// Must be called before ShowAd, because the ad callback passes the stored chapter and uiOrder
    /// to PlayStage.
    /// </summary>
    public void Init(Chapter chapter, int uiOrder) {
        this.chapter = chapter;
        this.uiOrder = uiOrder;
    }

    public void ShowAd() {
        AdManager.Instance.ShowRewardedAds("freePlay", result => {
            switch (result) {
                case ShowResult.Finished:
                    Debug.Log("The AdFreePlay ad was successfully shown.");
                    MainUIController.Instance.PlayStage(chapter, uiOrder);
                    break;
                // Skipping is treated the same as finishing, so the stage still starts.
                case ShowResult.Skipped:
                    Debug.Log("The AdFreePlay ad was skipped before reaching the end.");
                    MainUIController.Instance.PlayStage(chapter, uiOrder);
                    break;
                case ShowResult.Failed:
                    Debug.LogError("The AdFreePlay ad failed to be shown.");
                    break;
            }
        });
    }
}
