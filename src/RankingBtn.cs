/*
 * Opening the ranking list runs a chain of three steps, each started 0.1 seconds after the last
 * through Invoke. First it uploads the best distance, then the current level, and finally it asks
 * for the ranking data.
 */
using MiveVex;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class RankingBtn : MonoBehaviour
{
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }

    public void OpenRankingList()
    {
        UploadRankInfoDistance();
    }

    private void UploadRankInfoDistance()
    {
        int highDistance = 0;

        // The best distance is taken from the record that GetChapterLevel(-1) returns.
        highDistance = Singleton<GameDataManager>.Instance.GetChapterLevel(-1).highDistance;

        // A distance of zero or less is not uploaded, but the chain still goes on to the level
        // upload.
        if (highDistance > 0)
        {
            Singleton<AdManager>.Instance.UploadRankInfo(Singleton<DataManager>.Instance.GetPlayerName(), "distance", highDistance);
        }

        // Invoke finds the method by its name string, so renaming UploadRankInfoLevel or
        // GetRankInfos would silently break the chain.
        Invoke("UploadRankInfoLevel", 0.1f);
    }

    public void UploadRankInfoLevel()
    {
        Singleton<AdManager>.Instance.UploadRankInfo(Singleton<DataManager>.Instance.GetPlayerName(), "level", Singleton<GameDataManager>.Instance.GetCurrLevel());

        Invoke("GetRankInfos", 0.1f);
    }

    public void GetRankInfos()
    {
        Debug.Log("获取排行榜数据   ");
        Singleton<AdManager>.Instance.GetRankInfos();
    }
}
