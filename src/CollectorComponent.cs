/*
 * Collects items around the player on each physics step and applies what every collected item
 * grants. FixedUpdate queries colliders on the item layer inside a sphere sized from currentRadius
 * and hands qualifying items to ItemComponent.Collect with this transform. OnCollected then
 * branches on the item type to coins, ad boxes, hearts, paint, flight, artifacts and more. The
 * magnet works through the shared currentRadius: a MovementEffects coroutine raises it to
 * MagneticRadius and restores DefaultRadius after a wait. The coroutine's handle is kept, so
 * starting a new magnet replaces the running one.
 */
using MovementEffects;
using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;
using System.Collections.Generic;
using UnityEngine;
using MiveVex;
using MiveVex.Event;
using MiveVex.State;
using MiveVex.Achievement;

[RequireComponent(typeof(Transform))]
public class CollectorComponent : DataManagerAccessClassParent {
  #region Debug

  public bool DrawDebugRadius = true;
  /// <summary>
  /// This is the live collect size. The physics query uses a tenth of it, halved, so DefaultRadius
  /// 20 gives a sphere radius of 1 and MagneticRadius 200 gives 10.
  /// </summary>
  private float currentRadius;

  public GameObject DebugSpherePrefab;

  #endregion

  #region Settings
  public float DefaultRadius = 20f;
  public float MagneticRadius = 200f;
  #endregion

  #region Member variable
  private Transform _transform;
  private int itemLayerMask;

  /// <summary>
  /// This is used only when StartMagneticAndEffect is called with a duration of 0.
  /// </summary>
  public float MagneticDuration = 5f;
  /// <summary>
  /// Awake turns this name into a bitmask, and only colliders on this layer are ever queried.
  /// </summary>
  public string CollectLayerName = "Items";
  public PlayerEffectComp playerEffect;
  #endregion Member variable

  #region Logic
  /// <summary>
  /// This is a fixed buffer of 20, so at most 20 overlaps are handled per step and any others are
  /// ignored until a later step.
  /// </summary>
  private Collider[] colls;
  private InGameUICanvasComp uiCanvas;
  private ItemComponent item;
  private SnowBoardPlayer sbp;
  #endregion Logic

  protected override void Awake() {
    base.Awake();
    _transform = transform;
    currentRadius = DefaultRadius;

    // This overwrites any value assigned in the Inspector with the component found on this object.
    playerEffect = GetComponent<PlayerEffectComp>();
    if(DrawDebugRadius) {
      var dbr = Instantiate(DebugSpherePrefab).transform;
      dbr.SetParent(_transform);
      dbr.localPosition = Vector3.zero;
      // The sphere is scaled by the radius value itself rather than the query size, and only here,
      // so it does not follow the magnet radius.
      dbr.localScale = new Vector3(currentRadius, currentRadius, currentRadius);
    }
    // Converts the layer index into a one-bit mask; for example, layer 8 gives 256.
    itemLayerMask = (1 << LayerMask.NameToLayer(CollectLayerName));
    colls = new Collider[20];
    // The player is needed for the paint bounds test and for the JumpState check when a coin is
    // collected.
    sbp = GetComponent<SnowBoardPlayer>();
  }

  private void FixedUpdate() {
    // Because the sphere follows currentRadius, the magnet widens the query from radius 1 to 10.
    int count = Physics.OverlapSphereNonAlloc(_transform.position, currentRadius / 10 / 2, colls, itemLayerMask);
    for (int i = 0; i < count; i++) {
      item = colls[i].GetComponent<ItemComponent>();
      if (item != null) {
        // Coins are collected anywhere inside the current sphere unless they are already
        // following, so the magnet radius is what pulls distant coins in.
        if (item.Type == ItemType.Bronze || item.Type == ItemType.Silver || item.Type == ItemType.Gold) {
          if (!item.IsFollowing) {
            item.Collect(_transform);
          }
        }
        else if(item.Type == ItemType.Paint) {
          // Paint is taken only when its bounds overlap the player's collider, so the magnet never
          // reaches it.
          if (colls[i].bounds.Intersects(sbp.myCollider.bounds)) {
            item.Collect(_transform);
          }
          
        }
        else {
          // Other items use the fixed default size plus the squared length of their bounds
          // extents, so the magnet does not widen this test. For example, DefaultRadius 20 and
          // extents (0.5, 0.5, 0.5) allow a distance of 1 + 0.75 = 1.75.
          if (Vector3.Distance(item.transform.position, _transform.position) <= (DefaultRadius / 10 / 2) + colls[i].bounds.extents.sqrMagnitude) {
            if (!item.IsFollowing) {
              item.Collect(_transform);
            }
          }
        }
      }
    }
    // Clearing the buffer drops this step's collider references before the next query.
    System.Array.Clear(colls, 0, colls.Length);
    if (Input.GetKeyDown(KeyCode.H)) {
      GetComponent<HealthBarComponent>().GetHeartItem();
    }
  }

