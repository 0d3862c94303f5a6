/*
 * Spawns the endless track's sections ahead of the player from a pooler and steers difficulty by
 * how far the track has been laid. Each frame Update runs CheckSpawn, which places a pooled
 * section at the far end of the last one once that section's origin falls behind the main camera.
 * It then runs CheckDifficulty, which reads the last section's z to insert a coin map and switch
 * the pooler's difficulty, or to place the finish map and stop both checks. LastSpawnedTransform
 * is the shared chain head: each placement reads its position and bounds, then replaces it.
 * SpawnFlyFeverMap places a separate map during flight without touching that chain.
 */
using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;
using UnityEngine;
using System.Collections.Generic;
using MiveVex.Pool;
using MiveVex.State;

namespace MiveVex
{
    public class SRunnerSpawner : Spawner
    {
        /// <summary>
        /// Bounds of the extra z spacing Spawn adds between consecutive sections, floored to a
        /// whole unit; with the defaults 0 and 5 the gap is a whole number from 0 to 5.
        /// </summary>
        public float MinimumZGap;
        public float MaximumZGap = 5f;

        public float DistanceToChangeEasyLevel = 300f;
        public float DistanceToChangeNormalLevel = 500f;
        public float DistanceToChangeHardLevel = 1000f;
        public float DistanceToChangeHardcoreLevel = 1500f;
        /// <summary>
        /// Overwritten in Awake by the chapter goal unless the chapter is in infinity mode;
        /// CheckDifficulty places the finish once the last section reaches 100 units before it, so
        /// with 3000 that happens at z 2900.
        /// </summary>
        public float DistanceToEnd = 3000f;
        
        [Space(10), Header("Player Max Velocity by level")]
        float EasyMaxVelocity = 9f;
        float NormalMaxVelocity = 10f;
        float HardMaxVelocity = 10.5f;
        float HardcoreMaxVelocity = 11f;
        float InfinityMaxVelocity = 12f;

        /// <summary>
        /// When set, each new section is shifted in y by Random.Range(MinGapY, MaxGapY) floored to
        /// a whole number, e.g. a roll of 2.7 raises it by 2.
        /// </summary>
        public bool hasGapYPosition;
        public float MinGapY;
        public float MaxGapY;
        /// <summary>
        /// Set from the chapter in Awake; in infinity mode CheckDifficulty never places the finish
        /// map, so isGameEnd stays false and spawning continues.
        /// </summary>
        public bool isInfinityMode = false;

        /// <summary>
        /// The setter also publishes the section to LevelManager.lastSpawnedMap; code that writes
        /// _lastSpawnedTransform directly (CheckSpawn's pause reset, Spawn's null result) leaves
        /// that copy unchanged.
        /// </summary>
        public Transform LastSpawnedTransform
        {
            get => _lastSpawnedTransform;
            set
            {
                _lastSpawnedTransform = value;
                LevelManager.Instance.lastSpawnedMap = value;
            }
        }
        protected Transform _lastSpawnedTransform;
        
        public bool hideDeco = false;
        /// <summary>
        /// Reused buffer for SpawnFlyFeverMap, cleared before each fill so it only holds one map's
        /// components; _cashedResetables plays the same role for RespawnSection.
        /// </summary>
        public List<ResetableGameObject> _cashedFeverMapList = null;
        private List<IResetable> _cashedResetables = new List<IResetable>();

        protected MultipleObjectPooler _SRunPooler;
        
        DataManagerBase dataManager = null;

        bool isGameEnd = false;

        /// <summary>
        /// Chapter settings come from GameDataManager when it exists; otherwise the scene test
        /// manager is used and DistanceToEnd and isInfinityMode keep their inspector values.
        /// _SRunPooler is cast from _objectPooler as it stands after base.Awake, so if that pooler
        /// is not a MultipleObjectPooler the cast gives null, CurrentDifficulty reports SUPER_EASY
        /// and CheckDifficulty returns at once.
        /// </summary>
        protected override void Awake()
        {
            if (GameDataManager.IsExist())
            {
                dataManager = GameDataManager.Instance;
                if (dataManager.userData != null)
                {
                    if (dataManager.userData.GetSelectedChapter() != null)
                    {
                        if (!GameDataManager.Instance.GetCurrChapterLevel().isInfinityMode)
                        {
                            DistanceToEnd = dataManager.userData.GetSelectedChapter().goalDistance;
                        }
                        isInfinityMode = GameDataManager.Instance.GetCurrChapterLevel().isInfinityMode;
                    }
                }
            }
            else
            {
                dataManager = SceneTestGameDataManager.Instance;
            }

            base.Awake();
            _SRunPooler = _objectPooler as MultipleObjectPooler;
            _cashedFeverMapList = new List<ResetableGameObject>();
        }

