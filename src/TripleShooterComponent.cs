/*
 * Fires one volley once BollardComponent's elaspedTime reaches duration, then stays idle until
 * OnRespawn clears the flags. Random.Range(0, 3) picks 0, 1 or 2 as the shoot point to skip, so
 * with three points two balls spawn, each given velocity 10 along this object's backward
 * direction.
 */
using MoreMountains.Tools;
using UnityEngine;

public class TripleShooterComponent : BollardComponent, IEventPlay
{
    public Transform[] shootPoints = null;
    public Transform shootRotate = null;
    public GameObject ballPrefab = null;
    bool needShoot = false;
    bool isDone = false;

    public override void OnRespawn()
    {
        base.OnRespawn();
        needShoot = false;
        isDone = false;
    }

    protected override void Update()
    {
        base.Update();
        if (!needShoot && elaspedTime >= duration)
        {
            needShoot = true;
        }

        if (needShoot && !isDone)
        {
            var isFrontOrBack = Random.Range(0, 3);
            for (int i = 0; i < shootPoints.Length; i++)
            {
                if (i != isFrontOrBack)
                {
                    var obj = Instantiate(ballPrefab, shootPoints[i].position, Quaternion.identity);
                    obj.GetComponent<Rigidbody>().velocity = this.transform.rotation * Vector3.back *10 ;
                }
            }

            isDone = true;
        }
    }
}
