/*
 * Sets up a sphere trigger centered on minVertex with a radius equal to the distance to maxVertex,
 * both taken in local space, and draws the same sphere as a wire gizmo in world space. With
 * DebugDrawing on, a child sphere primitive shows the area at runtime; otherwise the markers are
 * hidden.
 */
using MoreMountains.Tools;
using UnityEngine;

[RequireComponent(typeof(SphereCollider))]
public class SphereTriggerComponent : Trigger
{
    private SphereCollider sphereCollider = null;
    public Material debugMaterial = null;

    protected override void Awake()
    {
        base.Awake();

        var minVertexPos = minVertex.localPosition;
        var maxVertexPos = maxVertex.localPosition;
        float radius = Vector3.Distance(minVertexPos, maxVertexPos);

        sphereCollider = GetComponent<SphereCollider>();
        sphereCollider.center = minVertex.localPosition;
        sphereCollider.radius = radius;

        if (DebugDrawing)
        {
            var debugObject = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            debugObject.GetComponent<MeshRenderer>().sharedMaterial = debugMaterial;
            // The primitive's own collider is disabled so only the trigger collider detects.
            debugObject.GetComponent<SphereCollider>().enabled = false;
            var transform = debugObject.transform;
            transform.parent = this.transform;
            transform.localPosition = minVertexPos;
            // The primitive has diameter 1, so scale is twice the radius: markers 5 apart give
            // scale 10.
            var scale = radius * 2f;
            transform.localScale = new Vector3(scale, scale, scale);
        }
        else
        {
            minVertex.gameObject.SetActive(false);
            maxVertex.gameObject.SetActive(false);
        }

    }

    protected override void OnDrawGizmos()
    {
        Gizmos.color = Color.green;

        var minVertexPos = minVertex.position;
        var maxVertexPos = maxVertex.position;
        Gizmos.DrawWireSphere(minVertexPos, Vector3.Distance(minVertexPos, maxVertexPos));
    }
}
