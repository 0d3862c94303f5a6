/*
 * A limited-time offer tile. Show stores the promotion end date and starts a MEC coroutine that
 * rewrites the remaining-time text once a second. The tile's button opens the stage or character
 * popup with the same product and end date, and OnDestroy stops the coroutine through its saved
 * handle.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System.Collections.Generic;
using MiveVex;
using MovementEffects;

public class SpecialShopItem : MonoBehaviour
{
    public string productIdentifier;
    public TextMeshProUGUI TimeText;
    public Button btn;

    CoroutineHandle handler;
    long endDate;
    private void Awake()
    {
        // Replaces any value set in the Inspector with the first Button found on this object or
        // its children.
        btn = GetComponentInChildren<Button>();
        btn.onClick.AddListener(()=> { 
            // The popup container is looked up on each click rather than cached.
            ImagePopupContainer container = FindObjectOfType<ImagePopupContainer>();
            // Only "5chapter_pack" and "3character_pack" open a popup, set to this product and end
            // date; any other identifier does nothing.
            if(productIdentifier == "5chapter_pack")
            {
                container.StagePopup.SetProduct(productIdentifier, endDate);
                // The popup receives whatever endDate the last Show call stored; before any Show
                // call it is 0.
                container.StagePopup.ShowWithTime();
            }
            
            if(productIdentifier == "3character_pack")
            {
                container.CharacterPopup.SetProduct(productIdentifier, endDate);
                container.CharacterPopup.ShowWithTime();
            }
        });
    }

    public void Show(long promotionEndDate)
    {
        endDate = promotionEndDate;
        handler = Timing.RunCoroutine(printRemainTime(promotionEndDate));
    }


    public void Hide()
    {
        gameObject.SetActive(false);
    }

    System.Collections.Generic.IEnumerator<float> printRemainTime(long promotionEndDate)
    {
        // Loops until the coroutine is killed: the text is set at once, then again after every
        // 1-second wait.
        while(true)
        {
            string remainTime = MiveVexUtil.GetRemainTimeString(promotionEndDate);
            TimeText.text = remainTime;
            yield return Timing.WaitForSeconds(1.0f);
        }
    }

    public void OnDestroy()
    {
        Timing.KillCoroutines(handler);
    }
}
