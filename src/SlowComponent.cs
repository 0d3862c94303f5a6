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
            // Only the SnowBoardPlayer of the Player-tagged collider is stored here.
            sbp = coll.transform.GetComponent<SnowBoardPlayer>();
        }
    }
}
