/*
 * Builds and runs the board shop screen. Awake creates one scroll item per saved board record,
 * loads that board's prefab into the item's rotator, registers a focus point for it, and then
 * sizes the scroll content to fit. All UI state follows currFocusedIndex, which RefreshUI moves
 * and which every purchase, upgrade, equip and ad handler reads. On success those handlers change
 * game state and call RefreshUI to redraw the panels and buttons. Coin spends and ad rewards go
 * through GameDataManager, DataManager and AdManager. Cooldowns for free rewards are saved as tick
 * values and compared with the current time.
 */
using UnityEngine;
using UnityEngine.UI;
using GameSparks.Core;
using MiveVex;
using MovementEffects;
using GameSparks.Api.Requests;
using MoreMountains.InfiniteRunnerEngine;
using GameSparks.Api.Responses;
using System;
using Newtonsoft.Json;
using JsonFx.Json;
using DG.Tweening;
using MoreMountains.Tools;
using MoreMountains.InfiniteRunnerEngine;
using UnityEngine.SceneManagement;
using TMPro;
using SimpleUI.ScrollExtensions;

public class BoardShop : MonoBehaviour
{
    /// <summary>
    /// Assigned first thing in Awake, so it refers to the most recently awakened shop.
    /// </summary>
    public static BoardShop instance = null;
    public ScrollFocusController focusController;
    public GameObject ScrollBoardPrefab;
    public GameObject scrollView;
    public TextMeshProUGUI IndexText;
    public Text BoardName;
    public RectTransform ContentContainer;
    public SelectButton SelectButton;
    public UIPopup PopupObject;
    public Text LevelTxt;
    public TextMeshProUGUI levelCoinRewardValue;
    public TextMeshProUGUI rectRewardValue;
    public Transform lockObj;
    public Transform freeBtn;
    public Transform levelUpBtn;
    public LevelStarsTool levelStarsTool;
    public Transform luckDescText;
    public float itemWidth = 190f;
    public float itemWidthHalf = 120f;
    public RockerAnimationScript animationScript;

    private TextMeshProUGUI levelUpText;
    /// <summary>
    /// Parallel arrays indexed by board position: each has boardLength entries, and index i always
    /// refers to savedBoardDatas[i].
    /// </summary>
    private Board[] boardItems;
    private BoardData[] savedBoardDatas;
    private UIItemEffector[] itemEffectors;
    /// <summary>
    /// One flag per board, replaced by an all-false array in BackMain.
    /// </summary>
    public bool[] isChangeFrees;
    /// <summary>
    /// PlayerPrefs key holding the time of the last ad-paid level-up as a tick string; AddVideoBtn
    /// reads it and VideoLevelUpClick writes it.
    /// </summary>
    public static string BOARD_LEVEL_UP_TIME = "BOARD_LEVEL_UP_TIME";
    int boardLength;
    /// <summary>
    /// Width of the first instantiated item, used as the width of every item in
    /// CalculateScrollWidth.
    /// </summary>
    float itemRectWidth;
    /// <summary>
    /// Starts at 0; RefreshUI is the only place that moves it, and it unfocuses the old item before
    /// doing so.
    /// </summary>
    int currFocusedIndex;
    public int setBoardIndex;
    //升级界面
    public GameObject lifeAndDefense;
    public Text lifeUpgradeText;
    public Text lifeAdditionText;
    public Text defenseUpgradeText;
    public Text defenseAdditionText;
    //购买界面
    public GameObject purchasingInterface;
    public Text purchaseLifeText;
    public Text purchaseDefenseText;
    public Text purchaseCoinText;

    //特效
    public ParticleSystem unlock03;
    public ParticleSystem upgrade03;

    public Text lifeLVText;
    public Text defenseLVText;

    //普通购买按钮
    public GameObject LifeButton;
    public GameObject LifeButtonFree;
    public GameObject DefenseButton;
    public GameObject DefenseButtonFree;
    public GameObject PurchasingButton;

