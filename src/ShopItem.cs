/*
 * A shop entry keyed by ProductIdentifier. Shop.RefreshPurchased calls SetAlreadyPurchased on
 * owned entries, which hides the optional badge, tints the background #7fccd4 and sets the price
 * label to PURCHASED; Hide deactivates the whole entry.
 */
using DG.Tweening;
using MiveVex;
using UnityEngine;
using UnityEngine.UI;

public class ShopItem : MonoBehaviour
{
    public string ProductIdentifier;
    
    public Image BtnBackground;
    public Image BadgeImg;
    public Text PriceText;

    public Text title;
    
    public void SetAlreadyPurchased()
    {
        if (BadgeImg != null)
            BadgeImg.gameObject.SetActive(false);

        Color color;
        ColorUtility.TryParseHtmlString("#7fccd4", out color);        
        BtnBackground.color = color;
        
        PriceText.text = "PURCHASED";
    }
    
    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
