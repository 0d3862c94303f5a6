/*
 * Animates reward icons on a UI canvas. In-game pickups fly from the player's projected screen
 * position to CoinDestination. Menu rewards burst out from the canvas centre and then fly to the
 * coin or jewel counter. Icons come from CoinEffectPooler by CoinType index and are moved and spun
 * with LeanTween. Each one is deactivated on arrival so the pool can reuse it, and the destination
 * Animator gets a Hit trigger. Flip rewards also credit each coin through dataManager when it
 * lands.
 */
using DG.Tweening;
using MiveVex;
using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;
using System;
using UnityEngine;

public class CoinCollectEffect : Singleton<CoinCollectEffect>
{
    #region Variables

    [Header("Coin Collect Animation")]
    public RectTransform CoinDestination;
    public RectTransform OwnRect;
    public Animator CoinAnimator;
    public RectTransform JewelDestination;
    public Animator JewelAnimator;
    /// <summary>
    /// Vertical shift applied to the in-game fly target by GetTargetPosInUI.
    /// </summary>
    public float OffsetY = -20f;

    public float SpawnRadius = 30f;

    /// <summary>
    /// Set in Awake from GameDataManager when one exists, otherwise from the scene test manager. It
    /// supplies coinMultiplier and receives coin credits.
    /// </summary>
    private DataManagerBase dataManager;

    #endregion


    #region Singleton

    protected override void Awake()
    {
        // Only the first instance goes through base.Awake; later copies still set up their own
        // rect and data manager.
        if (Instance == null)
            base.Awake();

        OwnRect = GetComponent<RectTransform>();

        if (GameDataManager.IsExist())
        {
            dataManager = GameDataManager.Instance;
        }
        else
        {
            dataManager = SceneTestGameDataManager.Instance;
        }
    }


    #endregion
    #region Cehck Need Remove Code

    /// <summary>
    /// Keyboard shortcuts: R plays the gold burst, and S plays a jewel burst of 10 to 99 jewels,
    /// because the integer Range excludes its upper bound.
    /// </summary>
    public void Update()
    {
        //Main UI
        if (Input.GetKeyDown(KeyCode.R))
        {
            if (transform.parent.name == "UICanvas")
            {
                ShowGoldUICoinEffect(null, 10);
            }
            else
            {
                ShowGoldUICoinEffect(null, 10);
            }
        }

        if (Input.GetKeyDown(KeyCode.S))
        {
            ShowMainUIJewelEffect(UnityEngine.Random.Range(10, 100), null);
        }
    }

    #endregion

    #region PlayVFXDuringGame   
    /// <summary>
    /// Both in-game entry points do nothing when no character is playing.
    /// </summary>
    public void ShowFlipCoinAnimation(int score, string trickName)
    {
        var player = LevelManager.Instance.CurrentPlayingCharacter;
        if (player)
        {
            FlipOrLandingCoinEffect(player.transform, score, trickName);
        }
    }

    public void ShowObtainCoinAnimation(CoinEffectPooler.CoinType type, int? coinAmount = null)
    {
        var player = LevelManager.Instance.CurrentPlayingCharacter;
        if (player)
        {
            SingleCoinEffect(player.transform, type, coinAmount);
        }
    }