        /// <summary>
        /// Initialization
        /// </summary>
        protected virtual void Start()
        {
            // _objectPooler is read again from this GameObject here, after Awake has already
            // derived _SRunPooler from the earlier value.
            _objectPooler = this.gameObject.GetComponent<ObjectPooler>();

            LevelManager.Instance.LastSpawner = this;
        }

        /// <summary>
        /// Checks if it's time for a new level section to spawn and spawns one if needed
        /// </summary>
        protected virtual void Update()
        {
            // isGameEnd is set once the finish map is placed, which stops both spawning and
            // difficulty changes for the rest of the run.
            if (!isGameEnd)
            {
                CheckSpawn();
                CheckDifficulty();
            }
        }

        /// <summary>
        /// Falls back to SUPER_EASY while no pooler is available, so callers always get a value.
        /// </summary>
        public SRunMapDifficulty CurrentDifficulty()
        {
            if (_objectPooler == null || _SRunPooler == null)
            {
                return SRunMapDifficulty.SUPER_EASY;
            }
            
            return _SRunPooler.CurrentDifficulty;
        }

        protected virtual void CheckDifficulty()
        {
            // LastSpawnedTransform is null before the first section and while the game is not in
            // progress, so nothing happens then.
            if (LastSpawnedTransform == null || _SRunPooler == null || LevelManager.Instance.CurrentPlayableCharacters == null)
                return;
            
            // The finish test comes first so it wins over the difficulty branches: with
            // DistanceToEnd 3000, a last section at z 2900 or beyond places the finish map through
            // SpawnCoinMap with HARDCORE and ends spawning.
            if (!isInfinityMode && LastSpawnedTransform.position.z >= DistanceToEnd - 100f) 
            {
                SpawnCoinMap(SRunMapDifficulty.HARDCORE);
                isGameEnd = true;
            }
            else if (LastSpawnedTransform.position.z >= 300f) // 하드코어 난이도
            {
                // Comparing against the current difficulty makes the switch happen once: the first
                // frame at z 300 or beyond inserts a HARD coin map and moves the pooler to
                // HARDCORE, after which this test fails on later frames.
                if (CurrentDifficulty() != SRunMapDifficulty.HARDCORE)
                {
                    SpawnCoinMap(SRunMapDifficulty.HARD);
                    _SRunPooler.ChangeDifficulty(SRunMapDifficulty.HARDCORE);
                }
            }
            else if (LastSpawnedTransform.position.z > DistanceToChangeEasyLevel) // 이지 난이도
            {
                // Same one-time pattern: a SUPER_EASY coin map is inserted just before the pooler
                // is switched to EASY.
                if (CurrentDifficulty() != SRunMapDifficulty.EASY)
                {
                    SpawnCoinMap(SRunMapDifficulty.SUPER_EASY);
                    _SRunPooler.ChangeDifficulty(SRunMapDifficulty.EASY);
                }
            }
        }

