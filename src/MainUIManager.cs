/*
 * Drives a level-start panel. SetLevelInfo stores the chapter level, wires the button listeners
 * and shows either the normal-mode or the infinity-mode controls. In infinity mode a start costs
 * one daily ticket held in MissionQuest's daily task data. With no tickets left, a popup offers a
 * ticket for jewels or for a rewarded ad; each path increments the count, saves it and closes the
 * popup through X. InitInfinity flips the current chapter level's mode flag after a player-level
 * check, applies the same widget changes, saves, and tells MainUIController to switch.
 * SetLevelInfo has to run first, since PlayClick and InitInfinity read chapterLevel.
 */
using MoreMountains.Tools;
using UnityEngine;
using MiveVex;
using MoreMountains.InfiniteRunnerEngine;
using UnityEngine.UI;
using DG.Tweening;


public class MainUIManager : MonoBehaviour
{

    /// <summary>
    /// InitInfinity compares userData.Level against this threshold. Below it, the mode toggle only
    /// shows a tip containing this number.
    /// </summary>
    private int unlockGrade = 7;
    public Text levelTxt;

    public Text nameTxt;

    public Text healthTxt;

    public Text defenseTxt;

    public Transform stars;

    public GameObject startBtn;

    public GameObject infinityBtn;

    public Sprite[] infinityBtnSprites;

    public Transform[] subTasksTranform;

    /// <summary>
    /// Assigned by SetLevelInfo and null until then. UpdateInfo guards against null, but PlayClick
    /// and InitInfinity dereference it directly.
    /// </summary>
    ChapterLevel chapterLevel;

    /// <summary>
    /// Root of the ticket purchase popup. Its first child is the part scaled open and closed by
    /// TicketplayBtnClick and X.
    /// </summary>
    [Header("（无尽关卡）")]
    public GameObject Ticket;

    public Button TicketplayBtn; 
    public Button jwelBtn;  
    public Button adBtn;  
    public Button XBtn; 

    public Text NumText;

    public Text HigthText;

    void Start()
    {

    }
    /// <summary>
    /// levelTxt is first set to the level number and then overwritten by whichever mode branch
    /// runs. The stars and the ticket popup start hidden on every call.
    /// </summary>
    public void SetLevelInfo(ChapterLevel _chapterLevel)
    {
        chapterLevel = _chapterLevel;
        levelTxt.text = "第" + chapterLevel.LevleID + "关";
        stars.gameObject.SetActive(false);
        Ticket.SetActive(false);
        nameTxt.text = "";

        startBtn.GetComponent<Button>().onClick.AddListener(PlayClick);
        TicketplayBtn.onClick.AddListener(TicketplayBtnClick);
        jwelBtn.onClick.AddListener(JwelBtnClick);
        adBtn.onClick.AddListener(AdBtnClick);
        XBtn.onClick.AddListener(X);

        // The mode is read from GameDataManager's current chapter level, not from the argument.
        if (GameDataManager.Instance.GetCurrChapterLevel().isInfinityMode)
        {
            // Index 1 is the infinity-mode sprite and index 0 the normal one, so
            // infinityBtnSprites needs at least two entries.
            infinityBtn.GetComponent<Image>().sprite = infinityBtnSprites[1];
            infinityBtn.GetComponentInChildren<Text>().text = "普通模式";
            levelTxt.text = "无尽模式";
            TicketplayBtn.gameObject.SetActive(true);
            // The numerator is fixed at 1 and the denominator is the current ticket count, so 3
            // tickets show "1/3".
            NumText.text = "1/" + MissionQuest.Instance.GetDailyTaskClass().Ticket.ToString();
           
            HigthText.text = GameDataManager.Instance.GetChapterLevel(-1).highDistance.ToString() + "m";
            startBtn.gameObject.SetActive(false);
        }
        else
        {
            infinityBtn.GetComponent<Image>().sprite = infinityBtnSprites[0];
            infinityBtn.GetComponentInChildren<Text>().text = "无尽模式";
            levelTxt.text = "第" + chapterLevel.LevleID + "关";
            TicketplayBtn.gameObject.SetActive(false);
            startBtn.gameObject.SetActive(true);
        }

        infinityBtn.GetComponent<Button>().onClick.AddListener(InitInfinity);
        UpdateInfo();
    }

