using System;
using System.Collections.Generic;
using System.Linq;
using GameSparks.Api.Requests;
using MiveVex;
using MiveVex.Achievement;
using MiveVex.Event;
using MiveVex.UI;
using MoreMountains.InfiniteRunnerEngine;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Missions, level and endless tasks, daily and lifetime counters, the task panel and the leaderboards.
public class TasksTests : GameTest
{
    private const string Rows = "MainUI/Canvas/StageOverlay/Missions/Mission";
    private static GameDataManager GDM => GameDataManager.Instance;
    private static SnowRunAchievement[] Slots => AchievementManager.Instance.selectedAchievement;
    private static long Coins => long.Parse(GDM.GetLargeCoinStringN().Replace(",", ""));

    private void Menu(int chapter = 0)
    {
        PlayerPrefs.SetInt("PrivacyPolicy", 1);
        PlayerPrefs.SetInt("IsTutorialComplete0", 1);
        PlayerPrefs.SetInt("Q_PunchTheClockTime", int.Parse(DateTime.Now.ToString("yyyyMMdd")));   // checked in today
        PlayerPrefs.SetString("skipMissionTime", DateTime.UtcNow.ToJavascriptTicks().ToString());   // no ad balloon
        var user = Newtonsoft.Json.Linq.JObject.Parse(Resources.Load<TextAsset>("flip_player_data").text);
        user["selectChapterID"] = chapter;
        PlayerPrefs.SetString("flip_player_data", user.ToString());
        MainUIInputManager.backBtnJobStack.Clear();
        BootTo("main_runtime");
        Engine.RunFrames(2);
    }

    /// <summary>A tap at the screen centre, on the chapter in view.</summary>
    private static void TapChapter()
    {
        Input.TouchAt(new Vector2(540f, 960f)); Engine.Step();
        Input.ReleaseTouch(); Engine.RunFrames(2);
    }

    private static void Tap(GameObject button)
    {
        Engine.Post(() => Assert.True(UnityEngine.EventSystems.EventSystem.Click(button)));
        Engine.RunFrames(2);
    }

    private static string Tmp(string path) => GameObject.Find(path).GetComponent<TextMeshProUGUI>().text;
    private static SnowRunAchievement Mission(string id) =>
        Resources.Load<AchievementListSO>("Achievements/SnowRunAchievementList1").achievements.First(a => a.AchievementID == id).Copy();
    private static void Send(AchievementGameEventType type, float amount) => EventManager.TriggerEvent(new AchievementEvent(type, amount));

    /// <summary>Into the chapter's level, as its play button does, until the rider stands there.</summary>
    private static void StartLevel()
    {
        var chapter = GDM.chapterData.GetChapterByID(GDM.userData.selectChapterID);
        LoadingSceneManager.LoadScene(chapter.MySceneName, null, chapter);
        Assert.True(Engine.RunUntil(() => Scene == chapter.MySceneName && LevelManager.Instance.CurrentPlayingCharacter != null, 10f));
    }

    /// <summary>Another player's score, sent to the server's board.</summary>
    private static void Post(string board, string userId, string name, int score) =>
        new LogEventRequest().SetEventKey("postRankInfo").SetEventAttribute("leaderboard", board).SetEventAttribute("userId", userId)
            .SetEventAttribute("userName", name).SetEventAttribute("score", score).Send(null);

