/*
 * Each time the popup is enabled, it shows the texture of the first active resolution from the
 * scene's ScreenshotManager and wires the share, save and close buttons. OnDisable strips those
 * listeners again, so each enable leaves one set of handlers. Sharing depends on the platform, and
 * saving writes the texture as a PNG file.
 */
using UnityEngine;
using UnityEngine.UI;
using AlmostEngine.Screenshot;

/// <summary>
/// ScreenShotShareManager
/// 
/// Shows the last screenshot in the game over popup and lets the user share or save it.
/// </summary>
public class ScreenShotShareManager : MonoBehaviour {

    public MiveVex.UI.GameOverUIManager GameOverUIManager;

    public RawImage screenShotImage;
    public Button facebookBtn;
    public Button shareBtn;
    public Button imageSaveBtn;
    public Button closeBtn;

    /// <summary>
    /// called when the popup is opened
    /// </summary>
    void OnEnable() {
        string msg = "I'm playing awesome game!";
        // A ScreenshotManager must exist in the scene, because sm is used at once with no null
        // check.
        var sm = Object.FindObjectOfType<ScreenshotManager>();
        var screenShot = sm.m_Config.GetFirstActiveResolution().m_Texture;
        this.screenShotImage.texture = screenShot;

        // The Facebook button is hidden, and ShareScreenShot is not attached to any button here.
        facebookBtn.gameObject.SetActive(false);

        this.shareBtn.onClick.AddListener(() =>
        {
            // iOS and macOS share the bare texture; Android shows a share sheet with the text and
            // link instead of the image; other platforms do nothing.
            if (Application.platform == RuntimePlatform.IPhonePlayer ||
                Application.platform == RuntimePlatform.OSXPlayer)
            {
                NativeShare.ShareTexture(screenShot, "");
            } else if( Application.platform == RuntimePlatform.Android)
            {
                var shareView = new VoxelBusters.NativePlugins.SocialShareSheet();

                shareView.Text = msg;

                // Please note that website is MANDATORY for thes API
                shareView.URL = "http://share.example/game";

                // Displaying view
                NPBinding.UI.SetPopoverPointAtLastTouchPosition();
                NPBinding.Sharing.ShowView(shareView, FinishedSharing);
            }
        });

        this.imageSaveBtn.onClick.AddListener(() =>
        {
            // The export uses the file name of the last taken resolution before UpdateFileName
            // changes it.
            TextureExporter.ExportToFile(screenShot, 
                                         ScreenshotTaker.lastTakeResolution.m_FileName,
                                             TextureExporter.ImageFormat.PNG, 100);
            sm.m_Config.UpdateFileName(ScreenshotTaker.lastTakeResolution);

            NPBinding.UI.ShowAlertDialogWithSingleButton("FLIP", "Save Complete", "OK", (string _buttonPressed) => {
                // Closed
                Debug.Log("Alert dialog closed");

                // Button pressed
                Debug.Log("ButtonPressed=" + _buttonPressed);
            });
        });

        this.closeBtn.onClick.AddListener(() =>
        {
            // Deactivating the object runs OnDisable, which removes every listener added in
            // OnEnable.
            this.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// remove all listeners in once
    /// </summary>
    void OnDisable() {
        // OnEnable adds new listeners on each opening, so without this one click would run several
        // handlers after the popup is reopened.
        this.facebookBtn.onClick.RemoveAllListeners();
        this.shareBtn.onClick.RemoveAllListeners();
        this.imageSaveBtn.onClick.RemoveAllListeners();
        this.closeBtn.onClick.RemoveAllListeners();
    }

    #region Sharing

    /// <summary>
    /// process sharing to facebook
    /// </summary>
    /// <param name="screenShot"></param>
    public void ShareScreenShot(Texture2D screenShot, string msg) {

        // The posted text is the message, then a space and the same link that the Android sheet
        // uses.
        var shareComposer = new VoxelBusters.NativePlugins.FBShareComposer();

        // Setting text
        shareComposer.Text = string.Format("{0} {1}", msg, "http://share.example/game");

        // Displaying composer
        NPBinding.Sharing.ShowView(shareComposer, FinishedSharing);
    }

    private void FinishedSharing(VoxelBusters.NativePlugins.eShareResult _result)
    {
        
    }
    #endregion
}