        /// <summary>
        /// Places one extra section flush against the end of the last one, without the random z gap
        /// Spawn adds: with the last section at z 120 and bounds depth 40, the new one starts at z
        /// 160. Coin maps come from CoinMapPool by difficulty and HARDCORE selects the finish map;
        /// a missing key leaves go null, so nothing is placed and the chain head stays. Needs a
        /// non-null last section carrying an ObjectBounds component.
        /// </summary>
        protected virtual void SpawnCoinMap(SRunMapDifficulty diff)
        {
            //Generate spawn position
            float prevPosMinusExtent = _lastSpawnedTransform.GetComponent<ObjectBounds>().GetBounds().size.z;

            int yOffset = 0;
            if (hasGapYPosition)
            {
                yOffset = Mathf.FloorToInt(Random.Range(MinGapY, MaxGapY));
            }
            Vector3 spawnPosition = new Vector3(
                _lastSpawnedTransform.position.x,
                _lastSpawnedTransform.position.y + yOffset,
                _lastSpawnedTransform.position.z + prevPosMinusExtent
            );

            GameObject go = null;

            switch (diff)
            {
                case SRunMapDifficulty.SUPER_EASY:
                    _SRunPooler.CoinMapPool.TryGetValue(SRunMapDifficulty.SUPER_EASY, out go);
                    break;
                case SRunMapDifficulty.EASY:
                    _SRunPooler.CoinMapPool.TryGetValue(SRunMapDifficulty.EASY, out go);
                    break;
                case SRunMapDifficulty.NORMAL:
                    _SRunPooler.CoinMapPool.TryGetValue(SRunMapDifficulty.NORMAL, out go);
                    break;
                case SRunMapDifficulty.HARD:
                    _SRunPooler.CoinMapPool.TryGetValue(SRunMapDifficulty.HARD, out go);
                    break;
                case SRunMapDifficulty.HARDCORE:
                    go = _SRunPooler.FinishhMap;
                    break;
                default:
                    go = null;
                    break;
            }


            // Fly items are cleared from the previous section before the chain head moves on,
            // since after the reassignment that section is no longer reachable here.
            if (go != null)
            {
                go.transform.SetPositionAndRotation(spawnPosition, Quaternion.identity);
                go.SetActive(true);
                RespawnSection(go);
                RemoveLastMapFlyItem(LastSpawnedTransform);
                LastSpawnedTransform = go.transform;
            }
        }