    /// <summary>
    /// Turns a trick score into coins: count times the FlipCoin ability, split into as many silver
    /// coins as fit, with the remainder in bronze. Each coin is credited through dataManager only
    /// when its tween completes, so credits arrive spread over 0.5 to 1.5 seconds.
    /// </summary>
    private void FlipOrLandingCoinEffect(Transform playerTf, int count, string trickName)
    {
        if (!CoinDestination.gameObject.activeSelf)
        {
            return;
        }

        // The cast binds before the multiplication, so a fractional ability is truncated first: an
        // ability of 1.5 and a count of 10 give 10 coins, not 15.
        int coinAmount = (int)LevelManager.Instance.CurrentPlayingCharacter.characterData.GetAbility(CharacterData.AbilityType.FlipCoin) * count;

        // Example: if the silver price were 10, 25 coins would give 2 silver and 5 bronze, and 30
        // coins would give 3 silver and no bronze.
        int silverCoinAmount = coinAmount / GlobalProperties._silverCoinPrice;
        int bronzeCoinAmount = coinAmount - (silverCoinAmount * GlobalProperties._silverCoinPrice);

        int bronzePrice = GlobalProperties._bronzeCoinPrice * dataManager.coinMultiplier * bronzeCoinAmount;
        int silverPrice = GlobalProperties._silverCoinPrice * dataManager.coinMultiplier * silverCoinAmount;

        //trick text
        if (!string.IsNullOrEmpty(trickName))
        {
            LevelManager.Instance.CurrentPlayingCharacter.ShowHeadText(trickName);
        }

        //coin - bronze
        Vector3 characterPos = GetCharacterPosInUI(playerTf.position, Camera.main);

        for (int i = 0; i < bronzeCoinAmount; i++)
        {
            Vector2 initPos = GetCoinSpawnPosInCircle(characterPos, SpawnRadius);

            var coin = CoinEffectPooler.Instance.GetPooledGameObject((int)CoinEffectPooler.CoinType.BRONZE);
            var rect = coin.GetComponent<RectTransform>();
            rect.anchoredPosition = initPos;

            coin.SetActive(true);

            float delay = UnityEngine.Random.Range(0.5f, 1f);
            LeanTween.move(rect, GetTargetPosInUI(CoinDestination.anchoredPosition, OwnRect.rect.size), delay).setEaseInOutCubic().setOnComplete(
                () =>
                {
                    coin.SetActive(false);
                    CoinAnimator.SetTrigger("Hit");
                    dataManager.ObtainBronzeCoin();
                });

            // Two full turns over a fixed second, independent of the move's random duration.
            LeanTween.rotateY(coin, 720, 1f);
        }

        //coin - silver
        for (int i = 0; i < silverCoinAmount; i++)
        {
            Vector2 initPos = GetCoinSpawnPosInCircle(characterPos, SpawnRadius);

            var coin = CoinEffectPooler.Instance.GetPooledGameObject((int)CoinEffectPooler.CoinType.SILVER);
            var rect = coin.GetComponent<RectTransform>();
            rect.anchoredPosition = initPos;

            coin.SetActive(true);

            // Silver durations start where bronze durations end, so silver coins land after the
            // bronze ones.
            float delay = UnityEngine.Random.Range(1f, 1.5f);
            LeanTween.move(rect, GetTargetPosInUI(CoinDestination.anchoredPosition, OwnRect.rect.size), delay).setEaseInOutCubic().setOnComplete(
                () =>
                {
                    coin.SetActive(false);
                    CoinAnimator.SetTrigger("Hit");
                    dataManager.ObtainSilverCoin();
                });

            LeanTween.rotateY(coin, 720, 1f);
        }
    }

