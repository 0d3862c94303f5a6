/*
 * Every frame, in edit mode too, turns the object toward the main camera and then spins it 180
 * degrees about its local Y axis. It then places the object at diffFromFixedPosition from
 * FixedPosition, or from its parent when FixedPosition is unset.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TextLookAtCamera : MonoBehaviour
{
    private void Update()
    {
        transform.LookAt(Camera.main.transform.position);
        transform.Rotate(new Vector3(0f, 180f, 0f));
        // Needs a parent with a Collider; otherwise this line throws before the position is set.
        Vector3 vector = base.transform.parent.GetComponent<Collider>().bounds.extents;

        if (FixedPosition == null)
        {
            Vector3 newv3 = base.transform.parent.position + diffFromFixedPosition;
            base.transform.position = newv3;
        }
        else
        {
            Vector3 newv3 = FixedPosition.position + diffFromFixedPosition;
            base.transform.position = newv3;
        }
    }

    public Transform FixedPosition;
    public Vector3 diffFromFixedPosition;
}
