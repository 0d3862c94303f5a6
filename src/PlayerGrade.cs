/*
 * Shows the player's level as text and fills an experience bar once, when the object starts. The
 * bar's fill is current experience divided by the experience needed for the current level, or full
 * at the top level.
 */
using MiveVex;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;

public class PlayerGrade : MonoBehaviour
{
    public Text gradeText;

    public Image expSpeed;

    private void Start()
    {
        gradeText.text = Singleton<GameDataManager>.Instance.userData.Level.ToString();

        // When the level equals the number of entries in PlayerEXP, the player is taken as being
        // at the last level, and the bar is shown full.
        if (Singleton<GameDataManager>.Instance.userData.Level == Singleton<GameDataManager>.Instance.PlayerEXP.Length)
        {
            expSpeed.fillAmount = 1;
        }
        else
        {
            float a = Singleton<DataManager>.Instance.userData.Exp;
            float b = Singleton<TableManager>.Instance.GetPlayerExp(Singleton<DataManager>.Instance.userData.Level);
            // The fill is a 0 to 1 ratio, for example 30 experience out of 120 needed gives 0.25.
            expSpeed.fillAmount = a / b;
        }

        Debug.Log("我的等级 ： " + Singleton<GameDataManager>.Instance.userData.Level + "  当前经验:  " + Singleton<DataManager>.Instance.userData.Exp + "  升级所需经验： " + Singleton<TableManager>.Instance.GetPlayerExp(Singleton<DataManager>.Instance.userData.Level));
    }
}
