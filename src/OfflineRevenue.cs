/*
 * Shows the coins earned by owned boards while the game was closed and lets the player claim them
 * once, or double through an ad and then five times through a second ad. OnEnable computes the
 * amount from board earning rates and the stored quit time, capped at eight hours, and resets the
 * panel to its first stage. Each claim stores the current time as the new quit time.
 */
using MiveVex;
using MoreMountains.Tools;
using System;
using UnityEngine;
using UnityEngine.UI;

public class OfflineRevenue : MonoBehaviour
{


    /// <summary>
    /// 总金币
    /// </summary>
    private float minuteTotalProfit;
    /// <summary>
    /// 离线收益  总金币
    /// </summary>
    private long totalProfit;
    /// <summary>
    /// 显示金币
    /// </summary>
    public Text CoinText;
    /// <summary>
    /// 标题
    /// </summary>
    public Text TitleText;
    /// <summary>
    /// 描述字段
    /// </summary>
    public Text DescribeText;
    /// <summary>
    /// 领取双倍按钮
    /// </summary>
    public GameObject DoubleReceiveButton;
    /// <summary>
    /// 领取五倍按钮
    /// </summary>
    public GameObject FiveReceiveButton;
    /// <summary>
    /// 销毁
    /// </summary>
    public GameObject CloseReceiveButton;
    /// <summary>
    /// 取消按钮
    /// </summary>
    public GameObject CloseButton;

    // Use this for initialization
    void Start()
    {

    }

    /// <summary>
    /// Every opening starts at the first stage; the five-times and close buttons appear only after
    /// a finished double ad.
    /// </summary>
    private void OnEnable()
    {
        CloseReceiveButton.SetActive(true);
        DoubleReceiveButton.SetActive(true);
        FiveReceiveButton.SetActive(false);
        CloseButton.SetActive(false);
        TitleText.text = "离线出租金";
        DescribeText.text = "解锁的滑板越多，滑板等级越高，出租金越多哦！";

        AdManager.Instance.UserCustomEvent("offlineUI_show_times");

        minuteTotalProfit = 0;
        totalProfit = 0;
        // Only bought boards add their perEarning, and the sum is used below as coins per second.
        for (int i = 0; i < GameDataManager.Instance.boardArray.Length; i++)
        {
            if (GameDataManager.Instance.boardArray[i].isBuy)
            {
                minuteTotalProfit += GameDataManager.Instance.boardArray[i].perEarning;
            }
        }

        TimeSpan ts = new TimeSpan(8, 0, 0);
        long tick = ts.Ticks / 10000;
        // Time since the stored quit time, compared with eight hours in milliseconds.
        if (System.DateTime.UtcNow.ToJavascriptTicks() - Convert.ToInt64(DataManager.Instance.GetQuitGame()) > tick)
        {
            // Capped case: 480 minutes times 60 is 28,800 seconds of paid time.
            totalProfit = (long)(minuteTotalProfit * 480 * 60);
            Debug.Log("总金币  " + totalProfit + " 每秒收益  " + minuteTotalProfit + "  收益超过八小时  ");
        }
        else
        {
            // Rate times elapsed milliseconds over 1000; a rate of 2.5 with 90,000 ms elapsed
            // gives 225 coins, truncated.
            totalProfit = (long)(minuteTotalProfit * (System.DateTime.UtcNow.ToJavascriptTicks() - Convert.ToInt64(DataManager.Instance.GetQuitGame())) / 1000);
            Debug.Log("滑板总加成   " + minuteTotalProfit + "    总金币：  " + totalProfit + "     收益时长   " + ((System.DateTime.UtcNow.ToJavascriptTicks() - Convert.ToInt64(DataManager.Instance.GetQuitGame())) / 1000));

        }
        CoinText.text = setCoinString(totalProfit);
    }

    private string setCoinString(long coin)
    {
        // Integer division above one million, so 2,500,000 shows as 2m; smaller values show in
        // full with group separators.
        if (coin > 1000000)
        {
            return (coin / 1000000).ToString("N0") + "m";
        }
        else
        {
            return coin.ToString("N0");
        }
    }
    /// <summary>
    /// 领取离线奖励
    /// </summary>
    public void CloseReceive()
    {


        // The total is cast to int before it is added.
        GameDataManager.Instance.AddCoin((int)totalProfit);
        // Each claim restarts the rental from now, so it cannot be collected again.
        DataManager.Instance.SetQuitGame(DateTime.UtcNow.ToJavascriptTicks().ToString());

        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// A finished ad pays double and moves the panel to the five-times stage instead of closing; a
    /// failed or skipped ad changes nothing.
    /// </summary>
    public void DoubleReceive()
    {
        AdManager.Instance.ShowRewardedAds("Q_DoubleReceive", result =>
        {
            switch (result)
            {
                case ShowResult.Failed:
                    break;
                case ShowResult.Skipped:
                   break;
                case ShowResult.Finished:
                    AdManager.Instance.UserCustomEvent("offline_prize_double_times");
                    GameDataManager.Instance.AddCoin((int)(totalProfit * 2));
                    DataManager.Instance.SetQuitGame(DateTime.UtcNow.ToJavascriptTicks().ToString());
                    CloseReceiveButton.SetActive(false);
                    DoubleReceiveButton.SetActive(false);
                    FiveReceiveButton.SetActive(true);
                    CloseButton.SetActive(true);
                    TitleText.text = "五倍出租金";
                    DescribeText.text = "福利大放送，再也不怕金币不够用";
                    break;
            }
        });
    }
    public void FiveTimesReceive()
    {
        AdManager.Instance.ShowRewardedAds("Q_DoubleReceive", result =>
        {
            switch (result)
            {
                case ShowResult.Failed:
                    break;
                case ShowResult.Skipped:
                    break;
                case ShowResult.Finished:
                    AdManager.Instance.UserCustomEvent("offline_prize_double_times");
                    // Paid on top of the double amount already granted, since this button appears
                    // only after DoubleReceive finishes.
                    GameDataManager.Instance.AddCoin((int)(totalProfit * 5));
                    DataManager.Instance.SetQuitGame(DateTime.UtcNow.ToJavascriptTicks().ToString());
                    this.gameObject.SetActive(false);
                    break;
            }
        });
    }

    /// <summary>
    /// 关闭游戏
    /// </summary>
    public void CloseGame()
    {
        // Unlike the claim methods, this pays nothing and stores no new quit time, then returns to
        // the main screen.
        this.gameObject.SetActive(false);
        MainUITransition.Instance.BackToMain();

    }
}
