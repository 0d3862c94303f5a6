/*
 * An offer popup that buys its stored product id through GameDataManager when the action button is
 * pressed. SetProduct should be called before showing, and its two-argument form also stores the
 * promotion end that ShowWithTime counts down to. Both Show methods activate the object and push a
 * close job onto the shared back-button stack. ShowWithTime also starts a coroutine that refreshes
 * the remaining-time text, and CloseAction kills it.
 */
using MiveVex;
using MiveVex.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using MoreMountains.Tools;
using TMPro;
using MovementEffects;

public class ImagePopup : MonoBehaviour
{
    public Button CloseButton;
    public Button ActionButton;

    public TextMeshProUGUI TimeText;
    public Text detailText;
    public Text priceText;

    string _productID;
    long _promotionEndDate;

    void Awake()
    {
        CloseButton.onClick.AddListener(Close);
        ActionButton.onClick.AddListener(Action);
    }

    public void ShowSimple()
    {
        base.gameObject.SetActive(true);

        MiveVex.UI.MainUIInputManager.backBtnJobStack.Push(() =>
        {
            CloseAction();
        });
    }

    public void ShowWithTime()
    {
        base.gameObject.SetActive(true);

        handler = Timing.RunCoroutine(printRemainTime());

        MiveVex.UI.MainUIInputManager.backBtnJobStack.Push(() =>
        {
            CloseAction();
        });
    }

    public void Close()
    {
        // Pops the top back-button job to pair with the push in either Show method, then hides the
        // popup. The job itself calls only CloseAction, so a back-button close does not pop twice.
        if (MiveVex.UI.MainUIInputManager.backBtnJobStack.Count > 0)
            MiveVex.UI.MainUIInputManager.backBtnJobStack.Pop();
        CloseAction();
    }

    public void CloseAction()
    {
        base.gameObject.SetActive(false);

        if (handler != null)
            Timing.KillCoroutines(handler);
    }

    void Action()
    {
        Singleton<MiveVex.GameDataManager>.Instance.BuyItem(_productID);
    }

    public void SetProduct(string productID)
    {
        this._productID = productID;
    }

    /// <summary>
    /// Sets the product to buy and the promotion end that ShowWithTime counts down to.
    /// </summary>
    public void SetProduct(string productID, long promotionEndDate)
    {
        this._productID = productID;
        this._promotionEndDate = promotionEndDate;
    }

    MovementEffects.CoroutineHandle handler;

    IEnumerator<float> printRemainTime()
    {
        // Runs until CloseAction kills it. Each pass formats the time left until _promotionEndDate
        // into TimeText, then waits one second.
        while (true)
        {
            string remainString = MiveVexUtil.GetRemainTimeString(this._promotionEndDate);
            TimeText.text = remainString;
            yield return Timing.WaitForSeconds(1);
        }
    }



}
