/*
 * Manages popups on the main canvas, keeping at most one instance per PopupType in popupDicts and
 * showing only the most recent one. Popups are loaded by prefab name from Resources under
 * UIPrefabs/ and set up through BasePopup.SetModelInfo. Start caches the data managers, then
 * HasPopup shows unlock announcements for characters and boards that unlock at the player's
 * current progress. Creating a popup sets MainUITransition.CURRENT_OVERLAY to -1, and closing the
 * last one restores the overlay that was showing before.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using MoreMountains.Tools;
using MiveVex;

public class MainUIPopupManager : MonoBehaviour
{
    public static MainUIPopupManager instance;
    public GameObject MainCanvas;
    private GameDataManager gameDataManager;
    private DataManager dataManager;
    string[] PopupNames = new string[3]
   {
        "BoardUnlockPopup",
        "BoardUpgradePopup",
        "CharacterUnluckPopup"
   };
    public Dictionary<PopupType, GameObject> popupDicts = new Dictionary<PopupType, GameObject>();
    private PopupType prevPupupType = PopupType.Null;
    private int _boardIndex = 1;
    /// <summary>
    /// Holds the overlay that was current before the first popup opened. ClosePopup restores it
    /// once the dictionary is empty.
    /// </summary>
    private int overlayUnderPopup = MainUITransition.MAIN;

    void Awake()
    {
        instance = this;
    }
    public void Initialized()
    {
        gameDataManager = GameDataManager.Instance;
        dataManager = DataManager.Instance;
    }

    // Use this for initialization
    void Start()
    {

        Initialized();
        HasPopup();
    }
    public void HasPopup()
    {
        //匹配角色解锁条件
        for (int i = 2; i < gameDataManager.characterArray.Length; i++)
        {
            var cData = gameDataManager.characterArray[i];
            // The shared key holds the highest unlock level already announced, for characters and
            // boards alike. Example: at level 5 with 3 stored, a character unlocking at 5 shows
            // its popup and stores 5; a board also unlocking at 5 then fails 5 < 5 and is not
            // announced.
            if (cData.unlockLevel == gameDataManager.userData.Level
                && PlayerPrefs.GetInt("CharacterUnluckPopup_Index_", -1) < cData.unlockLevel)
            {
                PlayerPrefs.SetInt("CharacterUnluckPopup_Index_", cData.unlockLevel);
                InstantiatePopup("CharacterUnluckPopup", PopupType.CharacterUnluck).
                    SetModelInfo(cData, cData.jewelPrice.ToString(), CoinType.Jewel);
                break;
            }
        }

        //匹配地板解锁条件
        for (int i = 2; i < gameDataManager.boardArray.Length; i++)
        {
            var dData = gameDataManager.boardArray[i];
            // Boards are compared against selectedLevelIndex + 1, not userData.Level.
            if (dData.unlockLevel == gameDataManager.userData.selectedLevelIndex+1
                && PlayerPrefs.GetInt("CharacterUnluckPopup_Index_", -1) < dData.unlockLevel)
            {
                PlayerPrefs.SetInt("CharacterUnluckPopup_Index_", dData.unlockLevel);
                InstantiatePopup("BoardUnlockPopup", PopupType.BoardUnlock).
                    SetModelInfo(dData, dData.price.ToString(), CoinType.Coin);
                return;
            }
        }
    }
    public void ContinuUpgradePopup(BoardData boardData, BoardData.BoardAbilityType _type)
    {
        var go = InstantiatePopup("BoardUpgradePopup", PopupType.BoardUpgrade);
        // The price shown is power.price for Power and defense.price for any other type.
        go.SetModelInfo(boardData, (_type == BoardData.BoardAbilityType.Power ? boardData.power.price : boardData.defense.price).ToString(), CoinType.Coin);
        go.gameObject.GetComponent<BoardUpgradePopup>().SetAbilityType(_type);

    }
    public void ShowAdBalloon(int _jewel)
    {
        InstantiatePopup("ADballoonPopup", PopupType.ADBalloon).SetModelInfo(_jewel, _jewel.ToString(), CoinType.Jewel);
    }

    public BasePopup InstantiatePopup(string _prefabeName, PopupType popupType)
    {
        // Every existing popup is hidden first, so only the one returned stays visible.
        if (popupDicts.Keys.Count > 0)
        {
            foreach (var pType in popupDicts.Keys)
            {
                popupDicts[pType].SetActive(false);
            }
        }
        // A type that is already in the dictionary is reactivated as it is, not reloaded, and this
        // path leaves the overlay marker untouched.
        if (popupDicts.ContainsKey(popupType))
        {
            popupDicts[popupType].SetActive(true);
            return popupDicts[popupType].GetComponent<BasePopup>();
        }
        else
        {
            var clone = Instantiate(Resources.Load<GameObject>("UIPrefabs/" + _prefabeName));
            clone.name = _prefabeName;
            clone.transform.SetParent(MainCanvas.transform);
            // Placed at z 500 under MainCanvas and scaled to 0.75.
            clone.transform.localPosition = new Vector3(0, 0, 500f);
            clone.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
            popupDicts.Add(popupType, clone);
            prevPupupType = popupType;

            // Clears the current overlay marker whenever a new popup is created; the last popup's
            // close gives back the overlay it covered.
            if (popupDicts.Count == 1) overlayUnderPopup = MainUITransition.CURRENT_OVERLAY;
            MainUITransition.CURRENT_OVERLAY = -1;

            return clone.GetComponent<BasePopup>();
        }
    }

    public void ClosePopup(PopupType popupType)
    {
        if (popupDicts.ContainsKey(popupType))
        {
            // Only the dictionary entry is removed here; the popup object itself is left as it is.
            popupDicts.Remove(popupType);
        }
        if (popupDicts.Keys.Count > 0)
        {
            // Whichever entry Keys.Last() returns is shown again.
            popupDicts[popupDicts.Keys.Last()].SetActive(true);
        }
        else
            MainUITransition.CURRENT_OVERLAY = overlayUnderPopup;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.I))
        {
            gameDataManager.userData.Level++;
            gameDataManager.userData.selectedLevelIndex++;
            HasPopup();
        }
        if (Input.GetKeyDown(KeyCode.O))
        {
            ShowAdBalloon(10);
        }
        if (Input.GetKeyDown(KeyCode.P))
        {
            InstantiatePopup("BoardUpgradePopup", PopupType.BoardUpgrade);
        }
    }
}
