/*
 * Accrues idle coins and shows them on a main-screen button with two gauges. It works from three
 * stored values: the pending coin amount, the time of the last accrual and the time of the last
 * claim. Both times are ToJavascriptTicks values, which the code treats as milliseconds. Awake
 * credits the time spent away, and Update adds one perSecondCoin every ten seconds until maxTime
 * hours have passed since the claim. OpenFreeCoins either pays small amounts at once or opens the
 * claim panel, and FreeCoins calls RefreshInterface through the static instance after a claim.
 */
using UnityEngine;
using UnityEngine.UI;
using MoreMountains.Tools;
using MiveVex;
using System;

public class FreeCoinsButton : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it refers to the most recently awoken button.
    /// </summary>
    public static FreeCoinsButton instance;

    public Image countDown;

    public Image groove;
    public Text coinText;
    long totalCoin;

    /// <summary>
    /// Read from the coin table for the stored grade; it is paid once per ten-second tick, not once
    /// per second.
    /// </summary>
    int perSecondCoin;

    public GameObject freeCoins;

    /// <summary>
    /// 最大时间 默认4小时 （单位：小时）
    /// </summary>
    int maxTime = 4;
    long offlineCoin;

    public GameObject maxImage;

    void Awake()
    {
        instance = this;

        countDown.fillAmount = 0;

        // "-1" marks that no accrual time is stored; the else branch then sets both timestamps to
        // now so the window starts fresh.
        if (DataManager.Instance.GetOfflineRewardTiem() != "-1")
        {
            Debug.Log("GetOfflineCoinGrade " + DataManager.Instance.GetOfflineCoinGrade()+ "   TableManager " + TableManager.Instance.GetCoinAdditionTable(DataManager.Instance.GetOfflineCoinGrade()));
            perSecondCoin = TableManager.Instance.GetCoinAdditionTable(DataManager.Instance.GetOfflineCoinGrade()).wait_gold;

            long lastTime = Convert.ToInt64(DataManager.Instance.GetOfflineRewardTiem());
            long receiveTime = Convert.ToInt64(DataManager.Instance.GetOfflineRewardReceiveTiem());
            long nowiveTime = MiveVexUtil.ToJavascriptTicks(DateTime.UtcNow);

            // Here the window is already used up, so only the span between the last accrual and
            // the cap is paid. With maxTime 4 (14400 s) and a last accrual 4000 s after the claim,
            // 10400 s remain, which gives 1040 ticks of perSecondCoin.
            if (nowiveTime - receiveTime >= 1000 * (60 * 60) * maxTime)
            {
                if (1000 * (60 * 60) * maxTime - (lastTime - receiveTime) > 0)
                {
                    offlineCoin = (int)(((60 * 60) * maxTime - (lastTime - receiveTime) / 1000) / 10) * perSecondCoin;
                }

                groove.fillAmount = 1;
                maxImage.SetActive(true);
            }
            else
            {
                // Under the cap, every full ten seconds since the last accrual is one tick: 95000
                // ms gives 95 / 10 = 9 ticks.
                offlineCoin = (int)((nowiveTime - lastTime) / 1000 / 10) * perSecondCoin;
                groove.fillAmount = (float)(nowiveTime - receiveTime) / (1000 * (60 * 60) * maxTime);
                Debug.Log("nowiveTime - receiveTime  " + (nowiveTime - receiveTime) + "    " + 1000 * (60 * 60) * maxTime + " groove.fillAmount   " + groove.fillAmount);

                maxImage.SetActive(false);
            }

            Debug.Log("lastTime :  " + lastTime + "   receiveTime :  " + receiveTime + "  nowiveTime : " + nowiveTime + "  offlineCoin : " + offlineCoin);

            totalCoin = Convert.ToInt64(DataManager.Instance.GetOfflineRewardCoin()) + offlineCoin;

            if (totalCoin < 0)
            {
                totalCoin = 0;
            }

            DataManager.Instance.SetOfflineRewardCoin(totalCoin.ToString());
            // Moving the accrual time to now keeps Update from paying the same offline span again.
            DataManager.Instance.SetOfflineRewardTiem(MiveVexUtil.ToJavascriptTicks(DateTime.UtcNow).ToString());

            coinText.text = GameDataManager.Instance.SetCoinString(totalCoin.ToString());
        }
        else
        {
            coinText.text = "0";
            DataManager.Instance.SetOfflineRewardTiem(MiveVexUtil.ToJavascriptTicks(DateTime.UtcNow).ToString());
            DataManager.Instance.SetOfflineRewardReceiveTiem(DataManager.Instance.GetOfflineRewardTiem());

            groove.fillAmount = 0;
            maxImage.SetActive(false);
        }
    }

    void Start()
    {

    }

    public void MaxCoin() {
        Debug.Log("金币满了自动弹出");
        freeCoins.SetActive(true);
 
    }

    void Update()
    {
        //每时每天赚金币
        totalCoin = Convert.ToInt64(DataManager.Instance.GetOfflineRewardCoin());
        // Image.fillAmount is kept within 0 to 1, so growing by deltaTime/10 it reaches 1 after
        // about ten seconds.
        countDown.fillAmount += Time.deltaTime / 10;


        if (countDown.fillAmount >= 1)
        {
            if (MiveVexUtil.ToJavascriptTicks(DateTime.UtcNow) - Convert.ToInt64(DataManager.Instance.GetOfflineRewardReceiveTiem()) <= 3600000 * maxTime)
            {
                perSecondCoin = TableManager.Instance.GetCoinAdditionTable(DataManager.Instance.GetOfflineCoinGrade()).wait_gold;
                DataManager.Instance.SetOfflineRewardTiem(MiveVexUtil.ToJavascriptTicks(DateTime.UtcNow).ToString());
                totalCoin += perSecondCoin;

                DataManager.Instance.SetOfflineRewardCoin(totalCoin.ToString());
                groove.fillAmount = (float)(MiveVexUtil.ToJavascriptTicks(DateTime.UtcNow) - Convert.ToInt64(DataManager.Instance.GetOfflineRewardReceiveTiem())) / (3600000 * maxTime);
                maxImage.SetActive(false);
            }
            else
            {
                groove.fillAmount = 1;
                maxImage.SetActive(true);
            }

            countDown.fillAmount = 0;
        }

        

        coinText.text = GameDataManager.Instance.SetCoinString(totalCoin.ToString());

    }


    /// <summary>
    /// 打开免费金币
    /// </summary>
    public void OpenFreeCoins()
    {
        GuideSystem.instance.SetActive(false);

        //赚的金币小于当前关卡金币的50%就自动加上
        if (totalCoin < TableManager.Instance.LevelConfiguration(GameDataManager.Instance.GetCurrLevel()).gold  * 0.5f)
        {
            GameDataManager.Instance.AddCoin(totalCoin.ToString());
            DataManager.Instance.SetOfflineRewardCoin(0.ToString());
            DataManager.Instance.SetOfflineRewardReceiveTiem(MiveVexUtil.ToJavascriptTicks(System.DateTime.UtcNow).ToString());
            RefreshInterface();
        }
        else
        {
            freeCoins.SetActive(true);
        }
    }

     public void RefreshInterface()
     {
        groove.fillAmount = 0;
        maxImage.SetActive(false);
     }

}
