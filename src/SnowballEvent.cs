/*
 * Releases the snowballs: Awake gathers every Rigidbody on this object and its children, and area
 * detection turns kinematic off so physics moves them.
 */
using UnityEngine;

public class SnowballEvent : MonoBehaviour, IEventPlay
{
    private Rigidbody[] snowballs;

    void Awake()
    {
        snowballs = transform.GetComponentsInChildren<Rigidbody>();
    }

    public void OnAreaDetected(GameObject gameObject, GameObject myObject)
    {
        for (int i = 0; i < snowballs.Length; i++)
        {
            snowballs[i].isKinematic = false;
        }
    }

    public void OnAreaExit(GameObject gameObject)
    {
    }

    public void OnAreaStay(GameObject targetObject, GameObject myObject)
    {
    }
}
