/*
 * Loads a map asset for the selected level, or the infinite-mode asset, and builds inactive copies
 * of its rail maps grouped by difficulty. It also builds fever maps, a coin map per difficulty and
 * one finish map. Each rail copy gets its obstacles and a decoration child, picked from the theme
 * by the copy's collider length and the difficulty being built. ChangeDifficulty swaps which
 * difficulty's list backs _pooledGameObjects, and GetPooledGameObject returns a special first map
 * on its first call and then walks that list in a cycle. Copies are matched by name, and Awake
 * must run before any getter because every pool is built there.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MoreMountains.Tools
{
    /// <summary>
    /// The base Awake registers this instance as ObjectPooler.Instance, and the base Start calls
    /// the empty FillObjectPool, so all pool filling happens in this class's Awake.
    /// </summary>
    public class MultipleObjectPooler : ObjectPooler
    {
        /// <summary>
        /// When true and no GameDataManager singleton exists, each pooled map with obstacles also
        /// gets a random penguin from penguinPrefabs. When a game manager is running, this does
        /// nothing.
        /// </summary>
        [Header("Only offline editor test")]
        public bool penquinTest = true;
        public GameObject[] penguinPrefabs;

        [Header("Map Asset file")]
        public MiveVex.Pool.SRunnerMapAsset mapAsset;
        /// <summary>
        /// GetBackgroundGameObject also reads this to pick decoration, so CreateLevelPool sets it
        /// temporarily while it builds each difficulty. It starts at the enum's default value.
        /// </summary>
        protected MiveVex.Pool.SRunMapDifficulty currentDifficulty;
        /// <summary>
        /// Holds whatever list the last SetMapPrefabList call chose. After Awake this is the
        /// HARDCORE list. ChangeDifficulty does not update it; only GetPoolObject does.
        /// </summary>
        protected List<MiveVex.Pool.SRunMapObject> MapPrefabList;
        /// <summary>
        /// The list the getters draw from. It is the same list object stored in _levelMapList for
        /// the current difficulty, so anything added through it stays with that difficulty. The
        /// exception is INFINITY_AFTER_HARDCORE, where it is a fresh merged list.
        /// </summary>
        protected List<GameObject> _pooledGameObjects;
        protected List<GameObject> _pooledGameObjectsOriginalOrder;
        /// <summary>
        /// Has keys only for difficulties whose map list was non-empty.
        /// </summary>
        protected Dictionary<MiveVex.Pool.SRunMapDifficulty, List<GameObject>> _levelMapList;
        /// <summary>
        /// Its values are null under the random pooling methods, because CreateLevelPool builds an
        /// ordered list only for the two OriginalOrder methods.
        /// </summary>
        protected Dictionary<MiveVex.Pool.SRunMapDifficulty, List<GameObject>> _levelMapListOriginalOrder;
        protected GameObject _waitingFlyMapPool;
        protected List<GameObject> _pooledFlyFeverMap;
        protected GameObject _waitingCoinMapPool;
        protected Dictionary<MiveVex.Pool.SRunMapDifficulty, GameObject> _pooledCoinMap;
        protected GameObject _finishMapParent;
        [HideInInspector]
        public GameObject FinishhMap;

        public MiveVex.Pool.SRunMapDifficulty CurrentDifficulty
        {
            get { return currentDifficulty; }
        }

        public Dictionary<MiveVex.Pool.SRunMapDifficulty, GameObject> CoinMapPool {
            get { return _pooledCoinMap; }
        }

        /// <summary>
        /// Counts every GetPooledGameObject call, including calls that return null. While it is
        /// zero, the next call returns _firstMap.
        /// </summary>
        public int SpawnCount { get; protected set; }
        /// <summary>
        /// Sets how CreateLevelPool orders the copies. In GetPooledGameObject, all four handled
        /// values share the same cyclic walk, and any other value yields null.
        /// </summary>
        public PoolingMethods PoolingMethod = PoolingMethods.RandomPoolSizeBased;

        /// <summary>
        /// Counts only the copies made by AddOneObjectToThePool. While it is zero, the next such
        /// call also builds _firstMap.
        /// </summary>
        public int InstantiateCount { get; protected set; }
        /// <summary>
        /// Parent of the most recently built difficulty pool. Copies added later at runtime go
        /// under it, whatever their difficulty.
        /// </summary>
        protected GameObject _waitingPool;

        /// <summary>
        /// Name of the last map handed out, which the random getters use to avoid an immediate
        /// repeat. It is empty when the last result was null.
        /// </summary>
        protected string _lastPooledObjectName;
        /// <summary>
        /// A cursor shared by two getters: GetGameObjectOrder only advances it, while
        /// GetPooledGameObjectOriginalOrder reads it and wraps it.
        /// </summary>
        protected int _currentIndex;

        // Unity function called when the object is loaded
        protected override void Awake()
        {
            RuntimePlatform platform = Application.platform;

            string mapPath = "";
            // Story levels build the path from the selected level index. Infinity mode always
            // loads the one fixed path.
            if (!Singleton<MiveVex.GameDataManager>.Instance.GetCurrChapterLevel().isInfinityMode)
            {
                string realIndex = "";
                // Level numbers are one-based and padded to two digits: selectedLevelIndex 4 gives
                // "05", and 12 gives "13".
                if ((Singleton<MiveVex.GameDataManager>.Instance.userData.selectedLevelIndex + 1) < 10)
                {
                    realIndex = "0" + (Singleton<MiveVex.GameDataManager>.Instance.userData.selectedLevelIndex + 1).ToString();
                }
                else
                {
                    realIndex = (Singleton<MiveVex.GameDataManager>.Instance.userData.selectedLevelIndex + 1).ToString();
                }

                // The scene part cycles every seven levels. For example, index 12 uses
                // GetSceneName(5), giving Level_13_, then that name, then _02.
                mapPath = "Level_" + realIndex + "_" + ChapterData.GetSceneName(Singleton<MiveVex.GameDataManager>.Instance.userData.selectedLevelIndex % 7) + "_02";
                Debug.Log(mapPath);
            }
            else
            {
                mapPath = "Level_" + "00" + "_" + "infinite";
            }
            // Resources.Load returns null when no asset exists at the path. Every pool builder
            // below reads mapAsset, so an asset must exist there.
            mapAsset = Resources.Load<MiveVex.Pool.SRunnerMapAsset>(mapPath);
            SpawnCount = 0;
            base.Awake();

            // The coin and finish maps built after this take their decoration from
            // currentDifficulty, which CreatMapPools restores to the value it had before the
            // build.
            CreatMapPools ();
            CreateFlyFeverMapPool ();
            CreateCoinMaps ();
            CreateFinishMap ();
        }

        protected void CreateFlyFeverMapPool()
        {
            _waitingFlyMapPool = new GameObject ("[FlyFeverMapPooler] Fever Maps");
            _pooledFlyFeverMap = new List<GameObject>();

            // Makes one inactive copy per fever entry, named after the entry, with no obstacles or
            // decoration added.
            foreach (var map in mapAsset.FlyFeverMapList) {
                GameObject obj = Instantiate (map.FlyMapPrefab);
                obj.gameObject.SetActive (false);
                obj.transform.parent = _waitingFlyMapPool.transform;
                obj.name = map.name;
                _pooledFlyFeverMap.Add(obj);
            }
        }

        protected void CreateCoinMaps ()
        {
            _waitingCoinMapPool = new GameObject ("[CoinMapPooler] Coin Maps");
            _pooledCoinMap = new Dictionary<MiveVex.Pool.SRunMapDifficulty, GameObject>();
            GameObject coinMap = null;

            // A coin map is pooled only for difficulties whose entry has a rail prefab, so
            // CoinMapPool may have no key for some difficulties.
            if (mapAsset.SuperEasyCoinMap.RailPrefab != null) {
                // coinMap is reused as the output slot; each AddOneObjectToRef call overwrites it
                // before it is stored.
                AddOneObjectToRef(_waitingCoinMapPool, mapAsset.SuperEasyCoinMap, ref coinMap );
                _pooledCoinMap.Add(MiveVex.Pool.SRunMapDifficulty.SUPER_EASY, coinMap );
            }

            if (mapAsset.EasyCoinMap.RailPrefab != null) {
                AddOneObjectToRef(_waitingCoinMapPool, mapAsset.EasyCoinMap, ref coinMap );
                _pooledCoinMap.Add(MiveVex.Pool.SRunMapDifficulty.EASY, coinMap );
            }
            if (mapAsset.NormalCoinMap.RailPrefab != null) {
                AddOneObjectToRef(_waitingCoinMapPool, mapAsset.NormalCoinMap, ref coinMap );
                _pooledCoinMap.Add(MiveVex.Pool.SRunMapDifficulty.NORMAL, coinMap );
            }
            if (mapAsset.HardCoinMap.RailPrefab != null) {
                AddOneObjectToRef(_waitingCoinMapPool, mapAsset.HardCoinMap, ref coinMap );
                _pooledCoinMap.Add(MiveVex.Pool.SRunMapDifficulty.HARD, coinMap );
            }
            if (mapAsset.HardCoreCoinMap.RailPrefab != null) {
                AddOneObjectToRef(_waitingCoinMapPool, mapAsset.HardCoreCoinMap, ref coinMap );
                _pooledCoinMap.Add(MiveVex.Pool.SRunMapDifficulty.HARDCORE, coinMap );
            }
        }

        protected void CreateFinishMap () {
            _finishMapParent = new GameObject ("[FinishMap]");
            // The finish map is its own copy of the HARDCORE coin map entry, kept under a separate
            // parent.
            AddOneObjectToRef (_finishMapParent, mapAsset.HardCoreCoinMap, ref FinishhMap);
        }

        public virtual void ChangeDifficulty(MiveVex.Pool.SRunMapDifficulty diff)
        {
            // Set first, so later decoration lookups and GetPoolObject use the new difficulty even
            // when the branch below keeps the old lists.
            currentDifficulty = diff;

            // INFINITY_AFTER_HARDCORE has no pool of its own. It merges every built difficulty
            // into new lists, in the dictionary's enumeration order.
            if (diff == MiveVex.Pool.SRunMapDifficulty.INFINITY_AFTER_HARDCORE)
            {
                List<GameObject> all = new List<GameObject>();
                foreach (var item in _levelMapList.Values)
                {
                    all.AddRange(item);
                }

                _pooledGameObjects = all;

                var newOrderedItem = new List<GameObject>();
                foreach (var item in _levelMapListOriginalOrder.Values)
                {
                    // Ordered lists are null under the random pooling methods, so they are
                    // skipped.
                    if (item != null)
                    {
                        newOrderedItem.AddRange(item);
                    }
                }

                _pooledGameObjectsOriginalOrder = newOrderedItem;
                return;
            }

            var map = new List<GameObject>();

            // TryGetValue writes null when the difficulty had no maps, and the previous lists then
            // stay in use. The new List created above is discarded either way.
            _levelMapList.TryGetValue(diff, out map);
            if (map != null)
            {
                // objCount is not reset here, so GetGameObjectOrder continues from its old
                // position in the new list, wrapping to 0 if that position is past the end.
                _pooledGameObjects = map;
            }

            var orderedMap = new List<GameObject>();

            _levelMapListOriginalOrder.TryGetValue(diff, out orderedMap);
            if (orderedMap != null)
            {
                _pooledGameObjectsOriginalOrder = orderedMap;
            }
        }

        protected virtual void CreatMapPools ()
        {
            _levelMapList = new Dictionary<MiveVex.Pool.SRunMapDifficulty, List<GameObject>>();
            _levelMapListOriginalOrder = new Dictionary<MiveVex.Pool.SRunMapDifficulty, List<GameObject>>();

            CreateLevelPool(MiveVex.Pool.SRunMapDifficulty.SUPER_EASY);
            CreateLevelPool(MiveVex.Pool.SRunMapDifficulty.EASY);
            CreateLevelPool(MiveVex.Pool.SRunMapDifficulty.NORMAL);
            CreateLevelPool(MiveVex.Pool.SRunMapDifficulty.HARD);
            CreateLevelPool(MiveVex.Pool.SRunMapDifficulty.HARDCORE);

            // Starts on SUPER_EASY. If SUPER_EASY had no maps, TryGetValue sets both lists to null
            // until ChangeDifficulty selects a difficulty that was built.
            _levelMapList.TryGetValue(MiveVex.Pool.SRunMapDifficulty.SUPER_EASY, out _pooledGameObjects);
            _levelMapListOriginalOrder.TryGetValue(MiveVex.Pool.SRunMapDifficulty.SUPER_EASY, out _pooledGameObjectsOriginalOrder);
        }

        protected virtual void SetMapPrefabList(MiveVex.Pool.SRunMapDifficulty difficulty)
        {
            switch (difficulty)
            {
                case MiveVex.Pool.SRunMapDifficulty.SUPER_EASY:
                    MapPrefabList = mapAsset.SuperEasyMapList;
                    break;
                case MiveVex.Pool.SRunMapDifficulty.EASY:
                    MapPrefabList = mapAsset.EasyMapList;
                    break;
                case MiveVex.Pool.SRunMapDifficulty.NORMAL:
                    MapPrefabList = mapAsset.NormalMapList;
                    break;
                case MiveVex.Pool.SRunMapDifficulty.HARD:
                    MapPrefabList = mapAsset.HardMapList;
                    break;
                case MiveVex.Pool.SRunMapDifficulty.HARDCORE:
                    MapPrefabList = mapAsset.HardCoreMapList;
                    break;
                // Any other value, including INFINITY_AFTER_HARDCORE, falls back to the SUPER_EASY
                // list.
                default:
                    MapPrefabList = mapAsset.SuperEasyMapList;
                    break;
            }
        }

        protected virtual void CreateLevelPool(MiveVex.Pool.SRunMapDifficulty difficulty)
        {
            SetMapPrefabList(difficulty);

            // An empty difficulty gets no parent object and no dictionary entry.
            if (MapPrefabList.Count == 0)
            {
                return;
            }
            _waitingPool = new GameObject("[SRunnerMapPooler] " + difficulty );
            _pooledGameObjects = new List<GameObject>();
            // Scenery is picked for the difficulty being built, then the previous one is restored.
            var previousDifficulty = currentDifficulty;
            currentDifficulty = difficulty;

            switch (PoolingMethod)
            {
                // Round-robin order: pool sizes A=2, B=1, C=3 give A, B, C, A, C, C. The loop ends
                // after a pass that adds nothing.
                case PoolingMethods.OriginalOrder:
                    bool notFinished = true;
                    _pooledGameObjectsOriginalOrder = new List<GameObject>();
                    int[] notInstanciatedAmount = new int[MapPrefabList.Count];
                    for (int i = 0; i < MapPrefabList.Count; i++)
                    {
                        notInstanciatedAmount[i] = MapPrefabList[i].PoolSize;
                    }
                    while (notFinished)
                    {
                        notFinished = false;
                        for (int j = 0; j < MapPrefabList.Count; j++)
                        {
                            if (notInstanciatedAmount[j] > 0)
                            {
                                AddOneObjectToThePool(_waitingPool, MapPrefabList[j], _pooledGameObjects);
                                notInstanciatedAmount[j]--;
                                notFinished = true;
                            }
                        }
                    }
                    break;
                // Grouped order: the same sizes give A, A, B, C, C, C.
                case PoolingMethods.OriginalOrderSequential:
                    _pooledGameObjectsOriginalOrder = new List<GameObject>();
                    foreach (MiveVex.Pool.SRunMapObject item in MapPrefabList)
                    {
                        for (int j = 0; j < item.PoolSize; j++)
                        {
                            AddOneObjectToThePool(_waitingPool, item, _pooledGameObjects);
                        }
                    }
                    break;
                // Also grouped by entry, like OriginalOrderSequential. i2 tracks the item's index,
                // so MapPrefabList[i2].PoolSize is the current item's size.
                default:
                    int i2 = 0;
                    foreach (MiveVex.Pool.SRunMapObject item in MapPrefabList) {
                        if (i2 > MapPrefabList.Count)
                        {
                            return;
                        }
                        for (int j = 0; j < MapPrefabList[i2].PoolSize; j++)
                        {
                            AddOneObjectToThePool(_waitingPool, item, _pooledGameObjects);
                        }
                        i2++;
                    }
                    break;
            }

            // Only the ordered methods fill _pooledGameObjectsOriginalOrder, using the same
            // objects in the same order as _pooledGameObjects.
            if (PoolingMethod == PoolingMethods.OriginalOrder || PoolingMethod == PoolingMethods.OriginalOrderSequential)
            {
                foreach (GameObject item in _pooledGameObjects)
                {
                    _pooledGameObjectsOriginalOrder.Add(item);
                }
            }

            currentDifficulty = previousDifficulty;

            // Dictionary.Add throws if this difficulty was already built, so each difficulty can
            // be built only once per pair of dictionaries.
            _levelMapList.Add(difficulty, _pooledGameObjects);
            _levelMapListOriginalOrder.Add(difficulty, _pooledGameObjectsOriginalOrder);
        }

        protected virtual GameObject AddOneObjectToThePool(GameObject parentGO, MiveVex.Pool.SRunMapObject so, List<GameObject> pool)
        {

            // A null entry adds nothing and leaves InstantiateCount unchanged.
            if (so == null)
                return null;
            GameObject railObject;
            // The pooler's very first copy also builds _firstMap, from FirstRailMap when the asset
            // has one, otherwise from this entry's rail prefab. _firstMap has no parent and
            // belongs to no pool.
            if (InstantiateCount == 0)
            {
                if (mapAsset.FirstRailMap == null)
                {
                    _firstMap = Instantiate(so.RailPrefab);
                }
                else
                {
                    _firstMap = Instantiate(mapAsset.FirstRailMap);
                }
                _firstMap.gameObject.SetActive(false);
                _firstMap.name = "First Map";

                // The decoration size is the collider length in whole units of 20. The (int) cast
                // applies before the division, so size.z of 65.5 gives 65 / 20 = 3. Rail prefabs
                // need a BoxCollider for this line.
                railObject = GetBackgroundGameObject((int)_firstMap.GetComponent<BoxCollider>().size.z / 20);
                if (railObject != null)
                {
                    GameObject deco = Instantiate(railObject);
                    deco.gameObject.SetActive(true);
                    deco.transform.parent = _firstMap.transform;
                    deco.transform.localPosition = new Vector3(0, 0, 0);
                    deco.name = "Deco";
                }

            }



            // Copies start inactive and carry the entry's name, which is what every lookup matches
            // on.
            GameObject obj = Instantiate(so.RailPrefab);
            obj.gameObject.SetActive(false);
            obj.transform.parent = parentGO.transform;
            obj.name = so.name;


            if (so.ObstaclesPrefab != null)
            {
                // Obstacles and decoration are set active, but they stay hidden under their
                // inactive parent until the map itself is activated.
                GameObject prefab = Instantiate(so.ObstaclesPrefab);
                prefab.gameObject.SetActive(true);
                prefab.transform.parent = obj.transform;
                prefab.transform.localPosition = Vector3.zero;

                if (penquinTest)
                {
                    // Runs only without a GameDataManager, as in an offline editor test. It adds
                    // one random penguin at world position (0, 0.5, 10), parented to the map.
                    if(!Singleton<MiveVex.GameDataManager>.IsExist() && penguinPrefabs != null && penguinPrefabs.Length > 0)
                    {
                        int lengthOfObject = penguinPrefabs.Length;
                        int rand = UnityEngine.Random.Range(0, lengthOfObject);
                        Instantiate(penguinPrefabs[rand], new Vector3(0, 0.5f, 10), Quaternion.identity, obj.transform);
                    }
                }


            }

            railObject = GetBackgroundGameObject((int)obj.GetComponent<BoxCollider>().size.z / 20);
            if (railObject != null)
            {
                GameObject deco = Instantiate(railObject);
                deco.gameObject.SetActive(true);
                deco.transform.parent = obj.transform;
                deco.transform.localPosition = Vector3.zero;
                deco.name = "Deco";
            }


            // Appends to the list passed in, which may be a dictionary value, so the pool for that
            // difficulty grows.
            pool.Add(obj);
            InstantiateCount++;

            return obj;
        }

        /// <summary>
        /// Builds a copy like AddOneObjectToThePool but skips the first-map and penguin steps. It
        /// adds to no list and leaves InstantiateCount unchanged; the copy goes to refGameObject
        /// and is also returned.
        /// </summary>
        protected virtual GameObject AddOneObjectToRef(GameObject parentGO, MiveVex.Pool.SRunMapObject so, ref GameObject refGameObject)
        {

            if (so == null)
                return null;

            GameObject obj = Instantiate(so.RailPrefab);
            obj.gameObject.SetActive(false);
            obj.transform.parent = parentGO.transform;
            obj.name = so.name;


            if (so.ObstaclesPrefab != null)
            {
                GameObject prefab = Instantiate(so.ObstaclesPrefab);
                prefab.gameObject.SetActive(true);
                prefab.transform.parent = obj.transform;
                prefab.transform.localPosition = Vector3.zero;

            }

            var railObject = GetBackgroundGameObject((int)obj.GetComponent<BoxCollider>().size.z / 20);
            if (railObject != null)
            {
                GameObject deco = Instantiate(railObject);
                deco.gameObject.SetActive(true);
                deco.transform.parent = obj.transform;
                deco.transform.localPosition = Vector3.zero;
                deco.name = "Deco";
            }
            refGameObject = obj;
            return obj;
        }

        public override GameObject GetPooledGameObject()
        {
            GameObject map = null;
            // The first call after Awake returns _firstMap and does not record its name.
            if (SpawnCount == 0)
            {
                map = _firstMap;
            }
            else
            {
                switch (PoolingMethod)
                {
                    // If one of these methods is selected, we'll pool an object...
                    case PoolingMethods.RandomPoolSizeBased:
                    case PoolingMethods.RandomCompletelyRandom:
                    case PoolingMethods.OriginalOrder:
                    case PoolingMethods.OriginalOrderSequential:
                        // All four methods share the same cyclic walk in GetGameObjectOrder; the
                        // method only changes how CreateLevelPool ordered the list.
                        map = GetGameObjectOrder(); // ... using the method defined by the user
                        break;
                    default:
                        map = null;
                        // otherwise we do nothing
                        break;
                }
                if (map != null)
                {
                    _lastPooledObjectName = map.name;
                }
                else
                {
                    _lastPooledObjectName = "";
                }
            }
            // Incremented even when map is null.
            SpawnCount++;


            return map;
        }

        /// <summary>
        /// Cursor for GetGameObjectOrder, kept across ChangeDifficulty calls.
        /// </summary>
        int objCount = 0;
        /// <summary>
        /// Advances before reading, so with three objects the calls return indexes 1, 2, 0, 1, and
        /// so on; with one object it always returns index 0. It does not check whether the object
        /// is already active, and it throws on an empty or null list.
        /// </summary>
        public GameObject GetGameObjectOrder()
        {
            objCount += 1;
            if (objCount >= _pooledGameObjects.Count)
            {
                objCount = 0;
            }
            _currentIndex++;
            return _pooledGameObjects[objCount];
        }

        public GameObject GetFlyFeverMap () {
            GameObject result = null;
            // Returns whatever sits at index 0 after MMLists.Shuffle, without checking whether it
            // is active. An empty fever list throws.
            MMLists.Shuffle (_pooledFlyFeverMap);
            result = _pooledFlyFeverMap [0];
            if (result == null)
                return null;
            else
                return result;
        }

        /// <summary>
        /// Wraps _currentIndex against the ordered list but reads _pooledGameObjects, so both lists
        /// must have the same length. The ordered list is null under the random methods, so this
        /// getter fits only the OriginalOrder methods.
        /// </summary>
        protected virtual GameObject GetPooledGameObjectOriginalOrder()
        {
            if (_currentIndex >= _pooledGameObjectsOriginalOrder.Count)
            {
                _currentIndex = 0;
            }
            // If the scheduled copy is in use, another idle copy with the same name is taken
            // instead. If there is none, a new copy of the same entry is built under _waitingPool.
            if (_pooledGameObjects[_currentIndex].activeInHierarchy)
            {
                GameObject toReturn = FindInactiveObject(_pooledGameObjects[_currentIndex].name, _pooledGameObjects);
                if (toReturn != null)
                {
                    _currentIndex++;
                    return toReturn;
                }
                // GetPoolObject looks the name up in the current difficulty's list. A name it
                // cannot find gives null, so no new copy is made.
                MiveVex.Pool.SRunMapObject typeToAdd = GetPoolObject(_pooledGameObjects[_currentIndex]);
                _currentIndex++;
                return AddOneObjectToThePool(_waitingPool, typeToAdd, _pooledGameObjects);
            }
            int i = _currentIndex;
            _currentIndex++;
            return _pooledGameObjects[i];
        }

        /// <summary>
        /// Built by the first AddOneObjectToThePool call and returned only by the first
        /// GetPooledGameObject call.
        /// </summary>
        protected GameObject _firstMap = null;

        /// <summary>
        /// Picks the theme list by currentDifficulty: SUPER_EASY and EASY share the easy list, HARD
        /// and HARDCORE share the hard list, and any other value uses easy. It returns the first
        /// entry whose MapSize equals size, in the order left by MMLists.Shuffle. With no match it
        /// logs and returns null, and the map gets no decoration.
        /// </summary>
        protected GameObject GetBackgroundGameObject(System.Int32 size)
        {
            var decoPrefabs = new List<MiveVex.Pool.SRunDecoObject>();
            switch (currentDifficulty)
            {
                case MiveVex.Pool.SRunMapDifficulty.SUPER_EASY:
                    decoPrefabs = Singleton<ThemeManager>.Instance.theme.EasyDecoPrefabList;
                    break;
                case MiveVex.Pool.SRunMapDifficulty.EASY:
                    decoPrefabs = Singleton<ThemeManager>.Instance.theme.EasyDecoPrefabList;
                    break;
                case MiveVex.Pool.SRunMapDifficulty.NORMAL:
                    decoPrefabs = Singleton<ThemeManager>.Instance.theme.NormalDecoPrefabList;
                    break;
                case MiveVex.Pool.SRunMapDifficulty.HARD:
                    decoPrefabs = Singleton<ThemeManager>.Instance.theme.HardDecoPrefabList;
                    break;
                case MiveVex.Pool.SRunMapDifficulty.HARDCORE:
                    decoPrefabs = Singleton<ThemeManager>.Instance.theme.HardDecoPrefabList;
                    break;
                default:
                    decoPrefabs = Singleton<ThemeManager>.Instance.theme.EasyDecoPrefabList;
                    break;
            }
            MMLists.Shuffle(decoPrefabs);
            var checkNoResult = false;
            foreach (var item in decoPrefabs)
            {
                if (item.MapSize.Equals(size))
                {
                    checkNoResult = true;
                    return item.DecoPrefab;
                }
            }

            if (!checkNoResult)
            {
                Debug.LogFormat("There is no DECO prefab that fits the size of '{0}' in thema asset file.", size);
            }

            return null;
        }

        /// <summary>
        /// Names handed out by the pool-size getter. It is never cleared.
        /// </summary>
        private Dictionary<string, bool> alreadySpawnCheckDic;
        /// <summary>
        /// Prefers idle copies whose name is neither the last one nor any name handed out before;
        /// copies share a name, so excluding a name excludes all of its copies. Once every name has
        /// been used, the first filter always finds nothing, and the fallback only excludes the
        /// last name. With maps A, B, C, the first three picks are distinct and later picks only
        /// avoid an immediate repeat.
        /// </summary>
        protected virtual GameObject GetPooledGameObjectPoolSizeBased()
        {
            if (alreadySpawnCheckDic == null)
            {
                alreadySpawnCheckDic = new Dictionary<string, bool>();
            }

            List<GameObject> weightedPool = new List<GameObject>();
            foreach (GameObject obj in _pooledGameObjects)
            {
                var objName = obj.name;
                if (!obj.activeInHierarchy && obj.name != _lastPooledObjectName && !alreadySpawnCheckDic.ContainsKey(obj.name))
                {
                    weightedPool.Add(obj);
                }
            }

            if (weightedPool.Count < 1)
            {
                Debug.Log("Not Enough ready map");
                foreach (GameObject obj in _pooledGameObjects)
                {
                    var objName = obj.name;
                    if (!obj.activeInHierarchy && obj.name != _lastPooledObjectName)
                    {
                        weightedPool.Add(obj);
                    }
                }
            }

            // If even the fallback found nothing, Random.Range(0, 0) returns 0 and the indexing
            // below throws.
            int rand = UnityEngine.Random.Range(0, weightedPool.Count);

            if (!alreadySpawnCheckDic.ContainsKey(weightedPool[rand].name))
            {
                alreadySpawnCheckDic.Add(weightedPool[rand].name, true);
            }

            return weightedPool[rand];
        }

        /// <summary>
        /// Reads MapPrefabList, which holds the list the last SetMapPrefabList call chose, not
        /// necessarily the current difficulty's list.
        /// </summary>
        protected virtual GameObject GetPooledGameObjectRandomBetweenObjects()
        {
            int objectType = UnityEngine.Random.Range(0, MapPrefabList.Count);
            int count = 0;
            // Rerolls while the pick matches the last name, at most once per pooled object, so a
            // single-entry list keeps its only entry.
            while (MapPrefabList[objectType].name == _lastPooledObjectName && count < _pooledGameObjects.Count)
            {
                objectType = UnityEngine.Random.Range(0, MapPrefabList.Count); // checking last spawned type to prevent same map continously spawned
                count++;
            }
            int placeholder = objectType + 1;
            bool gotSomething = false;
            // The loop body returns on its first pass. The result is an idle copy of the chosen
            // entry or, if all its copies are in use, a new copy added to the pool under
            // _waitingPool.
            while (!gotSomething && objectType != placeholder) // this loop tries all the pool types until it found free game objects or until all the pool type have been checked
            {
                if (objectType >= MapPrefabList.Count)
                {
                    objectType = 0;
                }
                GameObject toReturn = FindInactiveObject(MapPrefabList[objectType].name, _pooledGameObjects);
                if (toReturn != null)
                {
                    gotSomething = true;
                    return toReturn;
                }
                return AddOneObjectToThePool(_waitingPool, MapPrefabList[objectType], _pooledGameObjects);
            }
            return null;
        }

        /// <summary>
        /// Returns an inactive copy by name, otherwise a clone of one in use. The clone keeps the
        /// searched name and is returned inactive.
        /// </summary>
        public virtual GameObject GetPooledGameObjectOfType(string searchedName)
        {
            GameObject inactiveObject = FindInactiveObject(searchedName, _pooledGameObjects);
            if (inactiveObject != null)
            {
                return inactiveObject;
            }

            // When no copy is idle, this clones any copy with that name, even one in use. The
            // clone has no parent and is added to the current list, so it stays with this
            // difficulty.
            GameObject obj = FindObject(searchedName, _pooledGameObjects);
            if (obj == null)
            {
                return null;
            }

            GameObject obj2 = (GameObject)Instantiate(obj);
            obj2.name = obj.name;
            obj2.SetActive(false);
            _pooledGameObjects.Add(obj2);
            return obj2;
        }

        /// <summary>
        /// activeInHierarchy is false for a copy that is inactive itself or sits under an inactive
        /// parent. The first match in list order wins.
        /// </summary>
        protected GameObject FindInactiveObject(string searchedName, List<GameObject> list)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].name.Equals(searchedName) && !list[i].gameObject.activeInHierarchy)
                {
                    return list[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first idle object of any name.
        /// </summary>
        protected GameObject FindAnyInactiveObject(List<GameObject> list)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (!list[i].gameObject.activeInHierarchy)
                {
                    return list[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first object with the name, whether idle or not.
        /// </summary>
        protected GameObject FindObject(string searchedName, List<GameObject> list)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].name.Equals(searchedName))
                {
                    return list[i];
                }
            }
            return null;
        }

        protected MiveVex.Pool.SRunMapObject GetPoolObject(GameObject testedObject)
        {
            if (testedObject == null)
            {
                return null;
            }
            int i = 0;
            // As a side effect, this overwrites MapPrefabList with the current difficulty's list.
            // For INFINITY_AFTER_HARDCORE that is the SUPER_EASY list, so maps from other
            // difficulties are not found and null is returned.
            SetMapPrefabList(CurrentDifficulty);
            foreach (MiveVex.Pool.SRunMapObject mapObject in MapPrefabList)
            {
                if (testedObject.name.Equals(mapObject.name))
                {
                    return mapObject;
                }
                i++;
            }
            return null;
        }
    }
}
