/*
 * Decides whether the ad balloon button is visible, using a daily show cap and a minimum interval
 * read from PlayerPrefs. BtnInfo runs on enable and then about once a minute from Update. It asks
 * IsAdballoonReady for the verdict and finally hides both buttons whenever the current overlay is
 * not MAIN. Every branch of BtnInfo hides noAdsBtn.
 */
using GameSparks.Api.Responses;
using GameSparks.Core;
using MiveVex;
using MoreMountains.Tools;
using System;
using UnityEngine;

public class AdBalloonManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it points at the most recently awakened instance.
    /// </summary>
    public static AdBalloonManager instance;
    public AdBalloonBtn btn, noAdsBtn;
    private float timer = 0;
    private void Awake()
    {
        instance = this;        
    }

    private void OnEnable()
    {
        BtnInfo();
    }

    
    public void BtnInfo()
    {
        if (Singleton<GameDataManager>.IsExist() && Singleton<GameDataManager>.Instance.userData != null)
        {
            if (Singleton<AdManager>.IsExist())
            {
                if (IsAdballoonReady())
                {
                    btn.gameObject.SetActive(true);
                    noAdsBtn.gameObject.SetActive(false);
                }
                else
                {
                    btn.gameObject.SetActive(false);
                    noAdsBtn.gameObject.SetActive(false);
                }
            }
            else
            {
                Debug.Log("AdManager is not exist!");
                if (btn)
                {
                    btn.gameObject.SetActive(false);
                }
                if (noAdsBtn)
                {
                    noAdsBtn.gameObject.SetActive(false);
                }
            }
        }
        // Applied last, so it overrides the readiness result whenever another overlay is current,
        // even when GameDataManager is absent.
        if(MainUITransition.CURRENT_OVERLAY!= MainUITransition.MAIN)
        {
            btn.gameObject.SetActive(false);
            noAdsBtn.gameObject.SetActive(false);
        }
    }

    public bool IsAdballoonReady()
    {
        
        // A missing value parses as 0, so the interval check passes once the current tick value
        // reaches the interval.
        long lastAdTime = Int64.Parse(PlayerPrefs.GetString("skipMissionTime", "0"));

        string[] splitName = PlayerPrefs.GetString("AdDayKeyAdBalloonDay", "0_1").Split('_');
        long lastAdDay = Int64.Parse(splitName[0]);
        // The stored value has the form "<day>_<count>". The default "0_1" gives day 0, and the
        // lastAdDay != 0 test then lets the cap check pass.
        int showCnt = int.Parse(splitName[1]);

        //---하루 최대 3회 ---
        if (MiveVexUtil.GetTimeSpan(lastAdDay).TotalDays < 1 && lastAdDay != 0 && showCnt > 2)
        {
            return false;
        }

        if (lastAdTime + GlobalProperties.GetIntWithPlayerPrefs ("AdballoonInterval", 300000) <= MiveVexUtil.ToJavascriptTicks(DateTime.UtcNow))
        {
            Debug.Log ("video flag true.....................");
            return true;
        }
        return false;
    }

    private void Update()
    {
        // Accumulates real frame time and resets after passing 60, so BtnInfo reruns roughly every
        // 60 seconds while the object is active.
        timer += Time.deltaTime;
        if (timer > 60)
        {
            timer = 0;
            BtnInfo();
        }
    }
}
