/*
 * Fills one leaderboard row. SetPlayerMessage writes the rank, name and score, switches to the
 * highlighted background for the local player and hides the rank icon. SetRanking must come after
 * it to show the icon, and its index must be within rankingImageList.
 */
using UnityEngine;
using UnityEngine.UI;

public class OneRankingMessage : MonoBehaviour
{
	public Text ranking;
	public Text playerName;
	public Text playerScore;

	public GameObject playerBG;
	public GameObject oneselfBG;
	public Sprite[] rankingImageList;
	public Image rankingImage;

	public void SetPlayerMessage(string _ranking, string _playerName, string _playerScore, bool _isOneself)
	{
		rankingImage.gameObject.SetActive(false);
		ranking.text = _ranking;
		playerName.text = _playerName;
		playerScore.text = _playerScore;

		if(_isOneself)
		{
			playerBG.SetActive(false);
			oneselfBG.SetActive(true);
		}
		else
		{
			playerBG.SetActive(true);
			oneselfBG.SetActive(false);
		}
	}

	public void Destroy()
	{
		GameObject.Destroy(this.gameObject);
	}


	public void SetRanking(int _index) {
		rankingImage.gameObject.SetActive(true);
		rankingImage.sprite = rankingImageList[_index];

    }


}
