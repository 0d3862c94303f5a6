/*
 * In every LateUpdate, moves this transform to the followed transform's local position plus a
 * fixed offset.
 */
using UnityEngine;

public class TutorialCamera : MonoBehaviour
{
    public Transform FollowTransform;
    public Transform ownTransform;

    Vector3 offset = new Vector3(0f, 1f, -10f);

    private void LateUpdate()
    {
        if (FollowTransform)
        {
            ownTransform.localPosition = FollowTransform.localPosition + offset;
        }
    }
}