  /// <summary>
  /// Runs the reward for one collected item according to its type; a type that matches no branch
  /// does nothing.
  /// </summary>
  public void OnCollected(ItemComponent item) {
    if (item.Type == ItemType.Magnet) {
      EventManager.TriggerEvent(new AchievementEvent(AchievementGameEventType.GetMagnet, 1));
      StartMagneticAndEffect();
      SoundManager.Instance.PlaySoundOneTime(SoundManager.Instance.Magnet, transform.position);
    }
    else if (item.Type == ItemType.Gold || item.Type == ItemType.Silver || item.Type == ItemType.Bronze) {
      // The counter object is created on the first coin. These per-tier counts are kept apart from
      // the dataManager totals.
      if (coins == null) {
        coins = new Coins(); //코인 객체가 없으면 생성
      }
      coins.IncrementCoin(item.Type);
      playerEffect.CoinEffect(item.Type);

      switch (item.Type) {
        case ItemType.Bronze:
          dataManager.ObtainBronzeCoin();
          SoundManager.Instance.PlaySoundOneTime(SoundManager.Instance.Bronze, transform.position);
          Singleton<CoinCollectEffect>.Instance.ShowObtainCoinAnimation(CoinEffectPooler.CoinType.BRONZE);
          break;
        case ItemType.Silver:
          dataManager.ObtainSilverCoin();
          SoundManager.Instance.PlaySoundOneTime(SoundManager.Instance.Silver, transform.position);
          Singleton<CoinCollectEffect>.Instance.ShowObtainCoinAnimation(CoinEffectPooler.CoinType.SILVER);
          break;
        case ItemType.Gold:
          dataManager.ObtainGoldCoin();
          SoundManager.Instance.PlaySoundOneTime(SoundManager.Instance.Gold, transform.position);
          Singleton<CoinCollectEffect>.Instance.ShowObtainCoinAnimation(CoinEffectPooler.CoinType.GOLD);
          break;
      }

      // A coin taken while the player is in JumpState also raises the jump-coin achievement.
      if (sbp.CurrentState() is JumpState) {
        EventManager.TriggerEvent(new AchievementEvent(AchievementGameEventType.JumpGetCoin, 1));
      }
    }
    else if (item.Type == ItemType.AdBox5Min) {
      dataManager.ObtainAdBox(AdBox.AdBoxType.Min5);
      // The in-game UI notice is skipped during the tutorial. The 360-minute branch below calls it
      // without this check.
      if (!Singleton<LevelManager>.Instance.IsTutorial) {
        Singleton<InGameUICanvasComp>.Instance.ObtainAdBox(AdBox.AdBoxType.Min5);
      }
      playerEffect.GetAdBox(AdBox.AdBoxType.Min5);
      SoundManager.Instance.PlaySoundOneTime(SoundManager.Instance.AdBox, transform.position);
    }
    else if (item.Type == ItemType.AdBox30Min) {
      dataManager.ObtainAdBox(AdBox.AdBoxType.Min30);
      if (!Singleton<LevelManager>.Instance.IsTutorial) {
        Singleton<InGameUICanvasComp>.Instance.ObtainAdBox(AdBox.AdBoxType.Min30);
      }
      playerEffect.GetAdBox(AdBox.AdBoxType.Min30);
      SoundManager.Instance.PlaySoundOneTime(SoundManager.Instance.AdBox, transform.position);
    }
    else if (item.Type == ItemType.AdBox120Min) {
      dataManager.ObtainAdBox(AdBox.AdBoxType.Min120);
      if (!Singleton<LevelManager>.Instance.IsTutorial) {
        Singleton<InGameUICanvasComp>.Instance.ObtainAdBox(AdBox.AdBoxType.Min120);
      }
      playerEffect.GetAdBox(AdBox.AdBoxType.Min120);
      SoundManager.Instance.PlaySoundOneTime(SoundManager.Instance.AdBox, transform.position);
    }
    else if (item.Type == ItemType.AdBox360Min) {
      dataManager.ObtainAdBox(AdBox.AdBoxType.Min360);
      Singleton<InGameUICanvasComp>.Instance.ObtainAdBox(AdBox.AdBoxType.Min360);
      playerEffect.GetAdBox(AdBox.AdBoxType.Min360);
      SoundManager.Instance.PlaySoundOneTime(SoundManager.Instance.AdBox, transform.position);
    }
    else if (item.Type == ItemType.Health) {
      EventManager.TriggerEvent(new AchievementEvent(AchievementGameEventType.GetHeart, 1));
      GetComponent<HealthBarComponent>().GetHeartItem();
      playerEffect.HeartEffect();
      SoundManager.Instance.PlaySoundOneTime(SoundManager.Instance.Heart, transform.position);
    }
    else if (item.Type == ItemType.Paint) {
      EventManager.TriggerEvent(new AchievementEvent(AchievementGameEventType.GetColorPaint, 1));
      // The `as` cast gives null for any item that is not a PaintItemComp.
      var paintItem = item as PaintItemComp;
      var colorPlayer = GetComponent<ColorPlayerComp>();

      int colorSetId = paintItem.GetCurrentSlopeColorSet();
      colorPlayer.ChangeColorByPaintItem(colorSetId);
      // After the player's color changes, the static call recolors the paint slopes to match the
      // player.
      PaintItemComp.ChangePaintSlopeColorByMyColor();

      SoundManager.Instance.PlaySoundOneTime(SoundManager.Instance.ColorSwitch, transform.position);
      // colorSetId serves directly as the index into runtimeColorSets.
      Singleton<InGameUICanvasComp>.Instance.ShowColorChange(ThemeManager.Instance.runtimeColorSets[colorSetId].color.GetAlphaColor(1));
    }
    else if (item.Type == ItemType.DirectPaint) {
      EventManager.TriggerEvent(new AchievementEvent(AchievementGameEventType.GetColorPaint, 1));
      var paintItem = item as PaintItemComp;
      var colorPlayer = GetComponent<ColorPlayerComp>();
      // DirectPaint takes its first potential color set and, unlike Paint, leaves the slope colors
      // alone.
      int colorSetId = paintItem.PotentialColorSet[0].id;
      colorPlayer.ChangeColorByPaintItem(colorSetId);
      SoundManager.Instance.PlaySoundOneTime(SoundManager.Instance.ColorSwitch, transform.position);
      Singleton<InGameUICanvasComp>.Instance.ShowColorChange(ThemeManager.Instance.runtimeColorSets[colorSetId].color.GetAlphaColor(1));
    }
    else if (item.Type == ItemType.Fly) {
      GetComponent<SnowBoardPlayer>().StartFly();
      EventManager.TriggerEvent(new AchievementEvent(AchievementGameEventType.Gliding, 1));
      // Both LevelManager references must be present, by Unity's object truth test, before the
      // fever map is spawned.
      if (Singleton<LevelManager>.Instance.LastEnterMap && Singleton<LevelManager>.Instance.LastSpawner) {
        Singleton<LevelManager>.Instance.LastSpawner.SpawnFlyFeverMap();
      }
    }
    else if (item.Type == ItemType.Artifact) {
      playerEffect.GetArtifact();
      dataManager.ObtainArtifact();
      Singleton<InGameUICanvasComp>.Instance.ObtainArtifact();
      SoundManager.Instance.PlaySoundOneTime(SoundManager.Instance.Artifact, transform.position);
    }
    else if (item.Type == ItemType.Camera) {
      Singleton<InputManager>.Instance.GotoCameraPauseState();
    }
    else if(item.Type == ItemType.Rocket) {
      GetComponent<SnowBoardPlayer>().StartRocket();
    }
  }

