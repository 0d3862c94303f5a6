using UnityEngine;

public class LookAtCemeraObject : MonoBehaviour
{
    private Transform _transform;
    private Transform cameraTransform;
    private Vector3 onEnablePosition;

    private Vector3 forward;
    private Vector3 up;
    private Quaternion cameraRotation;

    /// <summary>
    /// Caches the transform once so later frames skip the component lookup.
    /// </summary>
    private void Awake()
    {
        // cache transform 
        _transform = GetComponent<Transform>();
    }

    private Transform _cameraTransform;
}
