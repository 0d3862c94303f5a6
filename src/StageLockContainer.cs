/*
 * Builds and moves a horizontal strip of per-chapter controls, with one slot every unitX (540)
 * units. Awake places unlock, free-play, play and previous-chapter images for each chapter. It
 * uses the level list and the chapter list, and chapterList must already be set when Awake runs.
 * An unlock press leads to ShowUnlockPopup; confirming calls TryPurchaseChapter, and on success
 * UnlockAction hides that slot's purchase controls and updates the dots and the selected chapter.
 * SetIndex jumps the strip to a slot, and SnapTo animates it by one slot.
 */
using System.Collections;
using System.Collections.Generic;
using MiveVex;
using MiveVex.Achievement;
using lnrgame;
using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;

public class StageLockContainer : MonoBehaviour
{
    public MainUIController MainUIController;
    public MainUITransition MainUITransition;

    public GameObject UnlockPrefab;
    public GameObject FreePlayPrefab;

    public GameObject PlayBtnPrefab;
    public GameObject CompletePrevChapterPrefab;
    public RectTransform UnlockPoint;
    public RectTransform FreePlayPoint;
    public RectTransform PlayBtnPoint;

    private RectTransform container;
    /// <summary>
    /// Public, so it can come from the inspector or from SetChapterLevelInfo; Awake sizes every
    /// per-slot array by its count.
    /// </summary>
    public List<ChapterLevel> chapterLevels;
    private List<Chapter> chapterList;
    private int currIdx;

    public float SnapTime = 2f;

    /// <summary>
    /// -1 means no snap is pending; otherwise it holds the slot a running snap is heading to.
    /// </summary>
    private int currTargetIdx = -1;

    private float currPosX;

    /// <summary>
    /// Width of one slot; every strip position is a multiple of it.
    /// </summary>
    private float unitX = 540f;
    public bool isMoving { get; private set; }
    public UIPopup  PopupObject;
    GameObject[] UnlockObjs;
    GameObject[] FreePlayObjs;
    public GameObject[] PlayBtns;
    GameObject[] CompletePrevChapterImages;

    public void SetChapterInfo(List<Chapter> chapterList)
    {
        this.chapterList = chapterList;
    }

    public void SetChapterLevelInfo(List<ChapterLevel> chapterLevelList)
    {
        chapterLevels = chapterLevelList;
    }


    void Awake()
    {
        container = GetComponent<RectTransform>();

        Vector2 unlockPos = UnlockPoint.anchoredPosition3D;
        Vector2 freePlayPos = FreePlayPoint.anchoredPosition3D;

        Vector2 playBtnPos = PlayBtnPoint.anchoredPosition3D;

        // Without a level list the component removes itself before building anything.
        if (chapterLevels == null)
        {
            Destroy(this);
            return;
        }

        // The arrays are sized by the level count, so entries past the last chapter stay null.
        UnlockObjs = new GameObject[chapterLevels.Count];
        FreePlayObjs = new GameObject[chapterLevels.Count];
        PlayBtns = new GameObject[chapterLevels.Count];
        CompletePrevChapterImages = new GameObject[chapterLevels.Count];


        for (int i = 0; i < chapterLevels.Count; i++)
        {
            // One slot per chapter; the level table may have more rows than there are chapters.
            if (i >= chapterList.Count) break;
            Chapter chapter = chapterList[i];
            UnlockObjs[i] = Place(UnlockPrefab, unlockPos, i);
            FreePlayObjs[i] = Place(FreePlayPrefab, freePlayPos, i);
            PlayBtns[i] = Place(PlayBtnPrefab, playBtnPos, i);
            CompletePrevChapterImages[i] = Place(CompletePrevChapterPrefab, playBtnPos, i);
            // A bought chapter offers neither the unlock nor the free play.
            UnlockObjs[i].SetActive(!chapter.isPurchased);
            FreePlayObjs[i].SetActive(!chapter.isPurchased);
            UnlockObjs[i].GetComponent<StageUnlockButton>().Init(this, chapter, i);
            FreePlayObjs[i].GetComponent<FreePlayAdButton>().Init(chapter, i);
            InitChapterPlayBtns(chapter, i);
        }
    }

