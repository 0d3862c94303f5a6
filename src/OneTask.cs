/*
 * Drives one row of the task list: SetData fills the row from a CumulativeAchievements entry and
 * picks which buttons, lock mask and completed image to show. It decides this from four things:
 * whether the reward was already taken, whether a video is offered, the award type and the
 * progress. Receive and DoubleReceive (the second only after a finished rewarded ad) grant the
 * reward, mark the task as taken, switch the row to its completed look and call the taskSystem
 * method for the task's type. SetData must run first, because it assigns taskData, skateboardDraw
 * and taskSystem, which both reward methods use.
 */
using UnityEngine;
using UnityEngine.UI;
using MoreMountains.Tools;
using MiveVex;

public class OneTask : MonoBehaviour
{
    //任务ID
    int taskID = 0;

    //任务数据
    public CumulativeAchievements taskData = null;

    //描述文本
    public Text taskDescribeText;

    //完成进度文本
    public Text taskSpeedText;

    //双倍领取按钮
    public GameObject doubleReceiveBtn;

    //领取按钮
    public GameObject receiveBtn;

    //完成状态图片
    public GameObject completedImage;

    //获奖物品
    public GameObject rewardGame;

    //所有奖励素材
    public Sprite[] rewardImageList;

    //未完成 遮罩
    public GameObject taskLock;
    
    /// <summary>
    /// Draw panel object taken from MainUIController in SetData; Receive activates it for chest
    /// rewards.
    /// </summary>
    GameObject skateboardDraw;

    /// <summary>
    /// Task panel whose NoviceTask, DailyTask or AchievementTask method is called after a reward is
    /// taken.
    /// </summary>
    TaskSystemInterface taskSystem;

    /// <summary>
    /// Shows the amount only for coin and jewel awards; it is blanked for other types.
    /// </summary>
    public Text CoinNumberText;

    private void Start()
    {
        
    }
    /// <summary>
    /// isvideo says whether the double-reward button may appear at all.
    /// </summary>
    public void SetData(CumulativeAchievements _taskData,bool isvideo)
    {
        skateboardDraw = Singleton<MainUIController>.Instance.skateboardDraw.gameObject;
        taskSystem = Singleton<MainUIController>.Instance.taskSystem.gameObject.GetComponent<TaskSystemInterface>();

        taskData = _taskData;
        taskID = taskData.id;
        bool isReceive;
        // Daily tasks (type 2) keep their taken flag through IsReceiveDaily, other types through
        // IsReceive; here the argument is false, while the reward methods pass true after
        // granting.
        if (taskData.taskType == 2)
        {
            isReceive = taskData.IsReceiveDaily(false);
        }
        else
        {
            isReceive = taskData.IsReceive(false);
        }
        //设置按钮显示
        if (isReceive)
        {
            SetBtnDisplay(false);
        }
        else
        {
            // Showing everything first lets the steps below hide only what does not apply.
            SetBtnDisplay(true);

            //如果没有视频 或者是宝箱和角色
            if (!isvideo || taskData.awardType == 2 || taskData.awardType == 3)
            {
                doubleReceiveBtn.SetActive(false);
                // With the double button gone, the single button moves to anchored y 0, keeping
                // its x and z.
                receiveBtn.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(receiveBtn.GetComponent<RectTransform>().anchoredPosition3D.x, 0, receiveBtn.GetComponent<RectTransform>().anchoredPosition3D.z);
            }
            //如果是完成状态
            if (taskData.Progress() >= taskData.value)
            {
                taskLock.SetActive(false);
            }
            //没有
            else
            {
                doubleReceiveBtn.SetActive(false);
                receiveBtn.SetActive(false);
            }
        }

        taskDescribeText.text = taskData.explain;
        // Reads like "3 / 5".
        taskSpeedText.text = taskData.Progress() + " / " + taskData.value;

        if (taskData.awardType == 1 || taskData.awardType == 4)
        {
            // The amount goes through GameDataManager.SetCoinString as a string before display.
            CoinNumberText.text = Singleton<GameDataManager>.Instance.SetCoinString(taskData.award.ToString());
        }
        else
        {
            CoinNumberText.text = "";
        }

        // awardType 1 to 4 maps to index 0 to 3, so awardType must be at least 1 and the array
        // must be long enough.
        rewardGame.GetComponent<Image>().sprite = rewardImageList[taskData.awardType - 1];
    }

