/*
 * Shows the total jewel count from dataManager and plays a collect effect when it rises. The jewel
 * field holds the total seen on the previous frame. Update compares it with the current total
 * every frame, then stores the current total.
 */
using DG.Tweening;
using MoreMountains.Tools;
using MovementEffects;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace MiveVex.UI {
    public class TotalJewelU : DataManagerAccessClassParent {
        Text text;
        int jewel; // record current jewel
        CoroutineHandle coHandler;
        
        protected override void Awake() {
            base.Awake();
            text = GetComponent<Text>();
        }

        void OnEnable() {
            SetJewelText();
            jewel = dataManager.totalJewel;
        }
        void Update() {
            try {

                if (IsJewelTotalChanged()) {
                    ResetCoroutineHandler();
                    // A decrease, e.g. 150 to 120, updates the text at once. An increase from 100
                    // to 150 plays the effect with 50, and the text changes only when the effect's
                    // callback runs.
                    if (jewel >= dataManager.totalJewel) {
                        SetJewelText(); // case: jewel decreased - just set it

                    }
                    else{
                        CoinCollectEffect.Instance.ShowMainUIJewelEffect(dataManager.totalJewel - jewel, () =>
                        {
                            SetJewelText();
                        });
                        
                    }

                }
            }
            catch(Exception)
            {
                // The label is brought up to date before the exception is rethrown. Because the
                // rethrow skips the assignment below, jewel keeps its old value and the change is
                // seen again next frame.
                SetJewelText();
                throw;
            }
           
            jewel = dataManager.totalJewel;         // record current jewel
        }


        void SetJewelText() {

            // The n0 format adds group separators with no decimals, e.g. 12345 shows as "12,345"
            // in cultures that use commas.
            text.text = string.Format("{0:n0}", dataManager.totalJewel);
        }
        bool IsJewelTotalChanged() {
            return jewel != dataManager.totalJewel;
        }
        void ResetCoroutineHandler() {

            if (coHandler.IsRunning) {
                Timing.KillCoroutines(coHandler);
            }
        }
    }
}
