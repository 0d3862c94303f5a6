/*
 * Mirrors GameDataManager's coin total in a TextMeshPro label and animates each change. Update
 * compares the last total it saw, held as an int, with the manager's string form. On a mismatch it
 * kills any running count, starts a new count from the old value to the new one, and re-reads the
 * total from the comma-stripped string. The MovementEffects coroutine handle lets a newer change
 * cut off an older animation.
 */
using MiveVex;
using MoreMountains.Tools;
using MovementEffects;
using TMPro;
using UnityEngine;

namespace MiveVex.UI
{
    /// <summary>
    /// Displays the total amount of coins in a text, at all times
    /// </summary>
    public class TotalCoinUIText : DataManagerAccessClassParent
    {
        TextMeshProUGUI text;

        /// <summary>
        /// The last total seen. At 0, Update sets the text directly without animating, so the first
        /// change after start shows at once.
        /// </summary>
        int coin;

        CoroutineHandle coHandler;

        protected override void Awake()
        {
            base.Awake();
            text = GetComponent<TextMeshProUGUI>();
        }

        private void OnEnable()
        {
            SetCoinText();
        }

        void Update()
        {
            try
            {
                // The comparison is made against the decimal string of coin, not a number.
                if (!GameDataManager.Instance.EqualsCoin(coin.ToString()))
                {
                    // Stopping the old count keeps two animations from writing to the label at
                    // once.
                    if (coHandler.IsRunning)
                    {                       
                        Timing.KillCoroutines(coHandler);                       
                    }
                    if (coin == 0)
                    {
                        SetCoinText();
                    }
                    else
                    {
                        Color runningColor = Color.yellow;
                        // When LargerOrEqualsThan returns false, the count runs in the parsed
                        // color; otherwise it stays yellow and plays the coin collect effect
                        // first.
                        if (!GameDataManager.Instance.LargerOrEqualsThan(coin.ToString()))
                        {
                            ColorUtility.TryParseHtmlString("#43c4db", out runningColor);
                            coHandler = Timing.RunCoroutine(MiveVexUtil.TextAddAnimation(text, coin, dataManager.GetLargeCoin(), 1f, runningColor, () =>
                            {
                                SetCoinText();
                            }));
                        }
                        else
                        {
                            CoinCollectEffect.Instance.ShowMainUICoinEffect(50000, null);
                            coHandler = Timing.RunCoroutine(MiveVexUtil.TextAddAnimation(text, coin, dataManager.GetLargeCoin(), 1f, runningColor, () =>
                            {
                                SetCoinText();
                            }));
                        }
                    }
                    // The total shown now is the one the next change is measured from.
                    int.TryParse(GameDataManager.Instance.GetLargeCoinStringN().Replace(",", ""), out coin);
                }
            }
            catch (System.Exception)
            {
                // Shows the full total before the exception is rethrown. coin is not re-read then,
                // so the next frame sees the same mismatch and tries again.
                SetCoinText();
                throw;
            }
        }

        private void SetCoinText()
        {
            text.text = GameDataManager.Instance.GetLargeCoin();
        }
    }
}