    /// <summary>
    /// A copy of prefab in slot i of the strip, at point moved i units to the right, named with
    /// the slot, e.g. Unlock2.
    /// </summary>
    private GameObject Place(GameObject prefab, Vector2 point, int i)
    {
        GameObject go = Instantiate(prefab, container);
        go.name = prefab.name + i;
        go.transform.localPosition = new Vector3(point.x + i * unitX, point.y, 0f);
        return go;
    }

    /// <summary>
    /// Slot id checks level id + 1 (slot 0 checks level 1). An unlocked level gets a live play
    /// button; otherwise the previous-chapter image shows in its place.
    /// </summary>
    private void InitChapterPlayBtns(Chapter chapter, int id = 0)
    {
        int uiOrder = chapter.MySortingOrder;

        if (GameDataManager.Instance.GetCurrLevelIsUnlock(id + 1))
        {
            Button Btn = PlayBtns[id].GetComponentInChildren<Button>();

            if (Btn != null)
            {
                // Old listeners are cleared so that repeated initialisation does not stack click
                // handlers.
                Btn.onClick.RemoveAllListeners();
                Btn.onClick.AddListener(() =>
                {
                    Debug.Log($"load scene,{chapter},uiOrder:{id}");
                    // The handler passes the chapter's MySortingOrder, not the slot index, to
                    // PlayStage.
                    MainUIController.Instance.PlayStage(chapter, uiOrder, true);
                });
            }

            PlayBtns[id].gameObject.SetActive(true);
            CompletePrevChapterImages[id].gameObject.SetActive(false);
        }
        else
        {
            PlayBtns[id].gameObject.SetActive(false);
            CompletePrevChapterImages[id].gameObject.SetActive(true);
        }

    }

    public void ShowUnlockPopup(Chapter chapter, int uiOrder)
    {
        // Coin prices are compared as text through LargerOrEqualsThan, while jewel prices are
        // compared directly with totalJewel. Either way, the confirm button runs
        // TryPurchaseChapter, and a short balance gets a single OK popup. Other buy types show
        // nothing.
        if (chapter.buyType == BuyType.COIN)
        {
            UIPopup.PopupInfo info; 
            //코인이 부족하지 않을때 , price는 int형
            if (GameDataManager.Instance.LargerOrEqualsThan(chapter.coinPrice.ToString()))
            {
                info = new UIPopup.PopupInfo(LanguageManager.GetCurrentLanguageByCountryCode("t022")
                                             + "\n" +chapter.chapterName,
                                             LanguageManager.GetCurrentLanguageByCountryCode("t023"),
                                             null,
                                             LanguageManager.GetCurrentLanguageByCountryCode("t022"),
                                            () => { TryPurchaseChapter(chapter, uiOrder); }, null);

            }
            else
            {
                info = new UIPopup.PopupInfo(LanguageManager.GetCurrentLanguageByCountryCode("t029"), "OK", null, null, null, null);
            }

            PopupObject.ShowPopup(info);
        }
        else if (chapter.buyType == BuyType.JEWEL)
        {
            UIPopup.PopupInfo info;
            //구슬이 부족하지 않을때
            if (chapter.price <= GameDataManager.Instance.totalJewel)
            {
                info = new UIPopup.PopupInfo("UNLOCK " + chapter.chapterName
                                             + "?",
                                             LanguageManager.GetCurrentLanguageByCountryCode("t023"),
                                             null,
                                             "UNLOCK",
                                            () => { TryPurchaseChapter(chapter, uiOrder); }, null);
            }
            else
            {
                info = new UIPopup.PopupInfo(LanguageManager.GetCurrentLanguageByCountryCode("t030"), "OK", null, null, null, null);
            }


            PopupObject.ShowPopup(info);
        }

    }

