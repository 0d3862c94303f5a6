/*
 * Singleton component that loads localized strings and answers lookups by country code. Awake
 * parses the JSON cached in PlayerPrefs when it exists and its saved version matches the server's
 * (or no server data is loaded); otherwise it reads the bundled Resources text asset, caches it
 * and parses that. InitLanguageStrings splits the JSON into one key-to-text dictionary per code
 * (KR, JP, CN, TW, EN) kept in static AllLanguageDict, so the static lookups work once an instance
 * has awoken. Lookups fall back to English and then to the "-" marker; SetLanguage saves the new
 * code, refreshes LocalizedText objects and raises LanguageChanged.
 */
using System;
using System.Collections.Generic;
using GameSparks.Core;
using MoreMountains.Tools;
using TMPro;
using UnityEngine;

public class LanguageManager : Singleton<LanguageManager>
{

    /// <summary>
    /// Position i in a tutorial array becomes key "t" plus i as three digits in
    /// MakeLocalizedTutorialDict; GetLocalizedDic builds from tutorial_CN.
    /// </summary>
    public static string[] tutorial_KR = new string[]
        {"튜토리얼", "1 - 환영합니다", "2 - 조작 방법", "3 - 코인 획득", "4 - 블럭 피하기", "5 - 페인트 아이템", "6 - 블럭 파괴","7 - 피버발동", "8 - 끝",
            "여행을 떠나기 전에 연습을 하고 갑시다", "화면의 양쪽을 터치하여 캐릭터의 방향을 조종할 수 있습니다.", "좌우로 움직이면서 300코인을 획득해 보세요", "다른 색상의 블럭에 부딪히지 않으면서 주행하세요",
            "페인트 아이템을 획득하면 자신의 색상을 바꿀 수 있습니다", "캐릭터로 같은 색상 블럭을 파괴해보세요", "피버 발동!", "연습이 끝났습니다. 이제 신나는 모험을 떠날 준비가 되었습니다! 행운을 빌어요!",
            "구매 완료!", "선택", "선택됨",  "거리","미션", "구매", "닫기","설정","음악","효과음","연습" ,"재시작","코인이 부족합니다","보석이 부족합니다", "작은 코인 상자",
             "코인 상자", "큰 코인 상자", "착지성공 범위증가", "Flip시 코인 추가", "피해 감소", "추가 회복", "착지 무적시간 증가", "최대체력",
            "화면을 누르고 좌우로 밀어서\n장애물을 피하세요.", "색상 터널을 지나면\n당신의 색상이 변경되요.","같은 색상을 부딪혀서\n줄어들고 있는 체력을 채우세요.", "점프 중에 손을 떼면 천천히 회전합니다.\n완벽한 착지하여 체력을 회복해 보세요.",
            "완벽하게 해냈군요!\n다음 레벨에 도전하세요!", "축하합니다. 첫 보급상자를 획득했습니다.\n여기를 눌러서 확인해 보세요.", "선물상자를 눌러서 보상을 확인하세요.", "자! 이제 첫번째 여행을 떠나볼까요?",
            "케릭터를 레벨업 하여\n더 먼곳까지 도전하세요.", "레벨업 버튼을 눌러서 케릭터의\n능력치를 올리세요.", "새로운 보드를 획득했어요.\n더 좋은 보드로 새로운 기록에 도전해 보세요.",

        };
    public static string[] tutorial_EN = new string[]
    {"Tutorial", "1 - Welcome", "2 - How to Play", "3 - Get Coins", "4 - Dodge Blocks", "5 - Paint Items", "6 - Hit Blocks", "7 - Fever Mode", "8 - Complete",
        "Let's practice before you begin.", "Touch the sides of the screen to move around your character.", "Move left and right to get 300 coins", "Try going without bumping into other colored blocks",
        "Get paintballs to change your color.", "Hit the same color block of your character.", "Fever Mode!", "You've completed a practice round. Let's get ready to go on a real journey! Good luck!",
        "Purchase complete!", "Equip", "Equipped","DISTANCE","MISSION", "Buy", "Close", "SETTINGS", "MUSIC",
        "SFX", "TUTORIAL", "RETRY", "Not enough coin", "Not enough gem", "fistful of coin", "pouch of coin", 
        "box of coin", "Perfect landing range", "Extra coins during flip",
        "Damage reduction","Additional recovery",
        "Landing fever time", "Maximum health", "Drag your finger to move your character.",
        "When you go through a tunnel, your color will be changed to the tunnel's color.","Hit the same color block of your character to recover.",
        "Try a perfect landing.\nIf you succeed, you'll recover and get some coin.", "You did well!\nGo to the next step.", "Congratulations! You've got the first supply box.\nCheck it out.","Click on the box to get the reward.",
        "Let's start first adventure.","Level up your character to reach the goal.", "Click to level up.", "You've got a new board.\nCheck it out."


    };
    public static string[] tutorial_JP = new string[]
    {"チュートリアル", "1-Wecome", "2-操作方法", "3-コイン獲得", "4-ブロック回避", "5-ペイント", "6-ブロック破壊", "7-フィーバー発動", "8-終わり",
        "冒険に出る前に練習をしてみよう！", "画面をタップしてキャラクターを動かせるよ。",
        "左右に動いて300コインをゲットしよう。", "ブロックをうまく避けて進もう。", "ペイントアイテムは色が変わるよ。",
        "キャラクターで同じ色のブロックを破壊しよう。", "フィーバー！", "分かったかな？さぁ、冒険に出かけよう！",
        "購買完了", "選択", "装備済", "距離","ミッション" ,"購入", "キャンセル", "設定", "BGM",
        "効果音", "チュートリアル", "リスタート", "コインがたりません", "ジェムがたりません", "コイン 100,000個", "コイン 200,000個", 
        "コイン 500,000個", "Perfect landing range", "Extra coins during flip",
        "Damage reduction","Additional recovery",
        "Landing fever time", "Maximum health", "Drag your finger to move your character.",
        "When you go through a tunnel, your color will be changed to the tunnel's color.","Hit the same color block of your character to recover.",
        "Try a perfect landing.\nIf you succeed, you'll recover and get some coin.", "You did well!\nGo to the next step.", "Congratulations! You've got the first supply box.\nCheck it out.","Click on the box to get the reward.",
        "Let's start first adventure.","Level up your character to reach the goal.", "Click to level up.", "You've got a new board.\nCheck it out."
    };
    public static string[] tutorial_CN = new string[]
    {"教程", "1 - 欢迎", "2 - 操作方法", "3 - 获得金币", "4 - 躲避方块", "5 - 彩色魔法球", "6 - 破坏方块","7 - 极速模式", "结束",
        "出发前，我们先来练习一下吧！", "点击画面两侧可以操纵方向", "试试左右移动，并且获得300个金币", "碰撞不同色减少能量", "获得彩色魔法球可以变换角色的颜色",
        "破坏与角色相同颜色的方块", "发动极速模式", "练习结束了。现在准备开始冒险了！祝你好运！", "完成购买", "选择", "装备",
        "距离", "任务", "购买", "关闭", "设置", "背景音乐", "音效", "教程", "重试", "没有足够金币", "没有足够宝石", "COIN碎片", "COIN小袋子", 
        "COIN箱子", "完美着陆范围", "翻转过程中的额外金币", "伤害减少","额外恢复", "落地预热时间", "最大健康值",
        "拖动手指移动角色.","当你穿过隧道时，你的颜色会变成隧道的颜色。","可以通过碰撞与角色颜色相同的障碍来恢复能量",
        "尝试一次完美着陆\n如果成功了，你会恢复并得到一些硬币。","干得漂亮！\n进入下一步。","祝贺你！你获得了第一个供应箱。 \n点开查看。","点击箱子获得奖励。",
        "让我们开启第一段冒险。","升级你的角色达到目标。", "点击升级。", "你得到了新的滑板。\n点击查看。"


    };
    public static string[] tutorial_TW = new string[]
    {"教程","1 - 歡迎","2 - 操作方法","3 - 獲得金幣","4 - 躲避方塊","5 - 彩色魔法球","6 - 破壞方塊","7 - 極速模式","結束",
        "出發前，我們先來練習壹下吧！","點擊畫面兩側可以操縱方向","試試左右移動，並且獲得300個金幣","躲避其他顏色的方塊，向前滑行","獲得彩色魔法球可以變換角色的顏色",
       "破壞與角色相同顏色的方塊","發動極速模式","練習結束了。現在準備開始冒險了！祝妳好運！", "完成購買","選擇","裝備",
        "DISTANCE", "MISSION","Buy","Close","SETTINGS","MUSIC","SFX","TUTORIAL","RETRY","Not enough coin","Not enough gem","COIN碎片", "COIN小袋子",
        "COIN箱子","Perfect landing range", "Extra coins during flip",
            "Damage reduction","Additional recovery",
            "Landing fever time", "Maximum health", "Drag your finger to move your character.",
            "When you go through a tunnel, your color will be changed to the tunnel's color.","Hit the same color block of your character to recover.",
            "Try a perfect landing.\nIf you succeed, you'll recover and get some coin.", "You did well!\nGo to the next step.", "Congratulations! You've got the first supply box.\nCheck it out.","Click on the box to get the reward.",
            "Let's start first adventure.","Level up your character to reach the goal.", "Click to level up.", "You've got a new board.\nCheck it out.",

    };

