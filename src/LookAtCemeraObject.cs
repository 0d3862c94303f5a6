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

    private void OnEnable()
    {
        cameraTransform = Camera.main.transform;
    }

    /// <summary>
    /// Turns the object to face the way the camera looks, after the camera has moved this frame.
    /// </summary>
    private void LateUpdate()
    {
        cameraRotation = cameraTransform.rotation;
        forward = cameraRotation * Vector3.forward;
        up = cameraRotation * Vector3.up;
        _transform.LookAt(_transform.position + forward, up);
    }

    private Transform _cameraTransform;
}
