using System.Collections;
using System.Collections.Generic;
using MiveVex;
using MiveVex.Achievement;
using MiveVex.Event;
using MiveVex.State;
using MovementEffects;
using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;


/// <summary>
/// This is the main script for the player character ;) 
/// </summary>
public class SnowBoardPlayer : PlayableCharacter
{
    public float distanceToTheGroundRaycastLength = 0.5f;

    public float onHitSameColorObstacle { get; protected set; } = 10;

    [Header("Upgradable Properties")]
    [Space(10)]
    public float onPerfectLandingAddHealth = 12.5f;
    public float onHitNotSameColorObstacleDamage = -50;

    public float JumpMotionSpeed => 5.5f;

    [Space(10)] [Header("Running Motion Parameters")] public float turnSpeedPerFixedTime = 10;

    [Space(10)] [Header("S Running Motion Parameters")]
    public float durationOfTurnCalibration = 0.5f;

    public float delay = 0.1f;

    [HideInInspector] public float maxTurnInclinedAngleByUp = 60f;

    [Header("Fly Motion Parameters（飞行运动参数）")] [Space(10)]
    public float flyMotionInertia = 0.1f;

    public float flyDuration = 4;
    public float flyPrepareDuration = 0.5f;

    /// <summary>
    /// Fly down Animation play speed and in central speed
    /// </summary>
    public float flyMaxZVelocityMagnification = 1.2f;

    public float maxFlyTurnInclinedAngleByForward = 5f;
    public float maxFlyTurnInclinedAngleByUp = 5f;

    public float durationOfFlyTurnCalibration = 1f;

    [Header("Rocket Motion Params（火箭运动参数）")] [Space(10)]
    public float rocketSpeed = 4;

    public float rocketDuration = 2.5f;
    public float rocketPrepareDuration = 0.2f;
    public float rocketYPosition = 8;

    public float forwardForce = 20;
    public GameObject centerGO;

    [Header("Limits")] [Space(10)] 
    private float minXPosition = -3.8f;
    private float maxXPosition = 3.8f;

    public float MinXPosition => minXPosition;
    public float MaxXPosition => maxXPosition;

    public float maxZAxisSpeed = 10;

    public float maxAddableVelocity = 20;
    public float rightOnAddableVelocity = 1;

    public float maxFlyVelocity = 11;
    public float maxRocketVelocity = 20;

    public float maxVelocity
    {
        get
        {
            if (characterData.index == 4) //牛牛最大速度10
            {
                return 10;
            }

            return 9;
        }
    }

    /// <summary>
    /// 根据当前连击计算速度
    /// </summary>
    public float calculatedMaxVelocity
    {
        get
        {
            float basicMaxVelocity;
            switch (FeverComponent.CurrentFeverStatus)
            {
                case FeverComponent.FeverType.NONE:
                    basicMaxVelocity = maxVelocity;
                    break;
                case FeverComponent.FeverType.NORMAL_FEVER:
                    basicMaxVelocity = maxAddableVelocity;
                    break;
                case FeverComponent.FeverType.FLY_FEVER:
                    basicMaxVelocity = maxAddableVelocity;
                    break;
                case FeverComponent.FeverType.RIGHT_ON_FEVER:
                    basicMaxVelocity = maxVelocity;
                    break;
                default:
                    basicMaxVelocity = maxVelocity;
                    break;
            }

            if (colorComponent != null)
            {
                float comboSpeedUppingFactor = colorComponent.ComboValue / 30f;
                if (characterData.index == 4)
                {
                    comboSpeedUppingFactor = Mathf.Clamp(comboSpeedUppingFactor, 0f, 1);
                    comboSpeedUppingFactor = comboSpeedUppingFactor * 3.5f;
                    basicMaxVelocity = basicMaxVelocity + comboSpeedUppingFactor;
                }
                else
                {
                    comboSpeedUppingFactor = Mathf.Clamp(comboSpeedUppingFactor, 0f, 1);
                    comboSpeedUppingFactor = comboSpeedUppingFactor * 4.5f; //综合以上计算 最大可以加入4.5
                    basicMaxVelocity = basicMaxVelocity + comboSpeedUppingFactor;

                }



                
            }

            return basicMaxVelocity;
        }
    }

    public MiveVex.State.PlayerState CurrentState()
    {
        return _stateStackManager.CurrentState();
    }

    public float velocityMaintenanceFactor = 0.3f;
    public float velocityMaintenanceFactorInterval = 0.3f;


    private float lastChangeDirectionTime;

    public float GroundCollisionCheckRadius => sphereColliderRadius + 0.1f;

    private float skinWidth = 0.2f;
    private float moveToPosibbleMinDistance = 0.35f;
    private float dontGoThroughCheckDelay = 0.1f;

    [HideInInspector] public ParticleSystem LeftSideSnowParticle;

    public ParticleSystem RightSideSnowParticle;


    [Header("Jump Motion Parameters（跳跃运动参数）")] [Space(10)]
    public Transform rotateCenter;

