/*
 * Static store of game tuning values and a map from Unity SystemLanguage to two-letter country
 * codes. Most values are plain static fields with fixed defaults; GetInt reads integers from the
 * GameSparks GSData held in `data` once it has been set, falling back to a default, while
 * GetIntWithPlayerPrefs reads the device's PlayerPrefs instead. LanguageManager compares its
 * cached version against a string in `data`, so that check only runs after `data` is assigned.
 */
using System;
using System.Collections.Generic;
using GameSparks.Core;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// 서버에 등록된 데이터, 타입의 안정성과 명시성을 위해 불변데이터를 관리한다.
///
/// 이 클래스는 정적이며 변경되지 않는 게임 서버측의 데이터를 로드하여 정적 클래스 멤버로 관리한다.
/// 모든 프로퍼티는 서버에서의 데이터가 변경되지 않으면 결코 바뀌지 않아야 한다.
/// 자주 변경되는 데이터는 다른 정적클래스를 활용하라. GameValues 참고.
///
/// 궂이 서버에서 가져올 필요가 없는 데이터나 클라이언트의 옵션 또는 저장되는 데이터는 따로 정적클래스로 관리한다.
/// </summary>
public class GlobalProperties
{
    /// <summary>
    /// Several languages share a code: English, Basque and Unknown map to "US", Chinese and
    /// ChineseSimplified to "CN", Catalan and Spanish to "ES". Each language key appears once, as a
    /// dictionary initializer throws on duplicate keys.
    /// </summary>
    public static readonly Dictionary<SystemLanguage, string> COUTRY_CODES = new Dictionary<SystemLanguage, string>()
    {
        {SystemLanguage.Afrikaans,"ZA"},
        {SystemLanguage.Arabic,"SA"},
        {SystemLanguage.Basque,"US"},
        {SystemLanguage.Belarusian,"BY" },
        {SystemLanguage.Bulgarian,"BJ" },
        {SystemLanguage.Catalan,"ES"},
        {SystemLanguage.Chinese,"CN" },
        {SystemLanguage.Czech ,"HK"},
        {SystemLanguage.Danish ,"DK"},
        {SystemLanguage.Dutch,"BE" },
        {SystemLanguage.English,"US" },
        {SystemLanguage.Estonian,"EE"},
        {SystemLanguage.Faroese,"FU" },
        {SystemLanguage.Finnish ,"FI"},
        {SystemLanguage.French,"FR" },
        {SystemLanguage.German,"DE" },
        {SystemLanguage.Greek,"JR" },
        {SystemLanguage.Hebrew,"IL" },
        {SystemLanguage.Icelandic ,"IS"},
        {SystemLanguage.Indonesian ,"ID"},
        {SystemLanguage.Italian ,"IT"},
        {SystemLanguage.Japanese ,"JP"},
        {SystemLanguage.Korean ,"KR"},
        {SystemLanguage.Latvian ,"LV"},
        {SystemLanguage.Lithuanian ,"LT"},
        {SystemLanguage.Norwegian ,"NO"},
        {SystemLanguage.Polish ,"PL"},
        {SystemLanguage.Portuguese ,"PT"},
        {SystemLanguage.Romanian ,"RO"},
        {SystemLanguage.Russian ,"RU"},
        {SystemLanguage.SerboCroatian ,"SP"},
        {SystemLanguage.Slovak ,"SK"},
        {SystemLanguage.Slovenian ,"SI"},
        {SystemLanguage.Spanish ,"ES"},
        {SystemLanguage.Swedish ,"SE"},
        {SystemLanguage.Thai ,"TH"},
        {SystemLanguage.Turkish ,"TR"},
        {SystemLanguage.Ukrainian ,"UA"},
        {SystemLanguage.Vietnamese ,"VN"},
        {SystemLanguage.ChineseSimplified ,"CN"},
        {SystemLanguage.ChineseTraditional ,"TW"},
        {SystemLanguage.Unknown ,"US"},
        {SystemLanguage.Hungarian ,"HU"}
    };

    // Device Data

    public static GSData data;
    public static int DefaultCoin = 0;
    public static int DefaultJewel = 0;

    /// <summary>
    /// Readable everywhere but assignable only inside this class; until assigned it is 0.
    /// </summary>
    public static int coinMultiplier { get; private set;}

    public static int reviveJewel = 2;
    public static int reviveJewelMultiplierPerDie = 2;
    public static int currentReviveJewel = 1;

    public static int _bronzeCoinPrice = 1;
    public static int _silverCoinPrice = 5;
    public static int _goldCoinPrice = 10;

    /// <summary>
    /// The four ad box chances total 100.
    /// </summary>
    public static int percentOf5minAdbox = 25;
    public static int percentOf30minAdbox = 25;
    public static int percentOf120minAdbox = 25;
    public static int percentOf360minAdbox = 25;

    //미니게임 코인값
    public static int minigameCoin = 60;

    /// <summary>
    /// Six item chances, each 15.
    /// </summary>
    public static float artifactPercent = 15;
    public static float magnetPercent = 15;
    public static float heartPercent = 15;
    public static float flyPercent = 15;
    public static float rocketPercent = 15;
    public static float adBoxPercent = 15;

    public static int DistanceTravelledMultiplier = 1;
    public static int CoinsCollectedMultiplier = 1;
    public static int HighComboCountMultiplier = 30;
    public static int FlipScoreMultiplier = 10;
    public static int MissionCompleteScoreMultiplier = 1000;

    public static int ShowPackageBuyPerViewAdsCount = 10;
    public static int ShowPromotionPopupPerOpenMain = 10;

    public static int LikeUsRewards = 1;

    public static int GetInt(string propertyKey, int defalutValue = 0)
    {
        // Returns the default both when no server data is loaded and when the key is absent, since
        // GSData.GetInt gives a nullable int; e.g. GetInt("k", 5) with data null returns 5.
        return data == null ? defalutValue : data.GetInt(propertyKey) ?? defalutValue;
    }

    public static int GetIntWithPlayerPrefs(string propertyKey, int defaultValue = 0)
    {
        // Reads only the locally saved value and ignores `data`; the default is returned when the
        // key was never saved.
        return PlayerPrefs.GetInt(propertyKey, defaultValue);
    }
}
