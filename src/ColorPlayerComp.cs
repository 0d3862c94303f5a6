/*
 * Tracks the player's current colour set and resolves each obstacle collision against it. A hit
 * during fever counts as correct whatever its colour; a hit while flying or on a matching colour
 * also counts as correct and feeds the skill gauge; any other hit resets the combo and reports
 * damage to the health component. ChangeColor tweens the player, board, environment materials, UI
 * gauges and fog toward a colour set, but while fever has locked changes it only tints the fever
 * gauge and stores the set. Awake has to run first: it caches materials, picks the starting colour
 * and applies it. Every hit ends by pushing the combo to the hand effects, the UI and the score
 * multiplier.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Rewired;
using MiveVex;
using MiveVex.UI;
using MiveVex.State;
using MoreMountains.Tools;
using MoreMountains.InfiniteRunnerEngine;
using MiveVex.Event;
using MiveVex.Achievement;
using System.Linq;
using DG.Tweening;

/* 색깔 관련 변경을 담당합니다.
 * 장애물에 부딪칠 시 색깔이 같으면 콤보를 올리고, 색깔이 다르면 콤보를 초기화하고 체력을 깎습니다.
 */

[RequireComponent(typeof(SnowBoardPlayer))]
[RequireComponent(typeof(FeverComponent))]
[RequireComponent(typeof(PlayerEffectComp))]
public class ColorPlayerComp : MiveVex.DataManagerAccessClassParent
{

	/// <summary>
	/// Consecutive correct hits. A wrong-colour hit or OnDead resets it to 0, and it drives the
	/// combo sound, the hand effects, the UI and the score multiplier.
	/// </summary>
	int comboValue ;//몇 연속으로 같은 색을 대응했는가
	int scoreValue;//스코어
	public int ComboValue
	{
		get{return comboValue;}
		set{comboValue = value;}
	}
	/// <summary>
	/// ChangeColor replaces this only when the incoming set's id is not -1. A set with id -1 can
	/// therefore tint the scene without becoming the colour that IsSameColorSet compares against.
	/// </summary>
	public RuntimeColorset myColorSet { get; private set; }//현재 캐릭터 색
	/// <summary>
	/// Local position of the debug sphere created in Awake.
	/// </summary>
	public Vector3 gizmoOffset = new Vector3(0,2,0);
	Transform _transform;
	public bool DebugDrawing;//Show Debug color sphere
	private MeshRenderer debugMeshRender;
	public int damage = 20;
	[Header("Force to player when get combo")]
	[Space(10)]
	public float forceWhenCombo = 10;//Up force to player if player get combo. In flying state
	public float slowPercent = 0.5f;

	private HealthBarComponent hpComp;

	
	/// <summary>
	/// Start overwrites this with the singleton instance, so an Inspector value only lasts until
	/// Start runs.
	/// </summary>
	public InGameUICanvasComp uiCanvas;

	/// <summary>
	/// True while fever mode is on. ChangeColor then skips the player and world tweens, so they
	/// stay on the fever colour, and only tints the fever gauge and records the set.
	/// </summary>
	bool IsDisableChange = false;

	/// <summary>
	/// Awake replaces every shared material on these renderers with
	/// ThemeManager.RuntimeMaterialCache's result and skips null entries.
	/// </summary>
	public Renderer[] PlayerColorRenderer;

	/// <summary>
	/// Trail renderers: OnLive turns them on and OnDead turns them off.
	/// </summary>
	public Renderer[] boardTailRenderer;

	public MeshRenderer BoardRenderer;

	/// <summary>
	/// Duration passed to each LerpColor and LerpMultiColor tween that ChangeColor starts.
	/// </summary>
	public float ColorChangeDuration = 1;
	/// <summary>
	/// Found scene-wide in Awake. Each one gets SetEffect(comboValue) at startup and after every
	/// obstacle hit.
	/// </summary>
	HandsEffect[] handsEffect;


	SnowBoardPlayer sbp;

