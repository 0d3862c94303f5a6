/*
 * Shows the pending offline coin reward in a panel and lets the player claim it as is or, after a
 * finished rewarded ad, multiplied by magnification. A claim adds the coins through
 * GameDataManager, stores zero as the pending amount and stamps the claim time. It then resets the
 * FreeCoinsButton gauge and returns to the main UI. CloseGame only hides the panel and leaves the
 * stored amount untouched.
 */
using UnityEngine;
using UnityEngine.UI;
using MoreMountains.Tools;
using MiveVex;
using System;

public class FreeCoins : BasePanel
{

    private Animator anim;
    private Animator doubleRewardAnim;

    public Button rewardBtn;
    public Button doubleRewardBtn;

    public Text rewarText;
    public Text doubleRewardText;
    
    /// <summary>
    /// Multiplier for the ad-backed claim; a stored reward of 500 makes the second button show and
    /// pay 1500.
    /// </summary>
    int magnification = 3;

    private void Awake() {
        anim = GetComponent<Animator>();
        doubleRewardAnim = doubleRewardBtn.GetComponent<Animator>();
    }

    void Start()
    {

    }

    /// <summary>
    /// Runs on each activation, so both labels are rebuilt from the stored reward every time the
    /// panel opens.
    /// </summary>
    void OnEnable() {

        anim.SetBool("Is_Out", false);
        anim.SetBool("Is_In", true);

        //奖励金额
        rewarText.text = GameDataManager.Instance.SetCoinString(DataManager.Instance.GetOfflineRewardCoin());
        string currentCoin = (Convert.ToInt64(DataManager.Instance.GetOfflineRewardCoin()) * magnification).ToString();
        doubleRewardText.text = GameDataManager.Instance.SetCoinString(currentCoin);
    }

    public void Reward()
    {
        anim.SetBool("Is_In", false);
        doubleRewardAnim.SetBool("Btn_On", false);

        anim.SetBool("Is_Out", true);
        GameDataManager.Instance.AddCoin(DataManager.Instance.GetOfflineRewardCoin());

        // Zeroing the amount and setting the claim time to now restarts the accrual window that
        // FreeCoinsButton measures against maxTime.
        DataManager.Instance.SetOfflineRewardCoin(0.ToString());
        DataManager.Instance.SetOfflineRewardReceiveTiem(MiveVexUtil.ToJavascriptTicks(System.DateTime.UtcNow).ToString());

        FreeCoinsButton.instance.RefreshInterface();
        MainUITransition.Instance.BackToMain();
    }

    public void DoubleReward() {

        //平台统计
        AdManager.Instance.UserCustomEvent("hangup_gold_tap");

        AdManager.Instance.ShowRewardedAds("CoinLuckDraw", result => {
            // Failed and Skipped fall through to break, so the panel stays open and nothing is
            // paid.
            switch (result) {
                case ShowResult.Failed:
                case ShowResult.Skipped:
                    break;
                case ShowResult.Finished:

                    //平台统计
                    AdManager.Instance.UserCustomEvent("hangup_gold_suc");

                    anim.SetBool("Is_In", false);
                    doubleRewardAnim.SetBool("Btn_On", false);

                    anim.SetBool("Is_Out", true);
                    GameDataManager.Instance.AddCoin((Convert.ToInt64(DataManager.Instance.GetOfflineRewardCoin()) * magnification).ToString());

                    DataManager.Instance.SetOfflineRewardCoin(0.ToString());
                    DataManager.Instance.SetOfflineRewardReceiveTiem(MiveVexUtil.ToJavascriptTicks(System.DateTime.UtcNow).ToString());

                    MainUITransition.Instance.BackToMain();

                    FreeCoinsButton.instance.RefreshInterface();
                    break;
            }
        }, false);
    }

    public void CloseGame()
    {
        Exit();
    }

    /// <summary>
    /// 双倍按钮animation调
    /// </summary>
    public void SetDoubleRewardAnimOn() {
        doubleRewardAnim.SetBool("Btn_On" ,true);
    }


    public override void Enter()
    {
        base.Enter();

    }

    public override void Exit()
    {
        base.Exit();
        // Deactivating the object means the next opening goes through OnEnable again and refreshes
        // the labels.
        this.gameObject.SetActive(false);
    }

}
