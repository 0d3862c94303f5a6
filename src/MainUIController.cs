using System.Collections.Generic;
using MiveVex;
using MiveVex.UI;
using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Main-menu controller: the chapter carousel (one page per chapter in display order, dragged by
/// the touch states of MainUIStates.cs), level selection and scene start, and the menu objects that
/// other scripts reach through Instance.
/// </summary>
public class MainUIController : Singleton<MainUIController>
{
    public Canvas mainCanvas;
    public MainUIManager mainUIManager;
    public GameObject CharacterShopBtn;
    public TutorialPanelConnector boardExplain;
    public TutorialPanelConnector boardLevelGuide;
    public TutorialPanelConnector characterExplain;
    public SkateboardDraw skateboardDraw;
    public GameObject taskSystem;

    /// <summary>
    /// Task rewards ready to claim; each claim takes one off.
    /// </summary>
    public int taskReceivableNumber;

    /// <summary>
    /// The 3D chapter objects, indexed by chapterID.
    /// </summary>
    [Header("Chapter carousel")]
    public StageObject[] StageObjects = new StageObject[8];
    public Color[] StageColors = new Color[4];

    /// <summary>
    /// The title strip above the chapters; it and the dots move one page per swipe.
    /// </summary>
    public StageLockContainer stageTitle;
    public UIDotIndicator dotIndicator;

    /// <summary>
    /// Menu buttons switched off while the carousel is dragged.
    /// </summary>
    public Button[] interactiveButtons;

    /// <summary>
    /// Distance between neighbouring chapter objects in their parent's space.
    /// </summary>
    public float StageSpacing = 30f;

    /// <summary>
    /// Pages moved by a drag across the whole screen width.
    /// </summary>
    public float ScrollSpeed = 1f;
    public float SwipeTime = 0.5f;
    public float TitleSnapOffset = 0.5f;

    public TouchState IDLE;
    public TouchState MANUAL;
    public TouchState SWIPE;
    private TouchState currState;

    private List<Chapter> chapters;

    /// <summary>
    /// Scroll position in pages: 0 shows chapters[0], 1.5 is halfway between pages 1 and 2.
    /// </summary>
    private float scroll;

    /// <summary>
    /// The page the current drag started from, or the carousel last rested on.
    /// </summary>
    private int prevIdx;
    private float lastPointerX;
    private bool wasTouchDown;

    private int CurrentPage => Mathf.RoundToInt(scroll);

    protected override void Awake()
    {
        base.Awake();
        IDLE = new IdleState(this);
        MANUAL = new ManualScrollState(this);
        SWIPE = new AutoSwipeState(this);
        // Sorted by display order at boot, so list index == page == uiOrder.
        chapters = GameDataManager.Instance.chapterData.chapterList;
        // A free play selects a level that is not open; back in the menu (before the popup manager
        // looks at the selection) the highest open level is selected again.
        GameDataManager data = GameDataManager.Instance;
        if (!data.GetCurrLevelIsUnlock())
            data.SetCurrChapterLevel(data.chapterLevels.FindIndex(l => l.LevleID == data.GetNoUnlockLevel()));
        // The strip builds its per-chapter objects in its own Awake, so it gets the lists first.
        stageTitle.SetChapterInfo(chapters);
        stageTitle.SetChapterLevelInfo(GameDataManager.Instance.chapterLevels);
    }

    void Start()
    {
        dotIndicator.SetStages(chapters, GameDataManager.Instance.chapterLevels);
        JumpTo(GameDataManager.Instance.chapterData.GetUIOrderIndexByID(GameDataManager.Instance.userData.selectChapterID));
        // After the chapter objects' Start, which hides the new-picture badge.
        Invoke(nameof(RefreshChapterNavigation), 0f);
    }

    void Update()
    {
        int overlay = MainUITransition.CURRENT_OVERLAY;
        bool onMain = overlay == MainUITransition.MAIN || overlay == MainUITransition.NEED_PURCHASE;
        if (onMain)
        {
            MainUITransition.CURRENT_OVERLAY = chapters[CurrentPage].isPurchased ? MainUITransition.MAIN : MainUITransition.NEED_PURCHASE;
        }

        // Only the main screen is dragged. The axis is the pointer's x movement since the last
        // frame in screen widths, positive toward the next chapter (finger moving left).
        bool isTouchDown = onMain && Input.GetMouseButton(0);
        float x = Input.mousePosition.x;
        float axisDelta = isTouchDown && wasTouchDown ? (lastPointerX - x) / Screen.width : 0f;
        wasTouchDown = isTouchDown;
        lastPointerX = x;
        currState.StateUpdate(isTouchDown, axisDelta);
    }

    public void ChangeState(TouchState state)
    {
        if (currState != null)
            currState.StateEnd();
        currState = state;
        currState.StateBegin();
    }

    /// <summary>
    /// Puts the carousel, title and dots on a page at once, with no animation.
    /// </summary>
    private void JumpTo(int page)
    {
        scroll = prevIdx = page;
        ApplyScroll();
        stageTitle.SetIndex(page);
        dotIndicator.SetIndex(page);
        ChangeState(IDLE);
    }

    private void ApplyScroll()
    {
        for (int i = 0; i < chapters.Count; i++)
        {
            Transform stage = StageObjects[chapters[i].chapterID].transform;
            Vector3 p = stage.localPosition;
            stage.localPosition = new Vector3((i - scroll) * StageSpacing, p.y, p.z);
        }
    }

    public bool IsSwipeToRightFromPrev()
    {
        return scroll > prevIdx;
    }

    /// <summary>
    /// How far (0..1) the scroll has left its start page in that direction, e.g. 2.3 is 0.3 to the
    /// right of page 2 and 0.7 to the left of page 3.
    /// </summary>
    public float GetScrollOffset(bool moveToRight)
    {
        return moveToRight ? scroll - Mathf.Floor(scroll) : Mathf.Ceil(scroll) - scroll;
    }

    public int GetSwipeStartIdx(bool moveToRight)
    {
        return moveToRight ? Mathf.FloorToInt(scroll) : Mathf.CeilToInt(scroll);
    }

    public int GetSwipeTargetIdx(bool moveToRight, int startIdx)
    {
        return Mathf.Clamp(startIdx + (moveToRight ? 1 : -1), 0, chapters.Count - 1);
    }

    /// <summary>
    /// Places the scroll offset (0..1) of the way from startIdx to targetIdx; at 1 the carousel
    /// rests on targetIdx, and the title and dots follow if the swipe ended before they snapped.
    /// </summary>
    public void SetSnapValue(int startIdx, int targetIdx, float offset, bool moveToRight)
    {
        scroll = Mathf.Lerp(startIdx, targetIdx, offset);
        ApplyScroll();
        if (offset >= 1f)
        {
            prevIdx = targetIdx;
            if (dotIndicator.currIdx != targetIdx)
                SnapTitleAndIndicator(targetIdx, moveToRight);
        }
    }

    /// <summary>
    /// A move of one page animates the title and the dots; any other move puts them there at once.
    /// </summary>
    public void SnapTitleAndIndicator(int targetIdx, bool moveToRight)
    {
        if (Mathf.Abs(targetIdx - dotIndicator.currIdx) == 1 && !stageTitle.isMoving)
        {
            stageTitle.SnapTo(targetIdx, moveToRight);
            dotIndicator.MoveIndicator(targetIdx, moveToRight);
        }
        else
        {
            stageTitle.SetIndex(targetIdx);
        }
        dotIndicator.SetIndex(targetIdx);
    }

    public void SetInteractiveUIButtons(bool interactive)
    {
        foreach (Button button in interactiveButtons)
            button.interactable = interactive;
    }

    /// <summary>
    /// A drag is measured from the page it starts on.
    /// </summary>
    public void TouchStart(float time)
    {
        prevIdx = CurrentPage;
    }

    public void UpdateScroll(float delta)
    {
        scroll = Mathf.Clamp(scroll + delta, 0f, chapters.Count - 1);
        ApplyScroll();
    }

    public float GetScrollDelta(float axisDelta)
    {
        return axisDelta * ScrollSpeed;
    }

    public bool IsScrollSnapped(bool moveToRight)
    {
        return GetScrollOffset(moveToRight) == 0f;
    }

    /// <summary>
    /// Lock state, distance flag and pictures of every chapter object. A chapter not bought is
    /// UNLOCKED once the chapter before it is cleared, LOCKED before that.
    /// </summary>
    public void RefreshChapterNavigation()
    {
        foreach (Chapter chapter in chapters)
        {
            Chapter prev = Chapter.GetPrevChapter(chapter.chapterID);
            StageObject stage = StageObjects[chapter.chapterID];
            stage.SetPurchased(chapter.isPurchased ? StageObject.State.PURCHASED
                : prev != null && prev.IsClear() ? StageObject.State.UNLOCKED : StageObject.State.LOCKED);
            stage.SetChapterProgress(chapter, chapter.highDistance, chapter.goalDistance, chapter.GetCompleteButNotRewardedImageCount() > 0);
        }
    }

    public Color GetStageColor(int idx)
    {
        return StageColors[idx];
    }

    /// <summary>
    /// After a tap on a chapter object: brings its page to the centre, selects a level of that
    /// chapter and fills the level panel when the stage overlay is open.
    /// </summary>
    public void SetStage(LevelPlayBtn btn, int pageIdx)
    {
        int page = GameDataManager.Instance.chapterData.GetUIOrderIndexByID(btn.chapterID);
        if (page != pageIdx)
            JumpTo(page);
        SelectChapterLevel(btn.chapterID);
        if (MainUITransition.CURRENT_OVERLAY == MainUITransition.STAGE)
        {
            // SetLevelInfo adds its button listeners on every call, so the last call's go first.
            MainUIManager m = mainUIManager;
            foreach (Button b in new[] { m.startBtn.GetComponent<Button>(), m.infinityBtn.GetComponent<Button>(), m.TicketplayBtn, m.jwelBtn, m.adBtn, m.XBtn })
                b.onClick.RemoveAllListeners();
            m.SetLevelInfo(GameDataManager.Instance.GetCurrChapterLevel());
            // With the level panel up, a forced guide chain whose turn has come walks the player on.
            if (GuideSystem.instance != null)
                GuideSystem.instance.CheckGuide();
        }
    }

    /// <summary>
    /// Keeps the selected level if it belongs to the chapter, otherwise selects the chapter's
    /// highest unlocked level. A chapter without an unlocked level keeps the selection, or with
    /// orFirst (a free play) selects its first level.
    /// </summary>
    private void SelectChapterLevel(int chapterID, bool orFirst = false)
    {
        GameDataManager data = GameDataManager.Instance;
        if (data.GetCurrChapterLevel().chapterID == chapterID)
            return;
        int idx = -1;
        for (int i = 0; i < data.chapterLevels.Count; i++)
        {
            if (data.chapterLevels[i].chapterID == chapterID && (orFirst && idx < 0 || data.GetCurrLevelIsUnlock(data.chapterLevels[i].LevleID)))
                idx = i;
        }
        if (idx >= 0)
            data.SetCurrChapterLevel(idx);
    }

    /// <summary>
    /// Starts the chapter through the loading screen. purchased is false for a free play (after an
    /// ad) of a chapter that is not bought.
    /// </summary>
    public void PlayStage(Chapter chapter, int uiOrder, bool purchased = false)
    {
        GameDataManager.Instance.userData.selectChapterID = chapter.chapterID;
        GameDataManager.Instance.userData.isPlayingPurchasedChapter = purchased;
        SelectChapterLevel(chapter.chapterID, !purchased);
        // The chapter's missions, as a tap on the chapter and its play button load them.
        MiveVex.Achievement.AchievementManager.Instance.LoadSelectedAchievementList();
        DataManager.Instance.SaveUserData();
        MainUITransition.CURRENT_OVERLAY = -1;
        LoadingSceneManager.LoadScene(chapter.MySceneName, null, chapter);
        MissionQuest.Instance.GetMissData(GameDataManager.Instance.GetCurrLevel()).remove();
    }

    public void BackToMain()
    {
        MainUITransition.Instance.BackToMain();
    }

    /// <summary>
    /// After the endless-mode toggle: the carousel shows the endless chapter (7, the scene endless
    /// runs load) in endless mode, else the chapter of the selected level.
    /// </summary>
    public void SwitchModel()
    {
        ChapterLevel level = GameDataManager.Instance.GetCurrChapterLevel();
        JumpTo(GameDataManager.Instance.chapterData.GetUIOrderIndexByID(level.isInfinityMode ? 7 : level.chapterID));
    }
}
