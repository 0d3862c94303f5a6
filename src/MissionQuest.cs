/*
 * Runs the endless-mode task chain and owns the single DailyTaskClass instance. The singleton is
 * found in the scene or created on first access. AllEndlessLevelData holds the issued tasks in
 * order, and the last entry is the active one. Gameplay reports events through Collect, which
 * advances the active task only in infinity mode and only for a matching type. On completion, the
 * UI's CoinTaskComplete callback calls PublishNewTask, which picks the next task, records its
 * baseline and resets the task UI. The reward getters sum completed tasks by reward type.
 */
using DG.Tweening;
using MoreMountains.Tools;
using MoreMountains.InfiniteRunnerEngine;
using MiveVex;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class MissionQuest : MonoBehaviour
{
    /// <summary>
    /// Endless-task codes (EndLessLevelTask.task_type) that are passed to Collect by name; the others are
    /// literals: 1 coins, 2 combo, 3 perfect landing, 5 timed, 7 colour change.
    /// </summary>
    public enum MisType { Overturn360 = 4, Skill = 6 }

    #region 单例

    private static MissionQuest _instance = null;
    public static MissionQuest Instance
    {
        get
        {
            // The scene lookup runs only while the cache is empty. If no MissionQuest exists, a
            // bare GameObject is created so callers still get an instance.
            if (_instance == null)
            {
                _instance = FindObjectOfType<MissionQuest>();
                if (_instance == null)
                {
                    GameObject instanceGO = new GameObject();
                    _instance = instanceGO.AddComponent<MissionQuest>();
                }
            }
            return _instance;
        }
    }

    #endregion


    /// <summary>
    /// Cache of per-id MissionQuestPlayerPrefs objects served by GetMissData.
    /// </summary>
    private List<MissionQuestPlayerPrefs> mpplist = new List<MissionQuestPlayerPrefs>();


    /// <summary>
    /// Entries are kept after completion so the reward getters can still sum them. Collect and
    /// EndlessType only look at the last entry.
    /// </summary>
    public List<EndLessLevel> AllEndlessLevelData = new List<EndLessLevel>();
    private DailyTaskClass dailyTaskList;
    public int EndlessType
    {
        get
        {
            // Returns 0 when no task has been issued, or when the latest task is complete and its
            // successor has not yet been published.
            if (AllEndlessLevelData.Count > 0 && !AllEndlessLevelData[AllEndlessLevelData.Count - 1].IsComplete)
            {
                return AllEndlessLevelData[AllEndlessLevelData.Count - 1].EndTaskTable.task_type;
            }
            else
            {
                return 0;
            }
        }
    }
    
    /// <summary>
    /// 获取任务存储数据
    /// </summary>
    /// <param name="id"></param>
    /// <param name="IsOn"></param>
    public MissionQuestPlayerPrefs GetMissData(int id, bool IsOn = false)
    {
        MissionQuestPlayerPrefs temp = null;
        // No break, so the last match wins. GetMissData adds an entry only when none matches, so
        // it does not create duplicates itself.
        for (int i = 0; i < mpplist.Count; i++)
        {
            if (mpplist[i].id == id)
            {
                temp = mpplist[i];
            }
        }
        if (temp == null)
        {
            temp = new MissionQuestPlayerPrefs(id);
            mpplist.Add(temp);
        }

        // With IsOn true, remove is called on the entry, which is still returned and stays in the
        // cache.
        if (IsOn)
        {
            temp.remove();
        }

        return temp;
    }

    public DailyTaskClass GetDailyTaskClass()
    {

        // Built once and then reused, so its counters are loaded from the date that was current at
        // first access.
        if (dailyTaskList == null)
        {
            dailyTaskList = new DailyTaskClass();
        }
        return dailyTaskList;
    }

    /// <summary>
    /// 采集 本关获得的 类型 数量 例如： 吃到 N 个 绿色肉肉 
    /// 目前需要调用使用的类型
    /// 金币 「1」
    /// 热血  「2」
    /// 吃到物品（绿肉）「3」
    /// 打倒怪兽（带w）  「4」
    /// 滑板飞行  「5」
    /// </summary>
    /// <param name="type"></param>
    /// <param name="num"></param>
    public void Collect(int type, int num)
    {
        // Calls outside infinity mode, or before any task exists, are ignored.
        if (!Singleton<GameDataManager>.Instance.GetCurrChapterLevel().isInfinityMode || AllEndlessLevelData.Count <= 0)
        {
            return;
        }

        EndLessLevel getEndtask = AllEndlessLevelData[AllEndlessLevelData.Count - 1];
        // Only events whose type equals the active task's task_type count.
        if (getEndtask.EndTaskTable.task_type != type)
            return;

        switch (type)
        {
            // Coins arrive as a running total, and the baseline was taken at publish time. For
            // example, start 120, num 170 and target 100 give a fill of 0.5.
            case 1:
                getEndtask.NewValue = num;
                Singleton<InGameUICanvasComp>.Instance.Fill.fillAmount = getEndtask.FillAmount();
                break;
            case 2:
                getEndtask.NewValue = num;
                Singleton<InGameUICanvasComp>.Instance.Fill.fillAmount = getEndtask.FillAmount();
                // When the combo drops below the baseline, the baseline is zeroed so progress
                // counts from the reset. The fill shown on this call still used the old baseline
                // and can be negative.
                if (getEndtask.StartValue > getEndtask.NewValue)
                    getEndtask.StartValue = 0;
                break;
            case 3:
            case 4:
            case 5:
            case 6:
            case 7:
                // Types 3 to 7 arrive as increments. Their StartValue stays 0 because
                // PublishNewTask sets a baseline only for types 1 and 2.
                getEndtask.NewValue += num;
                Singleton<InGameUICanvasComp>.Instance.Fill.fillAmount = getEndtask.FillAmount();

                break;
        }

        // The IsComplete guard makes the completion callback fire once per task, even though later
        // matching events still change NewValue.
        if (!getEndtask.IsComplete)
        {
            if (getEndtask.IsCompleteTask())
            {
                // The next task is published only when the UI calls back. Until then, Collect
                // keeps updating the completed last entry.
                Singleton<InGameUICanvasComp>.Instance.CoinTaskComplete(() => { MissionQuest.Instance.PublishNewTask(); });
            }
        }

    }

    public void PublishNewTask()
    {
        EndLessLevel endlesslevel = new EndLessLevel();
        EndLessLevelTask endtask = Singleton<TableManager>.Instance.GetEndLessLevelTaskDifficult();
        endlesslevel.id = endtask.task_id;
        // Added before the baseline is set so it becomes the active entry at once. EndTaskTable is
        // resolved from id on each access.
        AllEndlessLevelData.Add(endlesslevel);
        Debug.Log("发布了一个任务，任务id为：" + endlesslevel.id + "任务类型为：" + endlesslevel.EndTaskTable.reward_type + "任务描述为：" + endlesslevel.EndTaskTable.task_desc);
        switch (endtask.task_type)
        {
            case 1:
                endlesslevel.StartValue = Singleton<GameDataManager>.Instance.ingameTotalCoin;
                break;
            case 2:
                endlesslevel.StartValue = Singleton<LevelManager>.Instance.CurrentPlayingCharacter.colorComponent.ComboValue;
                break;
            case 5:
                // A timed task is counted by a coroutine that reports one unit per second for
                // target seconds.
                StartCoroutine(StarTimeDown(endtask.target));
                break;
            default:
                break;
        }

        Singleton<InGameUICanvasComp>.Instance.animator.Play("Amin");
        Singleton<InGameUICanvasComp>.Instance.Fill.fillAmount = 0;
        // The task text fades to white over 0.6 seconds, and only then are the reward number, icon
        // and description swapped in.
        Singleton<InGameUICanvasComp>.Instance.RewardText.DOColor(Color.white, 0.6f).OnComplete(() =>
        {
            Singleton<InGameUICanvasComp>.Instance.Lightanimator.Play("LightW");
            Singleton<InGameUICanvasComp>.Instance.RewardText.text = endtask.reward_num.ToString();
            Singleton<InGameUICanvasComp>.Instance.ReachTheGoal.gameObject.SetActive(false);
            // Reward type 1 shows image_1, and any other type shows image_2.
            if (endtask.reward_type == 1)
            {
                Singleton<InGameUICanvasComp>.Instance.image_1.SetActive(true);
                Singleton<InGameUICanvasComp>.Instance.image_2.SetActive(false);
            }
            else
            {
                Singleton<InGameUICanvasComp>.Instance.image_1.SetActive(false);
                Singleton<InGameUICanvasComp>.Instance.image_2.SetActive(true);
            }
            Singleton<InGameUICanvasComp>.Instance.Conventional.SetActive(false);
            Singleton<InGameUICanvasComp>.Instance.coin.gameObject.SetActive(false);
            Singleton<InGameUICanvasComp>.Instance.CoinImage.gameObject.SetActive(false);

            Singleton<InGameUICanvasComp>.Instance.TaskDescription.gameObject.SetActive(true);

            Singleton<InGameUICanvasComp>.Instance.TaskDescription.text = endtask.task_desc;


        });


    }

    /// <summary>
    /// Waits one second, reports Collect(5, 1), then starts a fresh coroutine until frequy reaches
    /// 0. For example, a target of 3 gives ticks at 1, 2 and 3 seconds. A tick is dropped if the
    /// active task's type is not 5.
    /// </summary>
    IEnumerator StarTimeDown(int frequy)
    {
        yield return new WaitForSeconds(1);
        Collect(5, 1);
        frequy--;
        if (frequy > 0)
        {
            StartCoroutine(StarTimeDown(frequy));
        }
    }

    /// <summary>
    /// 通过无尽模式获得的金币
    /// </summary>
    public int GetEndlessModeCoin
    {
        get
        {
            // Sums reward_num over completed coin-reward tasks. For example, completed tasks of 50
            // and 30 give 80, and an unfinished task adds nothing.
            return AllEndlessLevelData.Where(item => item.EndTaskTable.reward_type == 1 && item.IsComplete).Sum(item => item.EndTaskTable.reward_num);
        }
    }
    /// <summary>
    /// 通过无尽模式获得的宝石
    /// </summary>
    public int GetEndlessModeJewel
    {
        get {
            // Same sum for reward_type 2, counting completed tasks only.
            return AllEndlessLevelData.Where(item => item.EndTaskTable.reward_type == 2 && item.IsComplete).Sum(item => item.EndTaskTable.reward_num);
        }
    }
}
