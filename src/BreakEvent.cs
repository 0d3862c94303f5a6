/*
 * When a listener call arrives, turns every Rigidbody cached under this object dynamic and pushes
 * it away from the detected object's position with impactPower within impactRadius.
 */
using UnityEngine;

public class BreakEvent : MonoBehaviour, IEventPlay {
    public float impactPower = 50f;
    public float impactRadius = 10f;
    Rigidbody[] boxes;
    private void Awake() {
        // Cached once, so bodies added after Awake are not released.
        boxes = transform.GetComponentsInChildren<Rigidbody>();
    }
    public void OnAreaDetected(GameObject gameObject, GameObject myObject) {

        Vector3 pos = gameObject.transform.position;
        for (int i = 0; i < boxes.Length; i++) {
            boxes[i].isKinematic = false;
            boxes[i].AddExplosionForce(impactPower, pos, impactRadius);
        }
    }

    public void OnAreaExit(GameObject gameObject) {

    }

    public void OnAreaStay(GameObject targetObject, GameObject myObject) {

    }
}