    public void PlayClick()
    {
        // When the guide check returns true, the start is abandoned and nothing is saved or
        // loaded.
        if(GuideSystem.instance.CheckRecommandAttr())
        {
            return;
        }
        //开始游戏
        Chapter nextChapter = GameDataManager.Instance.chapterData.GetChapterByID(chapterLevel.chapterID);
        int index = nextChapter.MySortingOrder;
        MainUITransition.CURRENT_OVERLAY = -1;
        // The infinity branch uses the fixed chapter index 7 for both selectChapterID and
        // chapterList and loads the "Neo City" scene. The normal branch uses the chapter's own ID
        // and scene name. In both, user data is saved before the load, and the mission data for
        // the current level is removed afterwards.
        if (chapterLevel.isInfinityMode)
        {
            GameDataManager.Instance.userData.selectChapterID = 7;
            DataManager.Instance.SaveUserData();
            LoadingSceneManager.LoadScene("Neo City", null, GameDataManager.Instance.chapterData.chapterList[7]);

            MissionQuest.Instance.GetMissData(GameDataManager.Instance.GetCurrLevel()).remove();

        }
        else
        {
            GameDataManager.Instance.userData.selectChapterID = nextChapter.chapterID;

            DataManager.Instance.SaveUserData();
            LoadingSceneManager.LoadScene(nextChapter.MySceneName, null, GameDataManager.Instance.userData.GetSelectedChapter());

            MissionQuest.Instance.GetMissData(GameDataManager.Instance.GetCurrLevel()).remove();
        }
    }

    /// <summary>
    /// The ticket is granted inside the ad callback once the ad has finished.
    /// </summary>
    public void AdBtnClick()
    {
        // The ticket is granted only for a Finished result. A skipped or failed ad returns early
        // and changes nothing.
        MiveVex.AdManager.Instance.ShowRewardedAds("AdBtnClick", (ShowResult a) => {
            if (a != ShowResult.Finished) return;
            MissionQuest.Instance.GetDailyTaskClass().Ticket++;
            MissionQuest.Instance.GetDailyTaskClass().save();
            NumText.text = "1/" + MissionQuest.Instance.GetDailyTaskClass().Ticket.ToString();
            X();
        });
    }

    public void X()
    {
        // The child's scale is reset to one before shrinking to zero over 0.3 s, so the close
        // always plays in full. The popup is deactivated only when the tween completes.
        Ticket.transform.GetChild(0).localScale = Vector3.one;
        Ticket.transform.GetChild(0).DOScale(Vector3.zero, 0.3f).OnComplete(() => {
            Ticket.SetActive(false);
        });
    }


    public void JwelBtnClick()
    {
        // A ticket costs 10 jewels. With 9 jewels, only a tip anchored at the infinity button
        // appears, and neither jewels nor tickets change.
        if(GameDataManager.Instance.totalJewel>=10)
        {
            GameDataManager.Instance.AddJewel(-10);
            MissionQuest.Instance.GetDailyTaskClass().Ticket++;
            MissionQuest.Instance.GetDailyTaskClass().save();
            NumText.text = "1/" + MissionQuest.Instance.GetDailyTaskClass().Ticket.ToString();
            X();
        }
        else
        {
            MoreMountains.Tools.TipBox.Instance.ShowMessage(infinityBtn.GetComponent<RectTransform>(), "钻石不足", new Vector3(0f, -60, 0), new Vector3(0, 60, 0f), 0.5f);
        }

    }

