/*
 * Singleton panel that shows which of the revival, mission and double-coin packs the player owns,
 * with the total pack counting as owning all three. It stays invisible (alpha 0) from Awake until
 * SetButtons makes it visible; Shop.RefreshPurchased calls SetButtons, which brightens each owned
 * pack's button to full alpha.
 */
using UnityEngine;
using UnityEngine.UI;
using MoreMountains.Tools;
using MiveVex;
using TMPro;

public class PackagePanel : Singleton<PackagePanel>
{
    public CanvasGroup myPanel;
    public Button revivalBtn;
    public Button missionBtn;
    public Button doubleCoinBtn;

    bool firstShow = false;

    protected override void Awake()
    {
        base.Awake();
        myPanel.alpha = 0;
    }

    void Update()
    {

    }

    public void SetButtons()
    {
        
        myPanel.alpha = 1;
        // Old listeners are cleared first so that repeated calls leave at most one listener on
        // each button.
        revivalBtn.onClick.RemoveAllListeners();
        missionBtn.onClick.RemoveAllListeners();
        doubleCoinBtn.onClick.RemoveAllListeners();


        if(GameDataManager.Instance.userData.revival_pack || GameDataManager.Instance.userData.total_pack) {
            revivalBtn.image.color = MiveVexUtil.GetAlphaColor(revivalBtn.image.color, 1);
        }
        else
        {
            // An unowned revival pack is dimmed to 0.3 alpha, and its button opens the shop offer
            // for that pack.
            revivalBtn.image.color = MiveVexUtil.GetAlphaColor(revivalBtn.image.color, 0.3f);
            revivalBtn.onClick.AddListener(()=>
            {
                ImagePopupContainer.Instance.ShowSpecificPackOffer(INAppPurchaseData.revival_pack);
            });
        }
        
        if(GameDataManager.Instance.userData.mission_pack || GameDataManager.Instance.userData.total_pack) {
            missionBtn.image.color = MiveVexUtil.GetAlphaColor(missionBtn.image.color, 1);           
        }

        if(GameDataManager.Instance.userData.double_coin_pack || GameDataManager.Instance.userData.total_pack) {
            doubleCoinBtn.image.color = MiveVexUtil.GetAlphaColor(doubleCoinBtn.image.color, 1);            
        }

    }
}
