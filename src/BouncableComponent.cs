/*
 * Registers this component with ChildTriggerComponent instances, either on this object or under
 * it, as a listener for objects tagged targetTag. When one enters a trigger whose own object
 * carries bounceTag, the entering object's RigidbodyInterface velocity is pushed by bounceDir
 * scaled by bounceLength. A flag cleared by a delayed Invoke allows at most one bounce per
 * dirtyDelay seconds.
 */
using MoreMountains.Tools;
using UnityEngine;

public class BouncableComponent : MonoBehaviour, IEventPlay {
    public string targetTag;
    public string bounceTag;
    public float bounceLength;
    public Vector3 bounceDir;
    public float dirtyDelay = 0.2f;
    bool isDirty;

    public bool isSelfTrigger;
    private ChildTriggerComponent[] _triggers;
    private void Awake() {
        if (isSelfTrigger) {
            _triggers = GetComponents<ChildTriggerComponent>();
        } else {
            _triggers = GetComponentsInChildren<ChildTriggerComponent>();
        }
        if (_triggers == null) {
            return;
        }
        for (int i = 0; i < _triggers.Length; i++) {
            _triggers[i].AddOnTriggerListener(this, targetTag);
        }
    }

    /// <summary>
    /// myObject is the trigger's own GameObject, so the bounceTag check picks which of several
    /// triggers bounce.
    /// </summary>
    public void OnAreaDetected(GameObject targetObject, GameObject myObject) {
        if (myObject.CompareTag(bounceTag)) {
            BounceToPlayer(targetObject);
        }
    }

    void BounceToPlayer(GameObject targetObject) {
        // Entries while dirty are ignored; with dirtyDelay 0.2, two entries 0.1s apart give one
        // bounce.
        if (isDirty) {
            return;
        }
        isDirty = true;
        Invoke("Clean", dirtyDelay);

        var rb = targetObject.GetComponent<RigidbodyInterface>();
        if (rb == null) {
            // Falls back to a parent when the collider sits on a child of the body.
            rb = targetObject.GetComponentInParent<RigidbodyInterface>();
        }
        var newVector = rb.Velocity;
        // The push is added rather than set: velocity (0,0,5) plus bounceDir (0,1,0) times
        // bounceLength 10 becomes (0,10,5).
        newVector += bounceDir * bounceLength;

        rb.Velocity = newVector;
    }

    void Clean() {
        isDirty = false;
    }
    public void OnAreaExit(GameObject targetObject) {
    }

    public void OnAreaStay(GameObject targetObject, GameObject myObject) {
    }
}
