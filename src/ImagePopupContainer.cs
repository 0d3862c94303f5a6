using MiveVex;
using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Holds references to the shared offer and gallery popups so other screens can open them through
/// the singleton.
/// </summary>
public class ImagePopupContainer : Singleton<ImagePopupContainer>
{
    public ImagePopup CharacterPopup;
    public ImagePopup StagePopup;
    public ImagePopup MissionPackOfferPopup;
    public ImagePopup DoubleCoinPackOfferPopup;
    public ImagePopup RevivalPackOfferPopup;
    public GalleryImagePopup MainGalleryImagePopup;
    public RectTransform OwnRect;
    public bool IsMainUI = true;

    protected override void Awake()
    {
        base.Awake();

        // Recentres the container at startup, whatever offset it was placed at in the scene.
        if (OwnRect)
        {
            OwnRect.anchoredPosition = Vector2.zero;
        }

    }

    

    /// <summary>
    /// Opens the offer popup of a single pack, set to buy it; other ids, or a container without
    /// that popup, show nothing.
    /// </summary>
    public void ShowSpecificPackOffer(string productID)
    {
        ImagePopup popup = productID == INAppPurchaseData.revival_pack ? RevivalPackOfferPopup
            : productID == INAppPurchaseData.mission_pack ? MissionPackOfferPopup
            : productID == INAppPurchaseData.double_coin_pack ? DoubleCoinPackOfferPopup : null;
        if (popup == null)
            return;
        popup.SetProduct(productID);
        popup.ShowSimple();
    }


}
