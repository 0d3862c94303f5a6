// Stand-in for the runner asset's SimpleObjectPooler and PoolingMethods (MoreMountains.Tools), built
// on src's ObjectPooler: a pool of inactive copies of one prefab kept under a waiting-pool object.
using System.Collections.Generic;
using UnityEngine;

namespace MoreMountains.Tools
{
    /// <summary>How MultipleObjectPooler picks its next piece.</summary>
    public enum PoolingMethods { OriginalOrder, OriginalOrderSequential, RandomPoolSizeBased, RandomCompletelyRandom }

    public class SimpleObjectPooler : ObjectPooler
    {
        /// <summary>The prefab copied into the pool (a blank object when none is set).</summary>
        public GameObject GameObjectToPool;
        public int PoolSize = 20;
        /// <summary>When every copy is in use: true makes a new one, false hands out the copies again
        /// in turn.</summary>
        public bool PoolCanExpand = true;

        protected GameObject _waitingPool;
        protected List<GameObject> _pooledGameObjects;
        private int _nextReused;

        /// <summary>Fills the pool up to PoolSize inactive copies (run by Start, or by the first request).</summary>
        protected override void FillObjectPool()
        {
            if (_waitingPool == null)
                _waitingPool = new GameObject("[SimpleObjectPooler] " + (GameObjectToPool != null ? GameObjectToPool.name : name));
            if (_pooledGameObjects == null) _pooledGameObjects = new List<GameObject>();
            _pooledGameObjects.RemoveAll(o => o == null);
            while (_pooledGameObjects.Count < PoolSize) AddOneObjectToThePool();
        }

        protected virtual GameObject AddOneObjectToThePool()
        {
            GameObject obj = GameObjectToPool != null ? Instantiate(GameObjectToPool) : new GameObject("PooledObject");
            obj.SetActive(false);
            obj.transform.SetParent(_waitingPool.transform);
            obj.name = (GameObjectToPool != null ? GameObjectToPool.name : "PooledObject") + "-" + _pooledGameObjects.Count;
            _pooledGameObjects.Add(obj);
            return obj;
        }

        /// <summary>An inactive copy from the pool; never null.</summary>
        public override GameObject GetPooledGameObject()
        {
            if (_pooledGameObjects == null || _waitingPool == null) FillObjectPool();
            _pooledGameObjects.RemoveAll(o => o == null);
            foreach (var obj in _pooledGameObjects)
                if (!obj.activeInHierarchy) return obj;
            if (PoolCanExpand || _pooledGameObjects.Count == 0) return AddOneObjectToThePool();
            _nextReused %= _pooledGameObjects.Count;
            return _pooledGameObjects[_nextReused++];
        }
    }
}
