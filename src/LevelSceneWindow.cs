/*
 * Component holding scene and rail selections plus name tables for level, scene and rail assets.
 * GetSceneName maps a lowercase scene key to its numbered scene name, and getLevelName maps a
 * 1-based level number to one of 35 level names. Both fall back to an arctic entry, and Awake and
 * Start do nothing.
 */
using System;
using UnityEngine;

public class LevelSceneWindow : MonoBehaviour
{
    public enum SceneNameEnum
    {
        Arctic, Korea, China, Japan, Egypt, Italy, Sea
    }

    public enum RailEnum
    {
        Railset_Flat_x2,
        Railset_Flat_x3,
        Railset_Flat_x4,
        Railset_Flat_x5,
        Railset_U_normal_x5,
        Railset_U_zigzag_x5,
    }

    public SceneNameEnum sceneNameEnum;

    [HideInInspector]
    public RailEnum railEnum;

    /// <summary>
    /// 35 entries cycling from arctic through sea every seven; the index is the level number minus
    /// one, so getLevelName(8) gives "Level_08_arctic_02".
    /// </summary>
    private string[] levelNames = {
        "Level_01_arctic_02",
        "Level_02_korea_02",
        "Level_03_china_02",
        "Level_04_japan_02",
        "Level_05_egypt_02",
        "Level_06_italy_02",
        "Level_07_sea_02",

        "Level_08_arctic_02",
        "Level_09_korea_02",
        "Level_10_china_02",
        "Level_11_japan_02",
        "Level_12_egypt_02",
        "Level_13_italy_02",
        "Level_14_sea_02",

        "Level_15_arctic_02",
        "Level_16_korea_02",
        "Level_17_china_02",
        "Level_18_japan_02",
        "Level_19_egypt_02",
        "Level_20_italy_02",
        "Level_21_sea_02",

        "Level_22_arctic_02",
        "Level_23_korea_02",
        "Level_24_china_02",
        "Level_25_japan_02",
        "Level_26_egypt_02",
        "Level_27_italy_02",
        "Level_28_sea_02",

        "Level_29_arctic_02",
        "Level_30_korea_02",
        "Level_31_china_02",
        "Level_32_japan_02",
        "Level_33_egypt_02",
        "Level_34_italy_02",
        "Level_35_sea_02",
    };

    /// <summary>
    /// Same order as SceneNameEnum; these are the values GetSceneName returns.
    /// </summary>
    [HideInInspector]
    public string[] sceneNames = { "01_arctic", "02_korea", "03_china", "04_japan", "05_egypt", "06_italy", "07_sea" };
    /// <summary>
    /// Same order and spelling as RailEnum.
    /// </summary>
    [HideInInspector]
    public string[] RailNames = { "Railset_Flat_x2", "Railset_Flat_x3", "Railset_Flat_x4", "Railset_Flat_x5", "Railset_U_normal_x5", "Railset_U_zigzag_x5" };

    public string obsPath = "";
    public string railPath = "";
    public static string sceneMapAssets = "";

    private void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {
    }

    public string GetSceneName(string _str)
    {
        // Matching is case-sensitive, and unknown keys return "arctic" rather than the numbered
        // "01_arctic".
        string sceneName = "arctic";
        switch (_str)
        {
            case "arctic":
                sceneName = "01_arctic";
                break;
            case "korea":
                sceneName = "02_korea";
                break;
            case "china":
                sceneName = "03_china";
                break;
            case "japan":
                sceneName = "04_japan";
                break;
            case "egypt":
                sceneName = "05_egypt";
                break;
            case "italy":
                sceneName = "06_italy";
                break;
            case "sea":
                sceneName = "07_sea";
                break;
        }

        return sceneName;
    }

    public string getLevelName(int _i)
    {
        // Out-of-range numbers, including 0 and anything above 35, are caught, logged with the
        // array length, and answered with the first level name.
        try
        {
            return levelNames[_i - 1];
        }
        catch (Exception)
        {
            Debug.Log(_i+","+levelNames.Length);
            return "Level_01_arctic_02";
        }
    }

}
