/*
 * Tracks one board ability's level, value and upgrade price, and watches bursts of level-ups to
 * decide when to signal a popup. AddLeveL raises level and value, counts clicks from the first
 * click's time, and refreshes price from the cost table by costID and level. IsPopupWin reads that
 * click count, plus a cooldown timestamp that Init loads from PlayerPrefs and IsPopupWin writes
 * back there.
 */
using System;
using UnityEngine;
using MoreMountains.Tools;
using MiveVex;

public class BoardAbility
{

}

[System.Serializable]
public class BoardAbilityObj
{
    public BoardData.BoardAbilityType abilityType;
    public int value = 0;
    public int level = 1;
    public int perLevelValue = 0;
    public int costID = 1;
    public string price = "1";//目前得錢

    private int countClick = 0;
    private float startTimer = 0.0f;
    private long popupCDTimer = 0;
    private string popupCDTimer_key = "";
    private int boardID = 0;

    public void Init(int _boardID)
    {
        // The key is built from the ability type and board, so each pair keeps its own cooldown; a
        // stored 0 means no cooldown has been recorded.
        popupCDTimer_key = "board_" + abilityType + "_cdTimer" + _boardID;
        popupCDTimer = long.Parse(PlayerPrefs.GetString(popupCDTimer_key, "0"));
    }

    public void AddLeveL(int _boardID)
    {
        // Only the first click of a burst sets the time that IsPopupWin measures its 10-second
        // window from.
        if (0 == countClick)
        {
            startTimer = Time.time;
        }
        countClick++;
        level++;
        value += perLevelValue;

        boardID = _boardID;

        CalculationPrice(_boardID);
    }

    public void CalculationPrice(int _boardID)
    {
        price = TableManager.Instance.GetLevelUpCostTable(costID, level);
    }

    public bool IsPopupWin()
    {
        //CD冷卻狀態下回傳false
        if (0 != popupCDTimer && MiveVexUtil.TimeSpanMinute(popupCDTimer) < 5)
        {
            return false;
        }

        //連點間的時間大於10秒判定為只是正常操作
        if (Time.time - startTimer > 10f)
        {
            // A stale burst starts counting again, so a popup needs two level-ups within 10
            // seconds of the first one.
            countClick = 0;
            startTimer = Time.time;
        }
        else if (2 == countClick)
        {
            //當足夠不要點按鈕的次數後，彈出視窗
            if (GameDataManager.Instance.LargerOrEqualsThan(CalculationSumPrice()))
            {
                countClick = 0;
                // Example: clicks at 0 s and 3 s give countClick 2; if funds cover the next level,
                // the timestamp is saved and later calls return false during the cooldown.
                popupCDTimer = MiveVexUtil.ToJavascriptTicks(System.DateTime.Now);
                PlayerPrefs.SetString(popupCDTimer_key, popupCDTimer.ToString());
                startTimer = Time.time;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 下次升級所需價格
    /// </summary>
    /// <returns></returns>
    public string CalculationSumPrice()
    {
        LargeNum ret = new LargeNum();
        // Passing through LargeNum turns a comma-grouped table string such as "1,500" into the
        // plain "1500" that ToString produces.
        string pro = TableManager.Instance.GetLevelUpCostTable(costID, level + 1);
        ret.Add(pro);

        Debug.Log("l2:" + pro + ",l:" + ret.ToString());
        return ret.ToString();
    }

    public void ClearClickCount()
    {
        countClick = 0;
        startTimer = 0;
    }
}