    public TMP_FontAsset fontKo;
    public TMP_FontAsset fontCN;
    public TMP_FontAsset fontTW;
    public TMP_FontAsset fontJP;
    public TMP_FontAsset fontEn;

    /// <summary>
    /// PlayerPrefs keys for the chosen country code, the cached data version and the cached JSON
    /// text.
    /// </summary>
    public const string deviceSavedCountryCodeKey = "CountryKey";
    public const string versionKey = "LanguageVersion";
    public const string savedStringKey = "LanguageDictionaly";

    /// <summary>
    /// Null until InitLanguageStrings runs; lookups before that return "" or null.
    /// </summary>
    private static Dictionary<string, Dictionary<string, string>> AllLanguageDict;

    public delegate void LanguageMgrHandler();
    /// <summary>
    /// Raised without arguments after the LocalizedText refresh, so handlers must fetch any strings
    /// they need themselves.
    /// </summary>
    public static event LanguageMgrHandler LanguageChanged;

    public static string GetCountryCode()
    {
        string ccode = PlayerPrefs.GetString(deviceSavedCountryCodeKey, "");
        // An empty saved value is treated like no saved value, so both yield "CN".
        if (ccode == "")
        {
            return "CN";
        }
        else
        {
            return ccode;
        }
    }

    public static string SetCountryCode(string newCountryCode)
    {
        // Only persists the code; SetLanguage is the path that also refreshes displayed text.
        PlayerPrefs.SetString(deviceSavedCountryCodeKey, newCountryCode);
        return newCountryCode;
    }

