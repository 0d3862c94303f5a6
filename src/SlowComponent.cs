/*
 * Slows the player on entering the trigger by running CoSlow on the player's SnowBoardPlayer;
 * alreadyCo blocks a second slow from this object until the first one ends.
 */
using System.Collections;
using MoreMountains.Tools;
using UnityEngine;

public class SlowComponent : MonoBehaviour
{
    public float slowVelocity = 5f;
    public float slowTime = 1f;
    float initVelocity;
    bool alreadyCo;
    SnowBoardPlayer sbp;
    void OnTriggerEnter(Collider coll)
    {
        if (coll.gameObject.CompareTag("Player") && !alreadyCo)
        {
            sbp = coll.transform.GetComponent<SnowBoardPlayer>();
            if (sbp != null) StartCoroutine(CoSlow());
        }
    }

    /// <summary>
    /// Holds the rider's forward speed at slowVelocity for slowTime seconds, then gives back the
    /// speed it came in with.
    /// </summary>
    IEnumerator CoSlow()
    {
        alreadyCo = true;
        var body = sbp.rigidbodyInterface;
        initVelocity = body.Velocity.z;
        for (float t = 0; t < slowTime; t += Time.fixedDeltaTime)
        {
            // Mathf.Min only lowers z speed, so a rider already slower than slowVelocity keeps
            // their own speed.
            body.Velocity = new Vector3(body.Velocity.x, body.Velocity.y, Mathf.Min(body.Velocity.z, slowVelocity));
            yield return new WaitForFixedUpdate();
        }
        // Restores the z speed captured at entry, whatever the rider's speed is now.
        body.Velocity = new Vector3(body.Velocity.x, body.Velocity.y, initVelocity);
        alreadyCo = false;
    }
}