    void Awake()
    {

        instance = this;

        // The saved records drive the whole shop; without them the component removes itself and
        // the rest of Awake does not run.
        savedBoardDatas = GameDataManager.Instance.boardArray;
        if (savedBoardDatas == null)
        {
            Destroy(this);
            return;
        }

        boardLength = savedBoardDatas.Length;
        boardItems = new Board[boardLength];
        itemEffectors = new UIItemEffector[boardLength];
        isChangeFrees = new bool[boardLength];

        for (int i = 0; i < boardLength; i++)
        {
            var item = Instantiate(ScrollBoardPrefab, ContentContainer);
            

            // Only the first item is measured, so the content width calculation assumes all items
            // share this width.
            if (i == 0) { 
                RectTransform rectTransform = item.GetComponent<RectTransform>();
                itemRectWidth = rectTransform.rect.width;
            }

            itemEffectors[i] = item.GetComponent<UIItemEffector>();

            var itemBoardHolder = itemEffectors[i].Rotator;
            var itemEffect = item.GetComponent<SimpleUI.ThreeD.CanvasMeshElement>();
            var scrollPointComp = item.GetComponent<DynamicScrollPoint>();
            // prefabPath is a Resources path; the loaded board is parented under the item's
            // rotator and zeroed so it sits at the rotator's origin.
            var itemBoard = Instantiate(Resources.Load(savedBoardDatas[i].prefabPath) as GameObject, itemBoardHolder);

            itemBoard.transform.localPosition = Vector3.zero;

            var renderers = itemBoard.GetComponentsInChildren<MeshRenderer>();
   

            boardItems[i] = itemBoard.GetComponent<Board>();
            // Colour renderers and the particle object are hidden so the preview shows the bare
            // board.
            foreach (Renderer renderer in boardItems[i].BoardColorRenderer) {
                renderer.gameObject.SetActive(false);
            }
            if(boardItems[i].ParticleObject != null)
            {
                boardItems[i].ParticleObject.SetActive(false);
            }
            

            // The focus point list is filled in board order, so focusPoints[i] matches board i,
            // which SetCurrentIndex relies on.
            itemEffect.rendererToScale = renderers;
            focusController.focusPoints.Add(scrollPointComp);

            // Needs at least one MeshRenderer under the board prefab, since renderers[0] becomes
            // the item's display renderer.
            itemEffectors[i].SetBoardRenderer(renderers[0]);
            itemEffectors[i].SetLock(!savedBoardDatas[i].isBuy);
            itemEffectors[i].SetFocused(false);
            itemEffectors[i].SetAbilityDetail(savedBoardDatas[i]);
            // Each RefreshUI(i) focuses item i and unfocuses the previous one, so after the loop
            // only the last board is focused and currFocusedIndex is boardLength - 1.
            RefreshUI(i);
        }

        levelUpText = levelUpBtn.Find("Level up text").GetComponent<TextMeshProUGUI>();

        // Needs at least one board; with an empty array, focusPoints[0] throws.
        focusController.first = focusController.focusPoints[0];

        levelUpBtn.GetComponent<Button>().onClick.AddListener(LevelUpClick);
        freeBtn.gameObject.GetComponent<Button>().onClick.AddListener(VideoLevelUpClick);
        // Runs after the loop because it needs itemRectWidth from the first item and the final
        // boardLength.
        CalculateScrollWidth();
        isTutorialSlide = false;
    }

    void Start()
    {
        // Registers both free upgrade buttons with the main transition's animation.
        MainUITransition.Instance.SetAnimation(LifeButtonFree);
        MainUITransition.Instance.SetAnimation(DefenseButtonFree);
    }

    void VideoLevelUpClick()
    {
        // Only a finished ad grants the level. The time is saved first, so the AddVideoBtn call
        // below finds the cooldown just restarted.
        AdManager.Instance.ShowRewardedAds("BoardLevelUp", result =>
        {
            if (result != ShowResult.Finished)
                return;
            PlayerPrefs.SetString(BOARD_LEVEL_UP_TIME, MiveVexUtil.ToJavascriptTicks(DateTime.UtcNow).ToString());
            // currFocusedIndex is read when the ad finishes, not when it started, so the level
            // goes to whichever board is focused at that moment.
            BoardData data = savedBoardDatas[currFocusedIndex];
            data.AddLevel();
            // The reward is copied from CoinRewardByNext after AddLevel, and only then are the
            // records saved.
            data.levelCoinReward = data.CoinRewardByNext;
            DataManager.Instance.SaveBoardData();
            SoundManager.Instance.PlaySoundOneTime(SoundManager.Instance.LevelUP);
            animationScript.PlayAnimation();
            RefreshUI(currFocusedIndex);
            AddVideoBtn();
        }, false);
    }

