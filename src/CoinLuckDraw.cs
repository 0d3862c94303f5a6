/*
 * Runs the multiplier draw offered after a level win. When a rewarded ad finishes, StartMave rolls
 * a multiplier from SkateIndex, starts the roller sound and animation, stores the start time in
 * PlayerPrefs and fires starDrawDele. Three seconds later StopMoveIE fires readyDrawDele so a
 * listener can slow the reel. CoinAward pays out once per draw by handing the multiplier to
 * UIWinCanvas and starting its HomeLevel coroutine. Update also pays out if the stored start time
 * is more than 6000 ToJavascriptTicks units old.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MoreMountains.Tools;
using MiveVex;
using System;
using MiveVex.UI;
using MoreMountains.InfiniteRunnerEngine;

public class CoinLuckDraw : MonoBehaviour
{
    public Text[] multipleText;
    public CoinStartDrawDele starDrawDele;
    public CoinStopDrawDele readyDrawDele;
    public int multiple;
    public long coin;
    long totalCoin;
    bool isReceive;
    bool isStartMave;
    public GameObject rockerAnimation;
    public GameObject coinLuckDrawBg;
    public ParticleSystem upgrade03;

    AudioSource audioSource;
    private void Awake()
    {
        

    }

    private void OnEnable()
    {
        upgrade03.Stop();
        // coin is read again each time the panel opens, so it follows the current win screen's
        // Cion value.
        coin = Singleton<GUIManager>.Instance.UIWinCanvas.GetComponent<MiveVex.UI.UIWinCanvas>().Cion;
        isStartMave = false;
        for (int i = 0; i < multipleText.Length; i++)
        {
            // Random.Range with int arguments excludes the upper bound, so each label shows X4 to
            // X10. multiple is not set from these labels.
            multipleText[i].text = "X" + UnityEngine.Random.Range(4, 11)+"";
            multipleText[0].text = "X10";
        }
    }

    private void Update()
    {
        // Any value other than "-1" means a draw started and has not been paid. The stamp lives in
        // PlayerPrefs, so it survives closing the panel or the app and is acted on the next time
        // this component updates.
        if (GetSkateboardDraw() != "-1")
        {
            long totalTime = MiveVexUtil.ToJavascriptTicks(DateTime.UtcNow);
            long disTime = Convert.ToInt64(GetSkateboardDraw());
            // This is a fallback payout in case the reel never reaches SkateboardAward. The stamp
            // is cleared first so the check cannot fire again on the next frame.
            if ((totalTime - disTime) > 6000)
            {
                SetSkateboardDraw("-1");
                CoinAward();
            }
        }
    }

    /// <summary>
    /// 开始翻牌
    /// </summary>
    public void StartMave()
    {
        // isStartMave blocks a second ad while a draw runs. It is cleared only in OnEnable, so the
        // player gets one draw each time the panel opens.
        if (!isStartMave)
        {
            Singleton<AdManager>.Instance.ShowRewardedAds("CoinLuckDraw", (result) =>
             {
                 switch (result)
                 {
                     // A failed or skipped ad changes nothing, so the player can try again.
                     case ShowResult.Failed:
                     case ShowResult.Skipped:
                         break;
                     case ShowResult.Finished:
                         audioSource = Singleton<SoundManager>.Instance.PlaySoundOneTime(Singleton<SoundManager>.Instance.RollerDraw);
                         isStartMave = true;
                         isReceive = false;
                         // For example, coin 200 and a roll of 7 give totalCoin 1400. totalCoin is
                         // only logged; CoinAward passes the multiplier, not the total, to
                         // UIWinCanvas.
                         multiple = SkateIndex();
                         totalCoin = coin * multiple;
                         StartCoroutine("StopMoveIE");
                         rockerAnimation.GetComponent<RockerAnimationScript>().PlayAnimation();
                         SetSkateboardDraw(MiveVexUtil.ToJavascriptTicks(DateTime.UtcNow).ToString());
                         Debug.Log("关卡奖励金币： " + coin + "  倍率：  " + multiple + "   总金币 ：  " + totalCoin);
                       
                         if (starDrawDele != null)
                             starDrawDele();
                       
                         break;

                 }
             }, false);
            
            
        }
    }
    /// <summary>
    /// 开始减速
    /// </summary>
    public void StopMove()
    {
        if (readyDrawDele != null)
            readyDrawDele();
    }
    /// <summary>
    /// 停止翻牌
    /// </summary>
    IEnumerator StopMoveIE()
    {
        yield return new WaitForSeconds(3);
        StopMove();
    }

    /// <summary>
    /// 旋转后领取奖励
    /// </summary>
    public void SkateboardAward()
    {
        CoinAward();

    }
    /// <summary>
    /// 领取奖励
    /// </summary>
    public void CoinAward()
    {
        // This guards against paying twice. ReturnZero's SkateboardAward,
        // CoinLuckDrawBg.SerCoinLuckDraw and the Update fallback can all reach this method.
        if (isReceive)
        {
            Debug.Log("已领取");
            return;
        }
        // audioSource is only assigned in the Finished branch. The draw timer is cleared so a
        // later draw does not run the fallback on a stale start time.
        audioSource?.Stop();
        SetSkateboardDraw("-1");
        isReceive = true;
        // Resets the stored lottery progress and empties the Raffle fill bar.
        PlayerPrefs.SetFloat("Multiple_Lottery", 0);
        Singleton<GUIManager>.Instance.UIWinCanvas.GetComponent<MiveVex.UI.UIWinCanvas>().GetChildByName("Raffle").GetComponent<Image>().fillAmount = 0;
        Singleton<GUIManager>.Instance.UIWinCanvas.GetComponent<MiveVex.UI.UIWinCanvas>().Double = multiple;
        StartCoroutine(Singleton<GUIManager>.Instance.UIWinCanvas.GetComponent<MiveVex.UI.UIWinCanvas>().HomeLevel(3, 1));
    }

    string GetSkateboardDraw()
    {
      return PlayerPrefs.GetString("QY_SkateboardDrawTime", "-1");
    }
    void SetSkateboardDraw(string number)
    {
      
        PlayerPrefs.SetString("QY_SkateboardDrawTime", number);
    }

    /// <summary>
    /// 关闭
    /// </summary>
    public void CloseGame()
    {
        // Closing is refused once a draw has started, because disabling this object would stop its
        // coroutines.
        if (isStartMave == false)
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 返回倍率值
    /// </summary>
    /// <returns></returns>
    int SkateIndex()
    {
        // Int Range excludes 100, so index runs from 1 to 99 and each band below is half-open. For
        // example, index 42 falls in 35–64 and returns 7.
        int index = UnityEngine.Random.Range(1, 100);
        int rid = 0;
        /*---10%---*/
        if (index < 10)
        {
            rid = 4;
        }
        /*---10%---*/
        else if (index >= 10 && index < 20)
        {
            rid = 5;
        }
        /*---15%---*/
        else if (index >= 20 && index < 35)
        {
            rid = 6;
        }
        /*---30%---*/
        else if (index >= 35 && index < 65)
        {
            rid = 7;
        }
        /*---15%---*/
        else if (index >= 65 && index < 80)
        {
            rid = 8;
        }
        /*---10%---*/
        else if (index >= 80 && index < 90)
        {
            rid = 9;
        }
        /*---10%---*/
        else if (index >= 90 && index < 100)
        {
            rid = 10;
        }
        Debug.Log("随机数： " + index + " 对应倍率 ：" + rid);
        return rid;
    }


}
