/*
 * Tracks the player's health during a run and keeps HealthBarUI and an optional bar on the
 * character in step with it. Init must run after Awake has found the SnowBoardPlayer. It sets
 * maximum health from the character skill value plus the selected board's power value and finds
 * the bar renderers. Gameplay events turn into signed amounts that all go through AddHealth. That
 * method applies a short invulnerability window to damage, clamps the result, kills the player at
 * zero and pushes the new values to the UI. Update recolors and scales the bar and, on a timer,
 * sends an extra UI update while automatic decrease is on.
 */
using UnityEngine;
using MiveVex;
using MoreMountains.Tools;
using MoreMountains.InfiniteRunnerEngine;


public class HealthBarComponent : MonoBehaviour {
    public bool isAutoDecrease = false;
    public bool hasOwnHealthBar = false;

    public SpriteRenderer HPComp;
    /// <summary>
    /// Time of the last hit that was actually applied; AddHealth ignores further damage until
    /// immortalTime has passed.
    /// </summary>
    float lastHittedTime = 0;

    float currentHealth = 0;
    float decreaseInterval = 1;
    float decreaseAmount = 3;
    public float maxHealth = 100;
    public float immortalTime = 0.2f;

    SpriteRenderer HP;

    SnowBoardPlayer player;
    float nextDecreaseTime = 0f;
    // Use this for initialization
    void  Awake () {
        player = GetComponent<SnowBoardPlayer>();
    }
    public void Init() {
        if (Singleton<GameDataManager>.IsExist())
        {
            if (Singleton<GameDataManager>.Instance.GetCurrChapterLevel().isInfinityMode == true)
            {
                // Character 3's SecondSkillNum plus the selected board's power value, e.g. 20 + 80
                // gives 100. Without a GameDataManager, the inspector value of maxHealth is kept.
                maxHealth = 
                Singleton<GameDataManager>.Instance.characterArray[3].SecondSkillNum
                +
                Singleton<GameDataManager>.Instance.GetBoardByID(Singleton<GameDataManager>.Instance.userData.selectedBoardIndex).power.value;
       
                Debug.Log("无尽模式下————人物当前血量（滑板血量+技能血量）为："+ maxHealth+"人物技能启动最大生命值增加了："+ Singleton<GameDataManager>.Instance.characterArray[3].SecondSkillNum);
            }
            else
            {
                maxHealth =
                Singleton<GameDataManager>.Instance.characterArray[3].SecondSkillNum
                +
                Singleton<GameDataManager>.Instance.GetBoardByID(Singleton<GameDataManager>.Instance.userData.selectedBoardIndex).power.value;

                Debug.Log("普通模式下————人物当前血量（滑板血量+技能血量）为：" + maxHealth + "人物技能启动最大生命值增加了：" + Singleton<GameDataManager>.Instance.characterArray[3].SecondSkillNum);
            }
        }


        currentHealth = maxHealth;

        // The child renderers are looked up by name only when HPComp was not assigned in the
        // inspector. With an assigned HPComp, HP is found under it when the bar is used.
        if(HPComp == null)
        {
            HPComp = transform.Find("HP Comp").GetComponent<SpriteRenderer>();
            HP = HPComp.transform.Find("HP").GetComponent<SpriteRenderer>();
        }
        else if (hasOwnHealthBar)
        {
            HP = HPComp.transform.Find("HP").GetComponent<SpriteRenderer>();
        }

        Singleton<HealthBarUI>.Instance.UpdateHealth(maxHealth, currentHealth, true, true);

        // Schedules the first automatic-decrease tick one interval after setup.
        nextDecreaseTime = Time.timeSinceLevelLoad + decreaseInterval;

    }

    public void Restart() {
        Debug.Log(string.Format("Restart maxHealth：{0},currHealth:{1}", maxHealth, currentHealth));
        // Refills health to the current maximum and restarts the decrease timer.
        currentHealth = maxHealth;
        Singleton<HealthBarUI>.Instance.UpdateHealth(maxHealth, currentHealth, true, true);

        nextDecreaseTime = Time.timeSinceLevelLoad + decreaseInterval;
        AddHealth(currentHealth);
    }