	/// <summary>
	/// Highest combo reached this run. Correct hits only ever raise it; a wrong hit resets
	/// comboValue but leaves this value as it was.
	/// </summary>
	int highComboInGame;

	public int HighComboInGame
	{
		get{return highComboInGame;}
	}

	PlayerEffectComp effectComponent;

	int[] MaterialPropertiesID;

	protected override void Awake()
	{
		base.Awake();
		_transform = transform;

		// Unity's sharedMaterials returns a copy of the array, so the loop edits a local array and
		// assigns the whole array back.
		for(int i = 0; i < PlayerColorRenderer.Length; i++){
			Renderer r = PlayerColorRenderer[i];
			if(r == null)
				continue;

			Material[] materialList = r.sharedMaterials;
			for(int j = 0; j < materialList.Length; j++)
			{
				materialList[j] = ThemeManager.RuntimeMaterialCache(materialList[j]);
			}
			r.sharedMaterials = materialList;
		}

		// Where is lazy, so the name filter runs again on each enumeration of MaxLvs.
		// FindObjectsOfType only returns active objects.
		MaxLvs = UnityEngine.Object.FindObjectsOfType<GameObject>().Where(x => x.name == "MaxLv");
		if (MaxLvs != null){
			List<Material> list = new List<Material>();
			MaxLvAnims = new List<Animator>();
			// Collects the shared material of every mesh and skinned mesh under each MaxLv object
			// so ChangeColor can set their _TintColor directly. The Animator is stored even when
			// it is null, and it gets the "Max" trigger only when the equipped character is at max
			// level.
			foreach(GameObject MaxLv in MaxLvs){
				MeshRenderer[] meshRender = MaxLv.GetComponentsInChildren<MeshRenderer>();
				SkinnedMeshRenderer[] skinMeshRender;
				for(int i = 0; i< meshRender.Length; i++)
				{
					list.Add(meshRender[i].sharedMaterial);
				}
				skinMeshRender = MaxLv.GetComponentsInChildren<SkinnedMeshRenderer>();
				for(int i = 0; i< skinMeshRender.Length; i++)
				{
					list.Add(skinMeshRender[i].sharedMaterial);
				}
				MaxLvAnims.Add(MaxLv.GetComponent<Animator>());
				if(dataManager.GetEquipedCharacter().IsMaxLevel() && MaxLv.GetComponent<Animator>() != null){
					MaxLv.GetComponent<Animator>().SetTrigger("Max");
				}
			}
			MaxLvMaterials = list.ToArray();
		}
		// comboValue still holds its default 0 here, so every hand effect starts at combo 0.
		handsEffect = GameObject.FindObjectsOfType<HandsEffect>();
		foreach(HandsEffect effect in handsEffect)
		{
			effect.SetEffect(comboValue);
		}

		sbp = GetComponent<SnowBoardPlayer>();
		effectComponent = GetComponent<PlayerEffectComp>();
		hpComp = GetComponent<HealthBarComponent>();
		comboValue = 0;
		highComboInGame = 0;
		// The tutorial always starts on the set at shuffled id 2, so its starting colour is fixed.
		// Other levels take a random set.
		if (Singleton<LevelManager>.Instance.IsTutorial)
		{
			myColorSet = ThemeManager.Instance.runtimeColorSets[ThemeManager.Instance.FindShuffledId(2)];
		}
		else
		{
			//Color change
			myColorSet = Singleton<ThemeManager>.Instance.RandomColor();
		}
		// IsDisableChange is still false here, so this does the full recolour and stores the
		// starting set.
		ChangeColor(myColorSet);

		if(DebugDrawing)
		{
			// A 2-unit sphere at gizmoOffset under the player, with its collider disabled so it
			// adds no physics contacts.
			var go = GameObject.CreatePrimitive(PrimitiveType.Sphere);
			debugMeshRender = go.GetComponent<MeshRenderer>();
			go.GetComponent<SphereCollider>().enabled = false;
			var t = go.transform;
			t.parent = this.transform;
			t.localPosition = gizmoOffset;
			t.localScale = new Vector3(2.0f, 2.0f, 2.0f);
		}
	}

