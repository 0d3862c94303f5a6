/*
 * Applies a jump to whatever enters the area through its JumperComponent: heightForce on y and
 * frontForce forward on z, with forceMode.
 */
using UnityEngine;

public class JumpEvent : MonoBehaviour, IEventPlay
{
    public float frontForce = 300f;
    public float heightForce = 100f;

    public ForceMode forceMode = ForceMode.Impulse;
    public void OnAreaDetected(GameObject gameObject, GameObject myObject)
    {
        JumperComponent jumper = gameObject.GetComponent<JumperComponent>();
        Vector3 jumpVector = new Vector3(0f, heightForce, frontForce);
        jumper.GiveJumpForce(jumpVector, forceMode);
    }

    public void OnAreaExit(GameObject gameObject)
    {
    }

    public void OnAreaStay(GameObject targetObject, GameObject myObject)
    {
    }
}
