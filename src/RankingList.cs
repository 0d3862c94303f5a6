/*
 * Shows two leaderboard tabs, distance and level, built from a JSON string stored in
 * DataManager.rankingData. SetRankingList checks the network and the data, parses both lists and
 * opens the distance tab. The networking flag it sets decides whether later tab switches fill rows
 * or show a message. Every tab switch first destroys the old rows, then creates one row per entry.
 * The player's own entry is also pinned to a separate row. CloseGame clears the stored data and
 * both lists, so the next open must fetch again.
 */
using MiveVex;
using MoreMountains.Tools;
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RankingList : MonoBehaviour
{
    public GameObject distanceSelection;
    public GameObject distanceBtn;
    public GameObject levelSelection;
    public GameObject levelBtn;
    public GameObject content;
    public GameObject oneMessage;
    public ScrollRect scrollRect;
    public GameObject ownMessage;
    /// <summary>
    /// Set only by SetRankingList; DistanceList and LevelList read it to decide whether to fill
    /// rows.
    /// </summary>
    private bool networking;
    public Text networkingText;
    public GameObject leanTweenGameObject;

    /// <summary>
    /// Stays null until SetRankingList parses the data, and is set back to null by CloseGame.
    /// </summary>
    private List<Rank> levelList;

    private List<Rank> distanceList;

    public GameObject mainUITransition;

    private void Start()
    {
    }

    private void OnEnable()
    {
        networkingText.gameObject.SetActive(false);
    }

    /// <summary>
    /// It resets the pinned row and selects the distance tab before checking anything, so the old
    /// rows are cleared even when an error message is shown.
    /// </summary>
    public void SetRankingList()
    {
        ownMessage.SetActive(false);
        SetButton(1);
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            networkingText.gameObject.SetActive(true);
            networkingText.text = "当前未连接网络，请链接网络后打开。";
            networking = false;
        }
        else if (Singleton<DataManager>.Instance.rankingData == "")
        {
            networkingText.gameObject.SetActive(true);
            networkingText.text = "当前网络不稳定,请稍候再试。";
            networking = false;
        }
        else
        {
            Debug.Log("DataManager.Instance.rankingData   " + Singleton<DataManager>.Instance.rankingData);
            networkingText.gameObject.SetActive(false);
            networking = true;
            // The data is expected to be a JSON object with levelList and distanceList arrays;
            // each array is turned into a list of Rank.
            Newtonsoft.Json.Linq.JObject rankInfos = JsonHelper.Deserialize<Newtonsoft.Json.Linq.JObject>(Singleton<DataManager>.Instance.rankingData);
            Newtonsoft.Json.Linq.JToken levelToken = rankInfos["levelList"];
            Newtonsoft.Json.Linq.JToken distanceToken = rankInfos["distanceList"];
            levelList = JsonHelper.DeserializeToList<Rank>(levelToken.ToString());
            distanceList = JsonHelper.DeserializeToList<Rank>(distanceToken.ToString());

            // The distance tab is the one shown by default once the data is parsed.
            DistanceList();
        }
    }

    public void DistanceList()
    {
        SetButton(1);
        if (networking)
            SetRankingMessage("distanceList");
        else
        {
            networkingText.gameObject.SetActive(true);
            networkingText.text = "当前未连接网络，请链接网络后打开.";
        }
    }

    public void LevelList()
    {
        SetButton(2);
        if (networking)
            SetRankingMessage("levelList");
        else
        {
            networkingText.gameObject.SetActive(true);
            networkingText.text = "当前未连接网络，请链接网络后打开.";
        }
    }

    private void DestroyContent()
    {
        // Goes from the last child to the first. Every child must carry a OneRankingMessage, whose
        // Destroy removes the row.
        for (int i = content.transform.childCount - 1; i >= 0; i--)
        {
            content.transform.GetChild(i).GetComponent<OneRankingMessage>().Destroy();
        }
    }

    /// <summary>
    /// Index 1 selects the distance tab and index 2 the level tab. Any other value only clears the
    /// rows.
    /// </summary>
    public void SetButton(int index)
    {
        DestroyContent();
        if (index == 1)
        {
            distanceSelection.SetActive(true);
            distanceBtn.SetActive(false);
            levelSelection.SetActive(false);
            levelBtn.SetActive(true);
        }
        else if (index == 2)
        {
            distanceSelection.SetActive(false);
            distanceBtn.SetActive(true);
            levelSelection.SetActive(true);
            levelBtn.SetActive(false);
        }
    }

    private void SetRankingMessage(string str)
    {
        // Each tab pins its own row, if it has one.
        ownMessage.SetActive(false);
        // The null checks keep a tab switch from failing when the list has not been parsed, or was
        // cleared by CloseGame.
        if (str == "levelList" && levelList != null)
        {
            for (int i = 0; i < levelList.Count; i++)
            {
                GameObject obj = Instantiate(oneMessage, content.transform);
                obj.GetComponent<OneRankingMessage>().SetPlayerMessage(levelList[i].rank.ToString(), levelList[i].nickname, levelList[i].score.ToString(), false);
                // Only the first three rows get SetRanking, called with 0, 1 or 2.
                if (i == 0 || i == 1 || i == 2)
                {
                    obj.GetComponent<OneRankingMessage>().SetRanking(i);
                }
                // If more than one entry is marked myself, the last one in the list ends up in the
                // pinned row.
                if (levelList[i].myself == true)
                {
                    ownMessage.GetComponent<OneRankingMessage>().SetPlayerMessage(levelList[i].rank.ToString(), levelList[i].nickname, levelList[i].score.ToString(), true);
                    ownMessage.SetActive(true);
                }
            }
        }
        else if (str == "distanceList" && distanceList != null)
        {
            for (int i = 0; i < distanceList.Count; i++)
            {
                GameObject obj = Instantiate(oneMessage, content.transform);
                obj.GetComponent<OneRankingMessage>().SetPlayerMessage(distanceList[i].rank.ToString(), distanceList[i].nickname, distanceList[i].score.ToString(), false);
                if (i == 0 || i == 1 || i == 2)
                {
                    obj.GetComponent<OneRankingMessage>().SetRanking(i);
                }
                if (distanceList[i].myself == true)
                {
                    ownMessage.GetComponent<OneRankingMessage>().SetPlayerMessage(distanceList[i].rank.ToString(), distanceList[i].nickname, distanceList[i].score.ToString(), true);
                    ownMessage.SetActive(true);
                }
            }
        }
    }

    public void CloseGame()
    {
        // With rankingData emptied, reopening before new data arrives shows the unstable-network
        // message instead of old rows.
        Singleton<DataManager>.Instance.rankingData = "";
        levelList = null;
        distanceList = null;
        mainUITransition.GetComponent<MainUITransition>().AllGradeCloseAnimation(2);
    }
}

/// <summary>
/// One leaderboard entry. Its fields are filled by name from each element of the JSON arrays, and
/// myself marks the current player's entry.
/// </summary>
public class Rank
{
    public bool myself;
    public string nickname;
    public int score;
    public int rank;
}
