/*
 * Deactivates a pooled object once it lies far enough behind the main camera along z, while the
 * first playable character is alive, and resets its ResetableGameObject children.
 */
using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;
using UnityEngine;

namespace MiveVex
{
    [RequireComponent(typeof(PoolableObject))]
    [RequireComponent(typeof(BoxCollider))]
    public class OutOfCameraRecycle : MonoBehaviour
    {
        private float DestroyBehindBoundsZ = 50;

        private PoolableObject po;

        private Bounds boxBounds;
        private ResetableGameObject[] elements;

        private void Awake()
        {
            po = GetComponent<PoolableObject>();
            // World-space bounds are captured once here, so later scale changes are not reflected.
            boxBounds = GetComponent<BoxCollider>().bounds;
            elements = GetComponentsInChildren<ResetableGameObject>(true);
        }

        public void FixedUpdate()
        {
            // For example, with z at 0, a depth of 10 and the margin of 50, this fires once the
            // camera's z exceeds 70.
            if (transform.position.z + boxBounds.size.z * 2 + DestroyBehindBoundsZ < Camera.main.transform.position.z &&
                LevelManager.Instance.CurrentPlayableCharacters != null &&
                LevelManager.Instance.CurrentPlayableCharacters[0] != null &&
                !LevelManager.Instance.CurrentPlayableCharacters[0].isDead)
            {
                // Deactivates first, then calls OnUnspawn on every ResetableGameObject found in
                // Awake, including those that were inactive then.
                po.gameObject.SetActive(false);
                for (int i = 0; i < elements.Length; i++)
                {
                    elements[i].OnUnspawn();
                }
            }
        }
    }
}