    // A chapter tap fills the free slot from the chapter's list and the row shows it; an ad adds a
    // mission to an empty slot (a failed one adds nothing) and skips the one in a slot; slots are saved.
    [Fact]
    public void ChapterTapFillsTheFreeSlotAndAdsAddOrSkipMissions()
    {
        Menu();
        TapChapter();
        Assert.StartsWith("ch1_", Slots[0].AchievementID);
        Assert.Null(Slots[1]);
        Assert.Contains(Slots[0].ProgressTarget.ToString(), GameObject.Find(Rows + "0/MissionText").GetComponent<Text>().text);
        Assert.Contains("/ " + Slots[0].ProgressTarget, Tmp(Rows + "0/ProgressMaxText"));
        Assert.Contains(Slots[0].AchievementID, PlayerPrefs.GetString("selectedMission1_0"));

        ExampleAd.NextResult = Martian.ADResult.Failed;
        Click(Rows + "1/AddMission");
        Engine.RunSeconds(1f);
        Assert.Null(Slots[1]);
        ExampleAd.NextResult = Martian.ADResult.Success;
        Click(Rows + "1/AddMission");
        Engine.RunSeconds(1f);
        Assert.NotEqual(Slots[0].AchievementID, Slots[1].AchievementID);
        Assert.Null(GameObject.Find(Rows + "1/AddMission"));
        Assert.Contains("/ " + Slots[1].ProgressTarget, Tmp(Rows + "1/ProgressMaxText"));
        Assert.Contains(Slots[1].AchievementID, PlayerPrefs.GetString("selectedMission2_0"));

        string skipped = Slots[0].AchievementID;
        Click(Rows + "0/SkipBtn");
        Engine.RunSeconds(1f);
        Assert.NotEqual(skipped, Slots[0].AchievementID);
        Assert.NotEqual(Slots[1].AchievementID, Slots[0].AchievementID);
    }

    // Each chapter keeps its own slots; chapter 6 draws from the last list; a chapter unlock
    // resets the slots to the new chapter's and fills all three.
    [Fact]
    public void EachChapterKeepsItsSlotsAndChapterSixUsesTheLastList()
    {
        PlayerPrefs.SetString("flip_larget_coin", "5000");
        Menu(chapter: 6);
        TapChapter();
        Assert.StartsWith("ch6_", Slots[0].AchievementID);
        string kept = PlayerPrefs.GetString("selectedMission1_6");

        Click("MainUI/Canvas/StageOverlay/Back");
        Click("MainUI/Canvas/StageTitle/Unlock" + GDM.chapterData.GetUIOrderIndexByID(1));
        Click("MainUI/Canvas/ChapterPopup/TopButton");
        Assert.All(Slots, s => Assert.StartsWith("ch2_", s.AchievementID));
        Assert.Equal(3, Slots.Select(s => s.AchievementID).Distinct().Count());
        Assert.Contains("ch2_", PlayerPrefs.GetString("selectedMission3_1"));
        Assert.Equal(kept, PlayerPrefs.GetString("selectedMission1_6"));
    }

    // A run's events advance the missions of their type (added up, or the latest value for a
    // "Latest" mission) and show the notice with title, target, icon and sound; the first colour's break
    // event counts; once done no further notice shows, and tutorial runs count nothing.
    [Fact]
    public void RunEventsAdvanceTheMissionsAndShowTheNotice()
    {
        Menu();
        TapChapter();
        Slots[0] = Mission("ch1_accel");
        Slots[1] = Mission("ch1_combo");
        Slots[2] = Mission("ch1_color");
        StartLevel();
        Assert.Equal(AchievementGameEventType.BreakColor1, AchievementGameEventType.RightBreakColor1);
        Assert.True(Slots[2].isCurrentAchievementBreakSameBlock(0));
        Send(AchievementGameEventType.RightBreakColor1, 1);
        Assert.Equal(1f, Slots[2].ProgressCurrent);

        var notice = GameObject.Find("UI/Canvas/InGame/Mission Notice/Item").GetComponent<AchievementDisplayItem>();
        Send(AchievementGameEventType.UseAccelPanel, 1);
        Send(AchievementGameEventType.UseAccelPanel, 1);
        Assert.Equal(2f, Slots[0].ProgressCurrent);
        Assert.Equal("Use 5 boost panels", notice.Title.text);
        Assert.Equal("5", notice.ThreeStarText.text);
        Assert.Equal(Slots[0].UnlockedImage, notice.Icon.sprite);
        Assert.Contains("Mission", AudioSource.Played.Last());

        Send(AchievementGameEventType.CompleteCombo, 7);
        Send(AchievementGameEventType.CompleteCombo, 4);
        Assert.Equal(4f, Slots[1].ProgressCurrent);
        Assert.Equal("Reach a 10 combo", notice.Title.text);

        Send(AchievementGameEventType.CompleteCombo, 12);
        Assert.True(Slots[1].IsClear());
        notice.Title.text = "";
        Send(AchievementGameEventType.CompleteCombo, 13);
        Assert.Equal("", notice.Title.text);

        LevelManager.Instance.IsTutorial = true;
        Send(AchievementGameEventType.UseAccelPanel, 1);
        Assert.Equal(2f, Slots[0].ProgressCurrent);
    }

