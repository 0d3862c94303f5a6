using UnityEngine;

/// <summary>
/// Object that will be managed by LevelObjectManager
/// </summary>
public class LevelObject : MonoBehaviour
{
    protected GameObject _object;
    protected Transform _transform;

    /// <summary>
    /// Caches the object and transform for use in per-frame updates.
    /// </summary>
    protected virtual void Awake()
    {
        _object = gameObject;
        _transform = transform;
    }

    /// <summary>Manual update method</summary>
    public virtual void ManualUpdate()
    {
    }
}