    /// <summary>
    /// Shows the value text above the player and flies one pooled icon of the given type from the
    /// player to CoinDestination; this path credits nothing on arrival. The price is the type's
    /// coin price times coinMultiplier, or 1 for a jewel. A coinAmount that is passed in replaces
    /// that price.
    /// </summary>
    private void SingleCoinEffect(Transform playerTf, CoinEffectPooler.CoinType type, int? coinAmount = null)
    {
        if (!CoinDestination.gameObject.activeSelf)
        {
            return;
        }

        int price = 0;
        switch (type)
        {
            case CoinEffectPooler.CoinType.BRONZE:
                price = GlobalProperties._bronzeCoinPrice * dataManager.coinMultiplier;
                break;
            case CoinEffectPooler.CoinType.SILVER:
                price = GlobalProperties._silverCoinPrice * dataManager.coinMultiplier;
                break;
            case CoinEffectPooler.CoinType.GOLD:
                price = GlobalProperties._goldCoinPrice * dataManager.coinMultiplier;
                break;
            case CoinEffectPooler.CoinType.JEWEL:
                price = 1;
                break;
            default:
                break;
        }

        if (coinAmount != null)
        {
            price = coinAmount.Value;
        }

        // The flag passed to ShowCoinText separates jewels (false) from coins (true).
        if (type == CoinEffectPooler.CoinType.JEWEL)
        {
            LevelManager.Instance.CurrentPlayingCharacter.ShowCoinText(price, false);
        }
        else
        {
            LevelManager.Instance.CurrentPlayingCharacter.ShowCoinText(price, true);
        }

        Vector3 characterPos = GetCharacterPosInUI(playerTf.position, Camera.main);
        Vector2 initPos = characterPos;

        var coin = CoinEffectPooler.Instance.GetPooledGameObject((int)type);
        var rect = coin.GetComponent<RectTransform>();
        rect.anchoredPosition = initPos;

        coin.SetActive(true);
        LeanTween.move(rect, GetTargetPosInUI(CoinDestination.anchoredPosition, OwnRect.rect.size), 1f).setEaseInOutCubic().setOnComplete(
            () =>
            {
                coin.SetActive(false);
                CoinAnimator.SetTrigger("Hit");
            });
    }

    #endregion

    #region Show UI Coin Effect

    /// <summary>
    /// Burst size grows with each thousand in amount: level is amount / 1000 + 1, with 5 bronze, 3
    /// silver and 2 gold per level, each count clamped to 10. Example: 2500 gives level 3, so 10
    /// bronze, 9 silver and 6 gold. callBack runs once for each icon as it arrives.
    /// </summary>
    public void ShowMainUICoinEffect(int amount, Action callBack = null)
    {
        if (!CoinDestination.gameObject.activeSelf)
        {
            return;
        }

        int levelToAmount = (amount / 1000) + 1;

        int bronzeCoinCount = Mathf.Clamp(levelToAmount * 5, 0, 10);
        int silverCoinCount = Mathf.Clamp(levelToAmount * 3, 0, 10);
        int goldCoinCount = Mathf.Clamp(levelToAmount * 2, 0, 10);

        for (int i = 0; i < bronzeCoinCount; i++)
        {
            // Pool indices 0, 1 and 2 match BRONZE, SILVER and GOLD in CoinType.
            var bronze = CoinEffectPooler.Instance.GetPooledGameObject(0);
            float delay = UnityEngine.Random.Range(0.5f, 1f);
            TweenGOToUIPosition(bronze, CoinDestination, CoinAnimator, delay, callBack);
        }

        for (int i = 0; i < silverCoinCount; i++)
        {
            var silver = CoinEffectPooler.Instance.GetPooledGameObject(1);
            float delay = UnityEngine.Random.Range(0.5f, 1f);
            TweenGOToUIPosition(silver, CoinDestination, CoinAnimator, delay, callBack);
        }

        for (int i = 0; i < goldCoinCount; i++)
        {
            var gold = CoinEffectPooler.Instance.GetPooledGameObject(2);
            float delay = UnityEngine.Random.Range(0.5f, 1f);
            TweenGOToUIPosition(gold, CoinDestination, CoinAnimator, delay, callBack);
        }
    }

    public void ShowGoldUICoinEffect(Action callback, int amount = 20)
    {
        // Fires 20 gold icons at the coin counter, and each one runs callback when it arrives.
        for (int i = 0; i < 20; i++)
        {
            var gold = CoinEffectPooler.Instance.GetPooledGameObject(2);
            float delay = UnityEngine.Random.Range(0.5f, 1f);
            TweenGOToUIPosition(gold, CoinDestination, CoinAnimator, delay, callback);
        }
    }

    /// <summary>
    /// Shows one icon per jewel, with the count clamped to 1..100. Null pool results are skipped,
    /// so a full pool that cannot grow just shows fewer jewels.
    /// </summary>
    public void ShowMainUIJewelEffect(int amount, Action callBack)
    {
        amount = Mathf.Clamp(amount, 1, 100);

        for (int i = 0; i < amount; i++)
        {
            var jewel = CoinEffectPooler.Instance.GetPooledGameObject(3);

            if (jewel == null)
                continue;

            float delay = UnityEngine.Random.Range(0.5f, 1f);

            TweenGOToUIPosition(jewel, JewelDestination, JewelAnimator, delay, callBack);
        }
    }