    public void ShowFailedPopup(Chapter chapter, string text)
    {
        UIPopup.PopupInfo info = new UIPopup.PopupInfo(string.Format("Failed\n{0}", text), "OK", null, null, null, null) ;
        PopupObject.ShowPopup(info);
    }

    public void TryPurchaseChapter(Chapter chapter, int uiOrder)
    {
        Debug.Log("TryPurchase Chapter " + chapter.chapterName);
        // The loading screen stays up for the whole request; both callbacks hide it again.
        LoadingScreen.Instance.Show();

        DataManager.Instance.BuyChapter(chapter, 
            (string result) =>
            {
                LoadingScreen.Instance.Hide();
                //unlock successful
                chapter.isPurchased = true;
                UnlockAction(chapter, uiOrder);
                MainUIController.RefreshChapterNavigation();
            },
            (string result) =>
            {
                //unlock failed
                LoadingScreen.Instance.Hide();
                ShowFailedPopup(chapter, result);
            });
    }

    /// <summary>
    /// uiOrder is the slot index shared by the object arrays and the dot indicator.
    /// </summary>
    public void UnlockAction(Chapter chapter, int uiOrder)
    {
        MainUIController currMain = MainUIController;
        UnlockObjs[uiOrder].SetActive(false);
        FreePlayObjs[uiOrder].SetActive(false);
        currMain.dotIndicator.Unlock(uiOrder);

        SoundManager.Instance.PlaySoundOneTime(SoundManager.Instance.ChapterUnlock, transform.position);
        // The selection and achievement updates run after the visible unlock; an exception here is
        // only logged, so the unlock display stays as it is.
        try
        {
            GameDataManager.Instance.userData.selectChapterID = chapter.chapterID;
            AchievementManager.Instance.ResetSelectedAchievementByChapter();
            AchievementManager.Instance.AddMissionToAllSlot();
        }
        catch (System.Exception e)
        {
            Debug.Log(e);
        }
    }

    public void SetIndex(int index)
    {
        Vector2 stagePos = container.anchoredPosition;
        // Example: index 2 puts the strip at x = -1080 and keeps y.
        container.anchoredPosition = new Vector2(-index * unitX, stagePos.y);
        currIdx = index;
    }

    public void SnapTo(int targetIdx, bool isRight)
    {
        // Ignored while a snap runs, when the target is already pending, or when it is the current
        // slot.
        if (isMoving || targetIdx == currTargetIdx || targetIdx == currIdx)
        {
            return;
        }
        currTargetIdx = targetIdx;
        StartCoroutine(SnapAnimation(targetIdx, container, SnapTime, isRight));
    }

    /// <summary>
    /// Moves the strip exactly one unitX from where it stands, whatever the distance to targetIdx.
    /// isRight moves the strip to the left. The timing comes from the SnapTime field.
    /// </summary>
    private IEnumerator SnapAnimation(int targetIdx, RectTransform target, float snapTime, bool isRight)
    {
        isMoving = true;
        Vector2 originPos = target.anchoredPosition;
        float originX = originPos.x;
        float originY = originPos.y;
        for (float t = 0f; t < SnapTime; t += Time.deltaTime)
        {
            // EaseInCubic goes from 0 to unitX over SnapTime; the loop stops on the last frame
            // before full distance, so the end position is set after it.
            float val = Ease.EaseInCubic(t, 0f, unitX, SnapTime);
            if (isRight)
            {
                target.anchoredPosition = new Vector2(originX - val, originY);
            }
            else
            {
                target.anchoredPosition = new Vector2(originX + val, originY);
            }
            yield return null;
        }
        target.anchoredPosition = new Vector2(currPosX, originPos.y);

        // The final position is exactly one slot from the start, which removes any shortfall left
        // by the last frame.
        if (isRight)
        {
            target.anchoredPosition = new Vector2(originX - unitX, originY);
        }
        else
        {
            target.anchoredPosition = new Vector2(originX + unitX, originY);
        }

        // currIdx changes only after the move ends; currTargetIdx returns to -1 once the snap is done.
        currIdx = targetIdx;
        currTargetIdx = -1;
        isMoving = false;
    }
}