    /// <summary>
    /// Counts successful paid level-ups; it is only ever incremented in the code shown.
    /// </summary>
    int levelUpCount = 0;

    void LevelUpClick()
    {
        // The affordability check uses the board's purchase price, passed as a string.
        if (!GameDataManager.Instance.LargerOrEqualsThan(savedBoardDatas[currFocusedIndex].price.ToString()))
        {
            var otherTxt = LanguageManager.GetCurrentLanguageByCountryCode("t029");
            UIPopup.PopupInfo popupInfo = new UIPopup.PopupInfo("没有足够的金币", "OK", null, null, null, null);
            this.PopupObject.ShowPopup(popupInfo);
        }
        else
        {
            // Reads through GameDataManager.boardArray, the array Awake took savedBoardDatas from.
            BoardData data = GameDataManager.Instance.boardArray[currFocusedIndex];
            // Boards that are not bought return silently, without a popup.
            if (!data.isBuy)
                return;
            // Everything after the coin check runs only when BoardLevelUp invokes this callback.
            DataManager.Instance.BoardLevelUp(data, () => {
                levelUpCount++;
                SoundManager.Instance.PlaySoundOneTime(SoundManager.Instance.LevelUP);
                animationScript.PlayAnimation();
                RefreshUI(currFocusedIndex);

                AddVideoBtn();

                // The explanation panel opens only once, and only after the level-up guide has
                // been seen and chapter level 0 has three stars; setting the flag stops it from
                // opening again.
                if (!MyPlayerPrefs.HaveBoardLevelUpExplain && MyPlayerPrefs.HaveLevelUpBoard && GameDataManager.Instance.GetChapterLevel(0).stars == 3)
                {
                    MyPlayerPrefs.HaveBoardLevelUpExplain = true;
                    MainUIController.Instance.boardExplain.OpenPanel(null, 0.5f);
                }

            });
        }
    }

    void Update()
    {

    }

    /// <summary>
    /// Set by Slide and cleared in Awake and on the first equip.
    /// </summary>
    bool isTutorialSlide;

    /// <summary>
    /// Maps an item index to a normalized scroll position: index 2 of 5 boards gives 0.4. The cast
    /// truncates for RefreshUI, so 2.7 scrolls to 0.54 but focuses board 2.
    /// </summary>
    public void Slide(float _newIndex){
        isTutorialSlide = true;
        scrollView.GetComponent<ScrollRect>().horizontalNormalizedPosition = _newIndex / boardLength;
        RefreshUI((int)_newIndex);
    }

    public Board GetBoardObject(int index)
    {
        return boardItems[index];
    }

    /// <summary>
    /// Content width is the items plus the outer padding plus one gap between each neighbouring
    /// pair. For example, 5 items of 200 with 50 left padding, 50 right padding and spacing 20
    /// gives 1000 + 100 + 80 = 1180; the height is kept.
    /// </summary>
    void CalculateScrollWidth()
    {
        var HLG = ContentContainer.GetComponent<HorizontalLayoutGroup>();

        var leftPadding = HLG.padding.left;
        var rightPadding = HLG.padding.right;
        var space = HLG.spacing;

        var totalItemAreaSpace = itemRectWidth * boardLength;
        var paddingSpace = (leftPadding + rightPadding);
        var spaceSpace = space * (boardLength - 1);

        var totalWidth = totalItemAreaSpace + paddingSpace + spaceSpace;
        ContentContainer.sizeDelta = new Vector2(totalWidth, ContentContainer.sizeDelta.y);
    }

