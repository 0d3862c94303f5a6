/*
 * Pause menu that wires the shake, restart, home, resume, music and SFX buttons once in Awake.
 * Each time it is enabled, it refreshes the coin, jewel and key counts and redraws the sound
 * buttons. The shake setting is read and written through GameDataManager.IsOpenShake, and the
 * music and SFX state lives in SoundManager; this class only flips those values and redraws its
 * buttons from them.
 */
using MoreMountains.InfiniteRunnerEngine;
using System;
using MiveVex;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using MoreMountains.Tools;
using MiveVex.Achievement;

public class PauseUIManager : DataManagerAccessClassParent
{
    #region Score Params
    public TextMeshProUGUI coinText;
    public TextMeshProUGUI jewelText;
    public TextMeshProUGUI keyText;
    #endregion
    /// Music
    public GameObject musicBtn;
    Button musicButton;
	
    /// SFX
    public GameObject sfxBtn;
    Button sfxButton;
	
    /// Shake
    public Button ShakeButton;
    public Image ShakeBtnImage;
    public TextMeshProUGUI ShakeBtnText;

    public Button RestartBtn;
    public Button HomeBtn;
    public Button ResumeBtn;
    Image MusicBtnImage;
    TextMeshProUGUI musicText;
    private Image SFXBtnImage;
    private TextMeshProUGUI sfxText;

    protected override void Awake()
    {
        base.Awake();
        // Child objects are looked up by name, so renaming "Image", "Music Btn Text" or "SFX Btn
        // Text" in the prefab makes Find return null and Awake throw.
        MusicBtnImage = musicBtn.transform.Find("Image").GetComponent<Image>();
        musicText = musicBtn.transform.Find("Music Btn Text").GetComponent<TextMeshProUGUI>();
        SFXBtnImage = sfxBtn.transform.Find("Image").GetComponent<Image>();
        sfxText = sfxBtn.transform.Find("SFX Btn Text").GetComponent<TextMeshProUGUI>();

        // At start, the label and the image alpha (1 when on, 0.2 when off) follow the result of
        // IsOpenShake(0).
        if (GameDataManager.Instance.IsOpenShake(0))
        {
            ShakeBtnText.text = "震动 ON";
            ShakeBtnImage.color = new Color(ShakeBtnImage.color.r, ShakeBtnImage.color.g, ShakeBtnImage.color.b, 1.0f);

        }
        else
        {
            ShakeBtnText.text = "震动 OFF";
            ShakeBtnImage.color = new Color(ShakeBtnImage.color.r, ShakeBtnImage.color.g, ShakeBtnImage.color.b, 0.2f);

        }
        ShakeButton.onClick.AddListener(()=>
        {
            // Each click flips the label: going OFF calls IsOpenShake(2), while going ON calls
            // IsOpenShake(1) and then ShakeIphone(30).
            if (GameDataManager.Instance.IsOpenShake(0))
            {

                ShakeBtnText.text = "震动 OFF";
                GameDataManager.Instance.IsOpenShake(2);
                ShakeBtnImage.color = new Color(ShakeBtnImage.color.r, ShakeBtnImage.color.g, ShakeBtnImage.color.b, 0.2f);

            }
            else
            {
                ShakeBtnText.text = "震动 ON";
                GameDataManager.Instance.IsOpenShake(1);
                GameDataManager.Instance.ShakeIphone(30);
                ShakeBtnImage.color = new Color(ShakeBtnImage.color.r, ShakeBtnImage.color.g, ShakeBtnImage.color.b, 1.0f);

            }
        });
        RestartBtn.gameObject.SetActive(true);
        RestartBtn.onClick.AddListener(()=>
        {
            // In both the Restart and Home handlers, achievements and maintained data are cleared
            // after the restart or level-change call.
            LevelManager.Instance.RestartGame();
            AchievementManager.Instance.ClearCompletedAchievements();
            LevelManager.Instance.ClearMaintainedData();
        });

        HomeBtn.onClick.AddListener(()=>
        {
            LevelManager.Instance.GotoLevel("main_runtime");
            AchievementManager.Instance.ClearCompletedAchievements();
            LevelManager.Instance.ClearMaintainedData();
        });

        ResumeBtn.onClick.AddListener(()=>
        {
            GameManager.Instance.UnPauseByCountdown();
        });

        musicButton = musicBtn.GetComponent<Button>();
        musicButton.onClick.AddListener(() => {
            // The stored state is flipped first, then the button is redrawn from the new MusicOn
            // value; the SFX handler below follows the same order.
            SoundManager.Instance.SetMusicOn(!SoundManager.Instance.MusicOn, false, false);
            SoundManager.Instance.SetMusicBtn(MusicBtnImage, musicText, SoundManager.Instance.MusicOn);
        });

        sfxButton = sfxBtn.GetComponent<Button>();
        sfxButton.onClick.AddListener(() =>
        {
            SoundManager.Instance.SetSFXOn(!SoundManager.Instance.SfxOn);
            SoundManager.Instance.SetSFXBtn(SFXBtnImage, sfxText, SoundManager.Instance.SfxOn);

        });
    }
    void Destroy()
    {
        RestartBtn.onClick.RemoveAllListeners();
        HomeBtn.onClick.RemoveAllListeners();
        ResumeBtn.onClick.RemoveAllListeners();
        musicButton.onClick.RemoveAllListeners();
        sfxButton.onClick.RemoveAllListeners();
    }

    public void shake(bool isON = true)
    {
    }

    void OnEnable()
    {
        #region Score Text View
        // dataManager comes from DataManagerAccessClassParent. The "n0" format adds group
        // separators and no decimals, so 12345 becomes 12,345 in an English culture.
        coinText.text = dataManager.GetLargeCoin();
        jewelText.text = String.Format("{0:n0}", dataManager.totalJewel);
        keyText.text = String.Format("{0:n0}", dataManager.totalKeys);
        #endregion
        
        // The handler is subscribed here and removed in OnDisable, so a language change redraws
        // the sound buttons only while this menu is enabled.
        LanguageManager.LanguageChanged += SetMusicBtnBySMOption;

        // The buttons are redrawn on every enable as well, so they match SoundManager's current
        // state when the menu opens.
        SetMusicBtnBySMOption();
    }

    void OnDisable()
    {
        LanguageManager.LanguageChanged -= SetMusicBtnBySMOption;

    }

    void SetMusicBtnBySMOption()
    {
        SoundManager.Instance.SetMusicBtn(MusicBtnImage, musicText, SoundManager.Instance.MusicOn);
        SoundManager.Instance.SetSFXBtn(SFXBtnImage, sfxText, SoundManager.Instance.SfxOn);
    }
}
