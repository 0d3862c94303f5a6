/*
 * Data containers for the map pieces of a runner level. A ScriptableObject describes one
 * rail-and-obstacle set and can convert itself into a plain serializable SRunMapObject. Further
 * types hold decoration and fly-fever map entries. SRunnerMapAsset groups map lists by difficulty,
 * each with one coin map. MapSize is derived from the rail prefab's BoxCollider depth, and name
 * joins the size, difficulty and prefab names into a readable label. Apart from these derived
 * properties the types hold only fields.
 */
using System.Text;
using System.Collections.Generic;

using UnityEngine;

namespace MiveVex.Pool
{
    [CreateAssetMenu(menuName = "S Runner Rail Obstacle Set")]
    [System.Serializable]
    public class SRunMapObjectScriptable : ScriptableObject
    {
        /// <summary>
        /// Private and without SerializeField, so Unity does not serialize it, and PoolSize returns
        /// 1.
        /// </summary>
        private int poolSize = 1;

        public SRunMapDifficulty difficulty;
        public GameObject RailPrefab;
        public GameObject ObstaclesPrefab;

        public int MapSize
        {
            // The cast binds before the division, so size.z is truncated and then integer-divided.
            // For example, a depth of 75.9 becomes 75, then 3. This needs RailPrefab assigned and
            // carrying a BoxCollider.
            get { return (int) RailPrefab.GetComponent<BoxCollider>().size.z / 20; }
        }

        public int PoolSize
        {
            get { return poolSize; }
        }

        /// <summary>
        /// The new modifier hides UnityEngine.Object.name only when accessed through this type. For
        /// a rail depth of 60 it yields "Size3 " + difficulty + "-" + rail name + "-" + obstacle
        /// name. A null prefab leaves its slot empty between the dashes.
        /// </summary>
        public new string name
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("Size");
                sb.Append(MapSize);
                sb.Append(" ");
                sb.Append(difficulty.ToString());
                sb.Append("-");
                if (RailPrefab != null)
                {
                    sb.Append(RailPrefab.name);
                }

                sb.Append("-");
                if (ObstaclesPrefab != null)
                {
                    sb.Append(ObstaclesPrefab.name);
                }

                return sb.ToString();
            }
        }

        /// <summary>
        /// Copies the three fields into a plain object. The prefab references are shared, and
        /// poolSize is not copied, but both types start it at 1.
        /// </summary>
        public SRunMapObject Convert()
        {
            return new SRunMapObject()
            {
                difficulty = difficulty,
                RailPrefab = RailPrefab,
                ObstaclesPrefab = ObstaclesPrefab,
            };
        }
    }

    /// <summary>
    /// A plain serializable class, so lists of it are stored inline inside SRunnerMapAsset.
    /// </summary>
    [System.Serializable]
    public class SRunMapObject
    {
        private int poolSize = 1;

        public SRunMapDifficulty difficulty;
        public GameObject RailPrefab;
        public GameObject ObstaclesPrefab;

        public int MapSize
        {
            get { return (int) RailPrefab.GetComponent<BoxCollider>().size.z / 20; }
        }


        public int PoolSize
        {
            get { return poolSize; }
        }

        /// <summary>
        /// Builds the same label as SRunMapObjectScriptable.name, with the same dependence on
        /// MapSize.
        /// </summary>
        public string name
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("Size");
                sb.Append(MapSize);
                sb.Append(" ");
                sb.Append(difficulty.ToString());
                sb.Append("-");
                if (RailPrefab != null)
                {
                    sb.Append(RailPrefab.name);
                }

                sb.Append("-");
                if (ObstaclesPrefab != null)
                {
                    sb.Append(ObstaclesPrefab.name);
                }

                return sb.ToString();
            }
        }
    }

    [System.Serializable]
    public class SRunDecoObject
    {
        public GameObject DecoPrefab;
        /// <summary>
        /// Set by hand rather than derived from a collider.
        /// </summary>
        public int MapSize = 3;
    }

    [System.Serializable]
    public class SRunFlyFeverMap
    {
        public int MapSize = 3;
        public GameObject FlyMapPrefab;

        /// <summary>
        /// Requires FlyMapPrefab to be assigned, since its name is read without a null check.
        /// </summary>
        public string name
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("Size");
                sb.Append(MapSize);
                sb.Append(" ");
                sb.Append(FlyMapPrefab.name);
                return sb.ToString();
            }
        }
    }

    [CreateAssetMenu(menuName = "S Runner Map Asset")]
    public class SRunnerMapAsset : ScriptableObject
    {
        /// <summary>
        /// Header and Space attributes only group these fields in the inspector.
        /// </summary>
        [Header("First Rail Map")]
        public GameObject FirstRailMap;

        [Header("Super Easy Map Prefab List")]
        public List<SRunMapObject> SuperEasyMapList;

        [Header("Super Easy Coin Map")]
        public SRunMapObject SuperEasyCoinMap;

        [Header("Easy Map Prefab List")]
        public List<SRunMapObject> EasyMapList;

        [Header("Easy Coin Map")]
        public SRunMapObject EasyCoinMap;

        [Header("Normal Map Prefab List")]
        public List<SRunMapObject> NormalMapList;

        [Header("Normal Coin Map")]
        public SRunMapObject NormalCoinMap;

        [Header("Hard Map Prefab List")]
        public List<SRunMapObject> HardMapList;

        [Header("Hard Coin Map")]
        public SRunMapObject HardCoinMap;

        [Header("HardCore Map Prefab List")]
        public List<SRunMapObject> HardCoreMapList;

        [Header("HardCore Coin Map")]
        public SRunMapObject HardCoreCoinMap;

        [Header("Fly Fever Map Prefab List")]
        [Space(10)]
        public List<SRunFlyFeverMap> FlyFeverMapList;

        public float FlyMapAppearanceProbability = 10f;
    }
}