    /// <summary>
    /// 领取
    /// </summary>
    public void Receive()
    {
        // The receivable counter drops by one per claim; DoubleReceive does the same only after
        // the ad finishes.
        Singleton<MainUIController>.Instance.taskReceivableNumber--;

        //   1.金币     2.每日宝箱    3.角色     4.宝石
        if (taskData.awardType == 1)
        {
            Singleton<GameDataManager>.Instance.AddCoin(taskData.award);
        }
        //如果是宝箱
        else if (taskData.awardType == 2)
        {
            // For chests the award is a level table key; its random value is stored in
            // SkateboardDraw.currLevel before the draw panel is switched on.
            SkateboardDraw.currLevel = Singleton<GameDataManager>.Instance.GetLevelTable(taskData.award).random;
            skateboardDraw.SetActive(true);
        }
        //如果是角色
        else if (taskData.awardType == 3)
        {
            taskSystem.GetComponent<TaskSystemInterface>().characterUnlock.SetActive(true);
            taskSystem.GetComponent<TaskSystemInterface>().characterUnlockAnimation.GetComponent<RockerAnimationScript>().PlayAnimation();
            // The character award is 1-based here and is passed to ObtainCharacter minus one.
            Singleton<DataManager>.Instance.ObtainCharacter(taskData.award - 1, null);
            Debug.Log("播放获取角色动画");
        }
        else if (taskData.awardType == 4)
        {
            Singleton<GameDataManager>.Instance.AddJewel(taskData.award);
        }

        // Each claimed daily task also raises DataManager's daily completion count by one.
        if (taskData.taskType == 2)
        {
            Singleton<DataManager>.Instance.SetDailyTaskCompletionNumber(Singleton<DataManager>.Instance.GetDailyTaskCompletionNumber() + 1);
            taskData.IsReceiveDaily(true);
        }
        else
        {
            taskData.IsReceive(true);
        }

        SetBtnDisplay(false);

        // Task types outside 1 to 3 call no taskSystem method.
        if (taskData.taskType == 1)
        {
            taskSystem.NoviceTask();
        }
        else if (taskData.taskType == 2)
        {
            taskSystem.DailyTask();
        }
        else if (taskData.taskType == 3)
        {
            taskSystem.AchievementTask();
        }

        Debug.Log("奖励类型  ： " + taskData.awardType + " 奖励数量  ： " + taskData.award);
    }


    /// <summary>
    /// 双倍领取
    /// </summary>
    public void DoubleReceive()
    {
        Singleton<AdManager>.Instance.UserCustomEvent("double_task_tap");
        // Only the Finished result grants anything; Failed or Skipped leave the row claimable.
        Singleton<AdManager>.Instance.ShowRewardedAds("Q_DoubleReceive", result =>
        {
            switch (result)
            {
                case ShowResult.Failed:
                    break;
                case ShowResult.Skipped:
                    break;
                case ShowResult.Finished:
                    Singleton<AdManager>.Instance.UserCustomEvent("double_task_suc");
                    Singleton<MainUIController>.Instance.taskReceivableNumber--;
                    // Only coin and jewel awards are doubled; for other award types this callback
                    // adds no reward but still marks the task as taken.
                    if (taskData.awardType == 1)
                    {
                        Singleton<GameDataManager>.Instance.AddCoin(taskData.award * 2);
                    }
                    else if (taskData.awardType == 4)
                    {
                        Singleton<GameDataManager>.Instance.AddJewel(taskData.award * 2);
                    }

                    if (taskData.taskType == 2)
                    {
                        Singleton<DataManager>.Instance.SetDailyTaskCompletionNumber(Singleton<DataManager>.Instance.GetDailyTaskCompletionNumber() + 1);
                        taskData.IsReceiveDaily(true);
                    }
                    else
                    {
                        taskData.IsReceive(true);
                    }
                    SetBtnDisplay(false);
                    if (taskData.taskType == 1)
                    {
                        taskSystem.NoviceTask();
                    }
                    else if (taskData.taskType == 2)
                    {
                        taskSystem.DailyTask();
                    }
                    else if (taskData.taskType == 3)
                    {
                        taskSystem.AchievementTask();
                    }

                    Debug.Log("双倍奖励类型  ： " + taskData.awardType + " 奖励数量  ： " + taskData.award);

                    break;
            }
        }, false);

    }

    /// <summary>
    /// 设置按钮是否显示
    /// </summary>
    /// <param name="bo"></param>
    void SetBtnDisplay(bool bo)
    {
        // True shows both buttons and the lock and hides the completed image; false does the
        // reverse.
        doubleReceiveBtn.SetActive(bo);
        receiveBtn.SetActive(bo);
        taskLock.SetActive(bo);
        completedImage.SetActive(!bo);
    }


    void Update()
    {
        
    }

    public void Destroy()
    {
        // The one-argument call resolves to UnityEngine.Object.Destroy, not this parameterless
        // method, so it removes the row's GameObject instead of recursing.
        Destroy(gameObject);
    }
}
