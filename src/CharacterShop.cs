/*
 * Runs a horizontally scrolling character shop. Awake creates one scroll board per entry in
 * GameDataManager's character array, places that character's UI prefab on the board's rotator, and
 * registers the board as a focus point. Update turns the content container's scroll offset into a
 * focused index and calls RefreshUI, which fills in the name, detail, select button and skill
 * panel through RefreshCurrentSelectedCharacterLevel. Purchase, equip, level-up and skill-upgrade
 * handlers act on currFocusedIndex, spend currency through the GameDataManager and DataManager
 * singletons, and then redraw the panel. A rewarded-ad path grants a free level-up, gated by a
 * timestamp kept in PlayerPrefs and checked by AddVideoBtn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using SimpleUI.ScrollExtensions;
using SimpleUI.ThreeD;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using MovementEffects;
using MiveVex;
using MoreMountains.Tools;
using MoreMountains.InfiniteRunnerEngine;


public class CharacterShop : MonoBehaviour
{
	/// <summary>
	/// PlayerPrefs key for the time of the last ad-rewarded level-up, stored as millisecond ticks;
	/// VideoLevelUpClick writes it and AddVideoBtn reads it.
	/// </summary>
	public static String CHARACTER_LEVEL_UP_TIME = "CHARACTER_LEVEL_UP_TIME";
	/// <summary>
	/// Assigned in Awake, so it points at the shop that woke most recently.
	/// </summary>
	public static CharacterShop instance;

	public ScrollFocusController focusController;
	public GameObject ScrollBoardPrefab;
	public TextMeshProUGUI CharacterName;
	public RectTransform ContentContainer;
	public SelectButton SelectButton;
	public UIPopup PopupObject;

	//人物技能界面

	[Header("人物技能界面")]
	public List<Button> skill_Btn = new List<Button>();
	public List<Text> Skill_Text = new List<Text>();
	public List<Image> Skill_Icon = new List<Image>();
	public List<Sprite> allSkillIcons = new List<Sprite>();
	/// <summary>
	/// Filled in Awake with keys starting at 1, so allSkillIcons[0] is icon id 1; an id outside
	/// 1..allSkillIcons.Count makes the lookups in UpdateSkillButtonInfo throw.
	/// </summary>
	public Dictionary<int, Sprite> skillIconDict = new Dictionary<int, Sprite>();

	//人物属性
	[Space]
	[Header("Character Level")]
	public TextMeshProUGUI levelTitle;
	public Text detailText;
	public Transform levelGuageParent;
	public Text healthTitle;
	public TextMeshProUGUI healthValue;
	public Text abilityTitle;
	public TextMeshProUGUI abilityValue;
	public Text perfectLandRangeTitle;
	public TextMeshProUGUI ComboCoinValue;
	public Text defenseTitle;
	public TextMeshProUGUI defenseValue;
	public Button lockBtn;
	public Button levelupBtn;
	public Transform freeBtn;

	public Color levelUpColorNormal;
	public Color levelUpColorMax;
	private TextMeshProUGUI levelupBtnText;
	public Button infoBtn;

	/// <summary>
	/// uiCharacterItems, rotators and isChangeFrees are parallel arrays indexed by character
	/// position and sized to characterLength in Awake.
	/// </summary>
	private UICharacterController[] uiCharacterItems;
	private UIItemEffector[] rotators;
	private Int32 characterLength;
	private Single itemRectWidth;
	/// <summary>
	/// Index of the focused character, which every purchase, equip and upgrade handler acts on;
	/// starts at 0 and changes only in RefreshUI.
	/// </summary>
	private Int32 currFocusedIndex;
	private CharacterData[] characterDatas;
	/// <summary>
	/// Starts at -1 so the first Update always differs from the computed index and draws the panel
	/// once.
	/// </summary>
	public int prevIndex = -1;

	private enum CharacterLevelState {
		Normal,
		prevMax,
		Max
	};

	/// <summary>
	/// One flag per character; OnLevelupClick clears the focused entry and BackMain replaces the
	/// whole array.
	/// </summary>
	public bool[] isChangeFrees;
	public ParticleSystem upgradeParticle;
	private int maxItemNum;
	public RockerAnimationScript animationScript;
	private float timer = 0;
	private bool isChangeFree;
	public int levelCount;
	public GameObject mainUIController;

	/// <summary>
	/// Fixed slot width that Update uses to turn the scroll offset into an index; it is separate
	/// from itemRectWidth, which is measured from the prefab.
	/// </summary>
	private Single itemWidth = 300;
	private Single itemWidthHalf = 150;

	void Awake() {
		CharacterShop.instance = this;
		prevIndex = -1;
		// These are the same CharacterData objects the rest of the game reads, so level and skill
		// changes made here write straight into the shared data.
		characterDatas = Singleton<GameDataManager>.Instance.characterArray;

		// With no character data the component destroys itself and returns before any board or
		// array is created.
		if (characterDatas == null) {
			Destroy(this);
			return;
		}
		characterLength = characterDatas.Length;
		uiCharacterItems = new UICharacterController[characterLength];
		rotators = new UIItemEffector[characterLength];
		isChangeFrees = new bool[characterLength];

		// Offset by one so that skill icon ids starting at 1 map onto list positions starting at
		// 0.
		for (int i = 0; i < allSkillIcons.Count; i++) {
			skillIconDict.Add((i + 1), allSkillIcons[i]);
		}

		for (Int32 i = 0; i < characterLength; i++) {
			var itemInstance = (GameObject)Instantiate(ScrollBoardPrefab, ContentContainer);
			// Only the first board is measured; CalculateScrollWidth treats every board as this
			// width.
			if (i == 0) {
				RectTransform t = itemInstance.GetComponent<RectTransform>();
				itemRectWidth = t.rect.width;
			}
			rotators[i] = itemInstance.GetComponent<UIItemEffector>();
			var parent = rotators[i].Rotator;

			var meshElem = itemInstance.GetComponent<CanvasMeshElement>();

			var dynamicScroll = itemInstance.GetComponent<DynamicScrollPoint>();

			characterDatas[i].UpdateSkillInfo();
			// The character model is loaded from the Resources path in its data and parented under
			// the board's rotator, so it moves with the board.
			var instance = Instantiate(Resources.Load(characterDatas[i].uiPrefabPath) as GameObject, parent);
			var renderers = instance.GetComponentsInChildren<MeshRenderer>();
			uiCharacterItems[i] = instance.GetComponent<UICharacterController>();
			// Hands the model's mesh renderers to the board's canvas mesh element to scale.
			meshElem.rendererToScale = renderers;

			// Focus points are added in character order, so focusPoints[i] matches
			// characterDatas[i].
			focusController.focusPoints.Add(dynamicScroll);
			rotators[i].enabled = false;
		}

		// Runs in a second pass, after every rotator has been created, to show or hide the
		// max-level markers.
		for (int i = 0; i < characterLength; i++) {
			SetUICharacterByLevel(characterDatas[i], i);
		}

		focusController.first = focusController.focusPoints[0];
		// Must come after the loop, because it needs itemRectWidth and characterLength.
		CalculateScrollWidth();

		infoBtn.onClick.AddListener(OnClickCharacterInfo);
		freeBtn.GetComponent<Button>().onClick.AddListener(VideoLevelUpClick);
		levelupBtnText = levelupBtn.GetComponentInChildren<TextMeshProUGUI>();
	}

	/// <summary>
	/// Hides the upgrade particle each time the shop is enabled, so a burst left over from a
	/// previous visit does not show.
	/// </summary>
	void OnEnable()
	{
		upgradeParticle.gameObject.SetActive(false);
		upgradeParticle.Stop();
	}

	/// <summary>
	/// Buttons 2 and 3 are the skill level-up buttons; UpdateSkillButtonInfo shows them only for
	/// owned characters.
	/// </summary>
	void Start() {
		skill_Btn[2].onClick.AddListener(UpgradeSkill_1);
		skill_Btn[3].onClick.AddListener(UpgradeSkill_2);
	}

	/// <summary>
	/// Returns silently when jewels fall short of the first skill's price; otherwise it charges the
	/// price, raises the level, saves, and lets the refresh redraw the texts and gray out buttons
	/// the new jewel total cannot pay for.
	/// </summary>
	public void UpgradeSkill_1() {
		if (Singleton<GameDataManager>.Instance.totalJewel < characterDatas[currFocusedIndex].Skill.first_skill_price) {
			return;
		}

		Singleton<SoundManager>.Instance.
		PlaySoundOneTime(Singleton<SoundManager>.Instance.PlayerAndLevelUp);

		Singleton<GameDataManager>.Instance.ReduceJewel(characterDatas[currFocusedIndex].Skill.first_skill_price);
		characterDatas[currFocusedIndex].FirstSkillLevel++;
		clsUserAchievement.PlayerSkillUpNum(1);
		Skill_Text[2].text = characterDatas[currFocusedIndex].SkillDesc(1);
		Skill_Text[4].text = "LV" + characterDatas[currFocusedIndex].FirstSkillLevel.ToString();
		Singleton<DataManager>.Instance.SaveCharacterData();
		RefreshCurrentSelectedCharacterLevel();
		upgradeParticle.gameObject.SetActive(true);
		upgradeParticle.Play();
	}
	/// <summary>
	/// Same flow as UpgradeSkill_1, applied to the second skill's price, level and text slots 3 and
	/// 5.
	/// </summary>
	public void UpgradeSkill_2() {
		if (Singleton<GameDataManager>.Instance.totalJewel < characterDatas[currFocusedIndex].Skill.second_skill_price) {
			return;
		}

		Singleton<SoundManager>.Instance.
		PlaySoundOneTime(Singleton<SoundManager>.Instance.PlayerAndLevelUp);

		Singleton<GameDataManager>.Instance.ReduceJewel(characterDatas[currFocusedIndex].Skill.second_skill_price);
		characterDatas[currFocusedIndex].SecondskillLevel++;
		clsUserAchievement.PlayerSkillUpNum(1);
		Skill_Text[3].text = characterDatas[currFocusedIndex].SkillDesc(2);
		Skill_Text[5].text = "LV" + characterDatas[currFocusedIndex].SecondskillLevel.ToString();
        Singleton<DataManager>.Instance.SaveCharacterData();
		RefreshCurrentSelectedCharacterLevel();
		upgradeParticle.gameObject.SetActive(true);
		upgradeParticle.Play();
	}

	void OnDestroy() {
		infoBtn.onClick.RemoveListener(OnClickCharacterInfo);
	}
	private void OnClickCharacterInfo() {
		// The body is the character's name and detail separated by a blank line; the title text
		// comes from language key t023.
		UIPopup.PopupInfo popupInfo = new UIPopup.PopupInfo(string.Format("{0}\n\n{1}", characterDatas[currFocusedIndex].name, Singleton<GameDataManager>.Instance.characterArray[currFocusedIndex].detail), LanguageManager.GetCurrentLanguageByCountryCode("t023"));
		PopupObject.ShowPopup(popupInfo);

	}

	private void VideoLevelUpClick()
    {
        // Nothing changes unless the ad reports Finished; Skipped and Failed only write a log
        // line.
        Singleton<AdManager>.Instance.ShowRewardedAds("CharacterLevelUp", (result) =>
		{
			switch (result)
			{
				case ShowResult.Finished:
				{
					// The timestamp is written first, so the AddVideoBtn call at the end sees
					// close to zero elapsed time and switches back to the coin button.
					PlayerPrefs.SetString(CHARACTER_LEVEL_UP_TIME, MiveVexUtil.ToJavascriptTicks(DateTime.UtcNow).ToString());
					isChangeFree = false;
					characterDatas[currFocusedIndex].level++;
					Singleton<DataManager>.Instance.UpdateCharacterInfo(characterDatas[currFocusedIndex]);
					updateLeveInfo(characterDatas[currFocusedIndex]);
					Singleton<SoundManager>.Instance.PlaySoundOneTime(Singleton<SoundManager>.Instance.LevelUP);
					animationScript.PlayAnimation();
					Singleton<MainUIController>.Instance.CharacterShopBtn.GetComponent<MainCharacterBtn>().ChangeCharacterData(currFocusedIndex);
					RefreshUI(currFocusedIndex);
					Singleton<DataManager>.Instance.SaveCharacterData();
					AddVideoBtn();
					break;
				}
				case ShowResult.Skipped:
					Debug.Log("The AdKeySkipMission ad was skipped before reaching the end.");
					break;
				case ShowResult.Failed:
					Debug.LogError("The AdKeySkipMission ad failed to be shown.");
					break;
			}
		}, false);

    }

	/// <summary>
	/// Maps the scroll offset to a board index. For example, x = -450 gives 450 + 150 = 600, then
	/// 600 / 300 = 2, minus 1 gives index 1; x = 0 gives 150 / 300 = 0, minus 1 gives -1, clamped
	/// to 0.
	/// </summary>
	void Update() {
		if (!Singleton<GameDataManager>.IsExist())
			return;

		Single posX = ContentContainer.anchoredPosition.x;
		// A positive offset or one beyond the last slot is treated as overscroll and leaves the
		// focus unchanged.
		if (posX > 0) {
			return;
		}
		if (posX < -(itemWidth * characterLength)) {
			return;
		}
		posX = Mathf.Abs(posX);
		posX += itemWidthHalf;
		Int32 index = ((Int32)(posX / itemWidth)) - 1;
		// Inside the accepted range the result stays between 0 and characterLength - 1; at x =
		// -300 * n it comes to n - 1.
		index = Mathf.Clamp(index, 0, characterLength);

		// RefreshUI runs only when the index changes, not on every frame.
		if (prevIndex != index) {
			RefreshUI(index);
			prevIndex = index;
		}
	}

	/// <summary>
	/// Sizes the content to fit the layout group. For example, 5 boards of width 300 with padding
	/// 50 + 50 and spacing 20 give 1500 + 100 + 80 = 1680.
	/// </summary>
	private void CalculateScrollWidth() {
		HorizontalLayoutGroup lg = ContentContainer.GetComponent<HorizontalLayoutGroup>();
		Int32 left = lg.padding.left;
		Int32 right = lg.padding.right;
		Single itemSpacing = lg.spacing;
		Single contentWidth = characterLength * itemRectWidth + (left + right) + (itemSpacing * (characterLength - 1));
		ContentContainer.sizeDelta = new Vector2(contentWidth, ContentContainer.sizeDelta.y);
	}

	/// <summary>
	/// Starts the scroll toward the board; the panel refresh here still reads the current
	/// currFocusedIndex, which changes only once Update sees the new position.
	/// </summary>
	public void SetCurrentIndex(Int32 index) {
		focusController.MoveTo(focusController.focusPoints[index]);

		RefreshCurrentSelectedCharacterLevel();
	}

	/// <summary>
	/// Moves the dance animation from the previously focused model to the new one, then picks the
	/// select button state: Equiped for the selected character, then Equip if owned, otherwise
	/// Purchase with the character's price.
	/// </summary>
	private void RefreshUI(Int32 index) {
		if (currFocusedIndex != index) {
			uiCharacterItems[currFocusedIndex].SetIdle();
			currFocusedIndex = index;
		}
		Debug.Log("当前角色 : " + index + "," + Singleton<GameDataManager>.Instance.userData.selectedCharacterIndex);

		CharacterName.text = Singleton<GameDataManager>.Instance.characterArray[index].name;
		detailText.text = Singleton<GameDataManager>.Instance.characterArray[index].detail;
		uiCharacterItems[index].SetDancing();

		if (Singleton<GameDataManager>.Instance.userData.selectedCharacterIndex == index) {
			SelectButton.SetState(SelectButton.State.Equiped);
		} else if (Singleton<GameDataManager>.Instance.characterArray[index].isBuy) {
			SelectButton.SetState(SelectButton.State.Equip);
		} else {
			SelectButton.SetState(SelectButton.State.Purchase, null, Singleton<GameDataManager>.Instance.characterArray[index]);
		}
		RefreshCurrentSelectedCharacterLevel();
	}

	/// <summary>
	/// Redraws the skill panel for the focused character in one of three states: below the unlock
	/// level, where it shows the lock buttons and a disabled purchase button; owned, where it shows
	/// the level-up buttons grayed by affordability; or not owned, where it shows the lock buttons
	/// and the purchase state.
	/// </summary>
	private void RefreshCurrentSelectedCharacterLevel() {
		CharacterData cd = Singleton<GameDataManager>.Instance.characterArray[currFocusedIndex];
		cd.UpdateSkillInfo();

		Skill_Text[0].text = cd.Skill.first_skill_name;
		Skill_Text[1].text = cd.Skill.second_skill_name;
		Skill_Text[2].text = cd.SkillDesc(1);
		Skill_Text[3].text = cd.SkillDesc(2);
		Skill_Text[4].text = "LV." + cd.FirstSkillLevel.ToString();
		Skill_Text[5].text = "LV." + cd.SecondskillLevel.ToString();
		Debug.Log(string.Format("skill_1_price:{0},skill_2_price:{1}", cd.Skill.first_skill_price.ToString(), cd.Skill.second_skill_price.ToString()));

		// Compares the player's account level, not the character's level, with the skill unlock
		// level.
		if (Singleton<GameDataManager>.Instance.userData.Level < cd.Skill.unlock_level) {
			UpdateSkillButtonInfo(true, false, cd.Skill.first_skill_price.ToString(), cd.Skill.second_skill_price.ToString(), cd.Skill.first_skill_icon, cd.Skill.second_skill_icon);
			// Buttons[0] is the Purchase-state button; its label shows the required level and it
			// is made non-interactive until that level is reached.
			SelectButton.Buttons[0].GetComponentInChildren<TextMeshProUGUI>().text = cd.Skill.unlock_level + "级可购买";
			SelectButton.Buttons[0].GetComponent<Button>().interactable = false;
			return;
		}

		if (cd.isBuy) {
			UpdateSkillButtonInfo(false, true, cd.Skill.first_skill_price.ToString(), cd.Skill.second_skill_price.ToString(), cd.Skill.first_skill_icon, cd.Skill.second_skill_icon);
			if (Singleton<GameDataManager>.Instance.totalJewel >= cd.Skill.first_skill_price) {
				skill_Btn[2].GetComponent<ButtonImageComponent>().SetButtonStatus(ButtonImageComponent.ButtonStatus.Normal);
			} else {
				skill_Btn[2].GetComponent<ButtonImageComponent>().SetButtonStatus(ButtonImageComponent.ButtonStatus.Gray);
			}
			if (Singleton<GameDataManager>.Instance.totalJewel >= cd.Skill.second_skill_price) {
				skill_Btn[3].GetComponent<ButtonImageComponent>().SetButtonStatus(ButtonImageComponent.ButtonStatus.Normal);
			} else {
				skill_Btn[3].GetComponent<ButtonImageComponent>().SetButtonStatus(ButtonImageComponent.ButtonStatus.Gray);
			}
		} else {
			// Turns the purchase button back on, because the locked branch may have disabled it
			// for an earlier character.
			SelectButton.Buttons[0].GetComponent<Button>().interactable = true;
			UpdateSkillButtonInfo(true, false, cd.Skill.first_skill_price.ToString(), cd.Skill.second_skill_price.ToString(), cd.Skill.first_skill_icon, cd.Skill.second_skill_icon);
			SelectButton.SetState(SelectButton.State.Purchase, null, cd);

		}
	}
	/// <summary>
	/// Shows either the lock pair (buttons 0 and 1) or the level-up pair (buttons 2 and 3) and
	/// writes the formatted prices into the level-up buttons; the true argument also finds Text
	/// components that are inactive.
	/// </summary>
	public void UpdateSkillButtonInfo(bool isLock, bool activeIsLevelUpBtn,
  										string _skill_1_price, string _skill_2_price, int _firstIcon, int _secondIcon) {
		Debug.Log(string.Format("first:{0},second:{1},name1:{2},name2:{3}",_firstIcon,_secondIcon,skillIconDict[_firstIcon].name,skillIconDict[_secondIcon].name));
		Skill_Icon[0].sprite = skillIconDict[_firstIcon];
		Skill_Icon[1].sprite = skillIconDict[_secondIcon];
		//在升级和解锁按键之间切换
		skill_Btn[0].gameObject.SetActive(isLock);
		skill_Btn[1].gameObject.SetActive(isLock);
		skill_Btn[2].gameObject.SetActive(activeIsLevelUpBtn);
		skill_Btn[3].gameObject.SetActive(activeIsLevelUpBtn);
		skill_Btn[2].GetComponentInChildren<Text>(true).text = Singleton<GameDataManager>.Instance.SetCoinString(_skill_1_price);
		skill_Btn[3].GetComponentInChildren<Text>(true).text = Singleton<GameDataManager>.Instance.SetCoinString(_skill_2_price);
	}


	/// <summary>
	/// Chooses between the free ad button and the paid level-up button for the focused character,
	/// and resets isChangeFree before checking.
	/// </summary>
	public void AddVideoBtn()
	{
		isChangeFree = false;
		// With no stored time the default "0" makes the elapsed time very large, so the ten-minute
		// gate passes the first time.
		long lastTime = long.Parse(PlayerPrefs.GetString(CHARACTER_LEVEL_UP_TIME, "0"));

		// Times are in milliseconds: 10 * 1000 * 60 = 600000, which is ten minutes. The free
		// button appears only for an owned character whose price the player cannot afford;
		// otherwise the coin button comes back.
		if (MiveVexUtil.ToJavascriptTicks(DateTime.UtcNow) - lastTime > 10 * 1000 * 60 &&
			characterDatas[currFocusedIndex].isBuy &&
				!Singleton<GameDataManager>.Instance.LargerOrEqualsThan(characterDatas[currFocusedIndex].price.ToString()))
		{
			Debug.Log("替换为免费--");
			isChangeFree = true;
			freeBtn.gameObject.SetActive(true);
			levelupBtn.gameObject.SetActive(false);
		} else {
			freeBtn.gameObject.SetActive(false);
			levelupBtn.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Shortens a price. For example, 1500 gives "1.50k" and 2500000 gives "2.50m"; because the
	/// comparisons are strict, 1000 stays "1000".
	/// </summary>
	public string GetTotalCoin(long _price) {
		string _strPrice = "";
		if (_price > 1000000) {
			_strPrice = string.Format("{0:N2}", _price / 1000000f) + "m";
		} else if (_price > 1000) {
			_strPrice = string.Format("{0:N2}", _price / 1000f) + "k";
		} else {
			_strPrice = _price.ToString();
		}
		return _strPrice;
	}


	/// <summary>
	/// Each stat shows its current value, sprite 8, and then the next-level value coloured with
	/// levelUpColorNormal at full alpha; each text colour is reset to white.
	/// </summary>
	public void updateLeveInfo(CharacterData characterData) {
		levelTitle.text = string.Format("LV.{0}", characterData.level);
		healthValue.text = string.Format("{0}<sprite=8><color={1}>{2}",characterData.health, MiveVexUtil.ConvertColorToAlpha(levelUpColorNormal, 1), characterData.MaxHealthByNextLevel);
		healthValue.color = Color.white;

		ComboCoinValue.text = string.Format("{0}<sprite=8><color={1}>{2}",characterData.comboCoin, MiveVexUtil.ConvertColorToAlpha(levelUpColorNormal, 1), characterData.ComboCoinByNext());
		ComboCoinValue.color = Color.white;
		defenseValue.text = string.Format("{0}<sprite=8><color={1}>{2}",characterData.defense,MiveVexUtil.ConvertColorToAlpha(levelUpColorNormal, 1),characterData.DefenseByNextLevel());
		defenseValue.color = Color.white;

		abilityTitle.text = getAbilityStr(characterData);
		abilityValue.text = string.Format("{0}<sprite=8><color={1}>{2}",characterData.GetDefaultAbility(),MiveVexUtil.ConvertColorToAlpha(levelUpColorNormal,1),characterData.GetDefaultAbilityByNext());
		abilityValue.color = Color.white;
	}

	public void OnLevelupClick() {
		// Clears every listener on the level-up button before the attempt starts.
		levelupBtn.onClick.RemoveAllListeners();
		CharacterData characterData = Singleton<GameDataManager>.Instance.characterArray[currFocusedIndex];

		// DataManager decides whether the level-up succeeds; the first callback redraws the stats
		// and buttons, and the second reports the failure.
		Singleton<DataManager>.Instance.CharacterLevelUp(
			characterData,
			() => {
				AddVideoBtn();
				isChangeFrees[currFocusedIndex] = false;
				updateLeveInfo(characterData);
				Singleton<SoundManager>.Instance.PlaySoundOneTime(Singleton<SoundManager>.Instance.LevelUP);
				animationScript.PlayAnimation();
				Singleton<MainUIController>.Instance.CharacterShopBtn.GetComponent<MainCharacterBtn>().ChangeCharacterData(currFocusedIndex);
				RefreshCurrentSelectedCharacterLevel();

				// The flag is set before the panel opens, so the explanation appears only on the
				// first successful level-up.
				if (MyPlayerPrefs.CharacterLevelUpExplain == false) {
					MyPlayerPrefs.CharacterLevelUpExplain = true;
					Singleton<MainUIController>.Instance.characterExplain.OpenPanel(() => {} , 0.5f);
				}
			},
			(failReason) => {
				UIPopup.PopupInfo popupInfo = new UIPopup.PopupInfo(string.Format("升级失败!{0}", "\n\n" + "没有足够金币"),  LanguageManager.GetCurrentLanguageByCountryCode("t023"));
				PopupObject.ShowPopup(popupInfo);
				RefreshCurrentSelectedCharacterLevel();
				// The failure popup closes by itself after two seconds.
				Timing.CallDelayed(2f, () => {
					PopupObject.Close();
				});
			}
		);
	}

    public void OnPurchase() {
		Debug.Log("购买按钮？");
		// Purchasing is checked against jewelPrice, the same value SelectButton shows as the cost.
		if (Singleton<GameDataManager>.Instance.totalJewel >= characterDatas[currFocusedIndex].jewelPrice ) {
			Singleton<SoundManager>.Instance.PlaySoundOneTime(Singleton<SoundManager>.Instance.LotteryResult);
			String characterName = characterDatas[currFocusedIndex].name;
			Singleton<DataManager>.Instance.BuyCharacter(characterDatas[currFocusedIndex], currFocusedIndex, () => {
				Debug.Log("购买角色成功");
				// The panel is redrawn only after DataManager reports success, so the button then
				// shows Equip.
				RefreshUI(currFocusedIndex);
			});
		}
		else {
			String failReason = LanguageManager.GetCurrentLanguageByCountryCode("t029");
			// Shows the not-enough-currency popup, which closes by itself after two seconds.
			UIPopup.PopupInfo popupInfo = new UIPopup.PopupInfo("没有足够货币","OK");
			PopupObject.ShowPopup(popupInfo);
			Timing.CallDelayed(2f, () => {
				PopupObject.Close();
			});
		}
	}

	public string getAbilityStr(CharacterData characterData) {
		string outPutStr = "";
		Debug.Log("默认能力：" + characterData.defaultAbilityIndex);
		// Ability indices 4 to 11 have labels; any other index gives an empty title.
		switch (characterData.defaultAbilityIndex) {
			case 4:
				outPutStr = "完美落地范围";
				break;
			case 5:
				outPutStr = "翻转金币奖励";
				break;
			case 6:
				outPutStr = "额外恢复";
				break;
			case 7:
				outPutStr = "落地预热时间";
				break;
			case 8:
				outPutStr = "转弯速度";
				break;
			case 9:
				outPutStr = "加速持续时间";
				break;
			case 10:
				outPutStr = "完美落地能力恢复";
				break;
			case 11:
				outPutStr = "完美落地金币奖励";
				break;
		}
		return outPutStr;
	}

	private void SetUICharacterByLevel(CharacterData characterData, int index) {
		// Collects child Animators named "MaxLv", including inactive ones; they are shown only
		// when the character is at CharacterData.maxLevel and hidden otherwise.
		var animators = rotators[index].GetComponentsInChildren<Animator>(true).Where(obj => obj.name == "MaxLv");

		if (characterData.level == CharacterData.maxLevel) {
			if (animators != null) {
				foreach (Animator animator in animators) {
					animator.gameObject.SetActive(true);
				}
			}
		} else {
			if (animators != null) {
				foreach (Animator animator in animators) {
					animator.gameObject.SetActive(false);
				}
			}
		}
	}
	/// <summary>
	/// Indexed by character position, so the index must be between 0 and characterLength - 1.
	/// </summary>
	public GameObject GetCharacterObject(int index) {
		return uiCharacterItems[index].gameObject;
	}
	public string GetCharacterName(int index) {
		return characterDatas[index].name;
	}
	public void OnEquip()
    {
        // Equipping happens in GameDataManager; RefreshUI then shows the focused character as
        // Equiped.
        Singleton<GameDataManager>.Instance.EquipCharacter(currFocusedIndex);
        RefreshUI(currFocusedIndex);
    }

	public void BackMain() {
		// Resets every character's flag to false before switching to main UI screen 0.
		isChangeFrees = new bool[characterLength];
		for (var i = 0; i < isChangeFrees.Length; i++) {
			isChangeFrees[i] = false;
		}
		MainUITransition.Instance.Switch(0);
	}

	public void CloseCharacter() {
		// Slides the shop down over one second and deactivates it when the tween finishes; the
		// main UI's out animation starts at the same time.
		LeanTween.moveLocalY(gameObject, -4890, 1f).setEase(LeanTweenType.easeInOutCirc).setOnComplete(()=>{
			gameObject.SetActive(false);
		});

		mainUIController.GetComponent<MainUITransition>().AnimationPlayer_Out();

	}

	/// <summary>
	/// Calls UpgradeSkill_1, so the guided flow upgrades the first skill under the same jewel
	/// check.
	/// </summary>
	public void GuideToUpgradeSkill_2() {
		UpgradeSkill_1();
	}

	/// <summary>
	/// Guided-flow entry that runs the normal purchase path, including its jewel check.
	/// </summary>
	public void GuideToPurchase() {
		OnPurchase();
	}
}