	void Start()
	{
		uiCanvas = Singleton<InGameUICanvasComp>.Instance;
	}

	/// <summary>
	/// 활성화될때는 파라미터 조건으로 간단히 처리 가능하지만, 
	/// 비활성화할때는 다른 부가 조건들을 체크해줘야함.
	/// 예를들어, 일반 스테이지 진행중 활성화됐던 피버타임인지, 
	/// 특별 플레이 상황이어서 활성화됐던 피버타임인지 구분해서 각각다른 색에 따라 비활성화 시켜줘야함
	/// </summary>
	/// <param name="feverType"></param>
	/// <param name="blinkDuration"></param>
	public void SetFeverMode(FeverComponent.FeverType feverType, float blinkDuration = 0)
	{
		// The fever colour is applied before IsDisableChange is set. That order lets the call pass
		// the guard and also tint the three fever UI images through isInFever. Setting the flag
		// first would send the call into ChangeColor's fever-only branch.
		if(FeverComponent.FeverType.NONE != feverType)
		{
			//fever on
			ChangeColor(Singleton<ThemeManager>.Instance.runtimeFeverColor, true, true);
			if(FeverComponent.FeverType.RIGHT_ON_FEVER == feverType)
				effectComponent.PlayRightOnFeverEffect();
			else
                effectComponent.FeverEffect();

			IsDisableChange = true;
		}
		else
		{
			//fever off			
			effectComponent.StopFeverEffect();

			Debug.Log("无敌或者别的模式关闭");
            // The lock is cleared before recolouring so the ChangeColor calls below do the full
            // recolour.
            IsDisableChange = false;


            //처음 불들어왔다 바로꺼져서 이미지가 그대로 보여질때 효과
            if (blinkDuration == 0)
            {
                ChangeColor(myColorSet);
            }
            else
            {
                // The hair blinks back to the stored colour, so the ChangeColor call passes
                // changeHairColor false and no second tween runs on the hair material.
                GraphicUtils.BlinkColor(
                     GlobalShaderProps.OneColor, 
                     myColorSet.color, 
                     blinkDuration, this, 
                     ThemeManager.FindCache("player_hair"));
                ChangeColor(myColorSet, false);
            }
        }
	}

	/// <summary>
	/// Reapplies the stored colour set through the normal ChangeColor path.
	/// </summary>
	public void InitColor()
	{
		ChangeColor(myColorSet);
	}
	/// <summary>
	/// Stops every coroutine on this component, then applies runtimeColorSets[colorID]. colorID
	/// indexes that list directly, unlike obstacle ids, which IsSameColorSet maps through
	/// GetShuffledId.
	/// </summary>
	public void ChangeColorByPaintItem(int colorID)
	{
		StopAllCoroutines();
		ChangeColor(Singleton<ThemeManager>.Instance.runtimeColorSets[colorID]);
	}