    // The coins picked up in a run count for the level's coin mission and show its notice; done, it
    // leaves its slot as the win screen goes home, and the menu shows the slots as the run left them.
    [Fact]
    public void CoinMissionCountsThePickupsAndLeavesItsSlotAfterTheWin()
    {
        Menu();
        TapChapter();
        Slots[0] = Mission("ch1_combo");
        Slots[1] = Mission("ch1_coins");
        Slots[1].ProgressCurrent = 290;
        StartLevel();
        var notice = GameObject.Find("UI/Canvas/InGame/Mission Notice/Item").GetComponent<AchievementDisplayItem>();
        Assert.True(Engine.RunUntil(() => Slots[1].ProgressCurrent > 290, 40f));
        Assert.Equal("Collect 300 coins", notice.Title.text);
        Assert.True(Engine.RunUntil(() => Slots[1].IsClear(), 40f));

        LevelManager.Instance.GameFinish();
        Assert.True(Engine.RunUntil(() => GUIManager.Instance.UIWinCanvas.activeSelf, 12f));
        Click("OrdinaryBtn");
        Assert.True(Engine.RunUntil(() => Scene == "main_runtime", 6f));
        Engine.RunFrames(2);
        Click("MainUI/Canvas/BoardUnlockPopup/CloseBtn");
        Engine.RunSeconds(0.6f);
        TapChapter();
        Assert.Equal("ch1_combo", Slots[0].AchievementID);
        Assert.Null(Slots[1]);
        Assert.True(GameObject.Find(Rows + "1/AddMission").activeSelf);
    }

    // A mission reaching its target unlocks and pays once: a jewel mission at once, a coin mission's
    // coins with the run's end, here the win's coins that Collect pays.
    [Fact]
    public void FinishedMissionsPayTheirRewardOnce()
    {
        Menu();
        TapChapter();
        Slots[0] = Mission("ch1_coins");
        Slots[0].ProgressCurrent = 290;
        Slots[1] = Mission("ch1_fever");
        Slots[1].ProgressCurrent = 2;
        StartLevel();
        int jewels = GDM.totalJewel;
        Send(AchievementGameEventType.Fever, 1);
        Send(AchievementGameEventType.Fever, 1);
        Assert.Equal(jewels + 5, GDM.totalJewel);
        Send(AchievementGameEventType.GetALotOfCoin, 10);
        Send(AchievementGameEventType.GetALotOfCoin, 10);

        long coins = Coins;
        LevelManager.Instance.GameFinish();
        Assert.True(Engine.RunUntil(() => GUIManager.Instance.UIWinCanvas.activeSelf, 12f));
        float rate = (float)GDM.GetDistance() / GDM.GetCurrChapterLevel().goalDistance;
        int cion = GUIManager.Instance.UIWinCanvas.GetComponent<UIWinCanvas>().Cion;
        Assert.Equal(Mathf.CeilToInt(110 * 0.5f * rate) + 200, cion);   // the short run's coins and the mission's
        Click("OrdinaryBtn");
        Assert.True(Engine.RunUntil(() => Scene == "main_runtime", 6f));
        Assert.Equal(coins + cion, Coins);
    }

    // Between runs a finished mission leaves its slot, the rest move up (a per-run mission restarts,
    // a cumulative one keeps its progress) and the free slot is refilled; a mission pack refills all three.
    [Fact]
    public void BetweenRunsFinishedMissionsDropAndTheSlotsCompactAndRefill()
    {
        Menu();
        TapChapter();
        Slots[0] = Mission("ch1_accel");
        Slots[0].ProgressCurrent = 5;
        Slots[1] = Mission("ch1_color");
        Slots[1].ProgressCurrent = 3;
        Slots[2] = Mission("ch1_coins");
        Slots[2].ProgressCurrent = 50;

        AchievementManager.Instance.ClearCompletedAchievements();
        Assert.Equal("ch1_color", Slots[0].AchievementID);
        Assert.Equal(0f, Slots[0].ProgressCurrent);
        Assert.Equal("ch1_coins", Slots[1].AchievementID);
        Assert.Equal(50f, Slots[1].ProgressCurrent);
        Assert.Null(Slots[2]);

        GDM.userData.mission_pack = true;
        Slots[0].ProgressCurrent = Slots[0].ProgressTarget;
        AchievementManager.Instance.ClearCompletedAchievements();
        Assert.Equal("ch1_coins", Slots[0].AchievementID);
        Assert.DoesNotContain(null, Slots);
        Assert.Equal(3, Slots.Select(s => s.AchievementID).Distinct().Count());
    }

