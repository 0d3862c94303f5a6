/*
 * Runs a seven-day sign-in panel. On enable it turns the stored sign-in count into a position in
 * the week and lights that many day marks. It compares today's date number with the stored last
 * sign-in date to choose between the claim view and the already-claimed view. Claiming, plain or
 * doubled through a rewarded ad, credits the day's diamonds, increments the stored count, saves
 * today's date and plays the panel's out animation. Receive and DoubleReceive read the days and
 * time fields that OnEnable computed.
 */
using MiveVex;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;

public class PunchTheClock_QY : MonoBehaviour
{
    public GameObject[] punchTheClockOK;

    /// <summary>
    /// Diamond reward for each of the seven days of the cycle, indexed by days (0 to 6).
    /// </summary>
    private int[] diamondAward = new int[] { 10, 20, 25, 35, 40, 40, 50 };
    public Text[] diamondAwardText;
    public Text doubleReceiveText;
    public Text diamondText;
    public Text doubleDiamondText;

    private int magnification = 2;
    public GameObject todayCompleted;
    public GameObject todayForCompleted;
    public GameObject closeButton;

    private int time;
    private int days;

    public GameObject freeAdButton;
    public GameObject gameObj;

    private void Start()
    {

        MainUITransition.Instance.SetAnimation(freeAdButton);
    }

    private void OnEnable()
    {
        doubleReceiveText.text = "X" + magnification;
        // Builds a date number as year*10000 + month*100 + day. This keeps later dates numerically
        // larger, so a plain integer comparison with the stored date works.
        time = (System.DateTime.Now.Year * 100 + System.DateTime.Now.Month) * 100 + System.DateTime.Now.Day;
        // Position within the week, for example a stored count of 9 gives 2, so the first two day
        // marks are lit and the reward shown is diamondAward[2].
        days = Singleton<DataManager>.Instance.GetPunchTheClockTotalNumber() % 7;

        for (int i = 0; i < 7; i++)
        {
            if (i < days)
            {
                punchTheClockOK[i].SetActive(true);
            }
            else
            {
                punchTheClockOK[i].SetActive(false);
            }

            diamondAwardText[i].text = diamondAward[i] + "";
        }


        // After a full week has been claimed today, the count is a multiple of 7 and days is 0.
        // Without this step no marks would show, so all seven are lit instead.
        if (days == 0 && Singleton<DataManager>.Instance.GetPunchTheClockTotalNumber() > 0 && time == Singleton<DataManager>.Instance.GetPunchTheClockTime())
        {
            for (int i = 0; i < 7; i++)
            {
                punchTheClockOK[i].SetActive(true);
            }
        }


        // A date newer than the stored one means today is not yet claimed. The claim view is shown
        // and the close button is hidden.
        if (time > Singleton<DataManager>.Instance.GetPunchTheClockTime())
        {

            todayCompleted.SetActive(false);
            closeButton.SetActive(false);

            todayForCompleted.SetActive(true);

            Debug.Log("今天未签到");
        }
        else
        {
            todayCompleted.SetActive(true);
            closeButton.SetActive(true);

            todayForCompleted.SetActive(false);
            Debug.Log("今天已签到");
        }

        // Today's reward uses the days value computed above, which stays within 0 to 6 because of
        // the modulo.
        diamondText.text = diamondAward[days] + "";
        doubleDiamondText.text = (diamondAward[days] * magnification) + "";

    }

    public void Receive()
    {
        Singleton<GameDataManager>.Instance.AddJewel(diamondAward[days]);

        // The count is increased by one per claim, and the next OnEnable turns it into the next
        // day of the cycle.
        Singleton<DataManager>.Instance.SetPunchTheClockTotalNumber(Singleton<DataManager>.Instance.GetPunchTheClockTotalNumber() + 1);
        Singleton<DataManager>.Instance.SetPunchTheClockTime(time);
        MainUITransition.Instance.AnimationPunchTheClock_Out();
        Debug.Log("签到时间：  " + time + "  已签到天数 ：  " + Singleton<DataManager>.Instance.GetPunchTheClockTotalNumber() + "  奖励  ：  " + diamondAward[days]);
    }

    public void DoubleReceive()
    {

        Singleton<AdManager>.Instance.UserCustomEvent("double_sign_tap");

        // Only a finished ad grants the doubled reward and records the sign-in. A failed or
        // skipped ad leaves the panel open with nothing saved.
        Singleton<AdManager>.Instance.ShowRewardedAds("PunchTheClock", (result) =>
        {
            switch (result)
            {
                case ShowResult.Finished:
                    Singleton<AdManager>.Instance.UserCustomEvent("double_sign_suc");

                    Singleton<GameDataManager>.Instance.AddJewel(diamondAward[days] * magnification);
                    Singleton<DataManager>.Instance.SetPunchTheClockTotalNumber(Singleton<DataManager>.Instance.GetPunchTheClockTotalNumber() + 1);
                    Singleton<DataManager>.Instance.SetPunchTheClockTime(time);
                    MainUITransition.Instance.AnimationPunchTheClock_Out();
                    Debug.Log("签到时间：  " + time + "  已签到天数 ：  " + Singleton<DataManager>.Instance.GetPunchTheClockTotalNumber() + "  奖励  ：  " + diamondAward[days]);
                    break;
                case ShowResult.Failed:
                    break;
                case ShowResult.Skipped:
                    break;
            }
        }, false);
    }

    /// <summary>
    /// Plays the out animation only; no sign-in is recorded.
    /// </summary>
    public void CloseGame()
    {
        MainUITransition.Instance.AnimationPunchTheClock_Out();

    }
}