  /// <summary>
  /// Grants an artifact with the same steps as the Artifact branch of OnCollected, without needing
  /// an ItemComponent.
  /// </summary>
  public void ArtifactCollectedByPenguin() {
    playerEffect.GetArtifact();
    dataManager.ObtainArtifact();
    Singleton<InGameUICanvasComp>.Instance.ObtainArtifact();
    SoundManager.Instance.PlaySoundOneTime(SoundManager.Instance.Artifact, transform.position);
  }

  /// <summary>
  /// duration을 입력하지 않으면 MagneticDuration 동안,
  /// duration을 입력하면 duration 동안 자석 효과를 적용한다.
  /// </summary>
  public void StartMagneticAndEffect(float duration = 0f) {
    // Stops any flip magnet and the flip particles so that the regular magnet effect takes over.
    if (flipMagnetHandler.IsRunning) {
      Timing.KillCoroutines(flipMagnetHandler);
    }
    playerEffect.FlipParticle.Stop();
    // A running magnet is stopped first, so its end cannot reset the radius during this one.
    Timing.KillCoroutines(magnetHandler);
    // For example, calling with no argument holds the magnet radius for MagneticDuration (5 s by
    // default), while passing 8 holds it for 8 s.
    magnetHandler = Timing.RunCoroutine(MagneticEffect(duration), "Magnet");
  }