    protected override void Awake()
    {
        base.Awake();
        string LanguageDic = PlayerPrefs.GetString(savedStringKey, "");
        if (!string.IsNullOrEmpty(LanguageDic)) {
            string version = PlayerPrefs.GetString(versionKey, "0");
            // A null server data object counts as a match, so the cache is used without server
            // data; otherwise the saved version, "0" if never saved, is compared with the server's
            // string.
            if (GlobalProperties.data == null || version.Equals(GlobalProperties.data.GetString(versionKey)))
            {
                InitLanguageStrings(LanguageDic);
            }
            else
            {
                // Saves the server version before reloading, so a later Awake with the same server
                // version takes the cache path.
                PlayerPrefs.SetString(versionKey, GlobalProperties.data.GetString(versionKey));
                GetLanguageDicFromServer();
            }
        }
        else
        {

            // With no cache the version key is not written, so the next launch compares the stored
            // or default version against the server's.
            GetLanguageDicFromServer();
        }
        
        // Defaults to "CN" only when no language choice has been saved yet.
        if (!PlayerPrefs.HasKey(deviceSavedCountryCodeKey))
            PlayerPrefs.SetString(deviceSavedCountryCodeKey, "CN");

    }

    void GetLanguageDicFromServer()
    {
        // Reads the TextAsset named Language under Resources and caches its text, so later
        // launches can skip this load.
        string json = Resources.Load<TextAsset>("Language").ToString();
        PlayerPrefs.SetString(savedStringKey, json);
        InitLanguageStrings(json);
    }

