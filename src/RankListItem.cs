using TMPro;
using UnityEngine;

/// <summary>
/// One row of the endless-mode leaderboard: rank, player name and score, drawn in a highlight
/// colour when the row is the local player's.
/// </summary>
public class RankListItem : MonoBehaviour
{
    public TextMeshProUGUI RankText;
    public TextMeshProUGUI UserNameText;
    public TextMeshProUGUI ScoreText;
    public Color NormalColor = Color.white;
    public Color MyColor = Color.yellow;

    public void SetText(string rank, string userName, string score, bool isMe)
    {
        Color color = isMe ? MyColor : NormalColor;
        RankText.text = rank;
        UserNameText.text = userName;
        ScoreText.text = score;
        RankText.color = color;
        UserNameText.color = color;
        ScoreText.color = color;
    }
}
