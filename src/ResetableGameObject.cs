/*
 * Records the object's local transform at Awake and restores it on respawn, first reactivating the
 * object if it is off.
 */
using MiveVex;
using MoreMountains.Tools;
using UnityEngine;

public class ResetableGameObject : MonoBehaviour, IResetable {
    protected Vector3 position;
    private Quaternion rotation;
    private Vector3 scale;
    private bool isActive;

    /// <summary>
    /// Subclasses overriding Awake must call base.Awake; otherwise OnRespawn resets to default
    /// position, rotation and scale.
    /// </summary>
    protected virtual void Awake()
    {
        position = this.transform.localPosition;
        rotation = transform.localRotation;
        scale = transform.localScale;
        isActive = gameObject.activeInHierarchy;
    }

    public virtual void OnRespawn()
    {
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
        // Each part is written only when it differs from the recorded value.
        if (transform.localPosition != position)
        {
            transform.localPosition = position;
        }
        if (transform.localRotation != rotation)
        {
            transform.localRotation = rotation;
        }
        if (transform.localScale != scale)
        {
            transform.localScale = scale;
        }
    }

    public virtual void OnUnspawn()
    {
    }
}
