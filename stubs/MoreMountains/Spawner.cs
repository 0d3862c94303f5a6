// Stand-in for the runner asset's spawners (MoreMountains.InfiniteRunnerEngine): Spawner takes pieces
// from the ObjectPooler beside it; DistanceSpawner lays pieces one after another along its right axis;
// MovingObject moves a piece each frame; ReactivateOnSpawn brings a collection back when its piece
// is spawned again. Whether the game is in progress is for the subclasses to check.
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.InfiniteRunnerEngine
{
    public class Spawner : MonoBehaviour
    {
        public bool OnlySpawnWhileGameInProgress = true;
        protected ObjectPooler _objectPooler;

        protected virtual void Awake()
        {
            _objectPooler = GetComponent<ObjectPooler>();
        }

        /// <summary>Takes a piece from the pooler, places it at position and activates it (null when the
        /// pooler has none). The scripts pass triggerObjectActivation false and report the spawn to the
        /// piece's PoolableObject themselves.</summary>
        public virtual GameObject Spawn(Vector3 position, bool triggerObjectActivation)
        {
            if (_objectPooler == null) _objectPooler = GetComponent<ObjectPooler>();
            GameObject go = _objectPooler != null ? _objectPooler.GetPooledGameObject() : null;
            if (go == null) return null;
            go.transform.position = position;
            go.SetActive(true);
            return go;
        }
    }

    public abstract class DistanceSpawner : Spawner
    {
        public enum GapOriginModes { Self, Relative }

        public GapOriginModes GapOrigin = GapOriginModes.Self;
        public Vector3 MinimumGap = new Vector3(1f, 0f, 0f);
        public Vector3 MaximumGap = new Vector3(1f, 0f, 0f);
        /// <summary>Per axis, a position offset is kept between these when MinimumClamp is below
        /// MaximumClamp on that axis (equal values leave the axis free).</summary>
        public Vector3 MinimumClamp;
        public Vector3 MaximumClamp;
        public Vector3 MinimumSize = Vector3.one;
        public Vector3 MaximumSize = Vector3.one;
        public bool PreserveRatio = false;
        public bool SpawnRotatedToDirection = false;

        protected Transform _lastSpawnedTransform;
        /// <summary>Half the size of the last piece along the right axis: once its centre has passed
        /// this far behind the spawner, the next piece is due.</summary>
        protected float _nextSpawnDistance;
        protected Vector3 _gap = Vector3.zero;

        protected virtual void Update()
        {
            if (_lastSpawnedTransform == null || !_lastSpawnedTransform.gameObject.activeInHierarchy
                || transform.InverseTransformPoint(_lastSpawnedTransform.position).x + _nextSpawnDistance <= 0f)
                DistanceSpawn(transform.position + transform.rotation * ClampedPosition(MMMaths.RandomVector3(MinimumGap, MaximumGap)));
        }

        /// <summary>Spawns a piece at spawnPosition and remembers it.</summary>
        protected abstract void DistanceSpawn(Vector3 spawnPosition);

        /// <summary>Gives the piece a random scale between MinimumSize and MaximumSize.</summary>
        protected abstract void MakeNewScale(GameObject go);

        protected virtual Vector3 ClampedPosition(Vector3 offset)
        {
            for (int i = 0; i < 3; i++)
                if (MinimumClamp[i] < MaximumClamp[i]) offset[i] = Mathf.Clamp(offset[i], MinimumClamp[i], MaximumClamp[i]);
            return offset;
        }

        /// <summary>position clamped by its offset from origin.</summary>
        protected virtual Vector3 ClampedPositionRelative(Vector3 position, Vector3 origin) => origin + ClampedPosition(position - origin);
    }

    public class MovingObject : MonoBehaviour
    {
        /// <summary>Units per second.</summary>
        public float Speed = 1f;
        public Vector3 Direction = Vector3.left;

        public virtual void SetDirection(Vector3 newDirection) => Direction = newDirection;

        protected virtual void Update() => Move();

        /// <summary>Moves the object one frame's worth along Direction.</summary>
        public virtual void Move() => transform.Translate(Direction * (Speed * Time.deltaTime), Space.World);
    }

    public class ReactivateOnSpawn : MonoBehaviour
    {
        /// <summary>Activates this object and everything under it (pickups taken on the last run).</summary>
        public virtual void Reactivate()
        {
            foreach (var t in GetComponentsInChildren<Transform>(true)) t.gameObject.SetActive(true);
        }
    }
}
