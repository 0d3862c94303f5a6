/// <summary>
/// Describes one achievement or task and judges it against the player's stored statistics.
/// Isaccomplish and Progress both select a counter by the statisticalClassification code, from 1 to
/// 18. Cumulative tasks read lifetime totals from clsUserAchievement. Daily tasks (taskType 2) read
/// today's DailyTaskClass fields through MissionQuest. IsReceive and IsReceiveDaily keep the
/// claimed state as PlayerPrefs keys, and the daily key is tied to the local date.
/// </summary>
public class CumulativeAchievements
{
    /// <summary>
    /// 任务成就id
    /// </summary>
    public int id;
    /// <summary>
    /// 任务类型
    /// </summary>
    public int taskType;
    /// <summary>
    /// 统计项分类
    /// 统计_累计签到 :  统计签到天数 留空
    /// 统计_累计获得滑板 :  统计滑板数量 
    /// 统计_已拥有滑板最高等级 :  滑板数量
    /// 统计_累计拥有角色 :  角色数量
    /// 统计_角色最高等级 :  角色等级
    /// 统计_总星数 :  星数
    /// 统计_累计通关 : 总通关次数
    /// 统计_拼图数量 :  拼图数量
    /// 统计_完美弹跳 :  增加每日统计
    /// 统计_群体治疗 :  增加每日统计
    /// 统计_金币总量 :  金币数量
    /// 统计_最大距离 :  最大距离
    /// 统计_完成一轮盘数 :  增加每日统计
    /// 统计_连击 :  连击值
    /// 统计_Life over :  增加每日统计
    /// 首页的每日任务
    /// 统计_滑板技能升级 :  技能数量 升级/每日
    /// 统计_角色技能升级 :  技能数量 升级
    /// </summary>
    public int statisticalClassification;
    /// <summary>
    /// 任务组
    /// </summary>
    public int taskSet;
    /// <summary>
    /// 不显示数值,策划备注说明文字
    /// </summary>
    public string explain;
    /// <summary>
    /// 任务数值
    /// </summary>
    public int value;
    /// <summary>
    ///  奖励类型(1-金币，2-钻石，3-体力)
    /// </summary>
    public int awardType;
    /// <summary>
    ///  奖励数值
    /// </summary>
    public int award;
    /// <summary>
    /// 成就名称
    /// </summary>
    public string achievementName;
    /// <summary>
    /// 任务完成判断条件
    /// </summary>
    /// <returns></returns>
    public bool Isaccomplish()
    {
        // Codes 1 to 18 each select one clsUserAchievement counter, called with no argument so it
        // only reads. PerfectFlip, MassHealing, OneLife, BoarSkillUpNum and ReleaseSkillsNum still
        // re-save today's daily counters. A code outside that range leaves x at 0.
        int x = 0;
        if (statisticalClassification == 1)
        {
            x = clsUserAchievement.LogIn();
        }
        if (statisticalClassification == 2)
        {
            x = clsUserAchievement.AcquisitionSkids();
        }
        if (statisticalClassification == 3)
        {
            x = clsUserAchievement.SkidsLevel();
        }
        if (statisticalClassification == 4)
        {
            x = clsUserAchievement.PossessedCharacter();
        }
        if (statisticalClassification == 5)
        {
            x = clsUserAchievement.PlayerMaxLevel();
        }
        if (statisticalClassification == 6)
        {
            x = clsUserAchievement.LevelStar();
        }
        if (statisticalClassification == 7)
        {
            x = clsUserAchievement.NumberOfCustomsClearance();
        }
        if (statisticalClassification == 8)
        {
            x = clsUserAchievement.NumberOfPuzzles();
        }
        if (statisticalClassification == 9)
        {
            x = clsUserAchievement.PerfectFlip();
        }
        if (statisticalClassification == 10)
        {
            x = clsUserAchievement.MassHealing();
        }
        if (statisticalClassification == 11)
        {
            x = clsUserAchievement.NumberOfGoldCOINS();
        }
        if (statisticalClassification == 12)
        {
            x = clsUserAchievement.MaximumRange();
        }
        if (statisticalClassification == 13)
        {
            x = clsUserAchievement.CompleteInnings();
        }
        if (statisticalClassification == 14)
        {
            x = clsUserAchievement.Combo();
        }
        if (statisticalClassification == 15)
        {
            x = clsUserAchievement.OneLife();
        }
        if (statisticalClassification == 16)
        {
            x = clsUserAchievement.BoarSkillUpNum();
        }
        if (statisticalClassification == 17)
        {
            x = clsUserAchievement.PlayerSkillUpNum();
        }
        if (statisticalClassification == 18)
        {
            x = clsUserAchievement.ReleaseSkillsNum();
        }
        // For daily tasks, the lifetime value fetched above is replaced by today's count from
        // Progress, so the same code is judged against different data depending on taskType.
        if (taskType == 2)
        {
            x = Progress();
        }

        // The task is done once the counter reaches value. For example, code 7 with 10 clearances
        // and value 10 gives true, and 9 clearances gives false. When x stays 0, only a value of 0
        // or less passes.
        if (x >= value)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// 任务进度条
    /// </summary>
    /// <returns></returns>
    public int Progress()
    {
        // Returns a raw count on the same scale as value, not a fraction.
        int x = 0;
        // For daily tasks, only codes 9, 13, 14, 15, 16 and 18 map to a field of today's
        // DailyTaskClass. Any other code returns 0.
        if (taskType == 2)
        {
            if (statisticalClassification == 9)
            {
                x = MissionQuest.Instance.GetDailyTaskClass().perfectFlip;
            }
            if (statisticalClassification == 13)
            {
                x = MissionQuest.Instance.GetDailyTaskClass().severalDish;
            }
            if (statisticalClassification == 14)
            {
                x = MissionQuest.Instance.GetDailyTaskClass().combo;
            }
            if (statisticalClassification == 15)
            {
                x = MissionQuest.Instance.GetDailyTaskClass().oneLife;
            }

            if (statisticalClassification == 16)
            {
                x = MissionQuest.Instance.GetDailyTaskClass().boardSkillUp;
            }
            // Code 18 reads the daily release skills counter.
            if (statisticalClassification == 18)
            {
                x = MissionQuest.Instance.GetDailyTaskClass().releaseSkills;
            }
        }
        else
        {
            // Every other taskType reads the same lifetime counters as Isaccomplish, so the bar
            // and the completion check use the same number.
            if (statisticalClassification == 1)
            {
                x = clsUserAchievement.LogIn();
            }
            if (statisticalClassification == 2)
            {
                x = clsUserAchievement.AcquisitionSkids();
            }
            if (statisticalClassification == 3)
            {
                x = clsUserAchievement.SkidsLevel();
            }
            if (statisticalClassification == 4)
            {
                x = clsUserAchievement.PossessedCharacter();
            }
            if (statisticalClassification == 5)
            {
                x = clsUserAchievement.PlayerMaxLevel();
            }
            if (statisticalClassification == 6)
            {
                x = clsUserAchievement.LevelStar();
            }
            if (statisticalClassification == 7)
            {
                x = clsUserAchievement.NumberOfCustomsClearance();
            }
            if (statisticalClassification == 8)
            {
                x = clsUserAchievement.NumberOfPuzzles();
            }
            if (statisticalClassification == 9)
            {
                x = clsUserAchievement.PerfectFlip();
            }
            if (statisticalClassification == 10)
            {
                x = clsUserAchievement.MassHealing();
            }
            if (statisticalClassification == 11)
            {
                x = clsUserAchievement.NumberOfGoldCOINS();
            }
            if (statisticalClassification == 12)
            {
                x = clsUserAchievement.MaximumRange();
            }
            if (statisticalClassification == 13)
            {
                x = clsUserAchievement.CompleteInnings();
            }
            if (statisticalClassification == 14)
            {
                x = clsUserAchievement.Combo();
            }
            if (statisticalClassification == 15)
            {
                x = clsUserAchievement.OneLife();
            }
            if (statisticalClassification == 16)
            {
                x = clsUserAchievement.BoarSkillUpNum();
            }
            if (statisticalClassification == 17)
            {
                x = clsUserAchievement.PlayerSkillUpNum();
            }
            if (statisticalClassification == 18)
            {
                x = clsUserAchievement.ReleaseSkillsNum();
            }
        }

        return x;
    }
    /// <summary>
    /// 是否领取
    /// </summary>
    /// <returns></returns>
    public bool IsReceive(bool isOn = false)
    {
        // The claim flag lives in PlayerPrefs under the prefix followed by the id; for example, id
        // 12 appends 12. Only the key's existence is checked, never its stored value.
        string key = "Cumulative_Achievements_IsReceive" + id.ToString();
        // Passing true records the claim, while calling with no argument only queries. Nothing
        // here removes the flag.
        if (isOn)
        {
            UnityEngine.PlayerPrefs.SetInt(key, 1);
        }
        return UnityEngine.PlayerPrefs.HasKey(key);
    }
    /// <summary>
    /// 是否领取  每日
    /// </summary>
    /// <returns></returns>
    public bool IsReceiveDaily(bool isOn = false)
    {
        string dataSignIn = System.DateTime.Now.ToLocalTime().ToString("yyyy-MM-dd");
        // Putting the local date before the id gives each day its own key. A claim made on an
        // earlier day therefore does not count today, and the old keys remain in storage.
        string key = "Cumulative_Achievements_IsReceive" + dataSignIn + id.ToString(); ;
        if (isOn)
        {
            UnityEngine.PlayerPrefs.SetInt(key, 1);
        }
        return UnityEngine.PlayerPrefs.HasKey(key);
    }
}
