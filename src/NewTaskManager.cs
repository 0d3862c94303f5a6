/*
 * DailyTaskClass holds today's daily-task counters in PlayerPrefs under keys made of a fixed
 * prefix, the local date and the field name. A new day therefore reads fresh keys: counters 0 and
 * Ticket 3. The constructor loads, save writes every field, ClearDate zeroes one key and reloads,
 * and ClearAllDate zeroes the seven counters. clsUserAchievement changes these fields through
 * MissionQuest and calls save after each change. PlayerSkill is a plain data row.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;

[Serializable]
public class DailyTaskClass
{
    /// <summary>
    /// Three when nothing is stored for today.
    /// </summary>
    public int Ticket = 3;


    /// <summary>
    /// 每日完成多少次 最多3次
    /// </summary>
    public int severalDish;
    /// <summary>
    /// 每日完成多少次 最多3次
    /// </summary>
    public int oneLife;
    /// <summary>
    /// 每日完成多少次 最多3次
    /// </summary>
    public int fullhealth;
    /// <summary>
    /// 完美弹跳次数
    /// </summary>
    public int perfectFlip;
    /// <summary>
    /// 滑板技能升级 已在B处使用
    /// </summary>
    public int boardSkillUp;

    /// <summary>
    /// 使用技能次数
    /// </summary>
    public int releaseSkills;

    /// <summary>
    /// 联击
    /// </summary>
    public int combo;
    public DailyTaskClass()
    {
        // Each value's key is the prefix, today's date in yyyy-MM-dd form, then the field name,
        // such as combo.
        string dataSignIn = System.DateTime.Now.ToLocalTime().ToString("yyyy-MM-dd");
        string key = "Daily_Mission_Time_" + dataSignIn;
        severalDish = PlayerPrefs.GetInt(key + "severalDish");
        oneLife = PlayerPrefs.GetInt(key + "oneLife");
        fullhealth = PlayerPrefs.GetInt(key + "fullhealth");
        perfectFlip = PlayerPrefs.GetInt(key + "perfectFlip");
        combo = PlayerPrefs.GetInt(key + "combo");
        boardSkillUp = PlayerPrefs.GetInt(key + "boardSkillUp");
        releaseSkills = PlayerPrefs.GetInt(key + "releaseSkills");
        // HasKey is checked because GetInt returns 0 for a missing key, which would leave a new
        // day with no tickets.
        Ticket = PlayerPrefs.HasKey(key + "Ticket") ? PlayerPrefs.GetInt(key + "Ticket") : 3;
        Debug.Log("key    "+key);

    }

    public void save()
    {
        // The date is taken at save time, so the values are written under the current day's keys
        // whatever day they were loaded on.
        string dataSignIn = System.DateTime.Now.ToLocalTime().ToString("yyyy-MM-dd");
        string key = "Daily_Mission_Time_" + dataSignIn;
        PlayerPrefs.SetInt(key + "severalDish", severalDish);
        PlayerPrefs.SetInt(key + "oneLife", oneLife);
        PlayerPrefs.SetInt(key + "fullhealth", fullhealth);
        PlayerPrefs.SetInt(key + "perfectFlip", perfectFlip);
        PlayerPrefs.SetInt(key + "combo", combo);
        PlayerPrefs.SetInt(key + "boardSkillUp", boardSkillUp);
        PlayerPrefs.SetInt(key + "releaseSkills", releaseSkills);
        PlayerPrefs.SetInt(key + "Ticket", Ticket);


    }

    public void ClearDate(string taskName)
    {
        string dataSignIn = System.DateTime.Now.ToLocalTime().ToString("yyyy-MM-dd");
        string key = "Daily_Mission_Time_" + dataSignIn;
        // taskName must equal one of the key suffixes to affect a counter. The seven counters are
        // then reloaded from storage, which drops unsaved in-memory changes; Ticket is not
        // reloaded.
        PlayerPrefs.SetInt(key + taskName,0);
        severalDish = PlayerPrefs.GetInt(key + "severalDish");
        oneLife = PlayerPrefs.GetInt(key + "oneLife");
        fullhealth = PlayerPrefs.GetInt(key + "fullhealth");
        perfectFlip = PlayerPrefs.GetInt(key + "perfectFlip");
        combo = PlayerPrefs.GetInt(key + "combo");
        boardSkillUp = PlayerPrefs.GetInt(key + "boardSkillUp");
        releaseSkills = PlayerPrefs.GetInt(key + "releaseSkills");
        Debug.Log("  清除任务属性： " + taskName + "  清除后的任务值  " + PlayerPrefs.GetInt(key + taskName));

    }
    public void ClearAllDate()
    {
        string dataSignIn = System.DateTime.Now.ToLocalTime().ToString("yyyy-MM-dd");
        string key = "Daily_Mission_Time_" + dataSignIn;
        // Ticket is left untouched, both in storage and in memory.
        PlayerPrefs.SetInt(key + "severalDish", 0);
        PlayerPrefs.SetInt(key + "oneLife", 0);
        PlayerPrefs.SetInt(key + "fullhealth", 0);
        PlayerPrefs.SetInt(key + "perfectFlip", 0);
        PlayerPrefs.SetInt(key + "combo", 0);
        PlayerPrefs.SetInt(key + "boardSkillUp", 0);
        PlayerPrefs.SetInt(key + "releaseSkills", 0);

        severalDish=0;
        oneLife = 0;
        fullhealth = 0;
        perfectFlip =0;
        combo =0;
        boardSkillUp =0;
        releaseSkills =0;

        Debug.Log("重置每日任务数据" );

    }

}

/// <summary>
/// Plain data row for a skill's configuration, with fields only.
/// </summary>
public class PlayerSkill
{

    public int id;//技能id
    public string name;//技能名字
    public int unlock_level;//解锁等级
    public int price;//价格
    public int first_skill_price;//技能1价格
    public int second_skill_price;//技能2价格

    public int first_skill_icon;  //技能一图标 
    public string first_skill_name; //技能一名字 
    public string first_skill_desc; //技能一描述
    public int trigger_num; //处理的主要数值
    public int first_skill_num; //技能一的次数 一进游戏就开始才能使用，使用后要减1
    public float first_skill_add; //技能一增加的数值
    public int first_skill_costid; //技能一图标消耗的id
    public int second_skill_icon; //技能二图标 
    public string second_skill_name; //技能二名字 
    public string second_skill_desc; //技能二描述
    public int second_skill_num; //技能二的次数 一进游戏就开始才能使用，使用后要减1
    public float second_skill_add; //技能二增加的数值
    public int second_skill_costid; //技能二图标消耗的id

}