    public void TicketplayBtnClick()
    {
        // The ticket is decremented only after the guide check passes, so an aborted start keeps
        // the ticket. The count is saved before PlayClick loads the scene.
        if (MissionQuest.Instance.GetDailyTaskClass().Ticket > 0)
        {
            if (GuideSystem.instance.CheckRecommandAttr())
            {
                return;
            }
            MissionQuest.Instance.GetDailyTaskClass().Ticket--;
            MissionQuest.Instance.GetDailyTaskClass().save();
            PlayClick();
        }
        else
        {
            // Opening reverses X: the popup is activated and its child grows from zero to full
            // scale over 0.3 s.
            Ticket.SetActive(true);
            Ticket.transform.GetChild(0).localScale = Vector3.zero;
            Ticket.transform.GetChild(0).DOScale(Vector3.one, 0.3f);

        }
    }


    /// <summary>
    /// Stat text turns red when the board differences are positive, white otherwise. Before the
    /// panel has shown a level there is nothing to refresh.
    /// </summary>
    public void UpdateInfo()
    {
        // Both stats come from the level configuration table, keyed by the level's LevleID.
        if (chapterLevel == null) return;
        healthTxt.text = TableManager.Instance.LevelConfiguration(chapterLevel.LevleID).hp.ToString();
        defenseTxt.text = TableManager.Instance.LevelConfiguration(chapterLevel.LevleID).def.ToString();

        if (GameDataManager.Instance.DifferenceBoardHp() > 0)
        {
            healthTxt.color = Color.red;
            MovementEffects.Timing.CallDelayed(2f, () =>
            {
            });
        }
        else
        {
            healthTxt.color = Color.white;
        }
        //防御加成
        if (GameDataManager.Instance.DifferenceBoardDef() > 0)
        {
            defenseTxt.color = Color.red;
            MovementEffects.Timing.CallDelayed(2f, () =>
            {
            });
        }
        else
        {
            defenseTxt.color = Color.white;
        }

    }

    public void InitInfinity()
    {
        // For example, a player at level 6 against the threshold of 7 sees the tip, and the mode
        // stays unchanged.
        if (DataManager.Instance.userData.Level < unlockGrade)
        {
            TipBox.Instance.ShowMessage(infinityBtn.GetComponent<RectTransform>(), unlockGrade + "级解锁", new Vector3(0f, -60, 0), new Vector3(0, 60, 0f), 0.5f);
            return;
        }
        // Each branch mirrors the matching branch of SetLevelInfo, so both paths leave the panel
        // in the same state for a given mode.
        if (GameDataManager.Instance.GetCurrChapterLevel().isInfinityMode)
        {
            GameDataManager.Instance.GetCurrChapterLevel().isInfinityMode = false;
            infinityBtn.GetComponent<Image>().sprite = infinityBtnSprites[0];
            infinityBtn.GetComponentInChildren<Text>().text = "无尽模式";
            levelTxt.text = "第" + chapterLevel.LevleID + "关";
            TicketplayBtn.gameObject.SetActive(false);
            startBtn.gameObject.SetActive(true);
        }
        else
        {
            GameDataManager.Instance.GetCurrChapterLevel().isInfinityMode = true;
            infinityBtn.GetComponent<Image>().sprite = infinityBtnSprites[1];
            infinityBtn.GetComponentInChildren<Text>().text = "普通模式";
            levelTxt.text = "无尽模式";
            TicketplayBtn.gameObject.SetActive(true);

            NumText.text = "1/" + MissionQuest.Instance.GetDailyTaskClass().Ticket.ToString();

            HigthText.text = GameDataManager.Instance.GetChapterLevel(-1).highDistance.ToString() + "m";

            startBtn.gameObject.SetActive(false);
            Debug.Log("切换到无尽模式");
        }
        // The new flag is saved and the controller notified after either branch, but not when the
        // level check returned early.
        DataManager.Instance.SaveChapterLevel();
        MainUIController.Instance.SwitchModel();
    }

    public void CloneInfinityModel()
    {

    }
    private void Update()
    {
        // Each press of keypad 1 plays the main UI coin collect effect with the amount 1000000.
        if (Input.GetKeyDown(KeyCode.Keypad1)) {
            MoreMountains.Tools.Singleton<CoinCollectEffect>.Instance.ShowMainUICoinEffect(1000000);
        }
    }
}
