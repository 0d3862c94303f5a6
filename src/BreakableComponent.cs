/*
 * Listens to ChildTriggerComponents under this object for targetTag objects. When one enters a
 * trigger whose object is tagged breakTag, every cached BreakablePieceComponent is broken by an
 * explosion centred near the entering object. Each piece is then hidden after lifeTime seconds.
 */
using UnityEngine;

public class BreakableComponent : MonoBehaviour, IEventPlay {
    public string targetTag;
    public string breakTag;
    public float breakForce;
    public Vector3 breakOffset;
    public float breakRadius;

    public float lifeTime = 3;
    int onlyGroundLayer;

    ChildTriggerComponent[] _triggers;
    BreakablePieceComponent[] _breaks;
    void Awake() {
        _triggers = GetComponentsInChildren<ChildTriggerComponent>();
        _breaks = GetComponentsInChildren<BreakablePieceComponent>();
        if (_triggers == null || _breaks == null) {
            return;
        }
        for (int i = 0; i < _triggers.Length; i++) {
            _triggers[i].AddOnTriggerListener(this, targetTag);
        }

        onlyGroundLayer = LayerMask.NameToLayer("OnlyGround");
    }

    public void OnAreaDetected(GameObject targetObject, GameObject myObject) {
        if (myObject.CompareTag(breakTag)) {
            for (int i = 0; i < _breaks.Length; i++) {
                // The centre is shifted by breakOffset: target position (2,0,5) with offset
                // (0,-1,0) gives (2,-1,5).
                _breaks[i].Break(breakForce, targetObject.transform.position + breakOffset, breakRadius, lifeTime);
            }
        }
    }

    public void OnAreaExit(GameObject targetObject) {
    }

    public void OnAreaStay(GameObject targetObject, GameObject myObject) {
    }
}
