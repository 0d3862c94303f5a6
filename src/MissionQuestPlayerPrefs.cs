/*
 * Stores one level's per-run mission statistics in PlayerPrefs under keys built from a fixed
 * prefix, the level id and a field name, and checks which of the level's tasks are met. The
 * constructor loads saved values only if the marker key written by save exists, so a level that
 * was never saved starts from the field defaults. IsTask compares one statistic to a task's
 * target, choosing it by the task's type, and for most types records a pass under a separate flag
 * key that later calls accept directly. GetSatr runs IsTask over the level's task ids, so it can
 * write those flags as a side effect.
 */
using System.Collections.Generic;
using MiveVex;
using UnityEngine;

/// <summary>
/// 参数
/// </summary>
public class MissionQuestPlayerPrefs
{
    /// <summary>
    /// Keys combine this prefix, the id and a field name, e.g. id 3 gives
    /// "Mission_Quest_Player_Prefs_3penguin"; the prefix plus id alone is the saved marker.
    /// </summary>
    private const string key = "Mission_Quest_Player_Prefs_";
    public int id;
    public int penguin;
    public int fallground;
    public int rightcolor;
    public int HowManyMeters;
    public int goldcoin;
    public int Combonumber;
    public int Nowturnover;
    /// <summary>
    /// Starts at 999 rather than 0 because the type 16 check passes when this is at or below the
    /// target, so an unset value must not pass.
    /// </summary>
    public int Turnover = 999;
    public int Overturn360;
    public int Socre;

    /// <summary>
    /// Initializes a new instance of the <see cref="MissionQuestPlayerPrefs"/> class.
    /// </summary>
    /// <param name="ids">Identifier.</param>
    public MissionQuestPlayerPrefs(int ids)
    {
        id = ids;

        // Whether the marker written by save is present decides if the stored fields are read;
        // otherwise every field keeps its initial value.
        if (PlayerPrefs.HasKey(key + id.ToString()))
        {
            // id is replaced by its stored copy, and the keys that follow use that value; save
            // writes it under the same id.
            id = PlayerPrefs.GetInt(key + id.ToString() + "id");
            penguin = PlayerPrefs.GetInt(key + id.ToString() + "penguin");
            fallground = PlayerPrefs.GetInt(key + id.ToString() + "fallground");
            rightcolor = PlayerPrefs.GetInt(key + id.ToString() + "rightcolor");
            HowManyMeters = PlayerPrefs.GetInt(key + id.ToString() + "HowManyMeters");
            Nowturnover = PlayerPrefs.GetInt(key + id.ToString() + "Nowturnover");
            goldcoin = PlayerPrefs.GetInt(key + id.ToString() + "goldcoin");
            Combonumber = PlayerPrefs.GetInt(key + id.ToString() + "Combonumber");
            Turnover = PlayerPrefs.GetInt(key + id.ToString() + "Turnover");
            Overturn360 = PlayerPrefs.GetInt(key + id.ToString() + "Overturn360");
            Socre = PlayerPrefs.GetInt(key + id.ToString() + "Socre");
        }
    }

    /// <summary>
    /// Gets all mission quest player prefs.
    /// </summary>
    /// <returns>The all mission quest player prefs.</returns>
    public int GetAllMissionQuestPlayerPrefs()
    {
        return 0;
    }
    /// <summary>
    /// Save this instance.
    /// </summary>
    public void save()
    {
        // Writes the marker the constructor tests for, then every field, all under the current id.
        PlayerPrefs.SetString(key + id.ToString(), "1");
        PlayerPrefs.SetInt(key + id.ToString() + "id", id);
        PlayerPrefs.SetInt(key + id.ToString() + "penguin", penguin);
        PlayerPrefs.SetInt(key + id.ToString() + "fallground", fallground);
        PlayerPrefs.SetInt(key + id.ToString() + "rightcolor", rightcolor);
        PlayerPrefs.SetInt(key + id.ToString() + "HowManyMeters", HowManyMeters);
        PlayerPrefs.SetInt(key + id.ToString() + "Nowturnover", Nowturnover);
        PlayerPrefs.SetInt(key + id.ToString() + "goldcoin", goldcoin);
        PlayerPrefs.SetInt(key + id.ToString() + "Combonumber", Combonumber);
        PlayerPrefs.SetInt(key + id.ToString() + "Turnover", Turnover);
        PlayerPrefs.SetInt(key + id.ToString() + "Overturn360", Overturn360);
        PlayerPrefs.SetInt(key + id.ToString() + "Socre", Socre);
    }

