/*
 * When a listener call arrives, hands every Rigidbody in breakPart to physics by clearing
 * isKinematic, so the pieces can fall; exit and stay calls do nothing.
 */
using UnityEngine;

// 다리가 부서지는 
public class BridgeEvent : MonoBehaviour, IEventPlay {
    public Rigidbody[] breakPart;
    public void OnAreaDetected(GameObject gameObject, GameObject myObject) {
        for (int i = 0; i < breakPart.Length; i++) {
            breakPart[i].isKinematic = false;
        }
    }

    public void OnAreaExit(GameObject gameObject) {
        
    }

    public void OnAreaStay(GameObject targetObject, GameObject myObject) {
        
    }
}
