/*
 * Drives the tutorial hints on the main UI. Force guides are multi-step walkthroughs shown with a
 * mask and a pointing hand, and weak guides are single tips with text. Guide data comes from the
 * JSON that SaveData stores in PlayerPrefs, or from the "Guide" XML when nothing is saved, and
 * both paths end in InitGuide, which caches GameDataManager for the checks. CheckGuide tries force
 * guides first and then weak ones; the chosen guide records currGuideType and currGuideIndex, and
 * ShowGuide places GuidePanel over a button from buttonLocations. Clicks on the panel reach
 * ClickGuide, which plays the queued steps in CanGuides, hands off to the shops and persists that
 * the guide was shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;
using MiveVex;
using MoreMountains.Tools;

using MovementEffects;


public class GuideSystem : MonoBehaviour
{
    //存放按键实例化之后的物体
    public static GuideSystem instance;
    public List<Transform> btnObjs = new List<Transform>();
    //存放按键位置数据
    public List<ButtonLocation> buttonLocations = new List<ButtonLocation>();
    /// <summary>
    /// List order is the priority order that CheckForceGuide scans in.
    /// </summary>
    public List<ForceGuide> forceGuides = new List<ForceGuide>();
    public WeakGuide weakGuides = new WeakGuide();

    public GameObject GuidePanel;
    //整体屏幕的遮罩
    public GameObject mask;
    public GameObject btnPopup;
    public GameObject hand;
    public GameObject textObj;
    public Vector3[] guideVectors;
    private GuideStatus currGuideStatus =GuideStatus.Null;
    /// <summary>
    /// Holds the follow-up steps of the force guide being shown. The Check methods fill it, and
    /// ClickGuide takes out one step per click.
    /// </summary>
    private Queue<Guide> CanGuides = new Queue<Guide>();

    /// <summary>
    /// Set to 1 once the first-level guide finishes; after that CheckFirstLevel stops matching.
    /// </summary>
    private string START_FIRST_LEVEL = "guide_system_start_first_level";
    private string BuyBoardIndex = "guide_system_buy_board_index";
    private string BuyCharacterIndex = "guide_system_buy_character_index";
    private string currCharacterSkill = "";
    public static string CharacterSkill1 = "guide_system_character_skill_1";
    public static string CharacterSkill2 = "guide_system_character_skill_2";
    public static string UPGRADE_BOARD_HEALTH = "guide_system_upgrade_board_health";
    public static string UPGRADE_BOARD_DEFENSE = "guide_system_upgrade_board_defense";
    private bool dataLoadComplete;
    private GameDataManager manager;
    /// <summary>
    /// Tells which list currGuideIndex points into: forceGuides for ForceGuide,
    /// weakGuides.guideLists for WeakGuide.
    /// </summary>
    private GuideType currGuideType;
    public GuideType CurrGuideType
    {
        get
        {
            return currGuideType;
        }
    }
    private int currGuideIndex;

    private void Awake()
    {
        instance = this;
        btnPopup.SetActive(false);
        GuidePanel.SetActive(false);
        // Once SaveData has stored force data, both lists are read back from it instead of the
        // XML, so saved hadShow flags carry over.
        var currForceGuides = PlayerPrefs.GetString("GUIDE_SYSTEM_FORCE_DATA", "");
        var currWeakGuides = PlayerPrefs.GetString("GUIDE_SYSTEM_WEAK_DATA", "");
        if (currForceGuides != "")
        {
            forceGuides = JsonHelper.DeserializeToList<ForceGuide>(currForceGuides);
            weakGuides.guideLists = JsonHelper.DeserializeToList<Guide>(currWeakGuides);
            dataLoadComplete = true;
            InitGuide();
        }
        else
        {
            // With no save yet, the XML path sets dataLoadComplete and calls InitGuide from its
            // callback.
            LoadXml();
        }
    }

    public void LoadXml()
    {
        // Each top-level element is either a WeakGuide list of steps or a ForceGuide list of
        // guides that each have their own steps. Attributes go through int.Parse, so a missing or
        // non-numeric ID, BtnLocation or Type throws.
        XMLHelper.LoadXML("Guide", (xmlNodeList) =>
        {
            foreach (XmlElement xe in xmlNodeList)
            {
                Debug.Log("node1 NAME :" + xe.Name);
                // Each step gets its own Guide object.
                if (xe.Name == "WeakGuide")
                {
                    foreach (XmlElement node in xe.ChildNodes)
                    {
                        Guide currGuide = new Guide();
                        currGuide.ID = int.Parse(node.GetAttribute("ID"));
                        currGuide.description = node.GetAttribute("Description");
                        // location is an index into buttonLocations and is used later to place the
                        // panel.
                        currGuide.location = int.Parse(node.GetAttribute("BtnLocation"));
                        currGuide.Type = int.Parse(node.GetAttribute("Type"));
                        weakGuides.guideLists.Add(currGuide);
                    }
                }
                else if (xe.Name == "ForceGuide")
                {
                    foreach (XmlElement node in xe.ChildNodes)
                    {
                        ForceGuide fg = new ForceGuide();
                        fg.guideID = int.Parse(node.GetAttribute("ID"));
                        foreach (XmlElement node1 in node.ChildNodes)
                        {
                            Guide currGuide = new Guide();
                            currGuide.ID = int.Parse(node1.GetAttribute("ID"));
                            currGuide.description = node1.GetAttribute("Description");
                            currGuide.location = int.Parse(node1.GetAttribute("BtnLocation"));
                            currGuide.Type = int.Parse(node1.GetAttribute("Type"));
                            fg.guideLists.Add(currGuide);
                        }
                        fg.saveKey = string.Format("guide-force-{0}", fg.guideID);
                        // hadShow is true only when the value stored under saveKey is 1; a guide
                        // that was never saved reads the default -1 and shows as unseen.
                        fg.hadShow = PlayerPrefs.GetInt(fg.saveKey, -1) == 1 ? true : false;
                        forceGuides.Add(fg);
                    }
                }
            }
            Print("xml load complte");
            dataLoadComplete = true;
            // InitGuide runs inside the callback, so manager is set only after the data has been
            // parsed.
            InitGuide();
        });
    }
    // Use this for initialization
    void Start()
    {
        GuidePanel.GetComponent<Animator>().enabled = false;
        // Every click on the panel's child button advances the active guide. The panel is hidden
        // by Awake, so the search includes inactive objects.
        GuidePanel.GetComponentInChildren<Button>(true).onClick.AddListener(ClickGuide);
    }
    public void InitGuide()
    {
        // manager is assigned only here, and every Check method reads it, so those methods depend
        // on InitGuide having run first.
        manager = GameDataManager.Instance;
    }

    public void CheckGuide()
    {
        // Force guides get first pick. A force guide that gets shown activates GuidePanel, and
        // CheckWeakGuide then returns at once.
        CheckForceGuide();
        CheckWeakGuide();
    }

    public void CheckWeakGuide()
    {
        if (GuidePanel.activeSelf) return;
        var guide = new Guide();
        for (int i = 0; i < weakGuides.guideLists.Count; i++)
        {
            guide = weakGuides.guideLists[i];
            // The key combines the guide ID and the player level, so each weak tip shows at most
            // once per level; for example, ID 1 at level 7 uses guide-weak-ID-1-index-7.
            var ky = string.Format("guide-weak-ID-{0}-index-{1}", guide.ID, manager.userData.Level);
            // A hint already seen this level is passed over for the next one.
            if (PlayerPrefs.GetInt(ky, -1) == 1)
                continue;
            switch (guide.ID)
            {
                case 1:
                    // Tip 1 is skipped only when both the board HP difference and the defense
                    // difference are under 20, so HP 25 with defense 5 still shows it. break
                    // leaves the switch, and the loop moves on to the next tip.
                    if (manager.DifferenceBoardHp() < 20 && manager.DifferenceBoardDef() < 20) break;
                    currGuideIndex = i;
                    currGuideType = GuideType.WeakGuide;
                    ShowGuide(GetPosition(buttonLocations[guide.location].obj), guide.description);
                    PlayerPrefs.SetInt(ky, 1);
                    return;
                case 2:
                    // Tip 2 needs enough to pay either the offline wait cost or the level clear
                    // cost. When neither can be paid, return ends the whole scan.
                    if (!manager.LargerOrEqualsThan(DataManager.Instance.GetCurrOfflineTable().wait_gold_costid ) && !manager.LargerOrEqualsThan(DataManager.Instance.GetCurrLevelTable().level_clear_costid)) return;
                    currGuideIndex = i;
                    currGuideType = GuideType.WeakGuide;
                    ShowGuide(GetPosition(buttonLocations[guide.location].obj), guide.description);
                    PlayerPrefs.SetInt(ky, 1);
                    return;
                // Any other ID ends the scan without showing anything.
                default:
                    return;
            }
        }
    }
    public void CheckForceGuide()
    {
        if (GuidePanel.activeSelf) return;
        
        var guide = new ForceGuide();
        // Guides are tried in list order. The first one not yet shown whose condition holds is
        // displayed, and the scan stops.
        for (int i = 0; i < forceGuides.Count; i++)
        {
            guide = forceGuides[i];
            Print(string.Format("i:{0},hadShow:{1}", i, guide.hadShow));
            // The queue is cleared for each guide because the check methods enqueue follow-up
            // steps even for guides that are then skipped; only the winner's steps may remain.
            CanGuides.Clear();
            bool condition = false;
            switch (guide.guideID)
            {
                case 1:
                    CheckFirstLevel(guide.guideLists, out condition);
                    break;
                case 2:
                    CheckBoardAttr(guide.guideLists, out condition);
                    break;
                case 3:
                    CheckCharacterUpgrade(guide.guideLists, out condition);
                    break;
                case 4:
                    CheckBoardBuybility(guide.guideLists, out condition);
                    break;
                case 5:
                    CheckCharacterBuybility(guide.guideLists, out condition);
                    break;
                default:
                    condition = false;
                    break;
            }
            if (!guide.hadShow && condition)
            {
                Print(string.Format("符合条件，i:{0},hadShow:{1}，condition:{2}", i, guide.hadShow, condition));
                btnPopup.SetActive(false);
                currGuideType = GuideType.ForceGuide;
                currGuideIndex = i;
                // Step 0 is shown right away, and the steps in CanGuides follow one per click.
                ShowGuide(GetPosition(buttonLocations[guide.guideLists[0].location].obj), guide.guideLists[0].description);
                return;
            }
            else
            {
                CanGuides.Clear();
                Print(string.Format("不符合条件，i:{0},hadShow:{1}，condition:{2}", i, guide.hadShow, condition));
            }
        }
    }


    public void CheckFirstLevel(List<Guide> _guides, out bool _isMatchCondition)
    {
        // This guide matches until START_FIRST_LEVEL is 1. It queues no follow-up steps, so the
        // first click ends it.
        if (PlayerPrefs.GetInt(START_FIRST_LEVEL, -1) == 1)
        {
            _isMatchCondition = false;
            return;
        }
        _isMatchCondition = true;
        return;
    }
    public bool CheckRecommandAttr()
    {
        // Returns false while a force guide is active; otherwise it works on weak tip 0.
        if (currGuideType == GuideType.ForceGuide) return false;
        var guide = weakGuides.guideLists[0];
        // guide-weak-ID-{ID} is the permanent opt-out that NoMoreShow writes.
        if (PlayerPrefs.GetInt(string.Format("guide-weak-ID-{0}", guide.ID), -1) == 1)
            return false;
        // guide-weak-ID-{ID}-index is set to 1 here and by ClickGuide, and after that this check
        // never shows the tip again.
        var ky = string.Format("guide-weak-ID-{0}-index", guide.ID);
        var _index = PlayerPrefs.GetInt(ky, -1);
        Print(string.Format("_index:{0},DifferenceBoardHp:{1},DifferenceBoardDef:{2}", _index, manager.DifferenceBoardHp(), manager.DifferenceBoardDef()));
        if (_index != 1)
        {
            // The tip shows when either difference is strictly between 0 and 20; HP 10 qualifies,
            // while HP 0 or 20 does not.
            if ((manager.DifferenceBoardHp() > 0 && manager.DifferenceBoardHp() < 20)
                || (manager.DifferenceBoardDef() > 0 && manager.DifferenceBoardDef() < 20))
            {
                currGuideIndex = 0;
                currGuideType = GuideType.WeakGuide;
                ShowGuide(GetPosition(buttonLocations[guide.location].obj), guide.description);
                PlayerPrefs.SetInt(ky, 1);
                return true;
            }
        }
        return false;
    }
    public bool CheckCoinCultivate()
    {
        if (currGuideType == GuideType.ForceGuide) return false;
        // Uses weak tip 1 and is gated only by the opt-out key and by affordability, so it can
        // show again on later calls.
        var guide = weakGuides.guideLists[1];
        if (PlayerPrefs.GetInt(string.Format("guide-weak-ID-{0}", guide.ID), -1) == 1)
            return false;
        var _index = PlayerPrefs.GetInt(string.Format("guide-weak-ID-{0}-index", guide.ID), -1);
        Print(string.Format("_index:{0},gold1:{1},gold2:{2}", _index, DataManager.Instance.GetCurrOfflineTable().wait_gold_costid, DataManager.Instance.GetCurrLevelTable().level_clear_costid));
        if (manager.LargerOrEqualsThan(DataManager.Instance.GetCurrOfflineTable().wait_gold_costid) 
            || manager.LargerOrEqualsThan(DataManager.Instance.GetCurrLevelTable().level_clear_costid))
        {
            // Index 1 matches the list position read above, so ClickGuide and NoMoreShow act on
            // this tip.
            currGuideIndex = 1;
            currGuideType = GuideType.WeakGuide;
            ShowGuide(GetPosition(buttonLocations[guide.location].obj), guide.description);
            return true;
        }
        return false;
    }

    public void CheckBoardAttr(List<Guide> _guides,out bool _isMatchCondition)
    {
        // Queues step 1 when the defense difference is positive and the equipped board's defense
        // upgrade is affordable; _guides must hold at least two steps.
        if (manager.DifferenceBoardDef() > 0
            && manager.LargerOrEqualsThan(manager.GetEquipedBoard().defense.price))
        {
            CanGuides.Enqueue(_guides[1]);
            _isMatchCondition = true;
            return;
        }
        _isMatchCondition = false;
        return;
    }
    public void CheckCharacterUpgrade(List<Guide> _guides, out bool _isMatchCondition)
    {
        // Matches when the equipped character's first skill price is within totalJewel, so a price
        // of 50 with 50 jewels matches.
        if (manager.GetEquipedCharacter().Skill.first_skill_price
            <= manager.totalJewel)
        {
            CanGuides.Enqueue(_guides[1]);
            _isMatchCondition = true;
            return;
        }
        _isMatchCondition = false;
        return;

    }
    public void CheckBoardBuybility(List<Guide> _guides, out bool _isMatchCondition)
    {
        // Board 1 must have isUnLuck set and an affordable price. This guide queues two steps, so
        // _guides needs at least three.
        if (manager.GetBoardByID(1).isUnLuck
            && manager.LargerOrEqualsThan(manager.GetBoardByID(1).price))
        {
            CanGuides.Enqueue(_guides[1]);
            CanGuides.Enqueue(_guides[2]);
            _isMatchCondition = true;
            return;
        }
        _isMatchCondition = false;
        return;
    }
    public void CheckCharacterBuybility(List<Guide> _guides, out bool _isMatchCondition)
    {
        // Checks character index 1: it must not be bought yet, the player level must reach its
        // unlock level, and the jewels must cover its price.
        var chararcter = manager.characterArray[1];
        if (!chararcter.isBuy
            && manager.userData.Level >= chararcter.Skill.unlock_level
            && manager.totalJewel >= chararcter.jewelPrice)
        {
            CanGuides.Enqueue(_guides[1]);
            _isMatchCondition = true;
            return;
        }
        _isMatchCondition = false;
        return;
    }

    public void ShowGuide(Vector3 _pos, string _tip)
    {
        Print("ShowGuide system:"+ MainUITransition.CURRENT_OVERLAY);
        // Nothing is shown in infinity mode, although the caller has already set currGuideType and
        // currGuideIndex.
        if (MoreMountains.Tools.Singleton<GameDataManager>.Instance.GetCurrChapterLevel().isInfinityMode) return;
        if (GuidePanel == null) return;
        // _pos is in canvas coordinates, as produced by GetPosition.
        GuidePanel.GetComponent<RectTransform>().anchoredPosition = _pos;
        GuidePanel.SetActive(true);
        if (currGuideType == GuideType.ForceGuide)
        {
            btnPopup.SetActive(false);
            mask.SetActive(true);
            hand.SetActive(true);
            GuidePanel.GetComponent<Image>().enabled = false;
            textObj.SetActive(false);
            RunAnimation();
        }
        else
        {
            mask.SetActive(false);
            hand.SetActive(false);
            GuidePanel.GetComponent<Image>().enabled = true;
            textObj.SetActive(true);
            RunAnimation();
            textObj.GetComponent<Text>().text = _tip;
        }
    }
    public void ClickGuide()
    {
        // Guides 3 and 5 set this color to black further down, and this line resets it on the next
        // click.
        GuidePanel.GetComponent<Image>().color = Color.white;   //防止第二次强引不现实遮罩
        if (currGuideType == GuideType.WeakGuide)
        {
            btnPopup.SetActive(false);
            GuidePanel.SetActive(false);
            // Writes the tip's -index key, which CheckRecommandAttr reads. ID 1 then opens the
            // selected board's overlay, and ID 2 opens the coin overlay.
            PlayerPrefs.SetInt(string.Format("guide-weak-ID-{0}-index", weakGuides.guideLists[currGuideIndex].ID), 1);
            if (weakGuides.guideLists[currGuideIndex].ID == 1)
            {
              
                OpenBoardOverlay(GameDataManager.Instance.userData.selectedBoardIndex);
            }
            else if (weakGuides.guideLists[currGuideIndex].ID == 2)
            {
                MainUITransition.Instance.coinOverlay.SetActive(true);
                MainUITransition.Instance.AnimationCoin_In();
            }
            SaveData();
            return;
        }
        if (CanGuides.Count > 0)
        {
            Guide guide = CanGuides.Dequeue();
            // A step with ID 2 first opens the overlay that matches the current guide and then
            // appears 1.5 s later through Timing.CallDelayed; any other step shows at once.
            if (guide.ID == 2)
            {

                if(forceGuides[currGuideIndex].guideID == 2)//板子特攻
                {
                    OpenBoardOverlay(GameDataManager.Instance.userData.selectedBoardIndex);
                    
                }
                else if(forceGuides[currGuideIndex].guideID==3)//角色升级
                {
                    GuidePanel.GetComponent<Image>().color = Color.black;
                    OpenCharacterOverlay(GameDataManager.Instance.GetEquipedCharacter().index);
                }
                else if(forceGuides[currGuideIndex].guideID == 4)//解锁新板子
                {
                    OpenBoardOverlay(1);
                }
                else if(forceGuides[currGuideIndex].guideID == 5)//解锁新角色
                {
                    GuidePanel.GetComponent<Image>().color = Color.black;
                    OpenCharacterOverlay(1);
                }
               
                Timing.CallDelayed(1.5f, () =>
                  {
                      // The lambda captures guide, so the delayed call shows the step taken out of
                      // the queue on this click.
                      ShowGuide(GetPosition(buttonLocations[guide.location].obj), guide.description);

                  });
                return;
            }
            ShowGuide(GetPosition(buttonLocations[guide.location].obj), guide.description);
            return;

        }
        // With the queue empty the force guide is over, so the type is reset and the matching shop
        // continues the flow.
        currGuideType = GuideType.Null;
        // The first-level guide stores its flags, saves and plays the click, then returns before
        // the panel is hidden and the queue cleared.
        if (forceGuides[currGuideIndex].guideID == 1)
        {
            forceGuides[currGuideIndex].hadShow = true;
            PlayerPrefs.SetInt(START_FIRST_LEVEL, 1);
            PlayerPrefs.SetInt(forceGuides[currGuideIndex].saveKey, 1);
            SaveData();
            MainUIController.Instance.mainUIManager.PlayClick();
            return;
        }
        else if (forceGuides[currGuideIndex].guideID == 2)
        {
            BoardShop.instance.GuideToDefenseUpgrade();
        }
        else if (forceGuides[currGuideIndex].guideID == 3)
        {
            MainUITransition.Instance.characterOverlay.GetComponent<CharacterShop>().GuideToUpgradeSkill_2();
        }
        else if (forceGuides[currGuideIndex].guideID == 4)
        {
            BoardShop.instance.GuideToPurchase();
        }
        else if (forceGuides[currGuideIndex].guideID == 5)
        {
            MainUITransition.Instance.characterOverlay.GetComponent<CharacterShop>().GuideToPurchase();
        }
        // The guide is marked in memory, under its own saveKey and in the JSON, so neither LoadXml
        // nor Awake will offer it again.
        forceGuides[currGuideIndex].hadShow = true;
        GuidePanel.SetActive(false);
        CanGuides.Clear();
        PlayerPrefs.SetInt(forceGuides[currGuideIndex].saveKey, 1);
        SaveData();
    }
    public void OpenCharacterOverlay(int _index)
    {
        MainUITransition.Instance.characterOverlay.SetActive(true);
        MainUITransition.Instance.AnimationPlayer_In(_index);
        
    }
    public void OpenBoardOverlay(int _index)
    {
        MainUITransition.Instance.boardsOverlay.SetActive(true);
        MainUITransition.Instance.AnimationBoard_In(_index);
    }
    public void RunAnimation()
    {
        // A short wobble: 10 degrees around local Z in 0.16 s, then back by 10 degrees in another
        // 0.16 s.
        LeanTween.rotateAroundLocal(GuidePanel, Vector3.forward, 10f, 0.16f).setOnComplete(() =>
        {
            LeanTween.rotateAroundLocal(GuidePanel, Vector3.forward, -10f, 0.16f);
        });
    }
    public Vector2 GetPosition(GameObject obj)
    {
        // Converts obj to canvas coordinates and shifts the point 125 left and 70 up; GuidePanel
        // is placed there.
        return RectTransformTool.ChildToCanvasCoord(obj.transform, MainUIController.Instance.mainCanvas) + new Vector2(-125, 70);
    }
    public void SetActive(bool active)
    {
        // Shows or hides the panel directly and resets currGuideStatus and buyIndex.
        currGuideStatus = GuideStatus.Null;
        GuidePanel.SetActive(active);
        buyIndex = -1;
    }
    int buyIndex;

    public void NoMoreShow()
    {
        // currGuideIndex must point into the weak list here. The opt-out key written below makes
        // CheckRecommandAttr and CheckCoinCultivate return false for this tip.
        var guide = weakGuides.guideLists[currGuideIndex];
        PlayerPrefs.SetInt(string.Format("guide-weak-ID-{0}", guide.ID), 1);
        SetActive(false);
    }

    public void Print(object message)
    {
        // Each log line gets a guide:.. prefix and a rich-text color tag.
        Debug.Log(string.Format("<color=#F3EC09>{0}</color>", "guide:.." + message.ToString()));
    }
    public void SaveData()
    {
        // Awake reads these keys back, and once the force key is non-empty the XML is no longer
        // loaded.
        PlayerPrefs.SetString("GUIDE_SYSTEM_FORCE_DATA", JsonHelper.Serialize(forceGuides));
        PlayerPrefs.SetString("GUIDE_SYSTEM_WEAK_DATA", JsonHelper.Serialize(weakGuides.guideLists));
    }
}
