/*
 * Shows the current and next level numbers at start, then writes progress text on every physics
 * step. In infinity mode it shows the level manager's distance in metres; otherwise it shows the
 * slider value as a percent.
 */
using System;
using MiveVex;
using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;

public class ScoreLevelBarUI : MonoBehaviour
{
    public Text prevLevelTxt;
    public Text nextLevelTxt;
    public Image Sliderimage;
    public Slider Leveldidistance;

    public Text sliText;
    void Start()
    {

        prevLevelTxt.text = GameDataManager.Instance.GetCurrLevel().ToString();
        nextLevelTxt.text = (GameDataManager.Instance.GetCurrLevel() + 1) + "";
    }

    // Update is called once per frame
    void Update()
    {
        GameDataManager.IsExist();
    }

    private void FixedUpdate()
    {
        if (GameDataManager.Instance.GetCurrChapterLevel().isInfinityMode)
        {
            sliText.text = string.Format("{0}m", LevelManager.Instance.dataManager.GetDistance());
        }
        else
        {
            // The slider value is scaled to a whole percent; for example, 0.456 becomes 45.6 and
            // is shown as 46%.
            sliText.text = string.Format("{0}%", Math.Round(Leveldidistance.value * 100));
        }
    }
}