        /// <summary>
        /// Hides the fly items under the given section; GetComponentsInChildren without an argument
        /// only finds active children.
        /// </summary>
        protected virtual void RemoveLastMapFlyItem(Transform lastMap)
        {
            ItemComponent[] items = lastMap.GetComponentsInChildren<ItemComponent>();
            for (int i = 0; i < items.Length; i++)
            {
                if (items[i].Type == ItemType.Fly)
                {
                    items[i].gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Every frame, checks whether a new level section should be spawned
        /// </summary>
        protected virtual void CheckSpawn()
        {
            // if the spawner only spawns during gameplay, and the game isn't in progress, we do nothing and exit
            if (OnlySpawnWhileGameInProgress && (GameManager.Instance.Status != GameManager.GameStatus.GameInProgress))
            {
                // Dropping the chain head while paused or over means the next in-progress frame
                // starts a fresh chain at the spawner's own position.
                Debug.Log("_lastSpawnedTransform is NUll");
                _lastSpawnedTransform = null;
                return;
            }
            
            // if this spawner hasn't spawned anything yet, we do it and exit
            if (_lastSpawnedTransform == null || !_lastSpawnedTransform.gameObject.activeInHierarchy)
            {
                Spawn (this.transform.position);
                return;
            }
            
            // A new section is added only when the last one's origin is behind the main camera in
            // z, so at most one section is added per frame.
            if (_lastSpawnedTransform.position.z < Camera.main.transform.position.z)
            {
                // While the tutorial is not finished, each new section advances the in-game UI's
                // rail index.
                if (!Tutorial.IsAllComplete())
                {
                    InGameUICanvasComp.Instance.AddRailIndex();
                }
                
                //Generate spawn position
                float prevPosMinusExtent = _lastSpawnedTransform.GetComponent<ObjectBounds>().GetBounds().size.z;

                int yOffset = 0;
                if (hasGapYPosition)
                {
                    yOffset = Mathf.FloorToInt(Random.Range(MinGapY, MaxGapY));
                }
                Vector3 spawnPosition = new Vector3(
                    _lastSpawnedTransform.position.x,
                    _lastSpawnedTransform.position.y + yOffset,
                    _lastSpawnedTransform.position.z + prevPosMinusExtent
                );
                
                GameObject go = Spawn(spawnPosition);
                
                // 하드 코어 난이도 부터는 비행 아이템 제외
                if (go != null && CurrentDifficulty() == SRunMapDifficulty.HARDCORE)
                {
                    List<ResetableGameObject> List = new List<ResetableGameObject>();
                    go.GetComponentsInChildren<ResetableGameObject>(true, List);
                    for (int i = 0; i < List.Count; i++)
                    {
                        if (List[i] is ItemComponent)
                        {
                            ItemComponent itemComponent = List[i] as ItemComponent;
                            if (itemComponent.Type == ItemType.Fly)
                            {
                                itemComponent.gameObject.SetActive(false);
                            } else if (itemComponent.Type == ItemType.Rocket) {
                                itemComponent.gameObject.SetActive(false);
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Spawns a new level at the specified level position and, if needed, adjusts its position
        /// </summary>
        /// <param name="spawnPosition">Spawn position.</param>
        protected virtual GameObject Spawn(Vector3 spawnPosition)
        {
            // Takes an object from the base pooled spawn, resets its pieces, adds the random z gap
            // and makes it the new chain head. A null from the pool clears the head so CheckSpawn
            // retries from the spawner position next frame; a spawned object without
            // PoolableObject throws.
            GameObject go = Spawn(spawnPosition, false);

            // if we don't have a game object, we do nothing and exit
            if (go == null)
            {
                _lastSpawnedTransform = null;
                return null;
            }
            
            // if what we just spawned doesn't have a PoolableObject component, we throw
            if (go.GetComponent<PoolableObject>() == null)
            {
                throw new System.Exception(this.gameObject.name + " is trying to spawn objects that don't have a PoolableObject component.");
            }
            RespawnSection(go);

            // The gap is skipped for the first section of a chain so it sits exactly at the spawn
            // position; otherwise, with bounds 0 and 5 and a roll of 3.6, the section moves 3
            // units further along z.
            if (_lastSpawnedTransform != null)
            {
                //Update spawn position based on Min-Max Gap values
                go.transform.localPosition += new Vector3(0f, 0f, GetRandomFloor(MinimumZGap, MaximumZGap));
            }
            
            LastSpawnedTransform = go.transform;
            
            return go;
        }

        /// <summary>
        /// Places a fever map for flight: x from the map the player last entered, y at that map's y
        /// plus FlyState._flyYPosition minus 2.5, z at the current character. It is reset like a
        /// section but never becomes LastSpawnedTransform.
        /// </summary>
        public void SpawnFlyFeverMap() {
            Vector3 spawnPosition = new Vector3(
                LevelManager.Instance.LastEnterMap.transform.position.x, // 마지막 맵의 x 위치
                LevelManager.Instance.LastEnterMap.transform.position.y + FlyState._flyYPosition - 2.5f, // 마지막 맵의 y 위치 + 비행시 Y 위치 - 플레이어 Offset y 만큼
                LevelManager.Instance.CurrentPlayingCharacter.transform.position.z // 플레이어의 z 위치
            );

            GameObject go = null;

            go = _SRunPooler.GetFlyFeverMap();

            if (go != null)
            {
                go.transform.position = spawnPosition;
                go.SetActive(true);
                _cashedFeverMapList.Clear();
                go.GetComponentsInChildren<ResetableGameObject>(true, _cashedFeverMapList);
                for (int i = 0; i < _cashedFeverMapList.Count; i++)
                {
                    _cashedFeverMapList[i].OnRespawn();
                }
            }
        }

        /// <summary>
        /// A pooled section comes back in its start state: every resetable piece on it (coins,
        /// obstacles, panels), inactive ones included, is respawned.
        /// </summary>
        protected virtual void RespawnSection(GameObject section)
        {
            _cashedResetables.Clear();
            section.GetComponentsInChildren(true, _cashedResetables);
            for (int i = 0; i < _cashedResetables.Count; i++)
            {
                _cashedResetables[i].OnRespawn();
            }
        }

        /// <summary>
        /// Floors a float drawn by Random.Range(min, max), so the result is a whole number; 4.9
        /// becomes 4.
        /// </summary>
        private static float GetRandomFloor(float min, float max)
        {
            return Mathf.Floor(Random.Range(min, max));
        }
    }
}