	/// <summary>
	/// changeHairColor false leaves the hair material alone; isInFever adds the three fever UI
	/// images.
	/// </summary>
	public void ChangeColor(RuntimeColorset changeColor, bool changeHairColor = true, bool isInFever = false){
		
        Debug.Log("改变颜色ChangeColor : " + changeColor.id);

        if (IsDisableChange)
        {
			if(FeverUIComponent.IsExist())
			{
				GraphicUtils.LerpColor(
                    GlobalShaderProps.OneColor,
				    changeColor.color, 
				    ColorChangeDuration,
                    this,
				    Singleton<FeverUIComponent>.Instance.onFeverGaugeBackground);
			}
            

			// The set is stored even while locked. When SetFeverMode later turns fever off, it
			// restores the latest set, for example one from a paint item collected during fever.
			if(changeColor.id != -1) 
                myColorSet = changeColor;
			return;
		}

		if (changeHairColor)
		{
			GraphicUtils.LerpColor(
                GlobalShaderProps.OneColor,
				changeColor.color, 
				ColorChangeDuration,
                this,
                ThemeManager.FindCache("player_hair"));
		}	

		if (BoardRenderer)
		{
			GraphicUtils.LerpColor(
                GlobalShaderProps.TintColor,
			    changeColor.color, 
			    ColorChangeDuration,
                this,
                BoardRenderer.material);
		}

		// The board dust colour is set directly rather than tweened.
		effectComponent.ChangeBoardDustColor(changeColor.color);

		GraphicUtils.LerpColor(
            GlobalShaderProps.OneColor,
			changeColor.color,
			ColorChangeDuration,
            this,
            ThemeManager.FindCache("fence_1"));
		Material jumpObjMaterial = ThemeManager.FindCache("jump");
		if(jumpObjMaterial)
		{
			GraphicUtils.LerpColor(
                GlobalShaderProps.OneColor,
				changeColor.color, 
				ColorChangeDuration, 
                this,
                jumpObjMaterial);
		}
		GraphicUtils.LerpColor(
            GlobalShaderProps.OneColor,
			changeColor.color, 
			ColorChangeDuration,
            this,
            Singleton<HealthBarUI>.Instance.GetHealthBarUIMatrial());

        if (FeverUIComponent.IsExist())
        {
            GraphicUtils.LerpColor(
                GlobalShaderProps.OneColor, 
                changeColor.color, 
                ColorChangeDuration, 
                this, 
                FeverUIComponent.Instance.normalGaugeBackground);

            if (isInFever)
            {
                GraphicUtils.LerpColor(
                    GlobalShaderProps.OneColor,
                    changeColor.color,
                    ColorChangeDuration,
                    this,
                    Singleton<FeverUIComponent>.Instance.onFeverGaugeBackground);

                GraphicUtils.LerpColor(
                    GlobalShaderProps.OneColor,
                    changeColor.color,
                    ColorChangeDuration,
                    this,
                    Singleton<FeverUIComponent>.Instance.onNormalFireImage);

                GraphicUtils.LerpColor(
                    GlobalShaderProps.OneColor,
                    changeColor.color,
                    ColorChangeDuration,
                    this,
                    Singleton<FeverUIComponent>.Instance.onFeverFireImage);
            }
        }

		// MaxLv tints are set at once, with no tween, and alpha is forced to 1.
		if (MaxLvMaterials != null && MaxLvMaterials.Length > 0)
		{
			for(int i = 0; i < MaxLvMaterials.Length; i++)
			{
				MaxLvMaterials[i].SetColor("_TintColor", changeColor.color.GetAlphaColor(1));
			}
		}
		// Rim colours are read from the set's own obstacle material and tweened onto the theme's
		// changeable environment material. This runs only when both materials exist.
		if(changeColor.ObsMaterial && ThemeManager.Instance.runtimeChangableEnvMat)
		{
			GraphicUtils.LerpMultiColor(
                GlobalShaderProps.RimColorSet,
                GlobalShaderProps.GetColors(GlobalShaderProps.RimColorSet, changeColor.ObsMaterial),
                ColorChangeDuration,
                this,
                ThemeManager.Instance.runtimeChangableEnvMat);
		}
		
		// This runs before myColorSet is updated, so the second argument is the previous colour.
		if(effectComponent != null)
		{
			effectComponent.ChangeEffect(changeColor.color, this.myColorSet.color);
		}
		if(changeColor.id != -1)
			myColorSet = changeColor;
		// Theme and fog use myColorSet after the update. For a set with id -1 they keep the
		// previous colour.
		ThemeManager.Instance.UpdateCharacterColor(myColorSet);
		ThemeManager.Instance.ChangeFogColor(myColorSet.id);
	}
	/// <summary>
	/// An obstacle's ColorSet holds a base id, which is mapped through GetShuffledId before it is
	/// compared with the player's runtime set id.
	/// </summary>
	public bool IsSameColorSet(ColorSet obsColor)
	{
		return myColorSet.id == ThemeManager.Instance.GetShuffledId(obsColor.id);
	}
	/// <summary>
	/// Hits are ignored once the player is dead. Fever is checked first, so during fever every hit
	/// is correct whatever its colour.
	/// </summary>
	public void OnTriggerObstacle(ColorSet obsColor)
	{
		if (sbp != null && sbp.isDead) return;

		if(FeverComponent.IsFeverOn())
		{
			//캐릭터가 피버타임일때.
			Singleton<GameDataManager>.Instance.Score += 1;
			comboValue++;
			scoreValue++;
			if (HighComboInGame < comboValue)
			{
				highComboInGame = comboValue;
			}
			effectComponent.CorrectParticle();
            hpComp.OnHitSameColorObstacle();

			// During fever the player's hit reaction is skipped in FlyState and FlyCenterState.
			// This branch also never touches the skill gauge or calls BreakBlock.
			if (!(sbp.CurrentState() is FlyState)
				&& !(sbp.CurrentState() is FlyCenterState))
				sbp.OnHittedByColorObstacle(isSameColor: true);

			if(!LevelManager.Instance.IsTutorial)
				OnBreakColorToAchievement(obsColor, comboValue);

			PlaySameBlockSoundByCombo();
		}
		else if (sbp.CurrentState().IsFlyingState() || IsSameColorSet(obsColor))
		{
			Debug.Log("撞上相同颜色的物体");
			clsUserAchievement.MassHealing(1);
            // The mission counter is skipped in the tutorial scene, matched by scene name.
            if (SceneManager.GetActiveScene().name != "Tutorial-Arctic")
            {
                MissionQuestPlayerPrefs mqd = MissionQuest.Instance.GetMissData(Singleton<GameDataManager>.Instance.GetCurrLevel());
                mqd.rightcolor++;
                mqd.save();
            }
			// The bonus is the SecondSkillNum of characterArray entries 1 and 4 divided by 100.
			// Values of 5 and 10 give 0.15, which is added to the selected character's
			// trigger_num/100 on each correct hit.
			float extraAddValue = 0;
			if (SceneManager.GetActiveScene().name == "Tutorial-Arctic")//튜토리얼
			    extraAddValue = 0;
			else extraAddValue = Singleton<GameDataManager>.Instance.characterArray[1].SecondSkillNum / 100f + Singleton<GameDataManager>.Instance.characterArray[4].SecondSkillNum / 100f;

            if (extraAddValue != 0)
            {
                effectComponent.nengliangEffect(0.5f);
            }
            Debug.Log("技能能量增值幅度为：" + extraAddValue);

			// A step is added only while the gauge is below 1, and Unity clamps fillAmount to
			// 0..1, so 0.95 + 0.1 ends at 1. In the tutorial each hit adds 0.07: 14 hits reach
			// 0.98 and the 15th fills the gauge.
			if(!Singleton<GameDataManager>.Instance.isTutorial)
				{
                     if (uiCanvas.nengliang.fillAmount < 1.0f)
                     {
                         uiCanvas.nengliang.fillAmount += Singleton<GameDataManager>.Instance.characterArray[Singleton<GameDataManager>.Instance.userData.selectedCharacterIndex].Skill.trigger_num / 100.0f + extraAddValue;
                     }
				}
				else // 튜토리얼일 경우
				{
                     if (uiCanvas.nengliang.fillAmount < 1.0f)
                     {
                         uiCanvas.nengliang.fillAmount += 0.07f;
                     }
				}
				// The button is shown only once, when the gauge is full and the button is still
				// hidden. RemoveAllListeners stops click handlers from stacking across
				// activations. A click releases the selected character's skill with its
				// FirstSkillNum, hides the button and particle, and sets the canvas sortingOrder
				// back to -1.
				if (Singleton<InGameUICanvasComp>.Instance.nengliang.fillAmount >= 1.0f && !Singleton<GUIManager>.Instance.SkillBtn.activeSelf)
				{
                    Singleton<GUIManager>.Instance.SkillBtn.SetActive(true);//按钮弹出
                    Singleton<GUIManager>.Instance.Skillpartcile.SetActive(true);

                    Singleton<InGameUICanvasComp>.Instance.transform.GetComponent<Canvas>().sortingOrder = 1;
                    UnityEngine.UI.Button skillicon = Singleton<GUIManager>.Instance.SkillBtn.GetComponent<UnityEngine.UI.Button>();
                    skillicon.onClick.RemoveAllListeners();
                    Debug.Log("注册了技能按钮事件");
					skillicon.onClick.AddListener(() => 
                    {
                        Singleton<LevelManager>.Instance.CurrentPlayingCharacter.ReleaseSkill(Singleton<GameDataManager>.Instance.userData.selectedCharacterIndex, Singleton<GameDataManager>.Instance.characterArray[Singleton<GameDataManager>.Instance.userData.selectedCharacterIndex].FirstSkillNum);//释放技能按钮
                        Singleton<GUIManager>.Instance.SkillBtn.SetActive(false);
                        Singleton<GUIManager>.Instance.Skillpartcile.SetActive(false);
                        Singleton<InGameUICanvasComp>.Instance.transform.GetComponent<Canvas>().sortingOrder = -1;
				    });
				}

			// Same combo bookkeeping as the fever branch. Unlike that branch, this one always
			// calls the hit reaction and counts the block toward fever through BreakBlock.
			comboValue++;
			scoreValue++;
			if (HighComboInGame < comboValue)
			{
				highComboInGame = comboValue;
			}
			effectComponent.CorrectParticle();
			hpComp.OnHitSameColorObstacle();
			sbp.OnHittedByColorObstacle(isSameColor: true);
			Singleton<FeverComponent>.Instance.BreakBlock();
			if(!LevelManager.Instance.IsTutorial) OnBreakColorToAchievement(obsColor, comboValue);
			PlaySameBlockSoundByCombo();
		}
		else
		{
			// Wrong colour: updates the mission counter, vibration, health, camera shake and
			// particles, and resets the combo while highComboInGame keeps its peak.
			if (!sbp.isDead){
				Debug.Log("撞上不同颜色的物体");
                if (SceneManager.GetActiveScene().name != "Tutorial-Arctic")
                {
                    MissionQuest.Instance.GetMissData(Singleton<GameDataManager>.Instance.GetCurrLevel()).Nowturnover++;
				}
				GameDataManager.Instance.ShakeIphone(30);
				hpComp.OnHitNotSameColorObstacle();
				CameraBehavior.Instance.Shake(new Vector3(.2f, 0.5f, 1f));
				comboValue = 0;

				effectComponent.WrongParticle ();
				sbp.OnHittedByColorObstacle(isSameColor : false);

				SoundManager.Instance.PlaySoundOneTime(SoundManager.Instance.FailBlock, transform.position);
			}
		}

		// Every branch, a wrong hit included, ends here, so the effects, UI and multiplier always
		// see the new combo.
		foreach(HandsEffect effect in handsEffect)
		{
			effect.SetEffect(comboValue);
		}

		//Update UI
		if(uiCanvas != null)
		{
			uiCanvas.UpdateCombo(comboValue);
		}

		dataManager.SetMultiplierByCombo(comboValue);
	}
	/// <summary>
	/// One entry per MaxLv object, in the order MaxLvs was enumerated. An entry can be null where
	/// the object has no Animator.
	/// </summary>
	public List<Animator> MaxLvAnims;
	/// <summary>
	/// Null until Awake fills it; ChangeColor checks it before setting tints.
	/// </summary>
	Material[] MaxLvMaterials;