    /// <summary>
    /// Two-stage flight. From the canvas centre, the icon eases out by a random offset within half
    /// the canvas width over 0.7 s. That move's completion starts the move to the destination over
    /// duration seconds. Arrival hides the icon, triggers Hit, plays a sound and runs callBack.
    /// </summary>
    private void TweenGOToUIPosition(GameObject GO, RectTransform destination, Animator anim, float duration, Action callBack)
    {
        //실행 순서대로 입니다.
        //Position_1 == 스폰위치
        //Position_2 == 조금 올라 갔을 때 위치
        //Position_3 == 조금 내려와 팝업 모서리에 정착할 위치
        Vector2 finalPosition_1 = GetMainSpawnPosition();

        var myRect = GO.GetComponent<RectTransform>();
        // Resets the icon to the canvas centre in anchored units, so a reused pooled icon does not
        // start where it last landed.
        myRect.anchoredPosition = new Vector2(OwnRect.rect.width / 2, OwnRect.rect.height / 2);

        GO.SetActive(true);

        LeanTween.move(myRect, myRect.anchoredPosition + finalPosition_1, 0.7f).setEaseOutCubic().setOnComplete(
            () =>
            {
                // Here the destination is raised by the canvas height, not shifted by OffsetY as
                // in GetTargetPosInUI.
                LeanTween.move(myRect, destination.anchoredPosition + new Vector2(0, OwnRect.rect.height), duration).setEaseInOutCubic().setOnComplete(
                    () =>
                    {
                        GO.SetActive(false);
                        anim.SetTrigger("Hit");

                        int randValue = UnityEngine.Random.Range(0, 1);
                        SoundManager.Instance.PlaySoundOneTime(randValue < 0.3 ? SoundManager.Instance.Coin_1 : (randValue >= 0.6f && randValue < 0.3f) ? SoundManager.Instance.JewelRewards : SoundManager.Instance.Silver, Vector3.zero);

                        callBack?.Invoke();
                    });

                LeanTween.rotateY(GO, 720, duration);
            });

        LeanTween.rotateY(GO, 720, 1f);
    }


    #endregion

    #region Supporting Functions

    /// <summary>
    /// Projects to screen pixels, then scales into a 540 by 960 reference space. Example: on a 1080
    /// by 1920 screen, pixel (540, 960) becomes (270, 480).
    /// </summary>
    private Vector2 GetCharacterPosInUI(Vector3 position, Camera camera)
    {
        Vector3 characterPos = Camera.main.WorldToScreenPoint(position);

        float xRate = 540 / (float)Screen.width;
        float yRate = 960 / (float)Screen.height;

        return new Vector2(xRate * characterPos.x, yRate * characterPos.y);
    }

    private Vector2 GetCoinSpawnPosInCircle(Vector2 playerUIPos, float radius)
    {
        Vector2 randPoint = UnityEngine.Random.insideUnitCircle * radius;
        return playerUIPos + randPoint;
    }

    /// <summary>
    /// Adds the parent size to the target and OffsetY to y. Example: a 540 by 960 parent, target
    /// (-50, -40) and OffsetY -20 give (490, 900).
    /// </summary>
    private Vector2 GetTargetPosInUI(Vector2 targetPos, Vector2 parentSize)
    {
        return new Vector2(parentSize.x + targetPos.x, parentSize.y + targetPos.y + OffsetY);
    }

    /// <summary>
    /// Returns an offset, not an absolute point: a random point within half the canvas width, which
    /// the caller adds to the start position.
    /// </summary>
    private Vector2 GetMainSpawnPosition()
    {
        float radius = OwnRect.rect.width / 2;

        return UnityEngine.Random.insideUnitCircle * radius;
    }

    #endregion
}
