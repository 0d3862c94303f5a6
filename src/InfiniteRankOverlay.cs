/*
 * Fills six rank rows and the player's score from the infinity leaderboard response, and runs a
 * once-per-second countdown text for the week. When scoreExist is true, the "first" entries fill
 * rows from the top, then "data" entries with rank above 3 fill the remaining rows up to row 5.
 * Otherwise the "first" entries of top3And100 fill the top rows, and the first entry of each of
 * the top-100, thousand and ten-thousand lists goes into rows 3, 4 and 5. The countdown coroutine
 * handle is killed on each new response and on destroy.
 */
using GameSparks.Core;
using MiveVex;
using MovementEffects;
using MoreMountains.Tools;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class InfiniteRankOverlay : MonoBehaviour
{
    public TextMeshProUGUI MyRankText;
    public TextMeshProUGUI MyScoreText;
    public RankListItem[] RankListItems;
    public TextMeshProUGUI TimeText;

    long endDate;
    private MovementEffects.CoroutineHandle handler;
    public void SetRankData()
    {
        // The callback runs when the response arrives. It first resets all six rows and the score
        // to "-" so that no stale entries stay visible.
        Singleton<GameDataManager>.Instance.GetInfinityLeaderboard(delegate (GSData scriptData)
        {
            

            bool scoreExist = scriptData.GetBoolean("scoreExist") ?? false;
            string myUserID = scriptData.GetString("userID");
            RankListItems[0].SetText("-", "-", "-", false);
            RankListItems[1].SetText("-", "-", "-", false);
            RankListItems[2].SetText("-", "-", "-", false);
            RankListItems[3].SetText("-", "-", "-", false);
            RankListItems[4].SetText("-", "-", "-", false);
            RankListItems[5].SetText("-", "-", "-", false);
            MyScoreText.text = "-";

            // Missing fields default to 0.
            int weekCount = scriptData.GetInt("weekCount") ?? default;
            // This value is passed to printRemainTime as its endDateTime.
            long leaderBoardStartDateTime = scriptData.GetLong("weekEnd") ?? default;


            // A new countdown replaces the one of the previous call.
            Timing.KillCoroutines(handler);
            handler = Timing.RunCoroutine(printRemainTime(weekCount,leaderBoardStartDateTime));
            TimeText.gameObject.SetActive(true);


            if (scoreExist)
            {
                
                List<GSData> rankListFirst = scriptData.GetGSData("data").GetGSDataList("first");
                int i = 0;
                if( rankListFirst != null )
                {
                    foreach( GSData data in rankListFirst)
                    {
                        SetRankListItem(RankListItems[i], data, myUserID);
                        i++;
                    }
                }

                List<GSData> rankListData = scriptData.GetGSData("data").GetGSDataList("data");
                foreach ( GSData data in rankListData)
                {
                    // weekCount is reused here to hold each entry's rank. The countdown already
                    // received its own copy of the week number, so TimeText is not affected.
                    weekCount = data.GetInt("rank") ?? default;
                    // Example: after three "first" entries, i is 3, so entries ranked above 3 fill
                    // rows 3, 4 and 5, and later entries are skipped once i reaches 6.
                    if ( weekCount > 3 && i <= 5 )
                    {
                        SetRankListItem(RankListItems[i], data, myUserID);
                        i++;
                    }
                }
            }
            else
            {
                List<GSData> rankList = scriptData.GetGSData("data").GetGSData("top3And100").GetGSDataList("first");
                int i = 0;
                if (rankList != null)
                {
                    foreach (GSData data in rankList)
                    {
                        SetRankListItem(RankListItems[i], data, myUserID);
                        i++;
                    }
                }

                List<GSData> topList = scriptData.GetGSData("data").GetGSData("top3And100").GetGSDataList("data");
                if( topList.Count != 0)
                {
                    SetRankListItem(RankListItems[3], topList[0], myUserID);
                }

                List<GSData> thousandList = scriptData.GetGSData("data").GetGSData("thousand").GetGSDataList("data");
                if (thousandList.Count != 0)
                {
                    SetRankListItem(RankListItems[4], thousandList[0], myUserID);
                }

                List<GSData> tenThousandList = scriptData.GetGSData("data").GetGSData("tenThousand").GetGSDataList("data");
                if (tenThousandList.Count != 0)
                {
                    SetRankListItem(RankListItems[5], tenThousandList[0], myUserID);
                }
            }

        });
    }

    public void OnDestroy()
    {
        Timing.KillCoroutines(handler);
    }

    /// <summary>
    /// Loops forever and ends only through Timing.KillCoroutines on the stored handle.
    /// </summary>
    IEnumerator<float> printRemainTime(int weekCount, long endDateTime)
    {
        while (true)
        {
            TimeText.text = string.Format("WEEK {0} ( {1} )", weekCount, MiveVexUtil.GetRemainTimeAndDays(endDateTime));
            yield return Timing.WaitForSeconds(1.0f);
        }

    }

    /// <summary>
    /// A user with an empty name is shown as "Guest" followed by the first four characters of their
    /// userId.
    /// </summary>
    private string GetUsername(GSData data)
    {
        string username = data.GetString("userName");
        if (username == "")
        {
            string userID = data.GetString("userId");
            return "Guest" + userID.Substring(0, 4);
            
        }
        else
        {
            return username;
        }
    }
    private void SetRankListItem(RankListItem listItem, GSData data, string userID)
    {
        int rank = data.GetInt("rank") ?? default;
        string username = GetUsername(data);
        int score = data.GetInt("score") ?? default;
        bool isMe = false;
        // Only the row that matches the caller's userID is highlighted and sets MyScoreText. If
        // the player is in no row, the score stays "-".
        if (userID == data.GetString("userId") )
        {
            isMe = true;
            MyScoreText.text = MiveVexUtil.NumericFormatCommaString(score);
        }

        listItem.SetText(MiveVexUtil.NumericFormatCommaString(rank), username, MiveVexUtil.NumericFormatCommaString(score), isMe);
    }

    private void Update()
    {
        if (TimeText)
        {
            long currentUTCDateTime = MiveVexUtil.ToJavascriptTicks(System.DateTime.UtcNow);
        }
    }
}
