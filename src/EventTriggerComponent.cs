/*
 * Sizes a box trigger from two marker transforms, Min and Max, and draws it as a wireframe box in
 * the editor. Awake and OnDrawGizmos both fall back to child objects named Min and Max when the
 * markers are unassigned, then set the collider's center and size from the markers' local
 * positions. Awake also hides the markers, while OnDrawGizmos keeps resizing the collider so it
 * follows markers moved in the editor.
 */
using MoreMountains.Tools;
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class EventTriggerComponent : Trigger
{
    private BoxCollider boxCollider = null;
    protected override void Awake()
    {
        base.Awake();

        boxCollider = GetComponent<BoxCollider>();
        if (minVertex == null || maxVertex == null)
        {
            minVertex = transform.Find("Min");
            maxVertex = transform.Find("Max");
        }

        boxCollider.bounds.SetMinMax(minVertex.localPosition, maxVertex.localPosition);
        {
            // Center and size come from a Bounds spanning the markers: Min at (0,0,0) and Max at
            // (2,1,4) give center (1,0.5,2) and size (2,1,4).
            var bounds = new Bounds();
            bounds.SetMinMax(minVertex.localPosition, maxVertex.localPosition);
            boxCollider.center = bounds.center;
            boxCollider.size = bounds.size;
        }

        minVertex.gameObject.SetActive(false);
        maxVertex.gameObject.SetActive(false);

        minVertex.gameObject.SetActive(false);
        maxVertex.gameObject.SetActive(false);
    }

    private void CalculateCubeVerts(Vector3 min, Vector3 max, out Vector3[] verts)
    {
        // Corners 0–3 form the face at min.y and 4–7 the face at max.y in the same order, so i and
        // i+4 share x and z; corner 0 is min and 6 is max.
        verts = new Vector3[8];
        verts[0] = min;
        verts[1] = new Vector3(max.x, min.y, min.z);
        verts[2] = new Vector3(max.x, min.y, max.z);
        verts[3] = new Vector3(min.x, min.y, max.z);
        verts[4] = new Vector3(min.x, max.y, min.z);
        verts[5] = new Vector3(max.x, max.y, min.z);
        verts[6] = max;
        verts[7] = new Vector3(min.x, max.y, max.z);
    }

    protected override void OnDrawGizmos()
    {
        Gizmos.color = Color.green;

        if (minVertex == null || maxVertex == null)
        {
            minVertex = transform.Find("Min");
            maxVertex = transform.Find("Max");
        }

        CalculateCubeVerts(minVertex.position, maxVertex.position, out Vector3[] verts);

        for (int i = 0; i < verts.Length; i++)
        {
            switch (i)
            {
                // Corners 0 and 6 sit on the marker positions, so no cube is drawn there.
                case 0:
                case 6:
                    continue;
            }
            Gizmos.DrawCube(verts[i], gizmoSize);
        }
        Gizmos.DrawLine(verts[0], verts[1]);
        Gizmos.DrawLine(verts[1], verts[2]);
        Gizmos.DrawLine(verts[2], verts[3]);
        Gizmos.DrawLine(verts[3], verts[0]);

        Gizmos.DrawLine(verts[4], verts[5]);
        Gizmos.DrawLine(verts[5], verts[6]);
        Gizmos.DrawLine(verts[6], verts[7]);
        Gizmos.DrawLine(verts[7], verts[4]);

        Gizmos.DrawLine(verts[0], verts[4]);
        Gizmos.DrawLine(verts[1], verts[5]);
        Gizmos.DrawLine(verts[2], verts[6]);
        Gizmos.DrawLine(verts[3], verts[7]);

        boxCollider = GetComponent<BoxCollider>();
        boxCollider.bounds.SetMinMax(minVertex.localPosition, maxVertex.localPosition);
        {
            var bounds = new Bounds();
            bounds.SetMinMax(minVertex.localPosition, maxVertex.localPosition);
            boxCollider.center = bounds.center;
            boxCollider.size = bounds.size;
        }

    }

}