    void InitLanguageStrings(string json)
    {
        // The cast requires the JSON to be an object at the top level.
        Dictionary<string, object> dictionaly = (Dictionary<string, object>)GSJson.From(json);

        // Replaces any earlier dictionaries wholesale, so a repeated call leaves no stale keys.
        AllLanguageDict = new Dictionary<string, Dictionary<string, string>>();
        Dictionary<string, string> KoDict = new Dictionary<string, string>();
        Dictionary<string, string> JPDict = new Dictionary<string, string>();
        Dictionary<string, string> CNDict = new Dictionary<string, string>();
        Dictionary<string, string> TWDict = new Dictionary<string, string>();
        Dictionary<string, string> EnDict = new Dictionary<string, string>();

        foreach (var item in dictionaly){
            // Every entry other than "_id" must be an object with string values for all five
            // codes, or the cast or indexer throws; e.g.
            // {"k":{"KR":"a","JP":"b","CN":"c","TW":"d","EN":"e"}} stores "e" under "k" in the EN
            // dictionary.
            if (!item.Key.Equals("_id")){
                KoDict.Add(item.Key, (string)((Dictionary<string, object>)item.Value)["KR"]);
                JPDict.Add(item.Key, (string)((Dictionary<string, object>)item.Value)["JP"]);
                CNDict.Add(item.Key, (string)((Dictionary<string, object>)item.Value)["CN"]);
                TWDict.Add(item.Key, (string)((Dictionary<string, object>)item.Value)["TW"]);
                EnDict.Add(item.Key, (string)((Dictionary<string, object>)item.Value)["EN"]);
            }
            
        }
        AllLanguageDict.Add("KR", KoDict);
        AllLanguageDict.Add("JP", JPDict);
        AllLanguageDict.Add("CN", CNDict);
        AllLanguageDict.Add("TW", TWDict);
        AllLanguageDict.Add("EN", EnDict);

    }

    static void LanguageChangeHasOccurred()
    {
        // Unity's FindObjectsOfType returns only active objects, so disabled LocalizedText
        // components are not refreshed here.
        LocalizedText[] localizedTextArr = FindObjectsOfType<LocalizedText>();

        for (int i = 0; i < localizedTextArr.Length; i++)
        {
            localizedTextArr[i].RefreshByCurrentCountryCode();
        }

        // Null check because the event has no handlers until something subscribes.
        if (LanguageChanged != null)
            LanguageChanged();
    }

    public static void SetLanguage(string lang)
    {
        // The code is saved before the refresh so GetCountryCode already returns the new value
        // while LocalizedText objects update.
        SetCountryCode(lang);
        LanguageChangeHasOccurred();
    }

    private static Dictionary<string, string> MakeLocalizedTutorialDict(string[] values)
    {
        Dictionary<string, string> resultDict = new Dictionary<string, string>();
        for (int i = 0; i < values.Length; i++)
        {
            // Pads the index to three digits: 0 becomes "t000", 12 becomes "t012".
            string key = string.Format("t{0:000}", i);
            resultDict.Add(key, values[i]);
        }
        return resultDict;
    }

    public static string GetCurrentLanguageByCountryCode(string key, string defaultString = null)
    {
        string str = GetStringByCountryCode(GetCountryCode(), key);
        // The "-" marker becomes defaultString, null unless given; the "" returned before
        // initialization passes through unchanged.
        if(str.Equals("-"))
            return defaultString;
        return str;
    }

    public static string GetStringByCountryCode(string countryCode, string key)
    {
        if (AllLanguageDict == null)
            return "";

        Dictionary<string, string> languageDict;
        // A code with no dictionary, such as "FR", falls back to the EN dictionary.
        AllLanguageDict.TryGetValue(countryCode, out languageDict);
        if (languageDict == null)
        {
            AllLanguageDict.TryGetValue("EN", out languageDict);
        }
        string result = null;
        languageDict.TryGetValue(key, out result);
        // A key missing from the chosen language is retried in English; if English lacks it too, a
        // log line is written and "-" is returned.
        if (result == null)
        {
            if (AllLanguageDict.TryGetValue("EN", out languageDict))
            {
                if (languageDict.TryGetValue(key, out result))
                {
                    return result;
                }
                else
                {
                    Debug.Log("Language Error : Not Exist key");
                    return "-";
                }
            }
            else
            {
                Debug.Log("Language Error : Not EN dict");
                return "-";
            }
        }
        return result;
    }

    public static Dictionary<string, string> GetLocalizedDic(string countryCode)
    {
        // Null before initialization, not an empty dictionary.
        if (AllLanguageDict == null)
            return null;

        Dictionary<string, string> languageDict;
        AllLanguageDict.TryGetValue(countryCode, out languageDict);
        if (languageDict == null)
        {
            // Unknown codes get a new dictionary built from tutorial_CN on each call, not the
            // parsed language data.
            return MakeLocalizedTutorialDict(tutorial_CN);
        }
        return languageDict;
    }
}