    public void ResetWithMaintainedData(LevelManager.MaintainedData data) {
        Debug.Log(string.Format("ResetWithMaintainedData maxHealth：{0},currHealth:{1}", maxHealth, currentHealth));
        currentHealth = data.currentHealth;
        // The maximum comes from the kept data, and health is then set to that maximum.
        maxHealth = data.maxHealth;
        currentHealth = maxHealth;
        Singleton<HealthBarUI>.Instance.UpdateHealth(maxHealth, currentHealth, true, true);

        nextDecreaseTime = Time.timeSinceLevelLoad + decreaseInterval;
    }

    public void OnPerfectLanding() 
    {
        // The value is truncated to int and only logged; health is not changed.
        int recoveryAmount = (int)player.characterData.GetAbility(CharacterData.AbilityType.perfectLandCoin);
        Debug.Log(string.Format("获得完美落地能力恢复: {0}", recoveryAmount));
        
    }

    public void OnFlipCoin(float n) 
    {
        // Both factors are truncated before multiplying: an ability of 2.7 and n of 3.9 give 2 * 3
        // = 6. The result is only logged.
        int bounusCoin = (int)player.characterData.GetAbility(CharacterData.AbilityType.FlipCoin) * (int)n;
        Debug.Log(string.Format("翻转金币奖励: {0},翻转次数 {1}",bounusCoin, n));
        
    }

    public void OnHitDeadObstacle() 
    {
        // 死亡（减去最大血量）
        AddHealth(-maxHealth);
    }

    public void OnHitNotSameColorObstacle() {
        // 滑板扣血
        float addHealth = -Singleton<TableManager>.Instance.LevelConfiguration(Singleton<GameDataManager>.Instance.GetCurrLevel()).damage;
        Singleton<InGameUICanvasComp>.Instance.AddlevelTestIndex();


        // Defense offsets the level's damage: damage 30 with defense 10 gives -20.
        addHealth += player.characterData.AllDefense;
        Debug.Log("当前总防御为：" + player.characterData.AllDefense + " 当前关卡伤害值为：" + Singleton<TableManager>.Instance.LevelConfiguration(Singleton<GameDataManager>.Instance.GetCurrLevel()).damage+" 扣除防御后的值为："+addHealth);

        Singleton<LevelManager>.Instance.CurrentPlayingCharacter.OnFever(0.5f);

        // Minimum damage per hit is ceil(maxHealth / 7); for 100 that is 15, so minHarmValue is
        // -15.
        int minHarmValue = -Mathf.CeilToInt(maxHealth / 7.0f);
        // With minHarmValue -15, -20 stays -20, while -10 and any result of zero or more become
        // -15. Defense can therefore never cancel a hit.
        addHealth = addHealth >= 0 ? minHarmValue : (addHealth > minHarmValue ? minHarmValue : addHealth);


        Debug.Log("受伤减血无敌0.5f秒,保底伤害为：" + minHarmValue + " 血量总量为：" + maxHealth + " 当前扣血为：" + addHealth);

        Singleton<GUIManager>.Instance.HarmText.text = "-" + Mathf.Abs(addHealth < 0 ? addHealth : 1);
        Singleton<GUIManager>.Instance.HarmText.GetComponent<Animator>().StopPlayback();
        // Replays "harm" from time 0 on layer 0, so each hit restarts the animation even if it is
        // still running.
        Singleton<GUIManager>.Instance.HarmText.GetComponent<Animator>().Play("harm",0,0);

        AddHealth(addHealth);
    }

    public void OnHitSameColorObstacle()
    {
        // Three points are added to the score whether or not any healing is applied.
        Singleton<GameDataManager>.Instance.Score += 3;
        //滑板回血
        float addHealth =  player.onHitSameColorObstacle;

        // The heal amount comes from the current chapter level's powerIncrease.
        addHealth = (Singleton<GameDataManager>.Instance.GetCurrChapterLevel()).powerIncrease;
        Debug.Log(string.Format("addHealth:{0}", addHealth));

        foreach (Animator anim in player.colorComponent.MaxLvAnims)
        {
            anim.SetTrigger("On");
        }

        var cpType = player.characterData.MyAbilityType;

     

        if (player.boardData.GetAbilityType() == BoardData.BoardAbilityType.AdditionalRecovery)
        {
            // Boards of type AdditionalRecovery add their table value, e.g. powerIncrease 5 plus 2
            // gives 7.
            addHealth += player.boardData.GetAbility();
        }

        AddHealth(addHealth);
    }

