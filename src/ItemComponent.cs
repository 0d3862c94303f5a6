/*
 * Pooled pickup that flies toward a collector, reports itself to the collector's
 * CollectorComponent, then deactivates. Collect either finishes at once for paint types or starts
 * FollowTarget, which moves the item each frame until it is within 0.8 units of the collector. In
 * Awake a changeable gold item may roll, through RandomChange, into a magnet, heart, fly, rocket
 * or ad box; it then hides its own children and attaches a copy of that item's prefab. OnRespawn
 * rerolls ad boxes once any ad box has been collected, a count shared by every instance through
 * the static adBoxCollectCount.
 */
using System.Collections;
using UnityEngine;
using MoreMountains.Tools;
using MiveVex;

public class ItemComponent : ResetableGameObject
{
    /// <summary>
    /// Collection ends within this distance; FollowTarget compares it squared so it can skip a
    /// square root.
    /// </summary>
    private float CollectDistance = 0.8f;
    public float baseSpeed = 10.0f;
    private float duration = 0.1f;

    private float CollectDistanceSqr;
    private Transform _transform;

    [HideInInspector]
    public Transform collectorTransform;
    private float startTime;
    /// <summary>
    /// Inverse of the item's local x scale, set in Awake and applied to each frame's step.
    /// </summary>
    private float scaleFactor;
    /// <summary>
    /// Only a Gold item with this set rolls a new type in Awake.
    /// </summary>
    public bool isChangable;


    public bool IsFollowing

    {
        get { return isFollowing; }
    }

    public bool IsCollected { get; private set; }

    public ItemType Type;

    public void Collect(Transform collectorTransform)
    {
        this.collectorTransform = collectorTransform;
        // Paint types skip the flight and are handed to the collector immediately.
        if(Type == ItemType.Paint || Type == ItemType.DirectPaint){
            OnFollowFinished();
            return;
        }

        // The start time feeds the ease term in FollowTarget, so flight speed grows with time
        // since collection.
        isFollowing = true;
        startTime = Time.time;
        StartCoroutine(FollowTarget());
    }

    protected void OnEnable()
    {
        // Clears flight state so a reused item does not carry over an earlier flight.
        isFollowing = false;
        collectorTransform = null;
        startTime = 0;

        // Gold and untyped items switch themselves off as soon as they are enabled; Start repeats
        // the check. A rolled power-up or ad box stays on.
        if (Type == ItemType.Gold || (int)Type == 0 /*道具內容已隨機生成*/)
        {
            gameObject.SetActive(false);
        }
    }

    protected void OnDisable()
    {
        // Stops a flight part-way when the item is deactivated, so it neither moves further nor
        // reports collection from that flight.
        StopAllCoroutines();
    }

    protected override void Awake()
    {

        // Falls back to the scene-test data manager when no GameDataManager instance exists.
        if (GameDataManager.IsExist())
        {
            dataManager = GameDataManager.Instance;
        }
        else {
            dataManager = SceneTestGameDataManager.Instance;
        }

        base.Awake();



        IsCollected = false;

        _transform = transform;
        CollectDistanceSqr = CollectDistance * CollectDistance;

        // Example: a local scale x of 2 gives a factor of 0.5, halving each frame's step.
        scaleFactor = 1.0f / _transform.localScale.x;

        if (ItemType.Gold == Type && isChangable) RandomChange();

        // GetComponentsInChildren skips inactive objects by default, so only renderers active at
        // this point get the cached runtime material.
        foreach (MeshRenderer rd  in GetComponentsInChildren<MeshRenderer>())
        {
            Material m = ThemeManager.RuntimeMaterialCache(rd.sharedMaterial);
            rd.sharedMaterial = m;
        }
    }

    void Start()
    {
        if (Type == ItemType.Gold || (int)Type == 0 /*道具內容已隨機生成*/)
        {
            gameObject.SetActive(false);
        }
    }

    private bool isFollowing = false;
    private DataManagerBase dataManager;

