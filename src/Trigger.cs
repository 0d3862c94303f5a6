/*
 * Base for area triggers: Awake finds an IEventPlay on this object or a parent, and trigger enter
 * and stay events from colliders tagged targetTag are forwarded with null as myObject. Exits are
 * forwarded only when the collider leaves through the far z end of the area.
 */
using MoreMountains.Tools;
using UnityEngine;

public class Trigger : MonoBehaviour
{
    protected MeshFilter meshFilter;
    protected IEventPlay playComponent = null;

    public Transform minVertex = null;
    public Transform maxVertex = null;

    // 디버깅 여부
    public bool DebugDrawing = false;

    // 타겟 이름
    public string targetTag;
    protected Vector3 gizmoSize = new Vector3(0.1f, 0.1f, 0.1f);

    protected virtual void Awake()
    {
        playComponent = GetComponentInParent<IEventPlay>();
    }

    protected virtual void OnDrawGizmos()
    {

    }

    protected virtual void OnTriggerEnter(Collider other)
    {
        if (other.tag == targetTag)
        {
            playComponent.OnAreaDetected(other.gameObject, null);
        }
    }

    protected virtual void OnTriggerStay(Collider other)
    {
        if (other.tag == targetTag)
        {
            playComponent.OnAreaStay(other.gameObject, null);
        }
    }

    protected virtual void OnTriggerExit(Collider other)
    {
          // Objects on the Penguin layer count for exits even without the target tag.
          if (other.tag == targetTag || other.gameObject.layer == LayerMask.NameToLayer("Penguin"))
        {
            float otherZPos = other.transform.position.z;
            float endAreaZPos = minVertex.transform.position.z < maxVertex.transform.position.z ? maxVertex.transform.position.z : minVertex.transform.position.z;
            // With marker z at 10 and 20 the end is 20; leaving at z 19.8 or 21 is forwarded, at z
            // 12 it is not.
            if (Mathf.Abs((endAreaZPos - otherZPos)) < 0.3f || otherZPos > endAreaZPos)
                playComponent.OnAreaExit(other.gameObject);
        }
    }
}