    /// <summary>
    /// Scrolls to and focuses the board. With isInitialization it also stops both effects, syncs
    /// the page list to the board and may show an unlock marker.
    /// </summary>
    public void SetCurrentIndex(int index, bool isInitialization = false)
    {   
        Debug.Log("选中滑板下标 ：  " + index);
        focusController.MoveToBoard(focusController.focusPoints[index]);
        RefreshUI(index);
     
        if (isInitialization)
        {
            unlock03.Stop();
            upgrade03.Stop();

            PageView.instance.UpdateStatus(index);

            // Position of the list item whose BoardItemUI.ID equals the board index; if none
            // matches, IndexOf(null) gives -1.
            int xiala = PageView.instance.boardItemArr.IndexOf(PageView.instance.boardItemArr.Find(o => o.GetComponent<BoardItemUI>().ID == index));
            Debug.Log("选中滑板的下标 ： " + xiala);
            // Pages hold ten items, so position 23 goes to page 2. Integer division truncates
            // toward zero, so a missing item (-1) also lands on page 0.
            xiala /= 10;
            Debug.Log("设置滚动条页数 ： " + xiala);
            PageView.instance.pageTo(xiala);
            PlayUnlockAnimation();
        }
    }

    /// <summary>
    /// Central redraw: it moves focus, picks one of three panel states from the record and the
    /// player's progress, and then greys the three paid buttons by affordability.
    /// </summary>
    public void RefreshUI(int index)
    {
        if (currFocusedIndex != index)
        {
            itemEffectors[currFocusedIndex].SetFocused(false);
            currFocusedIndex = index;
        }
        BoardData savedBoardData = savedBoardDatas[currFocusedIndex];
        itemEffectors[currFocusedIndex].SetFocused(true);

        // This only ever unlocks; a bought board is never relocked here.
        if (savedBoardData.isBuy)
        { //Is board purchased
            itemEffectors[currFocusedIndex].SetLock(false);
        }

        // Both panels hide while the board is too far ahead. With optionalMaxLevel 3 and
        // unlockLevel 5, 4 < 5 hides them; with unlockLevel 4, 4 < 4 is false, so the next
        // branches run.
        if (GameDataManager.Instance.userData.optionalMaxLevel + 1 < savedBoardData.unlockLevel)
        {
            Debug.Log("玩家当前等级小于解锁等级？  " + GameDataManager.Instance.userData.optionalMaxLevel);
            lifeAndDefense.SetActive(false);
            purchasingInterface.SetActive(false);
        }
        else if (savedBoardData.isBuy)
        {
            Debug.Log(savedBoardData.power.price.ToString() + "," + savedBoardData.defense.price.ToString());
            lifeAndDefense.SetActive(true);
            purchasingInterface.SetActive(false);
            lifeUpgradeText.text = GameDataManager.Instance.SetCoinString(savedBoardData.power.price.ToString());

            // The value text turns red when DifferenceBoardHp() is above zero and white otherwise;
            // defense below follows the same rule with DifferenceBoardDef().
            if (GameDataManager.Instance.DifferenceBoardHp() > 0)
            {
                lifeAdditionText.text = "<color=#FF0000FF>" + savedBoardData.power.value.ToString() + "</color>";
            }
            else
            {
                lifeAdditionText.text = "<color=#FFFFFFFF>" + savedBoardData.power.value.ToString() + "</color>";
            }

            defenseUpgradeText.text = GameDataManager.Instance.SetCoinString(savedBoardData.defense.price.ToString());

            if (GameDataManager.Instance.DifferenceBoardDef() > 0)
            {
                defenseAdditionText.text = "<color=#FF0000FF>" + savedBoardData.defense.value.ToString() + "</color>";
            }
            else
            {
                defenseAdditionText.text = "<color=#FFFFFFFF>" + savedBoardData.defense.value.ToString() + "</color>";
            }

            //label
            lifeLVText.text = "LV." + savedBoardData.power.level;
            defenseLVText.text = "LV." + savedBoardData.defense.level;

            //免费按键
            if ((MiveVexUtil.ToJavascriptTicks(DateTime.UtcNow) - Convert.ToInt64(DataManager.Instance.GetFreeBoardUpgrade()) > 120000 && !GameDataManager.Instance.LargerOrEqualsThan(savedBoardData.power.price.ToString()) && GameDataManager.Instance.DifferenceBoardHp() > 0))
            {
                LifeButton.SetActive(false);
                LifeButtonFree.SetActive(true);
                Debug.Log("能量显示免费  " + GameDataManager.Instance.DifferenceBoardHp());
            }
            else
            {
                LifeButton.SetActive(true);
                LifeButtonFree.SetActive(false);
            }

            //防御
            if ((MiveVexUtil.ToJavascriptTicks(DateTime.UtcNow) - Convert.ToInt64(DataManager.Instance.GetFreeBoardUpgrade()) > 120000 && !GameDataManager.Instance.LargerOrEqualsThan(savedBoardData.defense.price.ToString()) && GameDataManager.Instance.DifferenceBoardDef() > 0))
            {
                DefenseButton.SetActive(false);
                DefenseButtonFree.SetActive(true);
                Debug.Log("防御显示免费  " + GameDataManager.Instance.DifferenceBoardDef());
            }
            else
            {
                DefenseButton.SetActive(true);
                DefenseButtonFree.SetActive(false);
            }

            Debug.Log("关卡所需血量对比 ： " + GameDataManager.Instance.DifferenceBoardHp() + "  关卡所需防御对比  " + GameDataManager.Instance.DifferenceBoardDef());
        }
        else
        {//Not purchased yet

            // For an unbought board, shows the stats it would bring and its purchase price in
            // place of the upgrade panel.
            Debug.Log("购买界面");
            lifeAndDefense.SetActive(false);
            purchasingInterface.SetActive(true);

            purchaseLifeText.text = savedBoardData.power.value.ToString();
            purchaseDefenseText.text = savedBoardData.defense.value.ToString();
            purchaseCoinText.text = GameDataManager.Instance.SetCoinString(savedBoardData.price.ToString());
        }

        // Runs in every branch, including the one that hides both panels, so button greying always
        // matches the current coins.
        LifeButton.GetComponent<ButtonGray>().RefreshButton(GameDataManager.Instance.LargerOrEqualsThan(savedBoardData.power.price));
        DefenseButton.GetComponent<ButtonGray>().RefreshButton(GameDataManager.Instance.LargerOrEqualsThan(savedBoardData.defense.price));
        PurchasingButton.GetComponent<ButtonGray>().RefreshButton(GameDataManager.Instance.LargerOrEqualsThan(savedBoardData.price));

    }