    /// <summary>
    /// Remove this instance.
    /// </summary>
    public void remove()
    {
        // Resets all statistics to the same defaults as a new instance and saves them; id and any
        // task flags written by IsTask are left in place.
        penguin = 0;
        fallground = 0;
        rightcolor = 0;
        HowManyMeters = 0;
        Nowturnover = 0;
        goldcoin = 0;
        Combonumber = 0;
        Turnover = 999;
        Overturn360 = 0;
        Socre = 0;
        save();
    }

    /// <summary>
    /// 看星星
    /// </summary>
    /// <returns>The satr.</returns>
    public List<int> GetSatr()
    {
        //需要读取关卡表的taskId字段
        int[] arr = GameDataManager.Instance.GetLevelTable(id).taskIdArr;
        // Collects the level's task ids for which IsTask is true, in table order; building this
        // list may persist new flags.
        List<int> list = new List<int>();
        for (int i = 0; i < arr.Length; i++)
        {
            if (IsTask(arr[i]))
            {
                list.Add(arr[i]);
            }
        }
        return list;

    }

    public bool IsTask(int tsakid)
    {
        // A stored flag for this task and level returns true before any other check, so a recorded
        // pass survives reset statistics.
        if (PlayerPrefs.HasKey("MissionQuestTask_Type_" + tsakid.ToString() + "GameID" + id.ToString()))
        {
            return true;
        }
        // Level id 0 passes only through an already recorded flag.
        if (id == 0)
        {
            return false;
        }
        if (GameDataManager.Instance.GetMissSurface(tsakid) == null)
        {
            return false;
        }


        // Each case compares one field against the task's taskValue; for every type except 16, a
        // pass also writes the flag checked above.
        switch (GameDataManager.Instance.GetMissSurface(tsakid).taskType)
        {
            //翻滚
            case 16:
                // Lower is better here, e.g. taskValue 5 passes with Turnover 3 but not with the
                // default 999; the pass is not recorded, so it is evaluated again on each call.
                if (Turnover <= GameDataManager.Instance.GetMissSurface(tsakid).taskValue)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            case 14:
                //连击次数
                if (Combonumber >= GameDataManager.Instance.GetMissSurface(tsakid).taskValue)
                {
                    PlayerPrefs.SetInt("MissionQuestTask_Type_" + tsakid.ToString() + "GameID" + id.ToString(), 1);
                    return true;
                }

                return false;
            case 12:
                //走过多少米
                if (HowManyMeters >= GameDataManager.Instance.GetMissSurface(tsakid).taskValue)
                {
                    PlayerPrefs.SetInt("MissionQuestTask_Type_" + tsakid.ToString() + "GameID" + id.ToString(), 1);
                    return true;
                }

                return false;
            case 11:
                //该关拾得多少枚金币
                if (goldcoin >= GameDataManager.Instance.GetMissSurface(tsakid).taskValue)
                {
                    PlayerPrefs.SetInt("MissionQuestTask_Type_" + tsakid.ToString() + "GameID" + id.ToString(), 1);
                    return true;
                }

                return false;
            case 10:
                //走多少次正确的颜色
                if (rightcolor >= GameDataManager.Instance.GetMissSurface(tsakid).taskValue)
                {
                    PlayerPrefs.SetInt("MissionQuestTask_Type_" + tsakid.ToString() + "GameID" + id.ToString(), 1);
                    return true;
                }

                return false;
            case 9:
                //摧毁滚筒的次数
                if (fallground >= GameDataManager.Instance.GetMissSurface(tsakid).taskValue)
                {
                    PlayerPrefs.SetInt("MissionQuestTask_Type_" + tsakid.ToString() + "GameID" + id.ToString(), 1);
                    return true;
                }

                return false;
            case 8:
                //不受伤通关
                if (penguin >= GameDataManager.Instance.GetMissSurface(tsakid).taskValue)

                {
                    PlayerPrefs.SetInt("MissionQuestTask_Type_" + tsakid.ToString() + "GameID" + id.ToString(), 1);
                    return true;
                }

                return false;


            default:
                // Unlisted task types compare against 0, so they pass only when taskValue is zero
                // or negative.
                if (0 >= GameDataManager.Instance.GetMissSurface(tsakid).taskValue)
                {
                    PlayerPrefs.SetInt("MissionQuestTask_Type_" + tsakid.ToString() + "GameID" + id.ToString(), 1);
                    return true;
                }

                return false;
        }
    }
}
