/*
 * Plays a coin-collect effect on the main UI. Pooled coin objects burst out from the middle of
 * OwnRect, fly to CoinDestination, and each one fires CoinAnimator's "Hit" trigger on arrival.
 * ShowMainUICoinEffect turns an amount into counts of three pooled coin kinds and hands every coin
 * to TweenGOToUIPosition, which chains two LeanTween moves with Y spins. All objects come from
 * CoinEffectPooler.Instance.
 */
using UnityEngine;
using MoreMountains.Tools;

public class CoinEffectManager : Singleton<CoinEffectManager>
{
    /// <summary>
    /// Fly animation randon spawn offset.
    /// </summary>
    public float OffsetY = -20f;
    public float SpawnRadius = 30f;

    [Header("Coin Collect Animation")]
    /// <summary>
    /// Coin Destination. Marks the destination coin needs to fly.
    /// </summary>
    public RectTransform CoinDestination;
    public RectTransform OwnRect;
    public Animator CoinAnimator;

    void Update()
    {
        // Pressing W plays a test burst worth 1000, which gives 10 coins and no callback.
        if (Input.GetKeyDown(KeyCode.W))
        {
            ShowMainUICoinEffect(1000, null);
        }
    }
    /// <summary>
    /// Fly coin in main ui.
    /// Notice : this method use "CoinEffectPooler" as spawner, please make sure there's one available in scene
    /// </summary>
    /// <param name="amount">coin need to fly</param>
    /// <param name="callBack">callback when fly animation completed</param>
    public void ShowMainUICoinEffect(int amount, System.Action callBack)
    {
        // step grows by one for each full 10000 of amount, and each kind's count is step times 5,
        // 3 or 2, capped at 10. Example: 1000 gives step 1 and 5+3+2 = 10 coins, 30000 gives step
        // 4 and 10+10+8 = 28, and 40000 or more gives the full 30. An amount of -10000 or below
        // gives step 0 or less and no coins.
        int step = amount / 10000 + 1;
        int coinOne = Mathf.Clamp(step * 5, 0, 10);
        int coinFrag = Mathf.Clamp(step * 3, 0, 10);
        int coinDiamond = Mathf.Clamp(step * 2, 0, 10);
        for (int i = 0; i < coinOne; i++)
        {
            GameObject go = CoinEffectPooler.Instance.GetPooledGameObject((int)ObjectType.COIN_1);
            float time = Random.Range(0.5f, 1f);
            // callBack is passed to every coin, so it fires once per coin on arrival, not once for
            // the whole burst.
            TweenGOToUIPosition(go, CoinDestination, CoinAnimator, time, callBack);
        }
        for (int i = 0; i < coinFrag; i++)
        {
            GameObject go = CoinEffectPooler.Instance.GetPooledGameObject((int)ObjectType.COIN_2);
            float time = Random.Range(0.5f, 1f);
            TweenGOToUIPosition(go, CoinDestination, CoinAnimator, time, callBack);
        }
        for (int i = 0; i < coinDiamond; i++)
        {
            GameObject go = CoinEffectPooler.Instance.GetPooledGameObject((int)ObjectType.COIN_3);
            float time = Random.Range(0.5f, 1f);
            TweenGOToUIPosition(go, CoinDestination, CoinAnimator, time, callBack);
        }
    }

    private void TweenGOToUIPosition(GameObject GO, RectTransform destination, Animator anim, float duration, System.Action callBack)
    {
        Vector2 randomOffset = GetMainSpawnPosition();
        var rect = GO.GetComponent<RectTransform>();
        // Every coin starts at half of OwnRect's width and height in anchored coordinates and is
        // activated only after being placed.
        rect.anchoredPosition = new Vector2(OwnRect.rect.width / 2, OwnRect.rect.height / 2);
        GO.SetActive(true);
        // The first leg is a one-second ease-out to a random point around the start. The second
        // leg to the destination begins only when the first one completes, and it takes duration
        // (0.5 to 1 s).
        LeanTween.move(rect, rect.anchoredPosition + randomOffset, 1.0f).setEaseOutCubic().setOnComplete(() =>
        {
            // The target is the destination's anchored position raised by OwnRect's full height.
            LeanTween
            .move(rect, destination.anchoredPosition + new Vector2(0, OwnRect.rect.height), duration).setEaseInOutCubic()
            .setOnComplete(() =>
           {
               // On arrival each coin is hidden and triggers the animator on its own, then the
               // callback runs.
               GO.SetActive(false);
               anim.SetTrigger("Hit");
               if (callBack != null) callBack();
           });
            LeanTween.rotateY(GO, 720, duration);
        });
        // This spin runs alongside the first leg, and the second leg gets its own 720 degree spin
        // over duration.
        LeanTween.rotateY(GO, 720, 1.0f);
    }

    private Vector2 GetMainSpawnPosition()
    {
        // The offset lies inside a circle whose radius is a quarter of OwnRect's width, so a width
        // of 800 gives up to 200 units.
        return (Random.insideUnitCircle * OwnRect.rect.width / 4);
    }
}
