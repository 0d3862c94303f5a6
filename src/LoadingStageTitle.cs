/*
 * Writes the level label on the loading screen. Start calls Init, which reads the current chapter
 * level from GameDataManager.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

using MiveVex;
using MoreMountains.Tools;

public class LoadingStageTitle : MonoBehaviour
{
    public TextMeshProUGUI CityNameText;
    public TextMeshProUGUI DifficultyText;
    public GameObject NewBadge;
    public Sprite InfiniteSprite;
    string cityName;
    string diffString;
    public List<GameObject> starList;
    public List<TextMeshProUGUI> startextList;
    public List<Text> textList;
	public List<GameObject> TopStart;
    public Text LevelText;
    public RectTransform starback;
    // Start is called before the first frame update
    void Start()
    {
        Init();
    }

    public void Init()
    {
        var chapterLevel = Singleton<GameDataManager>.Instance.GetCurrChapterLevel();
        var chapterName = chapterLevel.chapterName;
        // chapterID is used as an index into chapterList, so it must lie within that list.
        var difficalt = Singleton<GameDataManager>.Instance.chapterData.chapterList[chapterLevel.chapterID].difficulty;
		Debug.Log(string.Format ("levelID:{0},selectID:{1}", chapterLevel.LevleID, Singleton<GameDataManager>.Instance.userData.selectedLevelIndex));
        var levelID = chapterLevel.LevleID;
        // Normal levels show their number, e.g. LevleID 7 gives "第7关"; infinity mode shows a fixed
        // label instead.
        if (!chapterLevel.isInfinityMode)
        {
            LevelText.text = "第" + levelID + "关";
        }
        else
        {
            LevelText.text = "无尽模式";
        }

        return;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
