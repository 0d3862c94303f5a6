/*
 * Price label and click target for one chapter's unlock slot. Init stores the owning container,
 * the chapter and the slot index, and writes the price after a coin or jewel sprite tag;
 * UnlockPopup passes the click to the container.
 */
using lnrgame;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class StageUnlockButton : MonoBehaviour
{

    public TextMeshProUGUI CostText;
    [HideInInspector]
    public Chapter chapter;
    private StageLockContainer container;
    private int uiOrder;

    public void Init(StageLockContainer container, Chapter chapter, int uiOrder)
    {
        this.container = container;
        this.chapter = chapter;
        this.uiOrder = uiOrder;
        if (chapter.buyType == BuyType.COIN)
        {
            // {1:n0} groups thousands, so 12000 shows as 12,000 after the sprite tag; other buy
            // types leave the text unchanged.
            CostText.text = string.Format("{0}{1:n0}", "<sprite=5>", chapter.coinPrice);
        }
        else if (chapter.buyType == BuyType.JEWEL)
        {
            CostText.text = string.Format("{0}{1:n0}", "<sprite=6>", chapter.price);
        }
    }

    public void UnlockPopup()
    {
        container.ShowUnlockPopup(chapter, uiOrder);
    }
}