    // A level's run counters are saved with the distance and falls; its stars are the tasks
    // of its table row that are met, kept once met, except the "at most" fall task, which is judged anew;
    // the star total adds up the levels.
    [Fact]
    public void LevelCountersAreSavedAndStarsFollowTheLevelsTaskTable()
    {
        Menu();
        var run = MissionQuest.Instance.GetMissData(1);
        run.goldcoin = 60;
        run.rightcolor = 4;
        run.HowManyMeters = 1500;
        run.Nowturnover = 2;
        run.save();
        var saved = new MissionQuestPlayerPrefs(1);
        Assert.Equal(1500, saved.HowManyMeters);
        Assert.Equal(2, saved.Nowturnover);
        Assert.Equal(new[] { 1, 4 }, saved.GetSatr());

        saved.remove();
        Assert.Equal(0, new MissionQuestPlayerPrefs(1).HowManyMeters);
        Assert.Equal(new[] { 1, 4 }, saved.GetSatr());

        var level3 = new MissionQuestPlayerPrefs(3) { Turnover = 3 };   // tasks 1, 6 and 7 (at most 3 falls)
        Assert.Equal(new[] { 7 }, level3.GetSatr());
        level3.Turnover = 4;
        Assert.Empty(level3.GetSatr());

        clsUserAchievement.LevelStar(1, 2);
        clsUserAchievement.LevelStar(2, 3);
        clsUserAchievement.LevelStar(4, 3);
        Assert.Equal(5, clsUserAchievement.LevelStar());
    }

    // An endless task counts from its start value and stays done once done; only finished tasks pay,
    // in coins or gems by their reward type; outside endless mode a collect changes nothing.
    [Fact]
    public void EndlessTasksCountFromTheirStartAndOnlyFinishedOnesPay()
    {
        Menu();
        var coins = new EndLessLevel { id = 1, StartValue = 40, NewValue = 80 };   // 50 coins, pays 100 coins
        Assert.False(coins.IsCompleteTask());
        Assert.Equal(0.8f, coins.FillAmount(), 3);
        coins.NewValue = 90;
        Assert.True(coins.IsCompleteTask());
        coins.NewValue = 0;
        Assert.True(coins.IsCompleteTask());

        var quest = MissionQuest.Instance;
        var open = new EndLessLevel { id = 8 };
        quest.AllEndlessLevelData.AddRange(new[] { coins, new EndLessLevel { id = 3, IsComplete = true }, new EndLessLevel { id = 9 }, open });
        Assert.Equal(100, quest.GetEndlessModeCoin);
        Assert.Equal(1, quest.GetEndlessModeJewel);
        Assert.Equal(1, quest.EndlessType);
        quest.Collect(1, 500);
        Assert.Equal(0, open.NewValue);
    }