    [HideInInspector] public GameObject jumpTrail;

    public float accelFactor = 10;
    public bool Isrocket; //太麻烦了.........

    [Space(10)] public GameObject AlbatrossBody;
    public GameObject RocketBody;
    public GameObject BoardParentGO;
    public GameObject CharacterBody;

    [Header("How Long Left or Right On Going : Just Debug use（向左或向右运行多长时间:只调试使用）")]
    [Space(10)]
    public float leftOnGoingFactor;

    public float rightOnGoingFactor;
    public bool isDead { get; private set; }
    public bool isPass { get; private set; }

    public bool debugVelocity = true;
    
    [Space(10)]
    [Header("Auto Z axis Force")]
    public bool hasForwardForce;
    public float LastChangeDirectionTime => lastChangeDirectionTime;
    private float lineRunEnterInterval = 0.1f;

    private TextMeshPro playerHeadText;

    public float groundCheckRadius = 0.42f;

    public bool IsRightMoving
    {
        get => isRightMove;
        set => isRightMove = value;
    }

    private bool leftButtonOn;
    private bool rightButtonOn;
    private bool isRightMove;
    private MiveVex.State.StateStackManager _stateStackManager;


    [Space(20)] [Header("Don't Go Through Params")]
    public bool debugDontgoThrough;

    private float sphereColliderRadius;
    private float partialExtent;

    private Vector3 previousPosition;
    private RaycastHit[] hitInfos = new RaycastHit[10];

    [HideInInspector] public SphereCollider myCollider;

    [Space(20)] 
    [Header("Debug")]
    public Transform raycastStart;

    public bool DebugSphere = false;

    private float lastLineRunEnterTime;

    public RigidbodyInterface rigidbodyInterface
    {
        get { return _rigidbodyInterface; }
    }

    public bool isGround
    {
        get { return _grounded; }
    }

    private float _buttonFactor;
    private bool lastEnterDirectioIsRight;

    public int FlipTrickCount { get; private set; }
    public int FlipTrickScore { get; private set; }

    public FeverComponent feverComponent { get; private set; }

    public ColorPlayerComp colorComponent { get; private set; }

    public HealthBarComponent healthComponent { get; private set; }

    public PlayerEffectComp playerEffectComp { get; private set; }

    public CollectorComponent collecterComponent { get; private set; }

    private Collider[] groundCheckCollider = new Collider[10];

    protected MiveVex.DataManagerBase dataManager;
    private Vector3 prevGroundNormal;

    /// <summary>
    /// On Awake
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        if (GameDataManager.IsExist())
            dataManager = GameDataManager.Instance;
        else
            dataManager = SceneTestGameDataManager.Instance;

