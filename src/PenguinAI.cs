/*
 * Drives a collectible penguin that sits idle until the playing character comes within runDistance
 * on the ground plane, plays a jump animation, then runs ahead of the character. While running it
 * steers around obstacles and wanders sideways until it is caught, falls below y -10, or drops 15
 * units behind in z. On each respawn, Reset uses the static penguinsList and spawnCount to decide
 * whether this penguin appears, and picks what it carries. FixedUpdate advances the state machine,
 * and ChangeState runs each state's entry action. ChangeToJump, called from AreaEffector, leads
 * through PrevJump to Jump, which returns to Run once ground is found below.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;
using System;
using MoreMountains.Tools;
using MovementEffects;
using MiveVex;
using MoreMountains.InfiniteRunnerEngine;

public class PenguinAI : ResetableGameObject
{
  /// <summary>
  /// Compared with the horizontal distance only, so height differences are ignored.
  /// </summary>
  public float runDistance = 25f;

  /// <summary>
  /// Idle waits for the character, OnDetectionJump plays the startled jump, PrevJump waits 0.3 s,
  /// Jump waits for ground, and Catched grants the reward and hides the penguin.
  /// </summary>
  private enum State {
    Run,
    OnDetectionJump,
    PrevJump,
    Jump,
    Catched,

    Idle,
  }

  /// <summary>
  /// Order matters: the fallback in SetCarryType casts Random.Range(0,3) to this enum, so 0, 1 and
  /// 2 map to Jewel, Artifact and Coin.
  /// </summary>
  private enum CarryType
  {
    Jewel,
    Artifact,
    Coin,
  }

  private enum RunState
  {
    Forward,
    Left,
    Right,
  }


  private Animator anim;

  public GameObject jewelGO;
  public GameObject artifactGO;
  public GameObject coinGO;


  private State currentState;
  private RunState runState;
  CarryType carryType;

  Rigidbody rigidBodyRef;
  SphereCollider colliderRef;

  /// <summary>
  /// Checked against the full 3D distance, unlike runDistance.
  /// </summary>
  float catchDistance = 1f;
  float forwardRaycastDistance = 20f;
  float xVelocity = 5f;

  List<Vector3> raycastList;

  /// <summary>
  /// The parent the penguin had at Awake, restored on hide because OnTriggerEnter reparents it onto
  /// map pieces.
  /// </summary>
  Transform prevParent;

  float nextChangeRunStateTime;

  private enum AvoidType
  {
    None,
    Slope,
    Else,
    HaveToAvoid
  }

  /// <summary>
  /// Shared by every penguin; spawnCount counts penguins shown since the last ResetSpawnCount.
  /// </summary>
  static List<PenguinAI> penguinsList;
  static int spawnCount = 0;

  /// <summary>
  /// True once 3 penguins have spawned, or when any other registered penguin is active in the
  /// hierarchy. This penguin is skipped in the loop, so its own active state never blocks it. False
  /// while no penguin has run Awake.
  /// </summary>
  bool alreadyExistPenguin
  {
    get
    {
      if (penguinsList == null)
      {
        return false;
      }

      if (spawnCount >= 3)
      {
        return true;
      }

      for (int i = 0; i < penguinsList.Count; i++)
      {
        if (penguinsList[i] == this)
        {
          continue;
        }
        if (penguinsList[i].gameObject.activeInHierarchy)
        {
          return true;
        }
      }
      return false;
    }
  }
  protected override void Awake()
  {
    // The first penguin to wake creates the shared list.
    if (penguinsList == null)
    {
      penguinsList = new List<PenguinAI>();
    }
    base.Awake();
    anim = GetComponent<Animator>();
    currentState = State.Idle;

    rigidBodyRef = GetComponent<Rigidbody>();
    colliderRef = GetComponent<SphereCollider>();

    raycastList = new List<Vector3>();

    prevParent = transform.parent;

    penguinsList.Add(this);
  }

  private void OnDestroy()
  {
    penguinsList.Remove(this);
  }

  public override void OnRespawn()
  {
    base.OnRespawn();
    Reset();
  }

  private void FixedUpdate()
  {
    // Skips the tick while a LevelManager exists but has no playing character, since every step
    // below reads that character.
    if (Singleton<LevelManager>.IsExist() &&
        Singleton<LevelManager>.Instance.CurrentPlayingCharacter == null)
    {
      return;
    }
    DeathCheck();
    float distToChar = GetDistanceFromCharacterOnGroundPlane();
    if (currentState == State.Idle)
    {
      if (distToChar <= runDistance)
      {
        ChangeState(State.OnDetectionJump);
      }
    }
    else if (currentState == State.Run)
    {
      // Reaching catchDistance ends the run that same tick instead of moving again.
      if (Vector3.Distance(Singleton<LevelManager>.Instance.CurrentPlayingCharacter.transform.position, transform.position) <= catchDistance)
      {
        ChangeState(State.Catched);
      }
      else
      {
        RunPerFrame();
      }
    }
    else if (currentState == State.Jump)
    {
      GroundCheck();
    }
  }

  private void OnTriggerEnter(Collider other)
  {

    // Parenting to the touched Map object makes the penguin move along with that piece.
    if (other.CompareTag("Map"))
    {
      transform.SetParent(other.transform);
    }
  }

  void DeathCheck()
  {
    // Example: with the character at z=100 and the penguin at z=84, 100-15=85 > 84, so the penguin
    // is hidden.
    if (transform.position.y < -10f ||
        Singleton<LevelManager>.Instance.CurrentPlayingCharacter.transform.position.z - 15 > transform.position.z
        )
    {
      HidePenguin();
    }
  }

  void HidePenguin()
  {
    // The parent is restored before deactivating, so the penguin is not left under a map piece.
    transform.SetParent(prevParent);
    gameObject.SetActive(false);
  }

  void GroundCheck()
  {
    RaycastHit hit;

    // Casts 0.5 units down against the Ground layer only; until the ray hits, the state stays
    // Jump.
    if (Physics.Raycast(transform.position, Vector3.down, out hit, 0.5f, 1 << LayerMask.NameToLayer("Ground")))
    {
      ChangeState(State.Run);
    }
  }

  float GetDistanceFromCharacterOnGroundPlane()
  {
    // Projecting onto the up plane drops y, so (3,5,4) against (0,0,0) gives 5.
    Vector3 characterPos = Vector3.ProjectOnPlane(Singleton<LevelManager>.Instance.CurrentPlayingCharacter.transform.position, Vector3.up);
    Vector3 myPos = Vector3.ProjectOnPlane(transform.position, Vector3.up);

    float distance = Vector3.Distance(characterPos, myPos);

    return distance;
  }


  /// <summary>
  /// Sphere-casts along world +z for up to forwardRaycastDistance, ignoring the Penguin layer.
  /// Colliders whose name contains "slope" or "Cube" give Slope, other triggers give Else, and any
  /// other hit gives HaveToAvoid.
  /// </summary>
  AvoidType HasSomethingToAvoid(Vector3 myCenter, float radius )
  {
    RaycastHit hit;
    if (Physics.SphereCast(myCenter, radius, Vector3.forward, out hit, forwardRaycastDistance, ~(1 << LayerMask.NameToLayer("Penguin"))))
    {
      if (hit.collider.name.Contains("slope") || hit.collider.name.Contains("Cube"))
      {
        return AvoidType.Slope;
      }
      else if (hit.collider.isTrigger)
      {
        return AvoidType.Else;
      }
      else
      {
        return AvoidType.HaveToAvoid;
      }
    }
    return AvoidType.None;
  }

  private void RunPerFrame()
  {
    // Only localScale.x scales both the collider center and the radius; the cast radius is 0.1
    // smaller than the scaled collider.
    Vector3 myCenter = colliderRef.center * transform.localScale.x + transform.position;

    float radius = colliderRef.radius * transform.localScale.x - 0.1f;

    AvoidType at = HasSomethingToAvoid(myCenter, radius);
    if (at == AvoidType.HaveToAvoid)
    {

      raycastList.Clear();


      // Candidate lanes share the penguin's height and z: x=0, both lane edges inset by radius,
      // and the halfway points between 0 and each inset edge.
      Vector3 centerRayPos = new Vector3(0f, myCenter.y, myCenter.z);

      float leftRayPosX = Singleton<LevelManager>.Instance.CurrentPlayingCharacter.MinXPosition;

      float rightRayPosX = Singleton<LevelManager>.Instance.CurrentPlayingCharacter.MaxXPosition;

      leftRayPosX += radius;
      rightRayPosX -= radius;

      // Example: MinX -4, MaxX 4 and radius 0.5 give edges -3.5 and 3.5 and halfway points -1.75
      // and 1.75.
      float middleLeft = leftRayPosX / 2f;
      float middleRight = rightRayPosX / 2f;

      Vector3 leftRayPos = new Vector3(leftRayPosX, centerRayPos.y, centerRayPos.z);
      Vector3 middleLeftRayPos = new Vector3(middleLeft, centerRayPos.y, centerRayPos.z);
      Vector3 middleRightRayPos = new Vector3(middleRight, centerRayPos.y, centerRayPos.z);
      Vector3 rightRayPos = new Vector3(rightRayPosX, centerRayPos.y, centerRayPos.z);



      raycastList.Add(centerRayPos);
      raycastList.Add(leftRayPos);
      raycastList.Add(middleLeftRayPos);
      raycastList.Add(middleRightRayPos);
      raycastList.Add(rightRayPos);

      // Nearest lanes are tried first, so the penguin dodges to the closest clear one.
      raycastList.Sort((Vector3 a, Vector3 b) =>
      {

        var aDist = Vector3.Distance(a, myCenter);
        var bDist = Vector3.Distance(b, myCenter);

        return aDist.CompareTo(bDist);
      });

      Vector3? targetRayPosition = null;

      for (int i = 0; i < raycastList.Count; i++)
      {
        if (HasSomethingToAvoid(raycastList[i], radius) != AvoidType.HaveToAvoid)
        {
          targetRayPosition = raycastList[i];
          break;
        }
      }

      // With no clear lane, sideways speed decays toward 0 while the penguin keeps pace in z.
      if (targetRayPosition == null)
      {
        rigidBodyRef.velocity = new Vector3(Mathf.Lerp(rigidBodyRef.velocity.x, 0f, 0.1f), rigidBodyRef.velocity.y, GetZVelocityByCharacterVelocity());
      }
      else
      {
        // Steers toward the chosen lane at the fixed xVelocity, blended in by LerpVelocity.
        if (myCenter.x < targetRayPosition.Value.x)
        {
          LerpVelocity(new Vector3(xVelocity, rigidBodyRef.velocity.y, GetZVelocityByCharacterVelocity()));
        }
        else
        {
          LerpVelocity(new Vector3(-xVelocity, rigidBodyRef.velocity.y, GetZVelocityByCharacterVelocity()));
        }
      }

    }
    else if (at == AvoidType.Slope)
    {
      // For slopes, x is damped directly without LerpVelocity, and the wander timer keeps running.
      rigidBodyRef.velocity = new Vector3(Mathf.Lerp(rigidBodyRef.velocity.x, 0f, 0.1f), rigidBodyRef.velocity.y, GetZVelocityByCharacterVelocity());
      ChangeRandomRunStateIfTimeToGo();
    }
    else
    {

      // With nothing to dodge, the penguin wanders according to runState.
      switch (runState)
      {
        case RunState.Forward:
          LerpVelocity(new Vector3(Mathf.Lerp(rigidBodyRef.velocity.x, 0f, 0.1f), rigidBodyRef.velocity.y, GetZVelocityByCharacterVelocity()));
          break;
        case RunState.Left:
          LerpVelocity(new Vector3(-xVelocity, rigidBodyRef.velocity.y, GetZVelocityByCharacterVelocity()));
          break;
        case RunState.Right:
          LerpVelocity(new Vector3(xVelocity, rigidBodyRef.velocity.y, GetZVelocityByCharacterVelocity()));
          break;
      }

      ChangeRandomRunStateIfTimeToGo();
    }

    // Turns halfway toward the velocity direction each tick.
    Quaternion rotation = Quaternion.LookRotation(rigidBodyRef.velocity);

    transform.rotation = Quaternion.Slerp(transform.rotation, rotation, 0.5f);
  }

  void LerpVelocity(Vector3 targetVelocity)
  {
    // Moves 10% of the way to the target each call; for example, x goes 0 to 0.5 to 0.95 toward a
    // target of 5.
    rigidBodyRef.velocity = Vector3.Lerp(rigidBodyRef.velocity, targetVelocity, 0.1f);
  }


  /// <summary>
  /// When the timer has expired, picks one of the two other run states at random. Otherwise it only
  /// reverses a run that has drifted past x=-2 or x=2.
  /// </summary>
  private void ChangeRandomRunStateIfTimeToGo()
  {
    if (nextChangeRunStateTime < Time.timeSinceLevelLoad)
    {
      RunState newState = RunState.Forward;
      switch (runState)
      {
        case RunState.Forward:
          newState = UnityEngine.Random.Range(0, 2) == 0 ? RunState.Left : RunState.Right;
          break;
        case RunState.Left:
          newState = UnityEngine.Random.Range(0, 2) == 0 ? RunState.Forward : RunState.Right;
          break;
        case RunState.Right:
          newState = UnityEngine.Random.Range(0, 2) == 0 ? RunState.Forward : RunState.Left;
          break;
      }

      runState = newState;
      SetNextChangeRunStateTime();
    }
    else
    {
      if (runState == RunState.Left && transform.position.x < -2f)
      {
        runState = RunState.Right;
        SetNextChangeRunStateTime();
      }
      else if (runState == RunState.Right && transform.position.x > 2f)
      {
        runState = RunState.Left;
        SetNextChangeRunStateTime();
      }
    }

  }

  private void SetNextChangeRunStateTime()
  {
    // The next random change comes 1 to 2 seconds later.
    nextChangeRunStateTime = Time.timeSinceLevelLoad + UnityEngine.Random.Range(1f, 2f);
  }

  public void ChangeToJump()
  {
    ChangeState(State.PrevJump);
  }

  /// <summary>
  /// Caps z speed at 80% of maxAddableVelocity once the character is faster than that. Otherwise it
  /// scales the character's speed by distance: 103.5% within 5 units, 80% beyond 10, and 90%
  /// between. Example: speed 20, max 30 (cap 24), distance 7 gives 18.
  /// </summary>
  private float GetZVelocityByCharacterVelocity()
  {

    float characterVelocity = Singleton<LevelManager>.Instance.CurrentPlayingCharacter.calculatedMaxVelocity;

    float maxVelocity = Singleton<LevelManager>.Instance.CurrentPlayingCharacter.maxAddableVelocity;

    if (characterVelocity > maxVelocity * 0.8f)
    {
      return maxVelocity * 0.8f;
    }

    float distance = GetDistanceFromCharacterOnGroundPlane();
    if (distance < 5f)
    {
      return characterVelocity * 1.035f;
    }
    else if (distance > 10)
    {
      return characterVelocity * 0.8f;
    }
    else
    {
      return characterVelocity * 0.9f;
    }

  }

  private void ChangeState(State state)
  {
    currentState = state;

    Debug.LogFormat("Change Penguin State to => {0}", state);

    switch (state)
    {
      default:
        break;
      case State.OnDetectionJump:
        anim.SetTrigger("Jump");
        // Uses a Unity coroutine here, while PrevJump uses Timing.RunCoroutine.
        StartCoroutine(WaitAnimFinishAndRun());
        break;
      case State.Run:
        anim.SetTrigger("Run");
        runState = RunState.Forward;
        SetNextChangeRunStateTime();
        break;
      case State.Catched:
        OnCatched();
        break;
      case State.PrevJump:
        Timing.RunCoroutine(WaitToGotoJump());
        break;
      case State.Jump:
        break;
    }
  }

  private IEnumerator<float> WaitToGotoJump()
  {
    yield return Timing.WaitForSeconds(0.3f);

    ChangeState(State.Jump);
  }

  void OnCatched()
  {
    // Stops physics on the caught penguin; Reset makes the body non-kinematic again.
    rigidBodyRef.isKinematic = true;

    // The mission penguin counter is not written in the Tutorial-Arctic scene.
    if (SceneManager.GetActiveScene().name != "Tutorial-Arctic")
    {
      MissionQuestPlayerPrefs dataToWrite = MissionQuest.Instance.GetMissData(Singleton<GameDataManager>.Instance.GetCurrLevel(), false);
      dataToWrite.penguin++;
      dataToWrite.save();
    }

    Singleton<GameDataManager>.Instance.Score += 1;

    Debug.Log("抓到一只企鹅");



    if (carryType == CarryType.Artifact)
    {
      LevelManager.Instance.CurrentPlayingCharacter.collecterComponent.ArtifactCollectedByPenguin();
    }
    else if (carryType == CarryType.Jewel)
    {
      if (Singleton<GameDataManager>.IsExist())
      {
        Singleton<GameDataManager>.Instance.SaveJewelToRepositiory(1, "ObtainPenguinJewel");
      }

      // The amount passed here drives the displayed animation, separate from the jewel saved
      // above.
      Singleton<CoinCollectEffect>.Instance.ShowObtainCoinAnimation(CoinEffectPooler.CoinType.JEWEL, GlobalProperties.GetInt("PenguinJewelAmount", 500));
      LevelManager.Instance.CurrentPlayingCharacter.playerEffectComp.JewelEffect();
      SoundManager.Instance.PlaySoundOneTime(SoundManager.Instance.JewelRewards);
    }
    else if (carryType == CarryType.Coin)
    {
      if (Singleton<GameDataManager>.IsExist())
      {
        Singleton<GameDataManager>.Instance.ObtainPenguinGold();
      }
      Singleton<CoinCollectEffect>.Instance.ShowObtainCoinAnimation(CoinEffectPooler.CoinType.GOLD, GlobalProperties.GetInt("PenguinCoinAmount", 500));
      LevelManager.Instance.CurrentPlayingCharacter.playerEffectComp.CoinEffect(ItemType.Gold);
      SoundManager.Instance.PlaySoundOneTime(SoundManager.Instance.Gold);
    }

    HidePenguin();
  }

  IEnumerator WaitAnimFinishAndRun()
  {
    // First waits for the animator to enter the "jump" state, then until normalizedTime reaches 1,
    // which is one full play, before running.
    while (!anim.GetCurrentAnimatorStateInfo(0).IsName("jump"))
    {
      yield return new WaitForEndOfFrame();
    }
    while (anim.GetCurrentAnimatorStateInfo(0).normalizedTime < 1)
    {
      yield return new WaitForEndOfFrame();
    }

    ChangeState(State.Run);
  }

  public static void ResetSpawnCount()
  {
    spawnCount = 0;
  }

  /// <summary>
  /// Hidden when the spawn cap or another active penguin blocks it; otherwise Random.Range(0,2)
  /// hides it half the time. Only a shown penguin counts toward spawnCount.
  /// </summary>
  public void Reset()
  {
    if (alreadyExistPenguin)
    {
      gameObject.SetActive(false);
      return;
    }

    int rand = UnityEngine.Random.Range(0, 2);

    if (rand == 1)
    {
      gameObject.SetActive(false);
      return;
    }

    spawnCount++;


    SetCarryType();

    rigidBodyRef = GetComponent<Rigidbody>();
    rigidBodyRef.isKinematic = false;

    gameObject.SetActive(true);

    anim = GetComponent<Animator>();
    anim.SetTrigger("Init");

    currentState = State.Idle;

    Debug.LogFormat("{0} position => {1}", "实例了一个企鹅" + name, position);

  }

  /// <summary>
  /// With a GameDataManager, gives an Artifact with chance 1 in PenguinArtifactPercentN when an
  /// artifact is obtainable, otherwise a Jewel with chance 1 in PenguinJewelPercentN; the rest get
  /// Coin. Example: N=3 means Range(0,3) returns 0 one time in three.
  /// </summary>
  void SetCarryType()
  {
    if (Singleton<GameDataManager>.IsExist())
    {
      if (Singleton<GameDataManager>.Instance.isPossibleToGetArtifact())
      {
        if (UnityEngine.Random.Range(0, GlobalProperties.GetIntWithPlayerPrefs("PenguinArtifactPercentN", 2)) == 0)
        {
          carryType = CarryType.Artifact;
        }
        else
        {
          carryType = CarryType.Coin;
        }
      }
      else
      {
        if (UnityEngine.Random.Range(0, GlobalProperties.GetIntWithPlayerPrefs("PenguinJewelPercentN", 3)) == 0)
        {
          carryType = CarryType.Jewel;
        }
        else
        {
          carryType = CarryType.Coin;
        }
      }
    }
    else
    {
      int rand = UnityEngine.Random.Range(0, 3);

      carryType = (CarryType)rand;
    }

    // Shows only the model matching the carried item.
    switch (carryType)
    {
      case CarryType.Artifact:
        artifactGO.SetActive(true);
        jewelGO.SetActive(false);
        coinGO.SetActive(false);
        break;
      case CarryType.Jewel:
        artifactGO.SetActive(false);
        jewelGO.SetActive(true);
        coinGO.SetActive(false);
        break;
      case CarryType.Coin:
        artifactGO.SetActive(false);
        jewelGO.SetActive(false);
        coinGO.SetActive(true);
        break;
    }
  }
}
