/*
 * Reward popup that grants jewels for a watched ad. Awake shrinks the ad button, background and
 * jewel icon to zero, and SetModelInfo grows them back over 0.3 s and stores the jewel amount. A
 * finished ad, reached through BasePopup.AdClickHandler, calls VideoFinish. It adds the jewels,
 * raises a per-day ad counter kept in PlayerPrefs and closes the popup.
 */
using System;
using UnityEngine;
using MoreMountains.Tools;
using MiveVex;
using UnityEngine.UI;

public class ADballoonPopup : BasePopup
{
    public Text jewelTxt;
    private int jewel;
    private int adDayCount;

    public GameObject bg;
    public GameObject jewelObj;

    public override void Awake()
    {
        base.Awake();
        adBtn.transform.localScale = Vector3.zero;
        bg.transform.localScale = Vector3.zero;
        jewelObj.transform.localScale = Vector3.zero;
    }

    public override void Start()
    {
        base.Start();
    }

    public override void OnEnable()
    {
        base.OnEnable();
    }

    public override void VideoFinish()
    {
        base.VideoFinish();
        Singleton<GameDataManager>.Instance.AddJewel(jewel);

        // Stored as "<ticks>_<count>"; a count stored a day or more ago starts again from 0.
        var adDay = PlayerPrefs.GetString("AdDayKeyAdBalloonDay", "0_1");
        adDayCount = int.Parse(adDay.Split('_')[1]);
        if (MiveVexUtil.GetTimeSpan(long.Parse(adDay.Split('_')[0])).TotalDays >= 1) adDayCount = 0;
        // Example: a stored count of 3 saved an hour ago becomes 4, while the same count saved two
        // days ago becomes 1.
        adDayCount++;

        PlayerPrefs.SetString("skipMissionTime",MiveVexUtil.ToJavascriptTicks(DateTime.UtcNow).ToString());
        PlayerPrefs.SetString("AdDayKeyAdBalloonDay", MiveVexUtil.ToJavascriptTicks(DateTime.UtcNow).ToString() + "_" + adDayCount);
        CloseHandler();
    }

    public override void SetModelInfo(object _data, string _coin ,CoinType _coinType)
    {
        LeanTween.scale(adBtn,Vector3.one,0.3f);
        LeanTween.scale(bg,Vector3.one,0.3f);
        LeanTween.scale(jewelObj,Vector3.one,0.3f);
        // _data must be a boxed int, or the cast throws. base.SetModelInfo isn't called here, so
        // CoinText and coinType stay unset for this popup.
        jewel = (int)_data;
        jewelTxt.text = _coin.ToString();
    }

    public override void CoinClickHandler()
    {
        base.CoinClickHandler();
        CloseHandler();
    }

    public void Buy()
    {
    }

    public override void Update()
    {
        base.Update();
    }

    public override void CloseHandler()
    {
        base.CloseHandler();
    }
}
