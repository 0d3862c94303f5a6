/*
 * Shows dataManager.totalKeys in a TextMeshPro label. The text is set when the component is
 * enabled and again on any frame where the total differs from the previous frame's, with no
 * animation.
 */
using MiveVex;
using MoreMountains.Tools;
using MovementEffects;
using TMPro;
using UnityEngine;

namespace MiveVex.UI
{
    public class TotalKeyUIText : DataManagerAccessClassParent
    {
        TextMeshProUGUI text;

        int amount;

        protected override void Awake()
        {
            base.Awake();
            text = GetComponent<TextMeshProUGUI>();
        }

        private void OnEnable()
        {
            SetKeyText();
        }

        void Update()
        {
            if (amount != dataManager.totalKeys)
            {
                SetKeyText();
            }
            amount = dataManager.totalKeys;
        }

        private void SetKeyText()
        {
            // The same "n0" grouping as the jewel label, with no decimals.
            text.text = string.Format("{0:n0}", dataManager.totalKeys);
        }
    }
}
