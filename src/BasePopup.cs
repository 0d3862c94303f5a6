/*
 * Base for the shop and reward popups. Start wires the close, ad and coin buttons and pushes
 * CloseHandler onto the back-key job stack. Subclasses get their data through SetModelInfo and
 * grant rewards through VideoFinish, after a finished rewarded ad, or CoinClickHandler, after a
 * coin purchase. CloseHandler shrinks the popup, reports it closed to MainUIPopupManager and
 * destroys it, so subclasses end their reward paths by calling it.
 */
using MiveVex;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;

public class BasePopup : MonoBehaviour
{
    public GameObject adBtn;
    public GameObject CoinBtn;
    public GameObject CloseBtn;
    public Text CoinText;
    public PopupType popupType = PopupType.Null;
    public CoinType coinType;
    // Start is called before the first frame update
    public virtual void Awake()
    {
    }

    public virtual void Start()
    {
        // CloseBtn is required here, since it isn't null-checked the way adBtn and CoinBtn are.
        CloseBtn.GetComponent<Button>().onClick.AddListener(CloseHandler);
        // The back key closes the popup as its close button does.
        if (Singleton<MiveVex.UI.MainUIInputManager>.IsExist())
            MiveVex.UI.MainUIInputManager.backBtnJobStack.Push(CloseHandler);
        Debug.Log(gameObject.name);
        if (adBtn != null)
        {
            adBtn.GetComponent<Button>().onClick.AddListener(AdClickHandler);
        }
        if(CoinBtn!=null)
        {
            CoinBtn.GetComponent<Button>().onClick.AddListener(CoinClickHandler);
        }
        // The wobble loop starts only for an ad button that is active when Start runs; a button
        // activated later doesn't animate.
        if (adBtn != null && adBtn.activeSelf)
        {
            SetAnimation();
        }
    }

    public virtual void OnEnable()
    {

    }

    public void AdClickHandler()
    {
        // Only a finished video grants the reward. A skipped or failed result leaves the popup
        // open and its ad button usable.
        Singleton<AdManager>.Instance.ShowRewardedAds(gameObject.name, result =>
          {
              switch (result)
              {
                  case ShowResult.Finished:
                      VideoFinish();
                      break;
                  case ShowResult.Skipped:
                      break;
                  case ShowResult.Failed:
                      break;
              }
          },false);
    }

    public virtual void VideoFinish()
    {
        // Disabling the ad button keeps one popup from granting its ad reward twice.
        adBtn.GetComponent<Button>().interactable = false;
    }

    public virtual void CoinClickHandler()
    {
        Singleton<DataManager>.Instance.SaveUserData();
        // Subclasses call this before or after their own data changes and save again where they
        // need to. The coin button is disabled so a second purchase can't start from this popup.
        CoinBtn.GetComponent<Button>().interactable = false;
    }

    public virtual void SetModelInfo(object _data,string _coin,CoinType _coinType)
    {
        coinType = _coinType;
        CoinText.text = Singleton<GameDataManager>.Instance.SetCoinString(_coin);

        // ADBalloon popups show the price text but skip the affordability styling below.
        if (popupType == PopupType.ADBalloon)
        {
            return;
        }
        // Coin prices are compared as strings through GameDataManager, while jewel prices are
        // parsed as int. A non-numeric _coin on the jewel path makes int.Parse throw.
        if (coinType == CoinType.Coin)
        {
            if (Singleton<GameDataManager>.Instance.LargerOrEqualsThan(_coin))
            {
                CoinBtn.GetComponent<ButtonImageComponent>().SetButtonStatus(ButtonImageComponent.ButtonStatus.Normal);

            }
            else
            {
                CoinBtn.GetComponent<ButtonImageComponent>().SetButtonStatus(ButtonImageComponent.ButtonStatus.Gray);

            }
        }

        else
        {
            if (Singleton<GameDataManager>.Instance.totalJewel >= int.Parse(_coin))
            {
                CoinBtn.GetComponent<ButtonImageComponent>().SetButtonStatus(ButtonImageComponent.ButtonStatus.Normal);

            }
            else
            {
                CoinBtn.GetComponent<ButtonImageComponent>().SetButtonStatus(ButtonImageComponent.ButtonStatus.Gray);

            }
        }

    }

    public virtual void CloseHandler()
    {
        CloseBtn.SetActive(false);
        // A close by button takes the back key's job off; the back key has popped it already.
        var jobs = MiveVex.UI.MainUIInputManager.backBtnJobStack;
        if (jobs.Count != 0 && jobs.Peek() == (System.Action)CloseHandler)
            jobs.Pop();
        // The popup shrinks over 0.5 s, and only then is it reported closed and destroyed, so it
        // stays in the scene during the animation.
        LeanTween.scale(gameObject, Vector3.zero, 0.5f).setOnComplete(() =>
          {
              MainUIPopupManager.instance.ClosePopup(popupType);
              Destroy(gameObject);
          });
    }

    public void SetAnimation()
    {
        // The delayed call can come after the popup is destroyed: the loop stops there.
        if (this == null || adBtn == null) return;
        // One cycle grows the button to 1.2 over 1/12 s and shrinks it back after another 1/12 s.
        // Meanwhile it rotates to -6, 6 and 0 degrees in three 1/12 s steps. 1.5 s after the
        // rotation ends the cycle restarts, about 1.75 s per loop.
        LeanTween.scale(adBtn, new Vector3(1.2f, 1.2f, 1.2f), 1f / 12f).setOnComplete(
            () =>
            {
                MovementEffects.Timing.CallDelayed((1f / 12f), () =>
                {
                    LeanTween.scale(adBtn, Vector3.one, 1f / 12f);
                });

            });

        LeanTween.rotateZ(adBtn, -6, 1 / 12f).setOnComplete(() =>
            {
                LeanTween.rotateZ(adBtn, 6, 1 / 12f).setOnComplete(() =>
                    {
                        LeanTween.rotateZ(adBtn, 0, 1 / 12f).setOnComplete(() =>
                            {
                                MovementEffects.Timing.CallDelayed(1.5f, () => SetAnimation());
                            });
                    });
            });
    }

    // Update is called once per frame
    public virtual void Update()
    {

    }
}
