using MoreMountains.Tools;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Per-type UI icon pool; the list index equals the CoinType value and the CoinPrefabs index.
/// </summary>
public class CoinEffectPooler : ObjectPooler
{
    #region Variables

    public RectTransform Parent;
    public bool PoolCanExpand = true;
    public int PoolSize = 20;

    public GameObject[] CoinPrefabs;

    public enum CoinType { BRONZE, SILVER, GOLD, JEWEL }

    protected GameObject _waitingPool;
    protected List<GameObject>[] _pooledCoinObjects;

    #endregion

    #region Singleton

    public static CoinEffectPooler Instance;

    /// <summary>
    /// Replaces the base Awake, so the last enabled pooler becomes Instance.
    /// </summary>
    protected override void Awake()
    {
        Instance = this;
    }

    #endregion

    #region Pooler

    /// <summary>
    /// Creates one list per prefab and pre-creates one object of each type; PoolSize is not used
    /// here.
    /// </summary>
    protected override void FillObjectPool()
    {
        _waitingPool = new GameObject("[CoinEffectPooler] " + this.name); ;

        int count = CoinPrefabs.Length;

        _pooledCoinObjects = new List<GameObject>[count];

        for (int i = 0; i < count; i++)
        {
            _pooledCoinObjects[i] = new List<GameObject>();
        }
            

        for (int i = 0; i < count; i++)
        {
            AddOneObjectToThePool(i);
        }
    }

    public override GameObject GetPooledGameObject(int type)
    {
        List<GameObject> typedObject = _pooledCoinObjects[type];

        // we go through the pool looking for an inactive object
        for (int i = 0; i < typedObject.Count; i++)
        {
            // Free means inactive in the hierarchy; destroyed entries compare equal to null and
            // are skipped.
            if ((typedObject[i] != null) && (!typedObject[i].gameObject.activeInHierarchy))
            {
                return (typedObject[i]);
            }
        }

        // if we haven't found any non active object, and if the pool can expand, we create a new object
        if (PoolCanExpand)
        {
            // Grows without limit while PoolCanExpand is set, adding one object per call.
            return AddOneObjectToThePool(type);
        }

        return null; // if the pool cannot expand, we return nothing  
    }

    /// <summary>
    /// Adds one object to the pool and returns it
    /// </summary>
    /// <returns>The object to the pool.</returns>
    protected GameObject AddOneObjectToThePool(int type)
    {
        var prefab = CoinPrefabs[type];
        if (prefab == null)
        {
            Debug.LogWarning("The " + gameObject.name + " ObjectPooler doesn't have any GameObjectToPool defined.", gameObject);
            return null;
        }

        GameObject newGameObject = Instantiate(prefab);
        RectTransform rect = newGameObject.GetComponent<RectTransform>();
        // Passing false keeps the prefab's local layout under the UI parent.
        rect.SetParent(Parent, false);
        rect.anchoredPosition = Vector2.zero;
        // The suffix is the index the object will take in its type list.
        newGameObject.name = prefab.name + "-" + _pooledCoinObjects[type].Count;

        newGameObject.gameObject.SetActive(false);

        _pooledCoinObjects[type].Add(newGameObject);
        return newGameObject;
    }
    #endregion
}