    // Daily counters and tickets live under today's date (another day's are not read; tickets
    // start at 3); the day's three tasks, picked as the menu started, stay, and so do the day's counters;
    // lifetime counters add up (flips), keep the best (combo) or count once a day (log-in), feeding today's
    // counters too.
    [Fact]
    public void DailyCountersLiveUnderTodaysDateAndLifetimeOnesAddOrKeepTheBest()
    {
        Menu();
        string yesterday = "Daily_Mission_Time_" + DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd");
        PlayerPrefs.SetInt(yesterday + "combo", 30);
        PlayerPrefs.SetInt(yesterday + "Ticket", 0);
        var today = new DailyTaskClass();
        Assert.Equal(0, today.combo);
        Assert.Equal(3, today.Ticket);
        today.Ticket = 2;
        today.perfectFlip = 4;
        today.save();
        Assert.Equal(4, new DailyTaskClass().perfectFlip);

        List<int> picked = GDM.RandomDailyTasksID();
        Assert.Equal(3, picked.Distinct().Count());
        Assert.All(picked, id => Assert.Equal(2, GDM.GetCumulativetable(id).taskType));
        Assert.Equal(picked, GDM.RandomDailyTasksID());
        Assert.Equal(4, new DailyTaskClass().perfectFlip);
        Assert.Equal(2, new DailyTaskClass().Ticket);

        clsUserAchievement.PerfectFlip(2);
        Assert.Equal(5, clsUserAchievement.PerfectFlip(3));
        clsUserAchievement.Combo(12);
        Assert.Equal(12, clsUserAchievement.Combo(8));
        Assert.Equal(5, MissionQuest.Instance.GetDailyTaskClass().perfectFlip);
        Assert.Equal(12, MissionQuest.Instance.GetDailyTaskClass().combo);
        Assert.Equal(clsUserAchievement.LogIn(), clsUserAchievement.LogIn(1));
    }

    // The day's tasks are picked as the menu starts, so the perfect landings of a run played before the task
    // panel's first opening of the day still count when the panel shows the day's tasks.
    [Fact]
    public void ARunBeforeTheDaysFirstTaskPanelKeepsItsDailyCounts()
    {
        Menu();
        StartLevel();
        Assert.True(Engine.RunUntil(() => MissionQuest.Instance.GetDailyTaskClass().perfectFlip > 0, 30f));
        int landings = MissionQuest.Instance.GetDailyTaskClass().perfectFlip;
        Click("UI/Canvas/InGame/Pause Btn");
        Click("UI/Canvas/Pause/Menu/Home");
        Assert.True(Engine.RunUntil(() => Scene == "main_runtime", 5f));
        Click("MainUI/Canvas/TaskBtn");
        Click("MainUI/Canvas/TaskPanel/Daily");
        Assert.Equal(landings, new DailyTaskClass().perfectFlip);
    }

    // The task button opens the panel on the novice tab; a done task pays once and shows as
    // claimed, an unfinished one offers no claim; ×2 with an ad pays double; with every novice reward
    // claimed the panel opens on the day's tasks.
    [Fact]
    public void TaskPanelPaysADoneTaskOnceAndOffersNoClaimBeforeDone()
    {
        PlayerPrefs.SetInt("accumulativeNumber_Of_Customs_Clearance", 1);
        Menu();
        Click("MainUI/Canvas/TaskBtn");
        var content = GameObject.Find("MainUI/Canvas/TaskPanel/Content").transform;
        OneTask Row(int i) => content.GetChild(i).GetComponent<OneTask>();
        Assert.Equal(4, content.childCount);
        Assert.Equal("Clear 1 level", Row(0).taskDescribeText.text);
        Assert.Equal("1 / 1", Row(0).taskSpeedText.text);
        Assert.False(Row(1).receiveBtn.activeSelf);
        Assert.True(Row(1).taskLock.activeSelf);
        Assert.Equal(1, MainUIController.Instance.taskReceivableNumber);

        long coins = Coins;
        Tap(Row(0).receiveBtn);
        Assert.Equal(coins + 200, Coins);
        Assert.Equal(4, content.childCount);
        Assert.True(Row(0).completedImage.activeSelf);
        Assert.False(Row(0).receiveBtn.activeSelf);
        Assert.Equal(0, MainUIController.Instance.taskReceivableNumber);

        clsUserAchievement.LevelStar(1, 3);
        Click("MainUI/Canvas/TaskPanel/Novice");
        Engine.RunFrames(1);
        int jewels = GDM.totalJewel;
        Tap(Row(3).doubleReceiveBtn);
        Engine.RunSeconds(1f);
        Assert.Equal(jewels + 20, GDM.totalJewel);
        Assert.True(GDM.GetCumulativetable(4).IsReceive());

        Click("MainUI/Canvas/TaskPanel/Close");
        Engine.RunSeconds(0.6f);
        PlayerPrefs.SetInt("Cumulative_Achievements_IsReceive2", 1);
        PlayerPrefs.SetInt("Cumulative_Achievements_IsReceive3", 1);
        Click("MainUI/Canvas/TaskBtn");
        Engine.RunFrames(1);
        Assert.Null(GameObject.Find("MainUI/Canvas/TaskPanel/Novice"));
        Assert.All(Enumerable.Range(0, content.childCount), i => Assert.Equal(2, Row(i).taskData.taskType));
    }

