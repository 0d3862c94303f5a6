/*
 * A piece rests as a kinematic trigger until Break makes it solid and dynamic, applies an
 * explosion force, moves it to the "OnlyGround" layer and schedules its deactivation. OnRespawn
 * calls Init to restore that resting state.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(Collider))]
public class BreakablePieceComponent : ResetableGameObject {
    [HideInInspector]
    public GameObject _gameObject;
    [HideInInspector]
    public Rigidbody _rigidBody;
    [HideInInspector]
    public Collider _collider;
    private int onlyGroundLayer;

    protected override void Awake() {
        base.Awake();
        _gameObject = gameObject;
        _collider = GetComponent<Collider>();
        _rigidBody = GetComponent<Rigidbody>();
        // Kinematic from the start, so the piece holds its place until Break.
        _rigidBody.isKinematic = true;

        onlyGroundLayer = LayerMask.NameToLayer("OnlyGround");
    }

    public override void OnRespawn() {
        base.OnRespawn();
        Init();
    }

    void Init() {
        // Drops a pending DeActivate from an earlier break, so a respawned piece is not hidden
        // moments later.
        CancelInvoke();
        if (_collider != null) {
            _collider.isTrigger = true;
        }
        if (_rigidBody != null) {
            _rigidBody.isKinematic = true;
        }
        if (_gameObject != null) {
            // Undoes both the layer change made by Break and the SetActive(false) made by
            // DeActivate.
            _gameObject.layer = LayerMask.NameToLayer("Default");
            _gameObject.SetActive(true);
        }
    }

    public void Break(float force, Vector3 impactPos, float radius, float visibleTime) {
        if (_collider != null) {
            // The trigger collider becomes solid so the falling piece can collide.
            _collider.isTrigger = false;
        }
        if (_rigidBody != null) {
            _rigidBody.isKinematic = false;
            _rigidBody.AddExplosionForce(force, impactPos, radius);
        }
        if (_gameObject != null) {
            _gameObject.layer = onlyGroundLayer;
        }
        // A visibleTime of zero or less leaves the piece visible until the next respawn.
        if (visibleTime > 0) {
            Invoke("DeActivate", visibleTime);
        }
    }

    void DeActivate() {
        _gameObject.SetActive(false);
    }
}
