/*
 * Shows the coin total from GameDataManager and plays a gold effect when it grows. The last value
 * seen is kept as the string from GetLargeCoinStringN. Any difference in that string counts as a
 * change, and direction is decided by LargerOrEqualsThan against the stored string.
 */
using DG.Tweening;
using MoreMountains.Tools;
using MovementEffects;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace MiveVex.UI {
    public class TotalkeyU : DataManagerAccessClassParent {
        Text text;
        String coin; // record current coin
        CoroutineHandle coHandler;
        
        protected override void Awake() {
            base.Awake();
            text = GetComponent<Text>();
        }

        void OnEnable() {
            SetCoinText();
            coin = GameDataManager.Instance.GetLargeCoinStringN();
        }
        void Update() {
            try {

                if (IsCoinTotalChanged()) {
                    ResetCoroutineHandler();
                    Color color = Color.yellow;
                    Debug.Log(GameDataManager.Instance.LargerOrEqualsThan(coin));
                    // When the new total is not larger than or equal to the stored one, the label
                    // is simply refreshed.
                    if (GameDataManager.Instance.LargerOrEqualsThan(coin) == false)
                    {
                        ColorUtility.TryParseHtmlString("#43c4db", out color);
                        SetCoinText(); // case: coin decreased - just set it
                        
                    }
                    else{
                        // Unlike TotalJewelU, the text is updated right away rather than in a
                        // callback, so the label changes while the effect plays.
                        CoinCollectEffect.Instance.ShowGoldUICoinEffect(null, 100);
                        SetCoinText();
                    }

                    // The stored value is refreshed only inside the changed branch. An exception
                    // skips this line, so the same change is handled again next frame.
                    coin = GameDataManager.Instance.GetLargeCoinStringN();
                }
            }
            catch(Exception)
            {
                // Keeps the label current even when the update fails, then passes the exception
                // on.
                SetCoinText();
                throw;
            }
           
            
        }


        void SetCoinText() {

            text.text = GameDataManager.Instance.GetLargeCoin();
        }

        Boolean IsCoinTotalChanged() {
            return coin != GameDataManager.Instance.GetLargeCoinStringN();
        }
        void ResetCoroutineHandler() {

            if (coHandler.IsRunning) {
                Timing.KillCoroutines(coHandler);
            }
        }
    }
}
