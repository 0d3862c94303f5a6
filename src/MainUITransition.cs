using System;
using MiveVex;
using MovementEffects;
using UnityEngine;

/// <summary>
/// Opens and closes the main menu's overlays and keeps CURRENT_OVERLAY, which the menu input reads
/// to decide whether taps on the 3D chapters and the back key belong to the main screen.
/// </summary>
public class MainUITransition : MonoBehaviour
{
    public static MainUITransition Instance;

    /// <summary>
    /// The open overlay; -1 while a popup or a scene change owns the screen. NEED_PURCHASE is the
    /// main screen resting on a chapter that is not bought (MainUIController sets it).
    /// </summary>
    public static int CURRENT_OVERLAY = MAIN;
    public const int MAIN = 0, GALLERY = 1, CHARACTER = 2, STAGE = 3, INFINITE_RANK = 4, NEED_PURCHASE = 5, BOARD = 6, COIN = 7;

    public GameObject galleryOverlay;
    public GameObject stageOverlay;
    public GameObject infiniteRankOverlay;
    public GameObject boardsOverlay;
    public GameObject characterOverlay;
    public GameObject coinOverlay;

    /// <summary>
    /// Side panels closed by AllGradeCloseAnimation: 0 the daily check-in, 2 the ranking list.
    /// </summary>
    public GameObject[] gradePanels;

    /// <summary>
    /// Whether the side list (LeftPanel) is slid open.
    /// </summary>
    public bool isDisplayList;

    /// <summary>
    /// Panels that Start opens when they are due.
    /// </summary>
    public GameObject playerLevelAward;
    public GameObject offlineRevenue;

    void Awake()
    {
        Instance = this;
        // A freshly loaded menu starts on the main screen, whatever the last scene left here.
        CURRENT_OVERLAY = MAIN;
    }

    /// <summary>
    /// Opens the level-up reward, the offline rental when a quit time is saved (first menu of the
    /// session only; AdManager outlives the scenes) and the check-in while today is unclaimed.
    /// </summary>
    void Start()
    {
        if (GameDataManager.Instance.userData.Level > DataManager.Instance.GetLastAwardLevel())
            playerLevelAward.SetActive(true);
        if (!AdManager.Instance.isOfflineRevenueStart && DataManager.Instance.GetQuitGame() != "0")
            offlineRevenue.SetActive(true);
        AdManager.Instance.isOfflineRevenueStart = true;
        if ((DateTime.Now.Year * 100 + DateTime.Now.Month) * 100 + DateTime.Now.Day > DataManager.Instance.GetPunchTheClockTime())
            gradePanels[0].SetActive(true);
    }

    /// <summary>
    /// Indexed by the overlay constants; MAIN and NEED_PURCHASE have no panel of their own.
    /// </summary>
    GameObject[] Overlays => new[] { null, galleryOverlay, characterOverlay, stageOverlay, infiniteRankOverlay, null, boardsOverlay, coinOverlay };

    /// <summary>
    /// Hides every other overlay and shows this one; the character shop slides in.
    /// </summary>
    public void Switch(int overlay)
    {
        GameObject[] all = Overlays;
        for (int i = 0; i < all.Length; i++)
        {
            if (all[i] != null && i != overlay)
                all[i].SetActive(false);
        }

        if (overlay == CHARACTER) AnimationPlayer_In();
        else
        {
            CURRENT_OVERLAY = overlay;
            if (overlay >= 0 && overlay < all.Length && all[overlay] != null)
                all[overlay].SetActive(true);
            if (overlay == GALLERY) ShowGallery();
        }
    }

    /// <summary>
    /// Fills the gallery's pages (one MainGalleryUI per picture, imageIndex set in the scene) with
    /// the pictures of the selected chapter.
    /// </summary>
    void ShowGallery()
    {
        foreach (MainGalleryUI page in galleryOverlay.GetComponentsInChildren<MainGalleryUI>(true))
        {
            page.chapterIndex = GameDataManager.Instance.userData.selectChapterID;
            page.Init();
        }
    }

