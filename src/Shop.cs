/*
 * Shop screen singleton that marks owned packs, shows timed special offers, restores purchases,
 * and routes numbered purchase buttons to GameDataManager.BuyItem. Item visuals read ownership
 * from INAppPurchaseData.IsOwned, while the purchase guards read the userData pack flags. Start
 * runs RefreshPurchased before setting up the special packages, and RefreshPurchased also updates
 * PackagePanel when one exists.
 */
using DG.Tweening;
using MiveVex;
using MoreMountains.Tools;
using UnityEngine;




public class Shop : Singleton<Shop>
{
    public UIPopup PopupObject;
    public GameObject[] SpecialPackage;

    /// <summary>
    /// The order matters because OnPurchaseClick uses index 0 to 3 directly as a position here: 0
    /// is the revival pack, 1 mission, 2 double coin and 3 total.
    /// </summary>
    static readonly string[] PackIds = { INAppPurchaseData.revival_pack, INAppPurchaseData.mission_pack,
        INAppPurchaseData.double_coin_pack, INAppPurchaseData.total_pack };

    protected override void Awake()
    {
        base.Awake();

    }

    /// <summary>
    /// Each special package counts down to the end of the saved promotion of its product; one with
    /// no promotion, or whose pack is owned, hides.
    /// </summary>
    void Start()
    {
        RefreshPurchased();
        foreach (GameObject package in SpecialPackage)
        {
            SpecialShopItem item = package.GetComponent<SpecialShopItem>();
            // A null promotionList yields a null promotion through ?., so the package hides; a
            // promotion with no end date is passed to Show as 0.
            var promotion = GameDataManager.Instance.userData.promotionList?.Find(p => p.GetString("productIdentifier") == item.productIdentifier);
            if (promotion != null && !INAppPurchaseData.IsOwned(item.productIdentifier))
                item.Show(promotion.GetLong("promotionEndDate") ?? 0);
            else
                item.Hide();
        }
    }

    /// <summary>
    /// Marks the owned packs as purchased and shows the pack panel.
    /// </summary>
    public void RefreshPurchased()
    {
        // GetComponentsInChildren is called without includeInactive, so only ShopItems on active
        // objects are marked.
        foreach (ShopItem item in GetComponentsInChildren<ShopItem>())
        {
            if (INAppPurchaseData.IsOwned(item.ProductIdentifier))
                item.SetAlreadyPurchased();
        }
        if (PackagePanel.IsExist())
            PackagePanel.Instance.SetButtons();
    }

    /// <summary>
    /// The store answers with the products the account owns; only packs come back (gems are used
    /// up), and the player is told what was restored.
    /// </summary>
    public void OnRestoreClick()
    {
        Purchasing.Store.Restore(owned =>
        {
            int restored = 0;
            foreach (string id in owned)
            {
                if (INAppPurchaseData.GemAmount(id) > 0) continue;
                INAppPurchaseData.Grant(id);
                restored++;
            }
            // For example, owning two packs and one gem product gives restored = 2 and the
            // "Purchases restored" message.
            Singleton<UIPopup>.Instance.ShowPopup(new UIPopup.PopupInfo(restored > 0 ? "Purchases restored" : "Nothing to restore", "OK"));
        });
    }