	public IEnumerable<GameObject> MaxLvs { get; private set; }
		

	/// <summary>
	/// The threshold checks are separate ifs, so the last one met wins. A combo of 7 passes 3 and
	/// 5, giving Combo[1]; a combo of 2 gives -1 and the plain SameBlock sound. An index at or past
	/// Combo.Length also falls back to SameBlock.
	/// </summary>
	void PlaySameBlockSoundByCombo()
	{
		int sameBlockId = 0;

		if (comboValue < 3)
			sameBlockId = -1;

		if (comboValue >= 3)
			sameBlockId = 0;

		if (comboValue >= 5)
			sameBlockId = 1;

		if (comboValue >= 10)
			sameBlockId = 2;

		if (comboValue >= 15)
			sameBlockId = 3;

		if (comboValue >= 30)
			sameBlockId = 4;

		if (sameBlockId == -1)
		{
			SoundManager.Instance.PlaySoundOneTime(SoundManager.Instance.SameBlock, transform.position);
		}
		else if (sameBlockId < SoundManager.Instance.Combo.Length)
		{
			SoundManager.Instance.PlaySoundOneTime(SoundManager.Instance.Combo[sameBlockId], transform.position);
		}
		else
		{
			SoundManager.Instance.PlaySoundOneTime(SoundManager.Instance.SameBlock, transform.position);
		}
	}