    public void BackToMain()
    {
        Switch(MAIN);
    }

    /// <summary>
    /// Switches the overlay on and slides its panel up from closedY (where its close tween leaves
    /// it) to 0 over one second.
    /// </summary>
    void SlideIn(GameObject overlay, GameObject panel, float closedY, int id, Action done = null)
    {
        CURRENT_OVERLAY = id;
        overlay.SetActive(true);
        Vector3 p = panel.transform.localPosition;
        panel.transform.localPosition = new Vector3(p.x, closedY, p.z);
        LeanTween.moveLocalY(panel, 0f, 1f).setEase(LeanTweenType.easeInOutCirc).setOnComplete(() => done?.Invoke());
    }

    /// <summary>
    /// Opens the board shop focused on a board; -1 focuses the equipped one.
    /// </summary>
    public void AnimationBoard_In(int index = -1)
    {
        SlideIn(boardsOverlay, boardsOverlay, -3040f, BOARD);
        boardsOverlay.GetComponent<BoardShop>().SetCurrentIndex(index < 0 ? GameDataManager.Instance.userData.selectedBoardIndex : index, true);
    }

    /// <summary>
    /// Opens the character shop focused on a character; -1 focuses the equipped one.
    /// </summary>
    public void AnimationPlayer_In(int index = -1)
    {
        SlideIn(characterOverlay, characterOverlay, -4890f, CHARACTER);
        characterOverlay.GetComponent<CharacterShop>().SetCurrentIndex(index < 0 ? GameDataManager.Instance.userData.selectedCharacterIndex : index);
    }

    /// <summary>
    /// Opens the coin-upgrade overlay; once it is up, the first-time guide may show.
    /// </summary>
    public void AnimationCoin_In()
    {
        CoinOverlay overlay = coinOverlay.GetComponent<CoinOverlay>();
        SlideIn(coinOverlay, overlay.coinOverlayInterface, -2000f, COIN, overlay.CheckGuide);
    }

    // The shops and the coin overlay slide themselves out and switch off when their tween ends;
    // only the menu state comes back here, so the main screen takes taps again at once.
    public void AnimationBoard_Out()
    {
        CURRENT_OVERLAY = MAIN;
    }

    public void AnimationPlayer_Out()
    {
        CURRENT_OVERLAY = MAIN;
    }

    public void AnimationCoin_Out()
    {
        CURRENT_OVERLAY = MAIN;
    }

    public void AnimationPunchTheClock_Out()
    {
        AllGradeCloseAnimation(0);
    }

    /// <summary>
    /// Shrinks side panel index to nothing over 0.5 s, then switches it off at full scale for the
    /// next opening.
    /// </summary>
    public void AllGradeCloseAnimation(int index)
    {
        GameObject panel = gradePanels[index];
        CURRENT_OVERLAY = MAIN;
        LeanTween.scale(panel, Vector3.zero, 0.5f).setOnComplete(() =>
        {
            panel.SetActive(false);
            panel.transform.localScale = Vector3.one;
        });
    }

    /// <summary>
    /// Wobbles a free/ad button: a pulse to 1.2 and a tilt of -6°, +6°, 0° in steps of 1/12 s,
    /// again after 1.5 s, until the button is destroyed.
    /// </summary>
    public void SetAnimation(GameObject button)
    {
        if (button == null)
            return;
        float step = 1f / 12f;
        LeanTween.scale(button, new Vector3(1.2f, 1.2f, 1.2f), step).setOnComplete(() =>
        {
            Timing.CallDelayed(step, () =>
            {
                if (button != null) LeanTween.scale(button, Vector3.one, step);
            });
        });
        LeanTween.rotateZ(button, -6, step).setOnComplete(() =>
        {
            LeanTween.rotateZ(button, 6, step).setOnComplete(() =>
            {
                LeanTween.rotateZ(button, 0, step).setOnComplete(() =>
                {
                    Timing.CallDelayed(1.5f, () => SetAnimation(button));
                });
            });
        });
    }
}