    // Chapter 7 shows this week's endless board: without a score of yours, the top three and the
    // first of ranks 4+, 101+ and 1001+; with one (your endless best is posted), the top three and the rows
    // down to yours, marked.
    [Fact]
    public void WeeklyEndlessBoardShowsTheTopAndTheRowsDownToYours()
    {
        for (int i = 1; i <= 1001; i++) Post("distance", "rider" + i, "Rider " + i, 30000 - 2 * i);
        Menu(chapter: 7);
        TapChapter();
        var rows = GameObject.Find("MainUI/Canvas/InfiniteRankOverlay").GetComponent<InfiniteRankOverlay>().RankListItems;
        Assert.Equal(new[] { "1", "2", "3", "4", "101", MiveVexUtil.NumericFormatCommaString(1001) }, rows.Select(r => r.RankText.text));
        Assert.Equal("Rider 101", rows[4].UserNameText.text);
        Assert.StartsWith("WEEK ", Tmp("MainUI/Canvas/InfiniteRankOverlay/TimeText"));

        GDM.SetHighDistance(7, 29991, 0);   // after rider 4's 29992
        GDM.SetHighDistance(7, 100, 0);
        Assert.Equal(29991, GDM.GetHighDistance(7));
        Click("MainUI/Canvas/InfiniteRankOverlay/Back");
        TapChapter();
        Assert.Equal(new[] { "1", "2", "3", "4", "5", "6" }, rows.Select(r => r.RankText.text));
        Assert.Equal(DataManager.Instance.GetPlayerName(), rows[4].UserNameText.text);
        Assert.Equal(rows[4].MyColor, rows[4].RankText.color);
        Assert.Equal(MiveVexUtil.NumericFormatCommaString(29991), Tmp("MainUI/Canvas/InfiniteRankOverlay/MyScoreText"));
    }

    // The ranking button sends your level (and endless best, if any) and lists both boards
    // from the server with medals and your own row, which a board without you does not keep; a tab tapped
    // before the boards come shows the network message; closing drops the boards.
    [Fact]
    public void RankingListShowsBothBoardsWithYourOwnRowOnlyWhereYouAre()
    {
        Post("level", "ann", "Ann", 9);
        Post("level", "bob", "Bob", 5);
        Post("distance", "ann", "Ann", 3000);
        Menu();
        Click("MainUI/Canvas/RankingBtn");
        Click("MainUI/Canvas/RankingPanel/LevelBtn");
        Assert.Equal("当前未连接网络，请链接网络后打开.", GameObject.Find("MainUI/Canvas/RankingPanel/Networking").GetComponent<Text>().text);

        Engine.RunSeconds(0.5f);
        var content = GameObject.Find("MainUI/Canvas/RankingPanel/Content").transform;
        OneRankingMessage Row(int i) => content.GetChild(i).GetComponent<OneRankingMessage>();
        var own = GameObject.Find("MainUI/Canvas/RankingPanel").GetComponent<RankingList>().ownMessage;
        Assert.Equal(1, content.childCount);
        Assert.Equal("Ann", Row(0).playerName.text);
        Assert.True(Row(0).rankingImage.gameObject.activeSelf);
        Assert.False(own.activeSelf);

        Click("MainUI/Canvas/RankingPanel/LevelBtn");
        Engine.RunFrames(1);
        Assert.Equal(new[] { "Ann", "Bob", DataManager.Instance.GetPlayerName() }, Enumerable.Range(0, 3).Select(i => Row(i).playerName.text));
        Assert.True(own.activeSelf);
        Assert.Equal("3", own.GetComponent<OneRankingMessage>().ranking.text);
        Click("MainUI/Canvas/RankingPanel/DistanceBtn");
        Assert.False(own.activeSelf);

        Click("MainUI/Canvas/RankingPanel/Close");
        Engine.RunSeconds(0.6f);
        Assert.Equal("", DataManager.Instance.rankingData);
        Assert.Null(GameObject.Find("MainUI/Canvas/RankingPanel"));
    }
}