	/// <summary>
	/// The parameter comboValue hides the field of the same name. Colour-matched jump achievements
	/// progress by 1 only in JumpState or FlyState, while the four break-colour types progress by 1
	/// in any state.
	/// </summary>
	void OnBreakColorToAchievement(ColorSet obsColor, int comboValue)
	{
		for (int j = 0; j < AchievementManager.Instance.selectedAchievement.Length; ++j)
		{
			if (AchievementManager.Instance.selectedAchievement[j] != null)
			{
				if (AchievementManager.Instance.selectedAchievement[j].isCurrentAchievementBreakSameBlock(ThemeManager.Instance.GetShuffledId(obsColor.id)))
				{
					if (AchievementManager.Instance.selectedAchievement[j].eventType == AchievementGameEventType.JumpBreakColor1
						|| AchievementManager.Instance.selectedAchievement[j].eventType == AchievementGameEventType.JumpBreakColor2
						|| AchievementManager.Instance.selectedAchievement[j].eventType == AchievementGameEventType.JumpBreakColor3
						|| AchievementManager.Instance.selectedAchievement[j].eventType == AchievementGameEventType.JumpBreakColor4)
					{
						if ((sbp.CurrentState() is JumpState)
							|| (sbp.CurrentState() is FlyState))
						{
							EventManager.TriggerEvent(new AchievementEvent(AchievementManager.Instance.selectedAchievement[j].eventType,
									1, AchievementTypes.AddProgress));


						}

					}


					if (AchievementManager.Instance.selectedAchievement[j].eventType == AchievementGameEventType.RightBreakColor1
						|| AchievementManager.Instance.selectedAchievement[j].eventType == AchievementGameEventType.BreakColor2
						|| AchievementManager.Instance.selectedAchievement[j].eventType == AchievementGameEventType.BreakColor3
						|| AchievementManager.Instance.selectedAchievement[j].eventType == AchievementGameEventType.BreakColor4)
					{
						EventManager.TriggerEvent(new AchievementEvent(AchievementManager.Instance.selectedAchievement[j].eventType,
									1, AchievementTypes.AddProgress));
					}
				}

				// CompleteCombo is checked regardless of the obstacle's colour. It sends the whole
				// current combo as progress when that combo is above the recorded progress; for
				// example, progress 3 and combo 5 sends 5.
				if (AchievementManager.Instance.selectedAchievement[j].eventType == AchievementGameEventType.CompleteCombo)
				{
					if (AchievementManager.Instance.selectedAchievement[j].ProgressCurrent < comboValue)
					{
						EventManager.TriggerEvent(new AchievementEvent(AchievementGameEventType.CompleteCombo,
									comboValue, AchievementTypes.AddProgress));
					}
				}
			}
		}
	}

	public void OnLive()
	{
        foreach(Renderer r in boardTailRenderer)
		{
			//trail initialize.
			r.enabled = true;
		}
	}

	/// <summary>
	/// Resets only the field; the UI and multiplier keep their last values until the next hit.
	/// </summary>
	public void OnDead()
	{
		comboValue = 0;
        foreach(Renderer r in boardTailRenderer)
		{
			//trail disapper
			r.enabled = false;
		}
	}
}