        isPass = false;
    }

    public int FlipTrick(int trickScore, string trickName, Color? color = null)
    {
        FlipTrickCount++;
        FlipTrickScore += trickScore;
        MissionQuest.Instance.Collect((int) MissionQuest.MisType.Overturn360, 1);
        MissionQuestPlayerPrefs misData =
            MissionQuest.Instance.GetMissData(GameDataManager.Instance.GetCurrLevel(), false);
        misData.Overturn360++;
        misData.save();
        Debug.Log("当前翻转360°的次数为：" + misData.Overturn360);
        ConsoleProDebug.LogToFilter(string.Format("{0} : {1} => total {2}", trickName, trickScore, FlipTrickScore),
            "Flip Debug");

        GameDataManager.Instance.ObtainCoinReward((int)characterData.GetAbility(CharacterData.AbilityType.FlipCoin));
        CoinCollectEffect.Instance.ShowFlipCoinAnimation(trickScore, trickName);
        return FlipTrickCount;
    }

    public int LandingTrick(int landingScore, TrickType trickType, bool rightOn, Color? color = null)
    {
        if (rightOn)
        {
            FlipTrickCount++;
            FlipTrickScore += landingScore;
        }

        InGameUICanvasComp.Instance.ShowSkillInfo(trickType);

        return FlipTrickCount;
    }

    /// <summary>
    /// 显示头顶的连击数文本
    /// </summary>
    /// <param name="text"></param>
    /// <param name="color"></param>
    public void ShowHeadText(string text, Color? color = null)
    {
        playerHeadText.text = text.Replace("FLIP", "旋转");
        if (color == null)
        {
            playerHeadText.color = Color.yellow;
        }
        else
        {
            playerHeadText.color = (Color) color;
        }

        if (_handlerHeadTextCo.IsRunning)
        {
            Timing.KillCoroutines(_handlerHeadTextCo);
        }

        _handlerHeadTextCo = Timing.RunCoroutine(ShowHeadTextUI(1), "HeadTextUI");
    }

    private int prevEarnCoinAmount = 0;

    public CharacterData characterData;
    public BoardData boardData;
    public float power;
    public float maxPower;

    public void ShowCoinText(int coin, bool isCoin = true)
    {
    }

    private CoroutineHandle _handlerHeadTextCo;

    private IEnumerator<float> ShowHeadTextUI(float showTime)
    {
        playerHeadText.gameObject.SetActive(true);
        for (float i = 0; i < showTime; i += Time.deltaTime)
        {
            if (i <= showTime / 2)
            {
                playerHeadText.transform.localScale = Vector3.Lerp(playerHeadText.transform.localScale,
                    new Vector3(1, 1, 1), LeanTween.easeOutBack(0, 1, i / (showTime / 2), 1));
            }
            else
            {
                playerHeadText.transform.localScale = Vector3.Lerp(new Vector3(1, 1, 1), Vector3.zero,
                    LeanTween.easeInBack(0, 1, (i - showTime / 2) / (showTime / 2), 1));
            }

            yield return Timing.WaitForOneFrame;
        }

        playerHeadText.transform.localScale = Vector3.zero;
        playerHeadText.gameObject.SetActive(false);
        prevEarnCoinAmount = 0;
    }


    public void ShowTutorialText(string text, Color? color = null)
    {
    }

    private CoroutineHandle TutorialTextCo;

    private IEnumerator<float> ShowTutorialTextUI(float showTime)
    {
        yield return Timing.WaitForOneFrame;
    }

    /// <summary>
    /// On Start, we initialize our player 
    /// </summary>
    protected override void Initialize()
    {
        base.Initialize();
        isPass = false;
        _animator = CharacterBody.GetComponent<Animator>();
        _distanceToTheGroundRaycastLength = distanceToTheGroundRaycastLength;

        feverComponent = GetComponent<FeverComponent>();
        colorComponent = GetComponent<ColorPlayerComp>();
        healthComponent = GetComponent<HealthBarComponent>();
        playerEffectComp = GetComponent<PlayerEffectComp>();
        collecterComponent = GetComponent<CollectorComponent>();

        var headTextTransform = transform.Find("Velocity Text");
        playerHeadText = headTextTransform.GetComponent<TextMeshPro>();

        maxPower = 100;
        power = maxPower;
        if (healthComponent != null)
        {
            healthComponent.Init();
        }


        lastChangeDirectionTime = Time.time;
        _rigidbodyInterface.Velocity = new Vector3(0, 0, 5f);

        myCollider = GetComponent<SphereCollider>();
        previousPosition = rigidbodyInterface.position;
        sphereColliderRadius = myCollider.bounds.extents.magnitude;
        partialExtent = sphereColliderRadius * 1.1f;

        jumpTrail = transform.Find("Model Parent/Effect/Jump trail").gameObject;

        LeftSideSnowParticle = transform.Find("Model Parent/Effect/Drift_left/Drift_Particle")
            .GetComponent<ParticleSystem>();

        RightSideSnowParticle = transform.Find("Model Parent/Effect/Drift_right/Drift_Particle")
            .GetComponent<ParticleSystem>();

        _stateStackManager = new MiveVex.State.StateStackManager(new MiveVex.State.FreeRunState(this));

        FlipTrickCount = 0;
        FlipTrickScore = 0;

        playerHeadText.gameObject.SetActive(false);
    }


    /// <summary>
    /// On Start Chapter we resync the previous position
    /// </summary>
    public override void StartChapter()
    {
        previousPosition = transform.position;
        healthComponent.Restart();
        colorComponent.OnLive();
        _stateStackManager.Init(new FreeRunState(this));
        isDead = false;
    }

    /// <summary>
    /// On Revive, we resync the previous position
    /// </summary>
    public override void Revive()
    {
        previousPosition = transform.position;
        feverComponent.StartRightOnFever(2.0f);

        healthComponent.Restart();
        colorComponent.OnLive();
        _stateStackManager.Init(new FreeRunState(this));
        isDead = false;
    }

    public void ReleaseSkill(int x, float time)
    {
        InGameUICanvasComp.Instance.nengliang.fillAmount = 0;
        MissionQuest.Instance.Collect((int) MissionQuest.MisType.Skill, 1);
        if (x <= 4)
        {
            clsUserAchievement.ReleaseSkillsNum(1);
        }

        switch (x)
        {
            case 0: //磁铁
                EventManager.TriggerEvent(new AchievementEvent(AchievementGameEventType.GetMagnet, 1f,
                    AchievementTypes.AddProgress));
                collecterComponent.StartMagneticAndEffect(time);
                SoundManager.Instance.PlaySoundOneTime(SoundManager.Instance.Magnet, transform.position);
                break;
            case 1://火箭 3 神翼
                Isrocket = true;
                StartRocket();
                break;
            case 2:
                characterData.defense += (int)GameDataManager.Instance
                    .characterArray[GameDataManager.Instance.userData.selectedCharacterIndex].FirstSkillNum;
                InGameUICanvasComp.Instance.Armor.text = GameDataManager.Instance
                    .characterArray[GameDataManager.Instance.userData.selectedCharacterIndex].FirstSkillNum.ToString();
                StartCoroutine(AddDef(time));
                playerEffectComp.DefenseEffect(time);
                break;
            case 3://回血
                healthComponent.AddHealth(GameDataManager.Instance
                    .characterArray[GameDataManager.Instance.userData.selectedCharacterIndex].FirstSkillNum);
                collecterComponent.playerEffect.HeartEffect();
                SoundManager.Instance.PlaySoundOneTime(SoundManager.Instance.Heart, transform.position);
                playerEffectComp.BloodEffect();
                break;
            case 4://狂热
                feverComponent.StartRightOnFever(time);
                feverComponent.StartFeverModeEffects(FeverComponent.FeverType.NONE);
                break;
            case 7: //大方块
                playerEffectComp.nengliangEffect(time);
                break;
            case 10: //守护机器人
                playerEffectComp.nengliangEffect(time);
                break;
            case 5: //敌人减速
            case 6:
            case 8:
            case 9:
                break;
        }
    }

    public void OnFever(float time)
    {
        feverComponent.StartRightOnFever(time);
        feverComponent.StartFeverModeEffects(FeverComponent.FeverType.NONE);
    }

    #region 技能效果

    IEnumerator AddDef(float time)
    {
        yield return new WaitForSeconds(time);
        characterData.defense -= (int)GameDataManager.Instance
            .characterArray[GameDataManager.Instance.userData.selectedCharacterIndex].FirstSkillNum;
        InGameUICanvasComp.Instance.Armor.text = characterData.defense.ToString();
    }
    #endregion
    /// <summary>
    /// 开始
    /// </summary>
    protected override void Update()
    {
        if (Input.GetKeyDown(KeyCode.F))
        {
            StartRocket();
        }
        
        if (isDead)
        {
            return;
        }

        base.Update();

        if (InGameUICanvasComp.Instance.distanceText != null)
        {
            InGameUICanvasComp.Instance.distanceText.text = transform.position.z.ToString();
        }
    }

    private GUIStyle velocityTextStyle;

    private void OnGUI()
    {
        if (debugVelocity && !isDead)
        {
            if (velocityTextStyle == null)
            {
                velocityTextStyle = new GUIStyle();
                velocityTextStyle.normal.textColor = Color.white;
                velocityTextStyle.fontSize = 20;
            }

            GUI.Label(new Rect(10, Screen.height - 30, 300, 50),
                "Current Velocity : " + _rigidbodyInterface.Velocity.magnitude.ToString(), velocityTextStyle);
        }
    }

    protected virtual void UpdateDirectionFactor()
    {
        if (leftButtonOn)
        {
            leftOnGoingFactor = 1.0f;
        }
        else
        {
            leftOnGoingFactor = Mathf.Lerp(leftOnGoingFactor, 0, Time.fixedDeltaTime * 5);
        }

        if (rightButtonOn)
        {
            rightOnGoingFactor = 1.0f;
        }
        else
        {
            rightOnGoingFactor = Mathf.Lerp(rightOnGoingFactor, 0, Time.fixedDeltaTime * 5);
        }
    }

    protected override void UpdateAllMecanimAnimators()
    {
        if (lastEnterDirectioIsRight)
        {
            _buttonFactor = rightOnGoingFactor;
        }
        else
        {
            _buttonFactor = leftOnGoingFactor;
        }

        var direction = 0.0f;
        direction = Mathf.Lerp(_animator.GetFloat("Direction"),
            Mathf.Clamp(Mathf.Abs(FreeRunState.CalcuratedHorizontalAxis) * 10, 0, 1), Time.fixedDeltaTime);
        MMAnimator.UpdateAnimatorFloat(_animator, "Direction", direction);
    }


    protected void DontGoThroughThings()
    {
        if (rigidbodyInterface.InternalRigidBody.isKinematic)
        {
            rigidbodyInterface.InternalRigidBody.isKinematic = false;
        }

        var playerState = CurrentState();

        if (playerState is FlyState || playerState is RocketState)
        {
            previousPosition = transform.position;
            return;
        }

        if (previousPosition == Vector3.zero)
        {
            previousPosition = transform.position;
            return;
        }

        if (Mathf.Abs(rigidbodyInterface.Velocity.z) >= 10)
        {
            Vector3 direction = transform.position - previousPosition;
            var distance = direction.magnitude;

            int contactCount = Physics.RaycastNonAlloc(previousPosition, direction, hitInfos, distance,
                ~(1 << LayerMask.NameToLayer("player")));

            for (int i = 0; i < contactCount; i++)
            {
                if (hitInfos[i].collider && hitInfos[i].collider.isTrigger)
                {
                    if (debugDontgoThrough)
                    {
                        Debug.Log(hitInfos[i].point + " => Passing by Trigger : Z velocity detected");
                    }

                    hitInfos[i].collider.SendMessage("OnTriggerEnter", GetComponent<Collider>(),
                        SendMessageOptions.DontRequireReceiver);
                }
            }

            // 清空本次计算结果
            System.Array.Clear(hitInfos, 0, hitInfos.Length);
        }


        if (Mathf.Abs(rigidbodyInterface.Velocity.y) >= 0.0f)
        {
            Vector3 direction = transform.position - previousPosition;
            if (direction.sqrMagnitude <= 0.01f)
            {
                previousPosition = transform.position;
                return;
            }

            var distance = direction.magnitude;

            int contactCount = Physics.RaycastNonAlloc(previousPosition, direction, hitInfos, distance,
                ~(1 << LayerMask.NameToLayer("player")));

            for (int i = 0; i < contactCount; i++)
            {
                if (hitInfos[i].collider)
                {
                    if (hitInfos[i].collider.isTrigger)
                    {
                        if (debugDontgoThrough)
                        {
                            Debug.Log(hitInfos[i].point + " => Passing by Trigger : Y velocity detected");
                        }

                        if (Mathf.Abs(rigidbodyInterface.Velocity.z) < 10)
                            hitInfos[i].collider.SendMessage("OnTriggerEnter", GetComponent<Collider>(),
                                SendMessageOptions.DontRequireReceiver);
                    }
                    else
                    {
                        if (debugDontgoThrough)
                        {
                            Debug.Log("Dont Go Through Detected!");
                            Debug.Log(transform.position + " => " + (hitInfos[i].point -
                                                                     direction / distance *
                                                                     partialExtent));
                        }

                        if (!hitInfos[i].collider.bounds.Contains(previousPosition))
                        {
                            //防止穿地
                            rigidbodyInterface.IsKinematic(true);
                            transform.position =
                                hitInfos[i].point - direction / distance * GroundCollisionCheckRadius;
                            rigidbodyInterface.InternalRigidBody.WakeUp();
                        }
                    }
                }
            }

            // 清空本次计算结果
            System.Array.Clear(hitInfos, 0, hitInfos.Length);
        }


        previousPosition = transform.position;
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();

        if (isDead)
        {
            _rigidbodyInterface.Velocity = Vector3.Lerp(_rigidbodyInterface.Velocity,
                Vector3.zero,
                Time.fixedDeltaTime * 2);

            RaycastHit vHit = MMDebug.Raycast3D(raycastStart.transform.position, Vector3.down, 5.0f,
                ~(1 << LayerMask.NameToLayer("player")), Color.green,
                true);

            Quaternion targetRot;

            if (vHit.normal == Vector3.zero)
            {
                targetRot = Quaternion.LookRotation(-Vector3.forward, Vector3.up);
            }
            else
            {
                targetRot = Quaternion.LookRotation(-Vector3.forward, vHit.normal);
            }

            Quaternion curRot = Quaternion.Lerp(transform.rotation, targetRot, Time.fixedDeltaTime * 2.0f);
            rigidbodyInterface.InternalRigidBody.MoveRotation(curRot);

            CharacterBody.transform.parent.localRotation = Quaternion.Lerp(CharacterBody.transform.parent.localRotation,
                Quaternion.identity, Time.fixedDeltaTime * 2f);
            return;
        }

        var currentZPosition = transform.position.z;
        if (Mathf.FloorToInt(previousPosition.z) < Mathf.FloorToInt(currentZPosition))
        {
            InGameUICanvasComp.Instance.UpdateScore((int) currentZPosition);
            dataManager.UpdateScore((int) currentZPosition);
        }

        DontGoThroughThings();

        UpdateDirectionFactor();

        var playerState = _stateStackManager.CurrentState();

        if (playerState.isStateEnd())
        {
            if (playerState is FlyState && (playerState as FlyState).IsFirstFly)
            {
                _stateStackManager.ExitCurrentState();
                _stateStackManager.ChangeToJump(this, Vector3.zero, null, true, 0.2f, false,
                    JumpState.JumpRotateType.YAxis);
            }
            else
            {
                _stateStackManager.ExitCurrentState();
                playerState = _stateStackManager.CurrentState();
            }
        }

        playerState.FixedUpdate();

        if (transform.position.x < minXPosition)
        {
            _rigidbodyInterface.MovePosition(new Vector3(minXPosition, transform.position.y, transform.position.z));
        }

        if (transform.position.x > maxXPosition)
        {
            _rigidbodyInterface.MovePosition(new Vector3(maxXPosition, transform.position.y, transform.position.z));
        }

        if (hasForwardForce)
            _rigidbodyInterface.AddForce(Vector3.forward * forwardForce);

        if (Input.GetKeyDown(KeyCode.W))
        {
            LevelManager.Instance.KillCharacter(this, false);
        }
    }

    protected override void CheckDeathConditions()
    {
        base.CheckDeathConditions();

        if (healthComponent != null)
        {
            healthComponent.GetCurrentHealth();
        }
    }

    protected override void ComputeDistanceToTheGround()
    {
        RaycastHit hitInfo;
        if (Physics.Raycast(raycastStart.transform.position, -transform.up, out hitInfo,
            GroundCollisionCheckRadius, 1 << LayerMask.NameToLayer("Ground")))
        {
            if (prevGroundNormal != Vector3.zero)
            {
                var angle = Vector3.Angle(prevGroundNormal, hitInfo.normal);
                if (angle > 70)
                {
                    _grounded = false;
                    _stateStackManager.ChangeToJump(this, Vector3.zero, calculatedMaxVelocity, true, 0.2f,
                        false, JumpState.JumpRotateType.YAxis);
                    prevGroundNormal = Vector3.zero;
                    return;
                }
            }

            _grounded = true;

            _stateStackManager.ChangeToRun(this);
            prevGroundNormal = hitInfo.normal;
            return;
        }

        int contactPoints = Physics.OverlapSphereNonAlloc(raycastStart.transform.position,
            GroundCollisionCheckRadius, groundCheckCollider, (1 << LayerMask.NameToLayer("Ground")));

        if (contactPoints > 0)
        {
            bool isBellowGround = false;

            for (int i = 0; i < contactPoints; i++)
            {
                Vector3 closestPoint =
                    groundCheckCollider[i].ClosestPoint(raycastStart.transform.position);

                if (closestPoint.y > raycastStart.transform.position.y)
                {
                    isBellowGround = true;
                }
            }

            if (isBellowGround)
            {
                //Falling
                _grounded = false;
                _stateStackManager.ChangeToJump(this, Vector3.zero, calculatedMaxVelocity, true, 0.2f,
                    false, JumpState.JumpRotateType.XAxis);
            }
            else
            {
                _grounded = true;
                _stateStackManager.ChangeToRun(this);
            }

            System.Array.Clear(groundCheckCollider, 0, groundCheckCollider.Length);
        }
        else
        {
            _grounded = false;

            var angle = Vector3.Angle(prevGroundNormal, Vector3.up);
            if (angle > 70)
            {
                //如果是上升或平行过渡，使用Y轴旋转
                _stateStackManager.ChangeToJump(this, Vector3.zero, calculatedMaxVelocity, true, 0.2f,
                    false, JumpState.JumpRotateType.YAxis);
            }
            else
            {
                //如果是下降过渡，使用X轴建议自动旋转
                _stateStackManager.ChangeToJump(this, Vector3.zero, calculatedMaxVelocity, true, 0.2f,
                    false, JumpState.JumpRotateType.XAxis);
            }
        }
    }


    public override void FeverButtonDown()
    {
        if (feverComponent != null)
        {
            feverComponent.StartFever();
        }
    }

    public override void LeftStart()
    {
        if (isDead)
        {
            return;
        }

        lastEnterDirectioIsRight = false;
        _stateStackManager.CurrentState().LeftStart();


        if (Time.time - lastChangeDirectionTime > delay)
        {
            lastChangeDirectionTime = Time.time;
            isRightMove = false;
        }
    }

    public override void LeftOngoing()
    {
        if (isDead)
        {
            return;
        }

        leftButtonOn = true;
        if (transform.position.x < minXPosition)
        {
            return;
        }

        _stateStackManager.CurrentState().LeftOngoing();
    }

    public override void LeftEnd()
    {
        if (isDead)
        {
            return;
        }

        leftButtonOn = false;
        _stateStackManager.CurrentState().LeftEnd();
    }

    public override void RightStart()
    {
        if (isDead)
        {
            return;
        }

        lastEnterDirectioIsRight = true;
        _stateStackManager.CurrentState().RightStart();


        if (Time.time - lastChangeDirectionTime > delay)
        {
            lastChangeDirectionTime = Time.time;
            isRightMove = true;
        }
    }

    public override void RightOngoing()
    {
        if (isDead)
        {
            return;
        }

        rightButtonOn = true;
        if (transform.position.x > maxXPosition)
        {
            return;
        }

        _stateStackManager.CurrentState().RightOngoing();
    }

    public override void RightEnd()
    {
        if (isDead)
        {
            return;
        }

        rightButtonOn = false;
        _stateStackManager.CurrentState().RightEnd();
    }


    /// <summary>
    /// 向上拖拽
    /// </summary>
    public override void UpStart()
    {
        if (isDead)
        {
            return;
        }

        _stateStackManager.CurrentState().UpStart();

        if (Time.time - lastChangeDirectionTime > delay)
        {
            lastChangeDirectionTime = Time.time;
            isRightMove = !isRightMove;
        }
    }

    public override void UpOngoing()
    {
        if (isDead)
        {
            return;
        }

        _stateStackManager.CurrentState().UpOngoing();
    }

    public override void UpEnd()
    {
        if (isDead)
        {
            return;
        }

        _stateStackManager.CurrentState().UpEnd();
    }

    /// <summary>
    /// 向下拖拽开始
    /// 
    /// </summary>
    public override void DownStart()
    {
        //改为交替向左和向右
        if (isDead)
        {
            return;
        }

        _stateStackManager.CurrentState().DownStart();

        if (Time.time - lastChangeDirectionTime > delay)
        {
            lastChangeDirectionTime = Time.time;
            isRightMove = !isRightMove;
        }
    }

    /// <summary>
    /// 当向下拖尺时被检测到时
    /// 同时检测隔壁方向键的拖动
    /// </summary>
    public override void DownOngoing()
    {
        if (isDead)
        {
            return;
        }

        _stateStackManager.CurrentState().DownOngoing();
        //根据移动转动方向，发送响应的按键
        if (isRightMove)
        {
            _stateStackManager.CurrentState().RightOngoing();
        }
        else
        {
            _stateStackManager.CurrentState().LeftOngoing();
        }
    }

    public override void DownEnd()
    {
        if (isDead)
        {
            return;
        }

        _stateStackManager.CurrentState().DownEnd();
    }

    public override void OnTouchStart()
    {
        if (isDead)
        {
            return;
        }

        _stateStackManager.CurrentState().OnTouchStart();
    }

    public override void OnTouchEnd()
    {
        if (isDead)
        {
            return;
        }

        _stateStackManager.CurrentState().OnTouchEnd();
    }

    #region 玩家动作
    public void OnFlyAnimation()
    {
        if (isDead) return;
        MMAnimator.SetAnimatorTrigger(_animator, "Fly");
    }

    public void OnRocketAnimation()
    {
        if (isDead) return;
        MMAnimator.SetAnimatorTrigger(_animator, "Rocket");
    }

    public void OnFlyCenterAnimation()
    {
        if (isDead) return;
        MMAnimator.SetAnimatorTrigger(_animator, "Fly In Center");
    }

    public void OnRunAnimation()
    {
        if (isDead) return;
        MMAnimator.SetAnimatorTrigger(_animator, "Run");
    }

    public void OnJumpAnimation()
    {
        if (isDead) return;
        switch (Random.Range(0, 4))
        {
            case 0:
                MMAnimator.SetAnimatorTrigger(_animator, "Jump");
                break;
            case 1:
                MMAnimator.SetAnimatorTrigger(_animator, "Jump2");
                break;
            case 2:
                MMAnimator.SetAnimatorTrigger(_animator, "Jump3");
                break;
            case 3:
                MMAnimator.SetAnimatorTrigger(_animator, "Jump4");
                break;
        }
    }

    //判断是否完整播放再切换
    public void OnJumpAnimationCheckAndNextPlay()
    {
        if (isDead) return;
        if (_animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 0.98f)
        {
            return;
        }

        switch (Random.Range(0, 4))
        {
            case 0:
                MMAnimator.SetAnimatorTrigger(_animator, "Jump");
                break;
            case 1:
                MMAnimator.SetAnimatorTrigger(_animator, "Jump2");
                break;
            case 2:
                MMAnimator.SetAnimatorTrigger(_animator, "Jump3");
                break;
            case 3:
                MMAnimator.SetAnimatorTrigger(_animator, "Jump4");
                break;
        }
    }

    public void OnLineRunAnimation()
    {
        if (isDead) return;
        MMAnimator.SetAnimatorTrigger(_animator, "LineRun");
    }

    public void OnAcrobaticLeftAnimation()
    {
        if (isDead) return;
        MMAnimator.SetAnimatorTrigger(_animator, "Acrobatic Left");
    }

    public void OnAcrobaticRightAnimation()
    {
        if (isDead) return;
        MMAnimator.SetAnimatorTrigger(_animator, "Acrobatic Right");
    }

    public void OnAcrobaticUpAnimation()
    {
        if (isDead) return;
        MMAnimator.SetAnimatorTrigger(_animator, "Acrobatic Up");
    }

    public void OnAcrobaticDownAnimation()
    {
        if (isDead) return;
        MMAnimator.SetAnimatorTrigger(_animator, "Acrobatic Down");
    }

    public void OnHittedByColorObstacle(bool isSameColor)
    {
        if (isDead)
        {
            return;
        }

        var playerState = CurrentState();

        if (playerState is FreeRunState)
        {
            if (isSameColor)
            {
                switch (Random.Range(0, 2))
                {
                    case 0:
                        MMAnimator.SetAnimatorTrigger(_animator, "Same Color Hitted");
                        break;
                    case 1:
                        MMAnimator.SetAnimatorTrigger(_animator, "Same Color Hitted");
                        break;
                }

                (playerState as FreeRunState).OnSameColorHitted();
            }
            else
            {
                MMAnimator.SetAnimatorTrigger(_animator, "Hitted");
            }
        }
    }

    public void OnOppsLandingAnimation()
    {
        CameraBehavior.Instance.Shake(new Vector3(0.2f, 0.5f, 1.0f));
        MMAnimator.SetAnimatorTrigger(_animator, "Hitted");
    }

    #endregion

    protected override void TriggerEnter(GameObject collidingObject)
    {
        // Each track section's volume is tagged "Map": entering it makes it the level's current map.
        if (collidingObject.CompareTag("Map"))
        {
            LevelManager.Instance.LastEnterMap = collidingObject;
        }

        if (collidingObject.CompareTag("NeonObstacles"))
        {
            if (healthComponent != null)
            {
                healthComponent.OnHitNotSameColorObstacle();
            }
        }
        else if (collidingObject.CompareTag("DeadObstacle"))
        {
            healthComponent.OnHitDeadObstacle();
        }

        if (collidingObject.layer == LayerMask.NameToLayer("Line Run"))
        {
            OnLineRunEnter(collidingObject.transform);
        }

        if (collidingObject.CompareTag("Game Finish") && !isDead)
        {
            LevelManager.Instance.GameFinish();

            if (CurrentState() is FlyState)
            {
                (CurrentState() as FlyState).SetLastFly();
            }
            else
            {
                _stateStackManager.GoBackInitialState();
                StartFly(10, false, true);
            }
        }
        
        if (LevelManager.Instance.IsTutorial && collidingObject.CompareTag("Tutorial Section"))
        {
            var tutorial = collidingObject.GetComponent<TutorialLevel>();
            TutorialManager.Instance.OnTriggerLevel(tutorial.index,rigidbodyInterface,this.gameObject);
        }
    }

    public void PlayDancing()
    {
        MMAnimator.SetAnimatorTrigger(_animator, "UI Dancing");
    }

    public override void Die()
    {
        while (!(CurrentState() is FreeRunState))
        {
            _stateStackManager.ExitCurrentState();
        }

        isDead = true;

        colorComponent.OnDead();
        feverComponent.InitFeverGuageAmount();

        LeftSideSnowParticle.Stop();
        RightSideSnowParticle.Stop();
        
        MMAnimator.SetAnimatorTrigger(_animator, "Die");
        SoundManager.Instance.PlaySoundOneTime(SoundManager.Instance.Die, transform.position);

        var playerState = CurrentState();

        if (playerState is FreeRunState)
        {
            (playerState as FreeRunState).StopSounds();
        }
    }

    public override void OutOfBoundDie()
    {
        base.OutOfBoundDie();
        while (!(CurrentState() is FreeRunState))
        {
            _stateStackManager.ExitCurrentState();
        }

        isDead = true;
        colorComponent.OnDead();
        feverComponent.InitFeverGuageAmount();

        LeftSideSnowParticle.Stop();
        RightSideSnowParticle.Stop();

        CameraBehavior.Instance.ChangeState(CameraBehavior.CameraState.IDLE);

        MMAnimator.SetAnimatorTrigger(_animator, "Die");
        SoundManager.Instance.PlaySoundOneTime(SoundManager.Instance.Die, transform.position);

        var playerState = CurrentState();

        if (playerState is FreeRunState)
        {
            (playerState as FreeRunState).StopSounds();
        }
    }

    /// <summary>
    /// 飞
    /// </summary>
    /// <param name="isFirstFly"></param>
    /// <param name="isLastFly"></param>
    public void StartFly(float durationTime, bool isFirstFly = false, bool isLastFly = false)
    {
        if (!isDead)
        {
            feverComponent.StartFlyFever(durationTime);
            _stateStackManager.ChangeToFly(this, isFirstFly, isLastFly);
        }
    }

    public void StartFly(bool isFirstFly = false, bool isLastFly = false)
    {
        if (!isDead)
        {
            feverComponent.StartFlyFever(flyDuration);
            _stateStackManager.ChangeToFly(this, isFirstFly, isLastFly);
        }
    }


    public void StartCenterFly()
    {
        if (!isDead)
        {
            feverComponent.StartFlyFever(flyDuration);
            _stateStackManager.ChangeToCenterFly(this);
        }
    }

    public void StartRocket()
    {
        if (!isDead)
        {
            feverComponent.StartFlyFever(rocketDuration);
            _stateStackManager.ChangeToRocket(this, rocketPrepareDuration);
        }
    }

    /// <summary>
    /// At the finish line: the rider leaves its state for the path through the given points and
    /// dances at its end. The path tween alone moves it from here.
    /// </summary>
    public void StartFinish(Vector3[] nodePositions)
    {
        if (!isDead)
        {
            _stateStackManager.ChangeToFinish(this, nodePositions);
            _rigidbodyInterface.Velocity = Vector3.zero;
        }
    }

    public void JumpByAreaEffector(Vector3 jumpVelocity, bool fixXVelocity = true, bool isAcrobatic = false,
        JumpState.JumpRotateType jumpRotateType = JumpState.JumpRotateType.XAxis)
    {
        if (!isDead)
            _stateStackManager.ChangeToJumpByEffector(this, jumpVelocity, null, fixXVelocity, 0.2f, isAcrobatic,
                jumpRotateType);
    }

    public void OnLineRunEnter(Transform line)
    {
        if (isDead)
        {
            return;
        }

        if (lastLineRunEnterTime == 0 || lastLineRunEnterTime + lineRunEnterInterval <= Time.fixedTime)
        {
            _stateStackManager.ChangeToLineRun(this, line);
            lastLineRunEnterTime = Time.fixedTime;
        }
    }

    public void OnLineRunExit()
    {
        _stateStackManager.LineRunToJump(this);
    }

    public enum TrickType
    {
        OPPS = 0,
        GOOD = 1,
        GREAT = 2,
        PERFECT = 3,
    }
}
