/*
 * Pushes a detected object backward when the area's myObject is tagged NeonObstacles, then ignores
 * further detections for dirtyDelay seconds. Both paths past the dirty check schedule Clean to
 * lift that block.
 */
using MoreMountains.Tools;
using UnityEngine;

public class TubeComponent : MonoBehaviour, IEventPlay
{
    BreakableComponent[] breaks;
    public float bounceLength = 5f;
    public float dirtyDelay = 0.5f;
    public bool isDirty = false;
    public string targetTag ;

    void Awake()
    {
        breaks = GetComponentsInChildren<BreakableComponent>();
    }

    void Clean()
    {
        isDirty = false;
    }

    public void OnAreaDetected(GameObject gameObject, GameObject myObject)
    {
        if (isDirty)
        {
            return;
        }

        isDirty = true;

        // myObject is dereferenced here, so callers must pass it non-null.
        if (myObject.CompareTag("NeonObstacles"))
        {
            var obstacle = gameObject.GetComponent<RigidbodyInterface>();

            if (obstacle == null)
            {
                this.Invoke(nameof(Clean), dirtyDelay);
                return;
            }
            
            var velocity = obstacle.Velocity;
            // Subtracts bounceLength from z velocity: (0, 0, 12) with bounceLength 5 becomes (0,
            // 0, 7).
            velocity += Vector3.back * bounceLength;
            obstacle.Velocity = velocity;
        }
        
        this.Invoke(nameof(Clean), dirtyDelay);
    }

    public void OnAreaExit(GameObject gameObject)
    {
    }

    public void OnAreaStay(GameObject targetObject, GameObject myObject)
    {
    }
}
