/*
 * Full ad box screen built on ADBoxDisplay. Besides the current box model, it shows a selector
 * button for each AdBox type with its own countdown, and it lets the player open a finished box,
 * shorten the wait by watching a rewarded ad, or delete the box. Opening runs Completed, then
 * Opening, then the server call, the box animation and the light effect, and finally shows the
 * reward model in the same container. That model rotates until the OK button reselects a box and
 * rebuilds the screen. BoxBtns and BoxesModelContainer are indexed by type value, and their
 * children are looked up by name.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using MiveVex;
using MoreMountains.Tools;
using SimpleUI.ThreeD;
using System;

public class BoxOpenOverlay : ADBoxDisplay
{
    public TextMeshProUGUI TitleText;
    public GameObject DeleteBtn;
    public GameObject AdBtn;
    public UIPopup PopupObject;
    public OpenEffect EffectObj;

    public MainUITransition UITransition;

    public UIItemEffector ItemEffector;
    public GameObject GoldPrefab;
    public GameObject GemPrefab;

    public BoardShop BoardsOverlay;
    public CharacterShop CharactersOverlay;

    public GameObject OKBtnPanel;
    public GameObject OKButton;

    public Button[] BoxBtns;
    public Transform[] BoxesModelContainer;

    [Header("Info Panel")]
    [Space(10)]
    public Button InfoBtn;
    public GameObject InfoPanel;
    public Button ExitInfoBtn;

    /// <summary>
    /// True while a reward model is shown; Update turns ModelContainer by one degree per frame
    /// while it holds.
    /// </summary>
    bool isModelRotating;
    bool isLoading;

    protected override void Awake()
    {
        base.Awake();

        // The reward panel, OK button and info panel start hidden, and ItemEffector starts
        // disabled.
        OKBtnPanel.SetActive(false);
        OKButton.SetActive(false);

        ItemEffector.enabled = false;

        InfoPanel.SetActive(false);
        InfoBtn.gameObject.SetActive(true);

        InfoBtn.onClick.AddListener(() => {
            InfoPanel.SetActive(true);
        });

        ExitInfoBtn.onClick.AddListener(() =>
        {
            InfoPanel.SetActive(false);
        });
    }

    private void OnDestroy()
    {
        InfoBtn.onClick.RemoveAllListeners();
        ExitInfoBtn.onClick.RemoveAllListeners();
    }

    protected override void OnEnable()
    {
        // The base call builds the current model and state first; CreateBoxes then updates the
        // selector from the same CurrentAdBox.
        base.OnEnable();
        CreateBoxes();
    }

    void InitInfo()
    {
       
    }

    void CreateBoxes()
    {
        // Type values 0 to Max-1 double as indices into BoxBtns and BoxesModelContainer, so both
        // arrays need at least Max entries.
        for (int i = 0; i < (int)AdBox.AdBoxType.Max; ++i)
        {
            AdBox box = GameDataManager.Instance.GetAdBoxByType((AdBox.AdBoxType)i);
            if (box != null)
            {
                ShowBoxByType(box.type);
            }
            else
            {
                HideBoxByType(i);
            }
        }
    }

    /// <summary>
    /// With no current box it returns before touching the button, leaving it as it was. Otherwise
    /// "Down Img" marks the selected type, and the click handler is rebuilt so repeated calls never
    /// stack listeners.
    /// </summary>
    protected virtual void ShowBoxByType(int type)
    {
        if (GameDataManager.Instance.CurrentAdBox == null)
        {
            return;
        }

        if (GameDataManager.Instance.CurrentAdBox.type == type)
        {
            BoxBtns[type].transform.Find("Down Img").gameObject.SetActive(true);
        }
        else
        {
            BoxBtns[type].transform.Find("Down Img").gameObject.SetActive(false);
        }

        BoxBtns[type].transform.Find("Time bobble").gameObject.SetActive(true);

        // button remove all
        BoxBtns[type].onClick.RemoveAllListeners();

        // button add
        BoxBtns[type].onClick.AddListener(() =>
        {
            // Selecting a type switches CurrentAdBox, then rebuilds the central model and every
            // selector button so the highlight follows the new selection.
            GameDataManager.Instance.ChangeCurrentAdBox((AdBox.AdBoxType)type);
            CreateCurrentAdBox();
            CreateBoxes();
        });

        // Model
        BoxesModelContainer[type].transform.GetChild(0).gameObject.SetActive(true);
    }

    /// <summary>
    /// Fully resets the button for a type with no box: both markers hidden, no click handler, and
    /// the container's first child hidden.
    /// </summary>
    protected void HideBoxByType(int type)
    {
        BoxBtns[type].transform.Find("Down Img").gameObject.SetActive(false);
        BoxBtns[type].transform.Find("Time bobble").gameObject.SetActive(false);
        // button remove all
        BoxBtns[type].onClick.RemoveAllListeners();
        // Model
        BoxesModelContainer[type].transform.GetChild(0).gameObject.SetActive(false);
    }

    protected override void Update()
    {
        base.Update();

        UpdateBoxesState();

        if (isModelRotating)
        {
            ModelContainer.Rotate(Vector3.up, 1.0f);
        }
    }

    void UpdateBoxesState()
    {
        // Runs every frame after base.Update. For each type, a finished box shows "Complete Img"
        // and a running one shows its countdown in the "Time bobble" text. Transform.Find returns
        // null for a missing child, so every button needs both children.
        for (int i = 0; i < (int)AdBox.AdBoxType.Max; ++i)
        {
            AdBox box = GameDataManager.Instance.GetAdBoxByType((AdBox.AdBoxType)i);

            if (box != null)
            {
                //UI Update.
                long now = MiveVexUtil.ToJavascriptTicks(System.DateTime.UtcNow);

                if (box.endDate <= now)
                {
                    BoxBtns[i].transform.Find("Time bobble").gameObject.SetActive(false);
                    BoxBtns[i].transform.Find("Complete Img").gameObject.SetActive(true);
                }
                else
                {
                    BoxBtns[i].transform.Find("Time bobble").gameObject.SetActive(true);
                    BoxBtns[i].transform.Find("Time bobble").GetComponentInChildren<TextMeshProUGUI>().text = GetRemainTimeString(box);
                    BoxBtns[i].transform.Find("Complete Img").gameObject.SetActive(false);
                }
            }
            else
            {
                BoxBtns[i].transform.Find("Time bobble").gameObject.SetActive(false);
                BoxBtns[i].transform.Find("Complete Img").gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Same countdown arithmetic as ADBoxDisplay.Update; for example, an Hour2 box with 5400000 ms
    /// left reads 01:30:00. It also overwrites the inherited percent.
    /// </summary>
    string GetRemainTimeString(AdBox box)
    {
        long endDate = box.endDate;
        long now = MiveVexUtil.ToJavascriptTicks(System.DateTime.UtcNow);
        long remain = endDate - now;

        long totalCooltimeMillSec = 0;

        if (box.type == (int)AdBox.AdBoxType.Min5)
            totalCooltimeMillSec = 300000L;
        else if (box.type == (int)AdBox.AdBoxType.Min30)
            totalCooltimeMillSec = 1800000L;
        else if (box.type == (int)AdBox.AdBoxType.Hour2)
            totalCooltimeMillSec = 7200000L;
        else
            totalCooltimeMillSec = 21600000L;

        percent = (1 - ((float)remain / (float)totalCooltimeMillSec));

        System.TimeSpan t = System.TimeSpan.FromMilliseconds(remain);
        return string.Format("{0:D2}:{1:D2}:{2:D2}",
                        t.Hours,
                        t.Minutes,
                        t.Seconds);
    }

    public void OnBoxOpenClick()
    {
        // Only a completed box can be opened. The state is set straight to Opening, bypassing
        // Switch, so the model gets no trigger and base Update will not force Empty if the box is
        // cleared during the request.
        if (currProgress == Progress.Completed)
        {
            currProgress = Progress.Opening;
            // Only exceptions thrown out of the OpenAdBox call itself reach this block, where they
            // are logged.
            try
            {
                GameDataManager.Instance.OpenAdBox((reward) => { OpenAdBox(reward); }, (error) => { FailOpenAdBox(error); });
            }
            catch(Exception e)
            {
                Debug.Log("========" + e.Message);
            }
        }
    }

    //AdBox 오픈 보상 View
    public void OpenAdBox(AdBoxReward AdBoxReward)
    {
        // When the opening animation finishes, the light effect starts, the opened box model is
        // removed and the reward object takes its place in currentSelectedBoxObject.
        currAdboxModel.PlayOpeningAnim(() =>
        {
            EffectObj.Play(null);
            DestroyCurrentSelectedBox();
            ShowReward(AdBoxReward);
        });
        // Logged as soon as the animation starts, not when it finishes.
        Debug.Log("adboxReward");
    }

    //AdBoxOpen 서버 통신 실패시 팝업창.
    public void FailOpenAdBox(string msg)
    {
        Debug.Log("failedmsg," + msg);
        // Shows the server's message with a single OK button and no action attached.
        UIPopup.PopupInfo ad = new UIPopup.PopupInfo(msg, "OK", null);
        PopupObject.ShowPopup(ad);
    }

    //AdBox Delete Button.
    public void Delete()
    {
        GameDataManager.Instance.DeleteAdBox(() =>
        {
            Switch(Progress.Empty);
        }, () =>
        {
            UIPopup.PopupInfo ad = new UIPopup.PopupInfo("Delete Failed", "OK", null);
            PopupObject.ShowPopup(ad);
        });
    }

    /// <summary>
    /// 보상을 받을 수 있는가.
    /// </summary>
    private void CheckBoxIsFinished()
    {
        AdBox box = GameDataManager.Instance.CurrentAdBox;
        long now = MiveVexUtil.ToJavascriptTicks(System.DateTime.UtcNow);

        if (box != null)
        {
            if (now < box.endDate)
            {

            }
        }
    }

    /// <summary>
    /// 광고 보고 AdBox 체크 타임 줄이기.
    /// </summary>
    public void ShowAd()
    {
        if (!isLoading)
        {
            // An ad is requested only when one for "timeReward" is ready, so a tap with nothing
            // loaded does nothing.
            if (AdManager.Instance.IsVideoAdReady("timeReward"))
            {
                // Stops a second ad request until this one reports back.
                isLoading = true;
                AdManager.Instance.ShowRewardedAds("timeReward", (result) =>
                {
                    isLoading = false;
                    switch (result)
                    {
                        case ShowResult.Finished:
                            Debug.Log("The AdKeySkipMission ad was successfully shown.");
                            // The view moves to Completed only from ViewAdToReduceAdboxEndTime's
                            // callback; skipped or failed ads are only logged.
                            GameDataManager.Instance.ViewAdToReduceAdboxEndTime(() =>
                            {
                                Switch(Progress.Completed);
                            });
                            break;
                        case ShowResult.Skipped:
                            Debug.Log("The AdKeySkipMission ad was skipped before reaching the end.");
                            break;
                        case ShowResult.Failed:
                            Debug.LogError("The AdKeySkipMission ad failed to be shown.");
                            break;
                    }
                }, false);
            }
        }
    }



    //////보상 보여주는 ShowCase
    public void ShowReward(AdBoxReward rInfo)
    {
        // The info text starts hidden for every reward and is shown again only for board rewards;
        // passing true lets GetComponentInChildren find it while it is inactive.
        Text infoText = OKBtnPanel.GetComponentInChildren<Text>(true);
        if(infoText != null)
        {
            infoText.gameObject.SetActive(false);
        }

        TitleText.color = Color.white;

        GameObject obj = null;
        MeshRenderer[] mr;
        string matname;
        // Board, character, coin and jewel are checked in that order, so only the first that
        // applies is shown, with -1 meaning no board or character. If none applies, obj stays
        // null.
        if (rInfo.boardIndex != -1)
        {


            obj = Instantiate(BoardsOverlay.GetBoardObject(rInfo.boardIndex).gameObject, ModelContainer);
            obj.transform.localEulerAngles = new Vector3(330, 270, 80);
            obj.transform.localPosition = new Vector3(0, 0.5f, 0);

            mr = obj.GetComponentsInChildren<MeshRenderer>();
            ItemEffector.Rotator = obj.transform;
            ItemEffector.SetBoardRenderer(mr[0]);
            ItemEffector.SetLock(false);

            matname = GameDataManager.Instance.boardArray[rInfo.boardIndex].name;
            TitleText.text = matname;

            if (GameDataManager.Instance.boardArray.Length > rInfo.boardIndex)
            {
                GameDataManager.Instance.boardArray[rInfo.boardIndex].GetAbility();
                infoText.gameObject.SetActive(true);
            }
        }
        else if (rInfo.characterIndex != -1)
        {
            
            obj = Instantiate(CharactersOverlay.GetCharacterObject(rInfo.characterIndex), ModelContainer);
            TitleText.text = CharactersOverlay.GetCharacterName(rInfo.characterIndex);
        }
        else if(rInfo.coin > 0)
        {
            obj = Instantiate(GoldPrefab, ModelContainer);
            // A TextMeshPro sprite tag is placed before the amount, as in RewardPopup.
            TitleText.text = "<sprite=5>" + rInfo.coin.ToString();
        }
        else if (rInfo.jewel > 0)
        {
            obj = Instantiate(GemPrefab, ModelContainer);
            TitleText.text = "<sprite=6>" + rInfo.jewel.ToString();
        }
            
        //모델링, 보드, 캐릭터 회전
        currentSelectedBoxObject = obj;
        
        // The opened box was deactivated before its deferred Destroy, so only the reward's
        // renderers are collected and scaled. Storing the reward as currentSelectedBoxObject lets
        // the OK button's CreateCurrentAdBox destroy it before building the next box.
        ModelViewer.rendererToScale = ModelContainer.GetComponentsInChildren<MeshRenderer>();
        ModelViewer.ScaleRenderer(1.0f);
        
        OKBtnPanel.SetActive(true);
        OKButton.SetActive(true);

        // button remove all
        var okbtn = OKButton.GetComponent<Button>();
        okbtn.onClick.RemoveAllListeners();
        // OK closes the panel, reselects the current type (or Min5 when no box remains), rebuilds
        // the model and the selector, hides the effect and stops the rotation.
        okbtn.onClick.AddListener(() => {
            OKBtnPanel.SetActive(false);
            OKButton.SetActive(false);
            if (GameDataManager.Instance.CurrentAdBox != null)
            {
                GameDataManager.Instance.ChangeCurrentAdBox((AdBox.AdBoxType)GameDataManager.Instance.CurrentAdBox.type);
            }
            else
            {
                GameDataManager.Instance.ChangeCurrentAdBox(AdBox.AdBoxType.Min5);
            }
            CreateCurrentAdBox();
            CreateBoxes();
            EffectObj.gameObject.SetActive(false);
            isModelRotating = false;
        });

        isModelRotating = true;
    }

    /// <summary>
    /// The title comes from CurrentAdBox's type through one fixed string per type; any other type
    /// gives an empty title.
    /// </summary>
    void SetBoxName(int tier)
    {
        int type = GameDataManager.Instance.CurrentAdBox.type;
        string name = "";
        switch (type)
        {
            case (int)AdBox.AdBoxType.Min5:// 5 min
                name = "稀有";
                break;
            case (int)AdBox.AdBoxType.Min30:// 30 min
                name = "精英";
                break;
            case (int)AdBox.AdBoxType.Hour2:// 2 hour
                name = "史诗";
                break;
            case (int)AdBox.AdBoxType.Hour6:// 6 hour
                name = "传说";
                break;
        }
        TitleText.text = name;
    }

    /// <summary>
    /// The base runs first so the model trigger fires, and then each case sets the viewer height,
    /// model visibility, timer and buttons. New and Opening change nothing here.
    /// </summary>
    protected override void Switch(Progress newProgress)
    {
        base.Switch(newProgress);
        switch (newProgress)
        {
            case Progress.New:
                break;
            case Progress.Progressing:
                {
                    int type = GameDataManager.Instance.CurrentAdBox.type;
                    SetBoxName(type);

                    ModelViewer.transform.localPosition = new Vector3(0, -115, -450);
                    ModelContainer.gameObject.SetActive(true);
                    TimeText.gameObject.SetActive(true);
                    DeleteBtn.SetActive(false);
                    // Ad readiness is checked only when Progressing is entered, so the button
                    // stays hidden if an ad loads later in the same state.
                    if (AdManager.Instance.IsVideoAdReady("timeReward"))
                    {
                        AdBtn.SetActive(true);
                    }
                    else
                    {
                        AdBtn.SetActive(false);
                    }
                }
                break;
            case Progress.Completed:
                {
                    int type = GameDataManager.Instance.CurrentAdBox.type;
                    SetBoxName(type);

                    ModelViewer.transform.localPosition = new Vector3(0, -150, -450);
                    ModelContainer.gameObject.SetActive(true);
                    TimeText.gameObject.SetActive(false);
                    DeleteBtn.SetActive(false);
                    AdBtn.SetActive(false);
                }
                break;
            case Progress.Empty:
                {
                    ModelViewer.transform.localPosition = new Vector3(0, 0, -450);
                    ModelContainer.gameObject.SetActive(false);
                    TimeText.gameObject.SetActive(false);
                    DeleteBtn.SetActive(false); 
                    AdBtn.SetActive(false);

                    TitleText.text = "Empty";
                }
                break;
        }
    }
}
