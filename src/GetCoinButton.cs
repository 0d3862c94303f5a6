/*
 * A timed coin reward button. WaitButton shows a filling progress image and the remaining time as
 * hh:mm:ss for WaitSecond seconds, then swaps to RewardButton. GetCoin adds CoinMount coins
 * through the inherited dataManager and restarts the wait. The countdown runs on Time.deltaTime
 * while the component updates and is kept only in memory.
 */
using MiveVex;
using MoreMountains.Tools;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GetCoinButton : DataManagerAccessClassParent {

    public TopStatus TopStatusUI;
    public GameObject WaitButton;
    public GameObject RewardButton;

    public Image WaitProgressImage;

    public TextMeshProUGUI WaitCoinText;
    public TextMeshProUGUI WaitTimeText;
    public TextMeshProUGUI RewardCoinText;

    [Range(0, 50000)]
    public int CoinMount = 10000;
    [Range(1, 86400)]
    public int WaitSecond = 1;

    private float elapsedTime = 0;
    private bool isWaiting = true;

    private StringBuilder timeStrBuilder;

    protected override void Awake()
    {
        base.Awake();
    }

    void Start ()
    {
        timeStrBuilder = new StringBuilder();

        string coinStr = CoinMount.ToString();
        WaitCoinText.text = coinStr ;
        RewardCoinText.text = coinStr;

        // Start always begins in the waiting state with elapsedTime at 0.
        ChangeButton(true);
    }
	
	void Update ()
    {
		if(isWaiting)
        {
            elapsedTime += Time.deltaTime;
            if( elapsedTime >= WaitSecond )
            {
                ChangeButton(false);
                return;
            }

            // The fill rises from 0 toward 1 as elapsedTime approaches WaitSecond.
            WaitProgressImage.fillAmount = (elapsedTime / (float)WaitSecond);

            float remainSecond = WaitSecond - elapsedTime;

            // Example: with 3725.4 seconds remaining, h = 1, the remainder is 125.4, m = 2 and s =
            // 5, which gives "01:02:05".
            int h = (int)(remainSecond / 3600f);
            remainSecond = remainSecond % 3600;

            int m = (int)(remainSecond / 60f);
            int s = (int)(remainSecond % 60);

            timeStrBuilder.AppendFormat("{0:D2}:{1:D2}:{2:D2}", h, m, s);
            string tempStr = timeStrBuilder.ToString();

            WaitTimeText.text = tempStr;
            // Empties the shared builder so that the next frame's AppendFormat starts from an
            // empty string instead of appending.
            timeStrBuilder.Remove(0, tempStr.Length);
        }
	}

    private void ChangeButton(bool isWaiting)
    {
        if( isWaiting )
        {
            WaitButton.SetActive(true);
            RewardButton.SetActive(false);

            this.isWaiting = isWaiting;
            // The elapsed time is reset only on entering the wait state; switching to the reward
            // state leaves it as is, and Update then does nothing.
            elapsedTime = 0;
        }
        else
        {
            WaitButton.SetActive(false);
            RewardButton.SetActive(true);

            this.isWaiting = isWaiting;
        }
    }

    public void GetCoin()
    {
        // Credits the coins first, then restarts the countdown from zero.
        dataManager.AddCoinByTest(CoinMount);
        ChangeButton(true);
    }
}