  #region 코인 로직
  /// <summary>
  /// Counts collected coins per tier. The ratio fields hold per-tier weights of 5, 3 and 1.
  /// </summary>
  public class Coins {
    public int gold = 0;
    public int silver = 0;
    public int bronze = 0;

    public int gRatio = 5;
    public int sRatio = 3;
    public int bRatio = 1;

    /// <summary>
    /// Only Gold, Silver and Bronze change a count; any other type is ignored.
    /// </summary>
    public void IncrementCoin(ItemType type) {
      if (type == ItemType.Gold) {
        gold++;
        return;
      }

      if (type == ItemType.Silver) {
        silver++;
        return;
      }

      if (type == ItemType.Bronze) {
        bronze++;
      }
    }
  }

  Coins coins;
  #endregion

  /// <summary>
  /// These are default handle values until a coroutine is assigned, and IsRunning is checked before
  /// any kill.
  /// </summary>
  private MovementEffects.CoroutineHandle magnetHandler;
  private MovementEffects.CoroutineHandle flipMagnetHandler;
  private MovementEffects.CoroutineHandle flipParticleHandler;

  /// <summary>
  /// A duration of 0 means the default MagneticDuration is used. If the coroutine is killed during
  /// the wait, the restore steps at the end are skipped.
  /// </summary>
  IEnumerator<float> MagneticEffect(float duration = 0f) {
    playerEffect.MagneticEffectStart();
    currentRadius = MagneticRadius;
    if (duration == 0f) {
      yield return Timing.WaitForSeconds(MagneticDuration);
    }
    else {
      yield return Timing.WaitForSeconds(duration);
    }
    currentRadius = DefaultRadius;
    playerEffect.MagneticEffectStop();
  }

  /// <summary>
  /// Restarts the flip particles; a running flip timer is killed first so that only the newest
  /// duration ends the effect.
  /// </summary>
  public void StartFlipEffect(float duration) {
    if (flipParticleHandler.IsRunning) {
      Timing.KillCoroutines(flipParticleHandler);
    }
    flipParticleHandler = Timing.RunCoroutine(FlipEffect(duration));
  }

  /// <summary>
  /// Holds the magnet radius for the given duration, then restores DefaultRadius, without playing
  /// any magnet effect.
  /// </summary>
  IEnumerator<float> FlipMagnet(float duration) {
    currentRadius = MagneticRadius;
    yield return Timing.WaitForSeconds(duration);
    currentRadius = DefaultRadius;
  }

  IEnumerator<float> FlipEffect(float duration) {
    playerEffect.FlipParticle.Play();
    yield return Timing.WaitForSeconds(duration);
    playerEffect.FlipParticle.Stop();
  }
}
