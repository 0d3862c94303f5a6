using MiveVex;
using MoreMountains.Tools;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MainTaskBtn : MonoBehaviour
{
    public MainUITransition mainUITransition;
    /// <summary>
    /// 按钮
    /// </summary>
    public Button btn;
    /// <summary>
    /// 数量通知
    /// </summary>
    public GameObject notiImang;
    /// <summary>
    /// 数量通知
    /// </summary>
    public TextMeshProUGUI notiText;

    /// <summary>
    /// 任务系统
    /// </summary>
    public GameObject taskSystemGameObject;
    // Use this for initialization
    void Start()
    {
        // The day's tasks are picked (and the day's counters cleared) when the menu starts, before
        // the day's first run counts anything.
        Singleton<GameDataManager>.Instance.RandomDailyTasksID();
    }

    private int lastTotalCount = -1;

    // Update is called once per frame
    void Update()
    {
    }


    /// <summary>
    /// Only activates the task panel. This button and the main screen stay active.
    /// </summary>
    public void OpenGame()
    {
        taskSystemGameObject.SetActive(true);
    }
}
