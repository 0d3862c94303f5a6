/*
 * Mirrors dataManager.totalJewel in a TextMeshPro label, comparing ints each frame against the
 * value seen on the last frame. A decrease counts down at once in a parsed color. An increase
 * plays the jewel collect effect and then counts up in yellow. Any running count is killed before
 * a new one starts, and the label ends on the formatted total.
 */
using MiveVex;
using MoreMountains.Tools;
using MovementEffects;
using TMPro;
using UnityEngine;

namespace MiveVex.UI
{
    public class TotalJewelUIText : DataManagerAccessClassParent
    {
        TextMeshProUGUI text;

        /// <summary>
        /// Starts at 0, which means there is no baseline yet, so the first change only sets the
        /// text.
        /// </summary>
        int jewel;

        CoroutineHandle coHandler;

        protected override void Awake()
        {
            base.Awake();
            text = GetComponent<TextMeshProUGUI>();
        }

        private void OnEnable()
        {
            SetJewelText();
        }

        void Update()
        {
            try
            {
                if (jewel != dataManager.totalJewel)
                {
                    if (coHandler.IsRunning)
                    {
                        Timing.KillCoroutines(coHandler);
                    }
                    if (jewel == 0)
                    {
                        SetJewelText();
                    }
                    else
                    {
                        Color runningColor = Color.yellow;
                        // A drop, for example 15 to 10, counts down with no collect effect.
                        if (jewel > dataManager.totalJewel)
                        {
                            ColorUtility.TryParseHtmlString("#43c4db", out runningColor);
                            coHandler = Timing.RunCoroutine(MiveVexUtil.TextAddAnimation(text, jewel, dataManager.totalJewel, 1f, runningColor, () =>
                            {
                                SetJewelText();
                            }));
                        }
                        else
                        {
                            // An increase plays the collect effect for the gained amount, for
                            // example 10 to 15 shows 5. The count starts only in the effect's
                            // callback, from the total shown before the change.
                            int from = jewel;
                            CoinCollectEffect.Instance.ShowMainUIJewelEffect(dataManager.totalJewel - jewel, () =>
                            {
                                // The target is read when the callback runs, so a total that
                                // changed in the meantime is counted to its newer value.
                                coHandler = Timing.RunCoroutine(MiveVexUtil.TextAddAnimation(text, from, dataManager.totalJewel, 1f, runningColor, () =>
                                {
                                    SetJewelText();
                                }));
                            });                      
                        }
                    }
                }
            }
            catch (System.Exception)
            {
                SetJewelText();
                throw;
            }
            // Stored every frame after the check, so a change triggers only once.
            jewel = dataManager.totalJewel;
        }

        private void SetJewelText()
        {
            // "n0" adds group separators and drops decimals, giving 12345 as "12,345" under an
            // English culture.
            text.text = string.Format("{0:n0}", dataManager.totalJewel);
        }
    }
}