    /// <summary>
    /// Any earlier swap child is removed, then every child transform, inactive ones included, is
    /// deactivated; the item itself stays on to show and be collected as what it rolled.
    /// </summary>
    void HideGoldItem() {
        Transform show = transform.Find("changedItem");
        if (show != null)
        {
            Destroy(show.gameObject);
        }

        foreach (var item in GetComponentsInChildren<Transform>(true))
        {
            if (item != _transform) item.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Removes any swap child and reactivates every transform under the item, itself included,
    /// restoring the gold look.
    /// </summary>
    void ShowGoldItem() {
        Transform show = transform.Find("changedItem");
        if (show != null)
        {
            Destroy(show.gameObject);
        }

        foreach (var item in GetComponentsInChildren<Transform>(true))
        {
            item.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Attaches a copy of the prefab named "changedItem" at the item's origin, which is the name
    /// HideGoldItem and ShowGoldItem look for when removing it.
    /// </summary>
    void AddToChild(GameObject willBeChangedPrefab) {
        GameObject changedItem = GameObject.Instantiate(willBeChangedPrefab);
        changedItem.name = "changedItem";
        changedItem.transform.SetParent(_transform);
        changedItem.transform.localPosition = Vector3.zero;
        changedItem.transform.localRotation = Quaternion.identity;

        ItemComponent ic = changedItem.GetComponent<ItemComponent>();
        Collider collider = changedItem.GetComponent<Collider>();

        // The copy loses its own ItemComponent and Collider, so only the parent item collides and
        // collects.
        if (ic != null) {
            Destroy(ic);
        }
        if (collider != null)
        {
            Destroy(collider);
        }
    }

    /// <summary>
    /// Shared by all instances; once it is above zero, respawning ad boxes reroll in OnRespawn
    /// instead of resetting.
    /// </summary>
    public static int adBoxCollectCount = 0;

    void RandomChange() {


        float v = 0;

        // The roll in 0–100 is compared against cumulative bands built from GlobalProperties
        // fractions times 100. Example: artifact 0.1, magnet 0.05 and heart 0.05 give Magnet up to
        // 15 and Health up to 20; the artifact share falls into the magnet band, and any roll past
        // every band stays Gold.
        float num = UnityEngine.Random.Range(0f, 100f);

        v = GlobalProperties.artifactPercent * 100f;
        if (num <= v + GlobalProperties.magnetPercent * 100 )
        {
            Type = ItemType.Magnet;
            HideGoldItem();
            AddToChild(ThemeManager.Instance.theme.itemAsset.MagnetPrefab);
        }
        else if (num <= v + GlobalProperties.magnetPercent * 100 + GlobalProperties.heartPercent * 100)
        {
            Type = ItemType.Health;
            HideGoldItem();
            AddToChild(ThemeManager.Instance.theme.itemAsset.HeartPrefab);
        }
        else if (num <= v + GlobalProperties.magnetPercent * 100 + GlobalProperties.heartPercent*100 + GlobalProperties.flyPercent*100) {
            Type = ItemType.Fly;
            HideGoldItem();
            AddToChild(ThemeManager.Instance.theme.itemAsset.FlyPrefab);
        }
        else if (num <= v + GlobalProperties.magnetPercent * 100 + GlobalProperties.heartPercent*100 + GlobalProperties.flyPercent*100 + GlobalProperties.rocketPercent*100)
        {
            Type = ItemType.Rocket;
            HideGoldItem();
            AddToChild(ThemeManager.Instance.theme.itemAsset.RocketPrefab);
        }
        else if (num <= v+ GlobalProperties.magnetPercent * 100 + GlobalProperties.heartPercent * 100 + GlobalProperties.flyPercent * 100 + GlobalProperties.rocketPercent * 100 + GlobalProperties.adBoxPercent * 100)
        {
            HideGoldItem();

            // A second 0–100 roll picks the ad box duration from cumulative percentage bands.
            // Example: 5-minute 40, 30-minute 30 and 120-minute 20 give a roll of 50 the 30-minute
            // box.
            float adBoxPercent = UnityEngine.Random.Range(0f, 100f);

            // With a data manager, a duration is taken only if no box of that type exists yet.
            // When every type exists, no branch matches and Type keeps its earlier value; a Gold
            // item is then restored by ShowGoldItem below.
            if (GameDataManager.IsExist())
            {
                //廣告盒5分鐘 百分比
                if (GameDataManager.Instance.GetAdBoxByType(AdBox.AdBoxType.Min5) == null && adBoxPercent < GlobalProperties.percentOf5minAdbox)
                {
                    Type = ItemType.AdBox5Min;
                    AddToChild(ThemeManager.Instance.theme.itemAsset.AdBox5MinPrefab);
                }
                //廣告盒30分鐘 百分比
                else if (GameDataManager.Instance.GetAdBoxByType(AdBox.AdBoxType.Min30) == null && adBoxPercent < GlobalProperties.percentOf5minAdbox + GlobalProperties.percentOf30minAdbox)
                {
                    Type = ItemType.AdBox30Min;
                    AddToChild(ThemeManager.Instance.theme.itemAsset.AdBox30MinPrefab);
                }
                //廣告盒120分鐘 百分比
                else if (GameDataManager.Instance.GetAdBoxByType(AdBox.AdBoxType.Min120) == null && adBoxPercent < GlobalProperties.percentOf5minAdbox + GlobalProperties.percentOf30minAdbox + GlobalProperties.percentOf120minAdbox)
                {
                    Type = ItemType.AdBox120Min;
                    AddToChild(ThemeManager.Instance.theme.itemAsset.AdBox120MinPrefab);
                }
                //廣告盒360分鐘 百分比
                else if (GameDataManager.Instance.GetAdBoxByType(AdBox.AdBoxType.Min360) == null)
                {
                    Type = ItemType.AdBox360Min;
                    AddToChild(ThemeManager.Instance.theme.itemAsset.AdBox360MinPrefab);
                }
            }
            else
            {
                // Without a data manager, the same bands apply with no check for existing boxes,
                // and any roll past the first three bands gives the 360-minute box.
                if (adBoxPercent < GlobalProperties.percentOf5minAdbox)
                {
                    Type = ItemType.AdBox5Min;
                    AddToChild(ThemeManager.Instance.theme.itemAsset.AdBox5MinPrefab);
                }
                //廣告盒30分鐘 百分比
                else if (adBoxPercent < GlobalProperties.percentOf5minAdbox + GlobalProperties.percentOf30minAdbox)
                {
                    Type = ItemType.AdBox30Min;
                    AddToChild(ThemeManager.Instance.theme.itemAsset.AdBox30MinPrefab);
                }
                //廣告盒120分鐘 百分比
                else if (adBoxPercent < GlobalProperties.percentOf5minAdbox + GlobalProperties.percentOf30minAdbox + GlobalProperties.percentOf120minAdbox)
                {
                    Type = ItemType.AdBox120Min;
                    AddToChild(ThemeManager.Instance.theme.itemAsset.AdBox120MinPrefab);
                }
                //廣告盒360分鐘 百分比
                else
                {
                    Type = ItemType.AdBox360Min;
                    AddToChild(ThemeManager.Instance.theme.itemAsset.AdBox360MinPrefab);
                }
            }
        }
        else {
            Type = ItemType.Gold;
        }

        // Only the Gold outcome undoes HideGoldItem; every other outcome keeps its attached copy.
        if (ItemType.Gold == Type) {
            ShowGoldItem();
        }
    }

    private IEnumerator FollowTarget()
    {
        // With no collector, the item deactivates without reporting collection.
        if (collectorTransform == null)
        {
            gameObject.SetActive(false);

            yield break;
        }

        // Each pass rereads the collector's position, so a moving collector is followed.
        Vector3 targetPos = collectorTransform.position;
        Vector3 position = _transform.position;
        Vector3 dist = targetPos - position;


        while (dist.sqrMagnitude > CollectDistanceSqr)
        {

            dist.Normalize();


            // Speed is baseSpeed plus an ease-in cubic term of time since Collect, scaled by frame
            // time and scaleFactor.
            var timeEase = garvirel.Ease.EaseInCubic(Time.time - startTime, duration);
            var diff = dist * ((baseSpeed + timeEase) * Time.deltaTime * scaleFactor);
            _transform.position = position + diff;
            yield return null;

            if (collectorTransform == null)
            {
                // 航行目標已不存在
                gameObject.SetActive(false);

                yield break;
            }

            targetPos = collectorTransform.position;
            position = _transform.position;
            dist = targetPos - position;
        }

        OnFollowFinished();
    }

    void OnFollowFinished()
    {
        // The collector must carry a CollectorComponent; the item reports itself before it is
        // marked collected and deactivated.
        collectorTransform.GetComponent<CollectorComponent>().OnCollected(this);

        IsCollected = true;
        isFollowing = false;

        if (isAdboxType()) {

            adBoxCollectCount++;
        }

        // 收拾完跳回池子中
        gameObject.SetActive(false);

    }

    private bool isAdboxType()
    {
        return (Type == ItemType.AdBox5Min || Type == ItemType.AdBox30Min || Type == ItemType.AdBox120Min || Type == ItemType.AdBox360Min);
    }

    public override void OnRespawn()
    {
        // Collected artifact, camera and fly items skip the base reset.
        if (IsCollected) {
            if (Type.Equals(ItemType.Artifact) || Type.Equals(ItemType.Camera) || Type.Equals(ItemType.Fly) )
                return;
        }
        if (isAdboxType())
        {
            // Once the shared counter is above zero, an ad box rerolls its type instead of running
            // the base reset.
            if (adBoxCollectCount > 0 )
            {
                RandomChange();
                return;
            }
        }
       
        base.OnRespawn();
    }
}
