/*
 * Runs the level-up reward panel: it looks up the diamond reward for the reached level and shows
 * it both plain and tripled. The player can claim it directly or watch a rewarded ad for three
 * times the amount. Both paths record the level as awarded, credit the diamonds and return to the
 * main screen through Exit.
 */
using MiveVex;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;

public class PlayerLevelAward : BasePanel
{
    public Text LevelText;
    public Text DiamondsText;
    public Text ButtonDiamondsText;
    public Text TripleDiamondsText;
    public GameObject gameObj;
    private int diamond;
    /// <summary>
    /// Multiplier for the ad path; it is used both for the tripled label and for the amount
    /// credited.
    /// </summary>
    private int magnification = 3;
    public GameObject freeAdButton;

    private void Start()
    {
        MainUITransition.Instance.SetAnimation(freeAdButton);
    }

    private void OnEnable()
    {
        // The class table is read at Level - 1, so reaching level 5 reads entry 4.
        diamond = Singleton<TableManager>.Instance.GetPlayerClass(Singleton<GameDataManager>.Instance.userData.Level - 1).diamond;
        LevelText.text = "恭喜升到" + Singleton<GameDataManager>.Instance.userData.Level + "级";
        DiamondsText.text = diamond + "";
        ButtonDiamondsText.text = diamond + "";
        TripleDiamondsText.text = (diamond * magnification) + "";
    }

    public void Receive()
    {
        MainUITransition.CURRENT_OVERLAY = MainUITransition.MAIN;
        // The awarded level is stored before the diamonds are credited.
        Singleton<DataManager>.Instance.SetLastAwardLevel(Singleton<GameDataManager>.Instance.userData.Level);
        Singleton<GameDataManager>.Instance.AddJewel(diamond);
        this.gameObject.SetActive(false);
        Exit();
    }

    public void DoubleReward()
    {
        Singleton<AdManager>.Instance.UserCustomEvent("lvlup_diamond_tap");

        // The overlay is set back to main before the ad plays, whatever the ad's result.
        MainUITransition.CURRENT_OVERLAY = MainUITransition.MAIN;

        Singleton<AdManager>.Instance.ShowRewardedAds("PlayerLevelAward", (result) =>
        {
            switch (result)
            {
                case ShowResult.Finished:

                    Singleton<AdManager>.Instance.UserCustomEvent("lvlup_diamond_suc");

                    Singleton<DataManager>.Instance.SetLastAwardLevel(Singleton<GameDataManager>.Instance.userData.Level);
                    Singleton<GameDataManager>.Instance.AddJewel(diamond * magnification);
                    break;
                case ShowResult.Failed:
                    break;
                case ShowResult.Skipped:
                    break;
            }
            // Exit runs for every result, so a failed or skipped ad closes the panel without any
            // reward.
            Exit();
        }, false);
    }

    public override void Enter()
    {
        base.Enter();
    }

    /// <summary>
    /// Deactivates the panel after the base exit and then returns to the main UI; Receive and the
    /// ad callback both end here.
    /// </summary>
    public override void Exit()
    {
        base.Exit();
        this.gameObject.SetActive(false);
        MainUITransition.Instance.BackToMain();
    }
}