    public void AddVideoBtn()
    {
        // The flag is cleared first, so it stays true only when this call sets it; otherwise the
        // level-up button comes back in place of the free one.
        isChangeFree = false;
        long videoTime = long.Parse(PlayerPrefs.GetString(BOARD_LEVEL_UP_TIME, "0"));
        // The video button needs more than 180000 ms (three minutes) since the last free level-up
        // (BOARD_LEVEL_UP_TIME, "0" before the first), a purchased board, and coins below the
        // board's price.
        if ((MiveVexUtil.ToJavascriptTicks(DateTime.UtcNow) - videoTime > 180000 && savedBoardDatas[currFocusedIndex].isBuy && !GameDataManager.Instance.LargerOrEqualsThan(savedBoardDatas[currFocusedIndex].price.ToString())))
        {
            Debug.Log("替换为免费--");
            isChangeFree = true;
            freeBtn.gameObject.SetActive(true);
            levelUpBtn.gameObject.SetActive(false);
        }
        else
        {
            freeBtn.gameObject.SetActive(false);
            levelUpBtn.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Walks the boards from the last index down and marks only the first unpurchased one whose
    /// index is above the stored Q_PlayUnlockAnimation value, then stores that index. For example,
    /// with 3 stored and boards 5 and 7 unpurchased, it picks 7 and stores 7, after which board 5
    /// no longer qualifies. Index 0 never qualifies because the test is strictly greater.
    /// </summary>
    public void PlayUnlockAnimation()
    {
        for (int i = GameDataManager.Instance.boardArray.Length - 1; i >= 0; i--)
        {
            if (GameDataManager.Instance.boardArray[i].boardState == BoardState.UnPurchase && i > PlayerPrefs.GetInt("Q_PlayUnlockAnimation", 0))
            {
                Debug.Log("播放解锁动画下标  ： " + i);
                // Indexes boardItemArr by board index, whereas SetCurrentIndex searches the same
                // list by ID.
                PageView.instance.boardItemArr[i].GetComponent<BoardItemUI>().unlockImg_2.SetActive(true);
                PlayerPrefs.SetInt("Q_PlayUnlockAnimation", i);
                break;
            }
        }

    }

    /// <summary>
    /// Spends the coins, marks the board bought and saves before redrawing, so RefreshUI sees isBuy
    /// true and shows the upgrade panel.
    /// </summary>
    public void OnPurchase()
    {
        if (GameDataManager.Instance.LargerOrEqualsThan(savedBoardDatas[currFocusedIndex].price.ToString()))
        {

            SoundManager.Instance.PlaySoundOneTime(SoundManager.Instance.LotteryResult);
            GameDataManager.Instance.ReduceCoin(savedBoardDatas[currFocusedIndex].price);
            savedBoardDatas[currFocusedIndex].isBuy = true;
            DataManager.Instance.SaveBoardData();

            //变化为出战界面
            PageView.instance.UpdateStatus(currFocusedIndex);
            RefreshUI(currFocusedIndex);
            unlock03.Play();
        }
        else {
            var otherTxt = LanguageManager.GetCurrentLanguageByCountryCode("t029");
            UIPopup.PopupInfo popupInfo = new UIPopup.PopupInfo("没有足够的金币", "OK", null, null, null, null);
            this.PopupObject.ShowPopup(popupInfo);

            // The not-enough-coins popup closes itself after two seconds.
            Timing.CallDelayed(2f, () => {
                this.PopupObject.Close();
            });
        }   
    }

    /// <summary>
    /// Runs the purchase only when coins cover the board price; the purchase itself goes through
    /// TryPurchaseBoard.
    /// </summary>
    public void VideoSuccess()
    {
        if (GameDataManager.Instance.LargerOrEqualsThan(savedBoardDatas[currFocusedIndex].price.ToString()))
        {
            var name = savedBoardDatas[currFocusedIndex].name;
            animationScript.PlayAnimation();
            TryPurchaseBoard(currFocusedIndex);
        }
        else
        {
            var otherTxt = LanguageManager.GetCurrentLanguageByCountryCode("t029");
            UIPopup.PopupInfo popupInfo = new UIPopup.PopupInfo("没有足够的金币", "OK", null, null, null, null);
            this.PopupObject.ShowPopup(popupInfo);

            Timing.CallDelayed(2f, () => {
                this.PopupObject.Close();
            });
        }
    }

    /// <summary>
    /// The loading screen is shown first and hidden on each of the three exits: already bought,
    /// BuyBoard success and BuyBoard failure.
    /// </summary>
    void TryPurchaseBoard(int index)
    {
        LoadingScreen.Instance.Show();
        if (savedBoardDatas[index].isBuy)
        {
            Debug.Log("Already purchased board!");
            LoadingScreen.Instance.Hide();
            return;
        }

        // Success and failure arrive as callbacks, so the panels refresh only after DataManager
        // reports back.
        DataManager.Instance.BuyBoard(savedBoardDatas[index], currFocusedIndex, () =>
        {
            Debug.Log("buy board success");
            RefreshUI(currFocusedIndex);

            LoadingScreen.Instance.Hide();
        }, () =>
        {
            UIPopup.PopupInfo popupInfo = new UIPopup.PopupInfo("Failed", "OK", null, null, null, null);
            this.PopupObject.ShowPopup(popupInfo);

            LoadingScreen.Instance.Hide();

            Timing.CallDelayed(2f, () => {
                this.PopupObject.Close();
            });
        });
    }

    /// <summary>
    /// Equips the focused board. The first equip also opens the level-up guide with LevelUpClick as
    /// its action, and sets HaveLevelUpBoard so the guide shows only once.
    /// </summary>
    public void OnEquip()
    {
        GameDataManager.Instance.EquipBoard(currFocusedIndex);
        RefreshUI(currFocusedIndex);

        if (!MyPlayerPrefs.HaveLevelUpBoard)
        {
            isTutorialSlide = false;
            MyPlayerPrefs.HaveLevelUpBoard = true;
            MainUIController.Instance.boardLevelGuide.OpenPanel(LevelUpClick, 0.2f);
        }
    }

    public Board[] GetBoardItems()
    {
        return boardItems;
    }


    /// <summary>
    /// Clears the per-board free flags by allocating a fresh array, clears the single flag, and
    /// then switches to transition screen 0.
    /// </summary>
    public void BackMain()
    {
        isChangeFrees = new bool[boardLength];
        for (int i = 0; i < isChangeFrees.Length; i++)
        {
            isChangeFrees[i] = false;
        }

        isChangeFree = false;

        MainUITransition.Instance.Switch(0);
    }

    /// <summary>
    /// Slides this panel 3040 units down over one second and deactivates it when the tween
    /// completes, while the main UI plays its board-out animation; mainUIController must be
    /// assigned.
    /// </summary>
    public void CloseBoard()
    {
        LeanTween.moveLocalY(this.gameObject, -3040, 1.0F).setEase(LeanTweenType.easeInOutCirc).setOnComplete(() => this.gameObject.SetActive(false));
        mainUIController.GetComponent<MainUITransition>().AnimationBoard_Out();
    }

    /// <summary>
    /// Defense is ability slot 1 for AddLevel and power is slot 0. When IsPopupWin() is true, the
    /// continue-upgrade popup takes over and nothing is charged. Otherwise the power click count is
    /// cleared, then the defense price is charged and the level added.
    /// </summary>
    public void DefenseUpgrade(GameObject obj = null)
    {

        if (savedBoardDatas[currFocusedIndex].defense.IsPopupWin())
        {
            MainUIPopupManager.instance.ContinuUpgradePopup(savedBoardDatas[currFocusedIndex], BoardData.BoardAbilityType.Defense);
            return;
        }

        savedBoardDatas[currFocusedIndex].power.ClearClickCount();
        Debug.Log("  defense " + savedBoardDatas[currFocusedIndex].defense.price + "  ");

        //Did you have enough coin to upgrade?
        if (GameDataManager.Instance.LargerOrEqualsThan(savedBoardDatas[currFocusedIndex].defense.price.ToString()))
        {
            SoundManager.Instance.PlaySoundOneTime(SoundManager.Instance.PlayerAndLevelUp);
            //Reduce coin.
            GameDataManager.Instance.ReduceCoin(savedBoardDatas[currFocusedIndex].defense.price);

            //Add level
            savedBoardDatas[currFocusedIndex].AddLevel(1);
            // RefreshUI runs after AddLevel so the panel reads the updated record.
            RefreshUI(currFocusedIndex);
            upgrade03.Play();
            clsUserAchievement.BoarSkillUpNum(1);

            Debug.Log("防御升级成功");
        }
        else {
            var otherTxt = LanguageManager.GetCurrentLanguageByCountryCode("t029");
            UIPopup.PopupInfo popupInfo = new UIPopup.PopupInfo("没有足够的金币", "OK", null, null, null, null);
            this.PopupObject.ShowPopup(popupInfo);

            Timing.CallDelayed(2f, () => {
                this.PopupObject.Close();
            });
        }
    }

    /// <summary>
    /// Mirror of DefenseUpgrade for power: it uses slot 0 and clears the defense click count
    /// instead.
    /// </summary>
    public void LifeUpgrade()
    {
        if (savedBoardDatas[currFocusedIndex].power.IsPopupWin())
        {
            MainUIPopupManager.instance.ContinuUpgradePopup(savedBoardDatas[currFocusedIndex], BoardData.BoardAbilityType.Power);
            return;
        }

        savedBoardDatas[currFocusedIndex].defense.ClearClickCount();
        Debug.Log("  price " + savedBoardDatas[currFocusedIndex].power.price + "  ");
 
        //Did you have enough coin to upgrade?
        if (GameDataManager.Instance.LargerOrEqualsThan(savedBoardDatas[currFocusedIndex].power.price.ToString()))
        {
            SoundManager.Instance.PlaySoundOneTime(SoundManager.Instance.PlayerAndLevelUp);
            //Reduce coin.
            GameDataManager.Instance.ReduceCoin(savedBoardDatas[currFocusedIndex].power.price);
            //Add level
            savedBoardDatas[currFocusedIndex].AddLevel(0);
            RefreshUI(currFocusedIndex);
            upgrade03.Play();
            clsUserAchievement.BoarSkillUpNum(1);

            Debug.Log("生命升级成功");
        }
        else {
            var otherTxt = LanguageManager.GetCurrentLanguageByCountryCode("t029");
            UIPopup.PopupInfo popupInfo = new UIPopup.PopupInfo("没有足够的金币", "OK", null, null, null, null);
            this.PopupObject.ShowPopup(popupInfo);

            Timing.CallDelayed(2f, () => {
                this.PopupObject.Close();
            });
        }
    }


    /// <summary>
    /// Grants a defense level only when the ad finishes, while Failed and Skipped grant nothing.
    /// The tap event is logged before the ad and the success event only after it.
    /// </summary>
    public void DefenseUpgradeFree()
    {

        AdManager.Instance.UserCustomEvent("board_lvlup_once_tap");
        AdManager.Instance.ShowRewardedAds("DefenseUpgradeFree", (result => {
            switch (result)
            {
                case ShowResult.Failed:
                case ShowResult.Skipped:
                    break;
                case ShowResult.Finished:
                    AdManager.Instance.UserCustomEvent("board_lvlup_once_suc");
                    savedBoardDatas[currFocusedIndex].AddLevel(1);
                    // Storing the current time restarts the wait that RefreshUI checks for both
                    // free buttons, so the following RefreshUI shows the paid buttons again.
                    DataManager.Instance.SetFreeBoardUpgrade(MiveVexUtil.ToJavascriptTicks(DateTime.UtcNow).ToString());
                    RefreshUI(currFocusedIndex);
                    upgrade03.Play();
                    clsUserAchievement.BoarSkillUpNum(1);

                    Debug.Log("防御升级成功");
                    break;
            }
        }), false);
    }

    /// <summary>
    /// Same flow as DefenseUpgradeFree, but it adds the power level (slot 0).
    /// </summary>
    public void LifeUpgradeFree()
    {
        AdManager.Instance.UserCustomEvent("board_lvlup_once_tap");
        AdManager.Instance.ShowRewardedAds("DefenseUpgradeFree", (result => {
            switch (result)
            {
                case ShowResult.Failed:
                case ShowResult.Skipped:
                    break;
                case ShowResult.Finished:
                    AdManager.Instance.UserCustomEvent("board_lvlup_once_suc");
                    savedBoardDatas[currFocusedIndex].AddLevel(0);
                    DataManager.Instance.SetFreeBoardUpgrade(MiveVexUtil.ToJavascriptTicks(DateTime.UtcNow).ToString());
                    RefreshUI(currFocusedIndex);
                    upgrade03.Play();
                    clsUserAchievement.BoarSkillUpNum(1);
                    Debug.Log("生命升级成功");
                    break;
            }
        }), false);
    }

    public bool isSlide = false;
    /// <summary>
    /// Set only by AddVideoBtn, and cleared there and in BackMain.
    /// </summary>
    bool isChangeFree = false;

    /// <summary>
    /// The guide entry points forward to the normal handlers, so tutorial actions go through the
    /// same coin checks and popups.
    /// </summary>
    public void GuideToDefenseUpgrade()
    {
        DefenseUpgrade();
    }

    public void GuideToLifeUpgrade()
    {
        LifeUpgrade();
    }

    public void GuideToPurchase()
    {
        OnPurchase();
    }


    /// <summary>
    /// Its MainUITransition component supplies the board-out animation that CloseBoard plays.
    /// </summary>
    public GameObject mainUIController;
}