    public void OnPurchaseClick(int index)
    {
        Debug.Log("Purchase Item : " + index);
        
        // Indexes 4, 5 and 6 only compare the jewel total against 10, 20 and 50 and show a popup
        // with text key t031, t032 or t033 (or t030 when the total is short); each returns before
        // any BuyItem call.
        if (index == 4)
        {
            if (GameDataManager.Instance.totalJewel < 10)
            {
                UIPopup.PopupInfo info = new UIPopup.PopupInfo(LanguageManager.GetCurrentLanguageByCountryCode("t030"),
                LanguageManager.GetCurrentLanguageByCountryCode("t023"));
                
                Singleton<UIPopup>.Instance.ShowPopup(info);
            }
            else
            {
                UIPopup.PopupInfo info = new UIPopup.PopupInfo(LanguageManager.GetCurrentLanguageByCountryCode("t031"),
                LanguageManager.GetCurrentLanguageByCountryCode("t023"),
                SecondBtnString:LanguageManager.GetCurrentLanguageByCountryCode("t022"),
                SecondBtnAction:()=>
                    {
                    });
                
                Singleton<UIPopup>.Instance.ShowPopup(info);

            }
            
            return;
        }

        if (index == 5)
        {
            if (GameDataManager.Instance.totalJewel < 20)
            {
                UIPopup.PopupInfo info = new UIPopup.PopupInfo(LanguageManager.GetCurrentLanguageByCountryCode("t030"),
                LanguageManager.GetCurrentLanguageByCountryCode("t023"));
                
                Singleton<UIPopup>.Instance.ShowPopup(info);
            }
            else
            {
                UIPopup.PopupInfo info = new UIPopup.PopupInfo(LanguageManager.GetCurrentLanguageByCountryCode("t032"),
                LanguageManager.GetCurrentLanguageByCountryCode("t023"),
                SecondBtnString:LanguageManager.GetCurrentLanguageByCountryCode("t022"),
                SecondBtnAction:()=>
                    {
                    });
                
                Singleton<UIPopup>.Instance.ShowPopup(info);

            }
            return;
        }

        if (index == 6)
        {
            if (GameDataManager.Instance.totalJewel < 50)
            {
                UIPopup.PopupInfo info = new UIPopup.PopupInfo(LanguageManager.GetCurrentLanguageByCountryCode("t030"),
                LanguageManager.GetCurrentLanguageByCountryCode("t023"));
                
                Singleton<UIPopup>.Instance.ShowPopup(info);
            }
            else
            {
                UIPopup.PopupInfo info = new UIPopup.PopupInfo(LanguageManager.GetCurrentLanguageByCountryCode("t033"),
                LanguageManager.GetCurrentLanguageByCountryCode("t023"),
                SecondBtnString:LanguageManager.GetCurrentLanguageByCountryCode("t022"),
                SecondBtnAction:()=>
                    {
                    });
                
                Singleton<UIPopup>.Instance.ShowPopup(info);

            }
            return;
        }

        // A single pack (0 to 2) is skipped when the total pack or that same pack is already
        // owned, and the total pack (3) is skipped only when it is owned itself; each guard
        // returns before the buy step.
        if (index == 0)
        {
            //singles

            if ( GameDataManager.Instance.userData.total_pack == true) return;
            if ( GameDataManager.Instance.userData.revival_pack == true) return;
        }
        if (index == 1)
        {
            if ( GameDataManager.Instance.userData.total_pack == true) return;
            if ( GameDataManager.Instance.userData.mission_pack == true) return;
        }
        if (index == 2)
        {
            if ( GameDataManager.Instance.userData.total_pack == true) return;
            if ( GameDataManager.Instance.userData.double_coin_pack == true) return;
        }
        if (index == 3)
        {
            if ( GameDataManager.Instance.userData.total_pack == true) return;
        }

        // Indexes 0 to 3 buy their pack, 7 to 11 a gem product; an index above 11 does nothing.
        if (index >= 0 && index <= 3)
        {
            // For example, index 2 with neither double_coin_pack nor total_pack set buys
            // PackIds[2], the double-coin pack.
            GameDataManager.Instance.BuyItem(PackIds[index]);
        }
        if (index == 7)
        {
            // Gem products have no ownership guard, so they reach BuyItem on every click.
            GameDataManager.Instance.BuyItem("fistful_gem");
        }

        if (index == 8)
        {
            GameDataManager.Instance.BuyItem("fistful_gem2");
        }
        if (index == 9)
        {
            GameDataManager.Instance.BuyItem("pouch_gem");
        }
        if (index == 10)
        {
            GameDataManager.Instance.BuyItem("pouch_gem2");
        }
        if (index == 11)
        {
            GameDataManager.Instance.BuyItem("box_gem");
        }

    }
}
