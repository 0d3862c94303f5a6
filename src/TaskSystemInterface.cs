using System.Collections.Generic;
using MiveVex;
using MoreMountains.Tools;
using UnityEngine;

/// <summary>
/// The task panel (opened by MainTaskBtn): three tabs of OneTask rows under content, novice tasks
/// (taskType 1), today's three daily tasks (2) and achievements (3). A row calls its tab's method
/// again after a claim, which rebuilds the list.
/// </summary>
public class TaskSystemInterface : MonoBehaviour
{
    //任务列表
    public Transform content;

    //任务条目
    public OneTask taskPrefab;

    //新手任务按钮 领取完后隐藏
    public GameObject noviceTaskBtn;

    //获得角色界面
    public GameObject characterUnlock;

    //获得角色动画
    public GameObject characterUnlockAnimation;

    private void OnEnable()
    {
        // Opens on the novice tab, which hands over to the daily tab once every novice reward is
        // claimed.
        NoviceTask();
    }

    /// <summary>
    /// 新手任务
    /// </summary>
    public void NoviceTask()
    {
        // Q_NoviceTaskIsComplete is 1 once every novice reward is claimed; the tab is hidden from
        // then on.
        if (Singleton<DataManager>.Instance.GetNoviceTaskIsComplete() == 0 && Tasks(1).TrueForAll(IsReceived))
        {
            Singleton<DataManager>.Instance.SetNoviceTaskIsComplete(1);
        }
        if (Singleton<DataManager>.Instance.GetNoviceTaskIsComplete() == 1)
        {
            noviceTaskBtn.SetActive(false);
            DailyTask();
            return;
        }
        Show(1);
    }

    /// <summary>
    /// 每日任务
    /// </summary>
    public void DailyTask()
    {
        Show(2);
    }

    /// <summary>
    /// 成就
    /// </summary>
    public void AchievementTask()
    {
        Show(3);
    }

    /// <summary>
    /// 关闭
    /// </summary>
    public void CloseGame()
    {
        // The task panel is side panel 1 of MainUITransition, between the check-in (0) and the
        // ranking list (2).
        MainUITransition.Instance.AllGradeCloseAnimation(1);
    }

    /// <summary>
    /// 关闭获得角色界面
    /// </summary>
    public void CloseCharacterUnlock()
    {
        characterUnlock.SetActive(false);
    }

    /// <summary>
    /// Replaces the rows under content by one row per task of the type. The double button needs a
    /// rewarded video ready.
    /// </summary>
    void Show(int taskType)
    {
        for (int i = content.childCount - 1; i >= 0; i--)
        {
            content.GetChild(i).GetComponent<OneTask>().Destroy();
        }
        bool isvideo = Singleton<AdManager>.Instance.IsVideoAdReady("Q_DoubleReceive");
        foreach (CumulativeAchievements task in Tasks(taskType))
        {
            Instantiate(taskPrefab, content).SetData(task, isvideo);
        }
        CountReceivable();
    }

    /// <summary>
    /// The tasks of a tab in table order; the daily tab holds the three picked for today.
    /// </summary>
    List<CumulativeAchievements> Tasks(int taskType)
    {
        List<CumulativeAchievements> tasks = new List<CumulativeAchievements>();
        if (taskType == 2)
        {
            // The first pick of a day also clears today's daily counters.
            foreach (int id in Singleton<GameDataManager>.Instance.RandomDailyTasksID())
            {
                CumulativeAchievements task = Singleton<GameDataManager>.Instance.GetCumulativetable(id);
                if (task != null)
                {
                    tasks.Add(task);
                }
            }
        }
        else
        {
            foreach (CumulativeAchievements task in Singleton<GameDataManager>.Instance.CumulativeAchievementsArray)
            {
                if (task.taskType == taskType)
                {
                    tasks.Add(task);
                }
            }
        }
        return tasks;
    }

    static bool IsReceived(CumulativeAchievements task)
    {
        return task.taskType == 2 ? task.IsReceiveDaily(false) : task.IsReceive(false);
    }

    /// <summary>
    /// Rewards ready to claim on all shown tabs (done and not claimed), for the task button's badge.
    /// </summary>
    void CountReceivable()
    {
        int number = 0;
        for (int taskType = Singleton<DataManager>.Instance.GetNoviceTaskIsComplete() == 1 ? 2 : 1; taskType <= 3; taskType++)
        {
            foreach (CumulativeAchievements task in Tasks(taskType))
            {
                if (!IsReceived(task) && task.Progress() >= task.value)
                {
                    number++;
                }
            }
        }
        Singleton<MainUIController>.Instance.taskReceivableNumber = number;
    }
}
