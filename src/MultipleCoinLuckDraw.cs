/*
 * Runs a six-slot prize wheel that is spun either by watching a rewarded ad or by paying a fixed
 * diamond cost. Ad spins are limited to three, which refill together eight hours after the first
 * of a batch is used. SetProbability picks a slot, LeanTween turns the wheel node to it, and
 * Finish shows the prize and records its coins or jewels. Those amounts are credited only when
 * RewardWindowClose runs. The isLuckDraw and isClose flags are cleared for the whole spin, which
 * blocks another spin and closing until Finish sets them again.
 */
using MoreMountains.InfiniteRunnerEngine;
using MiveVex;
using MoreMountains.Tools;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MultipleCoinLuckDraw : MonoBehaviour
{

    /// <summary>
    /// 转盘
    /// </summary>
    public Transform node;
    /// <summary>
    /// 中奖奖项
    /// </summary>
    public GameObject selectedAwards;
    /// <summary>
    /// 总次数
    /// </summary>
    private int totalNumber = 3;
    /// <summary>
    /// 是否可关闭
    /// </summary>
    public bool isClose = true;
    /// <summary>
    /// 概率
    /// </summary>
    public int Probability;
    /// <summary>
    /// 结束转动的角度
    /// </summary>
    private int endAngle;
    /// <summary>
    /// 是否可点击
    /// </summary>
    private bool isClick;
    /// <summary>
    /// 剩余次数
    /// </summary>
    private int surplusNumber;
    /// <summary>
    /// 剩余次数
    /// </summary>
    public Text turntableNumberText;
    /// <summary>
    /// 恢复倒计时
    /// </summary>
    public Text recoveryCountDownText;
    /// <summary>
    /// 抽奖倒计时
    /// </summary>
    public Text luckDrawCountDownText;
    /// <summary>
    /// 钻石抽奖显示
    /// </summary>
    public Text diamondsText;
    /// <summary>
    /// 抽奖奖励显示窗口
    /// </summary>
    public GameObject rewardWindow;
    /// <summary>
    /// 奖励类型
    /// </summary>
    public Text rewardTypeText;

    public Image rewardTypeImage;

    /// <summary>
    /// Indexed by slot in Finish, so it needs at least six sprites; slot n uses element n.
    /// </summary>
    public Sprite[] rewardImage;
    /// <summary>
    /// 获取的金币
    /// </summary>
    private long rewardCoin;
    /// <summary>
    /// 获取的钻石
    /// </summary>
    private int rewardJewel;

    /// <summary>
    /// At -1 each spin draws a random slot. Any other value is returned directly as the slot and
    /// leaves the stored multiplier unchanged, so only 0 to 5 give a prize in Finish.
    /// </summary>
    public int index = -1;

    /// <summary>
    /// Jewel price of one paid spin, also compared with the jewel total to gray out the diamond
    /// button.
    /// </summary>
    public int diamonds = 5;

    /// <summary>
    /// Free-spin refill period in milliseconds, set in Start to eight hours (28,800,000).
    /// </summary>
    private long tick;

    /// <summary>
    /// Milliseconds left before free spins refill, recomputed every frame while fewer than three
    /// remain.
    /// </summary>
    private long ret;

    public GameObject diamondsButton;

    public GameObject freeAdButton;

    public GameObject grayFreeAdButton;


    private void Awake()
    {
    }
    // Use this for initialization
    void Start()
    {
        init();
        TimeSpan ts = new TimeSpan(8, 0, 0);
        tick = ts.Ticks / 10000;
        MainUITransition.Instance.SetAnimation(freeAdButton);
    }

    // Update is called once per frame
    void Update()
    {
        // The refill is all at once: when the countdown ends the count jumps straight back to 3.
        if (surplusNumber < 3)
        {
            // The eight-hour span minus the time since the stored countdown start, which
            // OnRandomClick records when the count drops from 3 to 2; after 3 hours elapsed, ret
            // is 28,800,000 - 10,800,000 = 18,000,000, shown as 05:00:00.
            ret = tick - (System.DateTime.UtcNow.ToJavascriptTicks() - Convert.ToInt64(DataManager.Instance.GetCountDown()));
            recoveryCountDownText.text = GetSecondString(ret);
            if (ret <= 0)
            {
                surplusNumber = 3;
                DataManager.Instance.SetSurplusNumber(surplusNumber);
                init();
            }
        }
        else
        {
            recoveryCountDownText.text = "08:00:00";
        }
    }

    private void OnEnable()
    {
        // Runs each time the panel is shown, so counts and buttons reflect changes made while it
        // was hidden.
        init();
    }

    private void init()
    {

        surplusNumber = DataManager.Instance.GetSurplusNumber();
        DataManager.Instance.SetSurplusNumber(surplusNumber);
        turntableNumberText.text = "(" + surplusNumber + "/" + totalNumber + ")";

        // Hides the prize marker and returns the wheel and marker to zero rotation before the next
        // spin.
        selectedAwards.SetActive(false);
        selectedAwards.transform.localEulerAngles = new Vector3(0, 0, 0);
        node.transform.rotation = Quaternion.Euler(0, 0, 0);

        RefreshUI();

        luckDrawCountDownText.text = "免费";
        diamondsText.text = diamonds.ToString();


    }
    /// <summary>
    /// 广告点击
    /// </summary>
    public void OnRandomClick()
    {
        // A spin in progress or no free spins left makes the tap do nothing, before any ad is
        // requested.
        if (isLuckDraw && surplusNumber > 0)
        {
            AdManager.Instance.UserCustomEvent("wheel_tap");
            AdManager.Instance.ShowRewardedAds("AdFreeCoins", (result) =>
            {
                switch (result)
                {
                    case ShowResult.Finished:
                        SoundManager.Instance.PlaySoundOneTime(SoundManager.Instance.Lottery);
                        AdManager.Instance.UserCustomEvent("lucky_wheel_ads");
                        AdManager.Instance.UserCustomEvent("wheel_suc");
                        // Both flags drop before the tween and come back only in Finish, so spin
                        // and close calls do nothing during the animation.
                        isLuckDraw = false;
                        isClose = false;
                        // Slot times 60 gives the angle Finish switches on; slot 4 gives 240, the
                        // double-coins prize.
                        endAngle = SetProbability(index) * 60;
                        selectedAwards.SetActive(false);
                        surplusNumber--;
                        DataManager.Instance.SetSurplusNumber(surplusNumber);
                        turntableNumberText.text = "(" + surplusNumber + "/" + totalNumber + ")";
                        // Only the first spin of a full batch starts the refill timer; later spins
                        // leave it running from that point.
                        if (surplusNumber == 2)
                        {
                            DataManager.Instance.SetCountDown(System.DateTime.UtcNow.ToJavascriptTicks().ToString());
                        }
                        // -7200 + endAngle is twenty full backward turns ending on the slot angle;
                        // 10 / 2 is integer division, so the tween lasts 5 seconds.
                        LeanTween.rotateZ(node.gameObject, -7200 + endAngle, 10 / 2).setEaseInOutCirc().setOnComplete(() =>
                        {
                            Finish();
                        });
                        break;
                    // A failed ad restores both flags; a skipped ad leaves flags and spin count as
                    // they were.
                    case ShowResult.Failed:
                        isLuckDraw = true;
                        isClose = true;
                        break;
                    case ShowResult.Skipped:
                        break;
                }
            });
        }
    }
    /// <summary>
    /// 钻石抽奖点击
    /// </summary>
    public void OnDiamondsClick()
    {
        // A paid spin needs only enough jewels and an idle wheel; it neither checks nor uses the
        // free-spin count.
        if (diamonds <= GameDataManager.Instance.totalJewel)
        {
            if (isLuckDraw)
            {
                SoundManager.Instance.PlaySoundOneTime(SoundManager.Instance.Lottery);
                // Jewels are taken before the spin, which then follows the ad path minus the count
                // and refill timer.
                GameDataManager.Instance.ReduceJewel(diamonds);
                isLuckDraw = false;
                isClose = false;
                endAngle = SetProbability(index) * 60;
                selectedAwards.SetActive(false);
                LeanTween.rotateZ(node.gameObject, -7200 + endAngle, 10 / 2).setEaseInOutCirc().setOnComplete(() =>
               {
                   Finish();
               });
            }
        }
        else
        {
            Debug.Log("钻石不够" );
        }
    }

    /// <summary>
    /// Grays the diamond button when jewels are short and swaps the ad button for its gray copy
    /// when no free spins remain.
    /// </summary>
    private void RefreshUI()
    {
        if (diamonds <= GameDataManager.Instance.totalJewel)
        {
            diamondsButton.GetComponent<ButtonGray>().RefreshButton(true);
        }
        else
        {
            diamondsButton.GetComponent<ButtonGray>().RefreshButton(false);
        }
        if (surplusNumber <= 0)
        {
            grayFreeAdButton.SetActive(true);
            freeAdButton.SetActive(false);
        }
        else
        {
            grayFreeAdButton.SetActive(false);
            freeAdButton.SetActive(true);
        }
    }
    /// <summary>
    /// 转盘结束
    /// </summary>
    private void Finish()
    {
        rewardWindow.SetActive(true);
        // Zeroed first, so a multiplier prize leaves nothing to credit and any amount not yet
        // collected from an earlier spin is dropped.
        rewardCoin = 0;
        rewardJewel = 0;
        //转盘上显示什么
        switch (endAngle)
        {
            case 0:
                rewardJewel = 5;
                rewardTypeImage.sprite = rewardImage[0];
                rewardTypeText.text = "获取" + rewardJewel + "钻石";
                break;
            case 60:
                rewardTypeImage.sprite = rewardImage[1];
                rewardTypeText.text = "下次通关，关卡金币X3";
                break;
            case 120:
                rewardJewel = 20;
                rewardTypeImage.sprite = rewardImage[2];
                rewardTypeText.text = "获取" + rewardJewel + "钻石";
                break;
            case 180:
                // Gives the coin rate times 1,440 here and times 720 for the 300 case; see
                // SetRewardCoin.
                rewardCoin = SetRewardCoin(4);
                rewardTypeImage.sprite = rewardImage[3];
                rewardTypeText.text = "获取1天挂机奖励，" + GameDataManager.Instance.SetCoinString(rewardCoin.ToString()) + "金币";
                break;
            case 240:
                rewardTypeImage.sprite = rewardImage[4];
                rewardTypeText.text = "下次通关，关卡金币X2";
                break;
            case 300:
                rewardCoin = SetRewardCoin(2);
                rewardTypeImage.sprite = rewardImage[5];
                rewardTypeText.text = "获取2小时挂机奖励，" + GameDataManager.Instance.SetCoinString(rewardCoin.ToString()) + "金币";
                break;
            default:
                break;
        }
        RefreshUI();
        Debug.Log("转盘奖励：  " +"金币： " + rewardCoin + "  钻石:  " + rewardJewel + "  结算倍率：  " + DataManager.Instance.GetTurntableRewardMultiple());
        // Starts the ten-minute window read by UpdateTurntableRewardCountDown.
        DataManager.Instance.SetTurntableRewardCountDown(System.DateTime.UtcNow.ToJavascriptTicks().ToString());
        selectedAwards.SetActive(true);
        Debug.Log("setAngle : " + endAngle);
        selectedAwards.transform.localEulerAngles = new Vector3(0, 0, -endAngle);
        SoundManager.Instance.PlaySoundOneTime(SoundManager.Instance.LotteryResult);
        // Restoring the flags here allows the next spin and closing the window or panel.
        isLuckDraw = true;
        isClose = true;
    }
    /// <summary>
    /// Waits two seconds, then closes the reward window and credits the prize through
    /// RewardWindowClose.
    /// </summary>
    IEnumerator WordsDisplay()
    {
        yield return new WaitForSeconds(2f);
        RewardWindowClose();
    }
    private long SetRewardCoin(int hour)
    {
        float coinNumber = TableManager.Instance.GetCoinAdditionTable(DataManager.Instance.GetOfflineCoinGrade()).wait_gold;
        TimeSpan ts = new TimeSpan(hour, 0, 0);
        // Hours to ticks, then milliseconds, seconds and tens of seconds: 4 hours is 14,400
        // seconds / 10 = 1,440, and 2 hours gives 720.
        long tick = ts.Ticks / 10000 / 1000 / 10;
        // The rate comes from the table row for the player's offline-coin grade; the float product
        // is truncated.
        return (long)(coinNumber * tick);
    }
    /// <summary>
    /// 关闭
    /// </summary>
    public void RewardWindowClose()
    {
        // Ignored during a spin. Each amount is zeroed after crediting, so a second call cannot
        // pay the same prize twice.
        if (isClose)
        {
            if (rewardCoin > 0)
            {
                GameDataManager.Instance.AddCoin(rewardCoin);
                rewardCoin = 0;
            }
            if (rewardJewel > 0)
            {
                GameDataManager.Instance.AddJewel(rewardJewel);
                rewardJewel = 0;
            }
            rewardWindow.SetActive(false);
        }
    }
    public void CloseGame()
    {
        // Refused during a spin; hiding the panel also hides the reward window without crediting
        // its prize.
        if (isClose == true)
        {
            this.gameObject.SetActive(false);
            rewardWindow.SetActive(false);
        }
    }
    /// <summary>
    /// 概率设置
    /// </summary>
    /// <returns></returns>
    private int SetProbability(int _index)
    {
        int r;
        if (_index == -1)
        {
            // r runs from 0 to 99, so the bands are percentages: slot 0 10%, slot 1 50%, slot 2
            // 3%, slot 3 2%, slot 4 30%, slot 5 5%.
            r = UnityEngine.Random.Range(0, 100);
        }
        else
        {
            return _index;
        }
        Debug.Log("概率值  :  " + r);
        if (r < 10)
        {
            // Non-multiplier slots store 1, replacing any multiplier left by an earlier spin.
            DataManager.Instance.SetTurntableRewardMultiple(1);
            return 0;
        }
        else if (r >= 10 && r < 60)
        {
            DataManager.Instance.SetTurntableRewardMultiple(3);
            return 1;
        }
        else if (r >= 60 && r < 63)
        {
            DataManager.Instance.SetTurntableRewardMultiple(1);
            return 2;
        }
        else if (r >= 63 && r < 65)
        {
            DataManager.Instance.SetTurntableRewardMultiple(1);
            return 3;
        }
        else if (r >= 65 && r < 95)
        {
            DataManager.Instance.SetTurntableRewardMultiple(2);
            return 4;
        }
        else if (r >= 95)
        {
            DataManager.Instance.SetTurntableRewardMultiple(1);
            return 5;
        }
        return 0;
    }
    public string UpdateTurntableRewardCountDown()
    {
        // The string -1 marks that no window is active, shown as free.
        if (DataManager.Instance.GetTurntableRewardCountDown() == "-1")
        {
            return "免费";
        }
        TimeSpan ts = new TimeSpan(0, 10, 0);
        // Remaining milliseconds of a 600,000 ms window started by Finish; 4 minutes after a spin
        // this is 360,000, formatted 00:06:00.
        long tick = (ts.Ticks / 10000) - (System.DateTime.UtcNow.ToJavascriptTicks() - Convert.ToInt64(DataManager.Instance.GetTurntableRewardCountDown()));
        if (tick <= 0)
        {
            // When the window ends, the marker and multiplier 1 are restored, so later calls
            // return free until the next spin.
            DataManager.Instance.SetTurntableRewardCountDown("-1");
            DataManager.Instance.SetTurntableRewardMultiple(1);
        }
        return GetSecondString(tick);
    }
    public string GetSecondString(long second)
    {
        // The argument is milliseconds. Days fold into hours, so 90,000,000 ms shows as 25:00:00.
        TimeSpan ts = TimeSpan.FromMilliseconds(second);
        return String.Format("{0:D2}:{1:D2}:{2:D2}", (ts.Days * 24) + ts.Hours, ts.Minutes, ts.Seconds);
    }
    /// <summary>
    /// 是否可抽奖
    /// </summary>
    private bool isLuckDraw = true;
}
