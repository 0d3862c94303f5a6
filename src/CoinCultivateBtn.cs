/*
 * Shows the coin overlay, then asks the MainUITransition on mainUIController to play its coin
 * entry animation.
 */
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;

public class CoinCultivateBtn : MonoBehaviour
{
    public GameObject mainUIController;
    public GameObject coinOverlay;

    public void OpenCoinOverlay()
    {
        coinOverlay.SetActive(true);
        mainUIController.GetComponent<MainUITransition>().AnimationCoin_In();
    }
}