    // 可能的各种回血状况都集中在此，参数用正负值 回血 扣血
    public float AddHealth(float amount)
    {

        float prevHealth = currentHealth;

        bool isRecover = true;
        if (amount < 0)
        {
            // With immortalTime 0.2 and a hit at 10.0, a hit at 10.1 is ignored and one at 10.25
            // is applied. Ignored hits still mark the update as damage and reach the UI call
            // below.
            if (lastHittedTime + immortalTime < Time.timeSinceLevelLoad)
            {
                lastHittedTime = Time.timeSinceLevelLoad;
                currentHealth += amount;
            }
            isRecover = false;
        }
        else
        {
            currentHealth += amount;
            isRecover = true;
            // Healing while already full returns early without a UI update.
            if (prevHealth >= maxHealth && currentHealth>=maxHealth) {
                currentHealth = maxHealth; 
                return maxHealth;
            }
        }

        // Health that reaches zero or below is pinned at 0 and the player is killed; healing above
        // the maximum is clipped.
        if (currentHealth <= 0)
        {
            currentHealth = 0;
            Singleton<LevelManager>.Instance.KillCharacter(player);
        }
        else if (currentHealth > maxHealth)
        {
            currentHealth = maxHealth;
        }

        Singleton<HealthBarUI>.Instance.UpdateHealth(maxHealth, currentHealth, isRecover);

        
        return currentHealth;
    }

    public void GetHeartItem() 
    {
        // Heals by the character's AdditionalRecovery ability, truncated to int, before
        // HealthBarUI is told that a heart was picked up.
        int AdditionalRecovery = (int)player.characterData.GetAbility(CharacterData.AbilityType.AdditionalRecovery);
        Debug.Log(string.Format("额外恢复：{0}", AdditionalRecovery ));
        AddHealth(AdditionalRecovery);

        Singleton<HealthBarUI>.Instance.GetHeartItem();
    }

    public float GetCurrentHealth()
    {
        return currentHealth;
    }

    void Update()
    {

        // The bar is hidden at full health and otherwise tinted in three bands by ratio: at least
        // 0.7, at least 0.3, and at least 0. For example, 50 / 100 = 0.5 falls in the middle band.
        if (hasOwnHealthBar)
        {
            if (currentHealth == maxHealth)
            {
                HP.color = MiveVexUtil.ConvertColor(0, 0, 0, 0);
                HPComp.color = MiveVexUtil.ConvertColor(0, 0, 0, 0);
            }
            else if (currentHealth / maxHealth >= 0.7f)
            {
                HP.color = MiveVexUtil.ConvertColor(50, 191, 80);
                HPComp.color = MiveVexUtil.ConvertColor(0, 0, 0, 80);
            }
            else if (currentHealth / maxHealth >= 0.3f)
            {
                HP.color = MiveVexUtil.ConvertColor(255, 158, 62);
                HPComp.color = MiveVexUtil.ConvertColor(0, 0, 0, 80);
            }
            else if (currentHealth / maxHealth >= 0f)
            {
                HP.color = MiveVexUtil.ConvertColor(255, 39, 75);
                HPComp.color = MiveVexUtil.ConvertColor(0, 0, 0, 80);
            }
            // The bar's horizontal scale equals the health ratio.
            HP.transform.localScale = new Vector3(currentHealth / maxHealth, 1, 1);
        }

        // Automatic decrease pauses while the player is dead, during fever, and in the minigame,
        // fly, rocket and fly-center states.
        if (isAutoDecrease && !player.isDead
            && FeverComponent.IsFeverOn() == false
             && !(player.CurrentState() is MiveVex.State.MinigameState)//小游戏状态
            && !(player.CurrentState() is MiveVex.State.FlyState)
            && !(player.CurrentState() is MiveVex.State.RocketState)
             && !(player.CurrentState() is MiveVex.State.FlyCenterState))
        {
            if (Time.timeSinceLevelLoad > nextDecreaseTime)
            {
                // The next tick is scheduled from the current time, so time lost to a long frame
                // is not made up. currentHealth is not changed here; only HealthBarUI is called,
                // with its fifth argument set to true.
                nextDecreaseTime = Time.timeSinceLevelLoad + decreaseInterval;
                Singleton<HealthBarUI>.Instance.UpdateHealth(maxHealth, currentHealth, false ,false,true);

            }
        }
    }
}
