/*
 * Slides this object in local space toward z = -100, keeping its starting x and y, once MoveStart
 * gives it a speed. It deactivates itself when it touches a collider that shares its parent.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class MoveTowardsChild : ResetableGameObject
{
    private GameObject parent;
    private float speed;
    private bool moveToward;
    /// <summary>
    /// Only z keeps this initial value; Awake overwrites x and y.
    /// </summary>
    private Vector3 targetVec3 = new Vector3(0f,0f,-100f);

    protected override void Awake()
    {
        base.Awake();
        moveToward = false; 
        parent = transform.parent.gameObject;
        // Because x and y come from the start position, the object moves purely along local z.
        targetVec3.x = transform.localPosition.x;
        targetVec3.y = transform.localPosition.y;
    }

    public override void OnRespawn()
    {
        base.OnRespawn();
        // Respawn only halts motion; this method leaves speed and position unchanged.
        moveToward = false;
    }

    protected virtual void Update()
    {
        if(moveToward)
        {
            float step = speed * Time.deltaTime; // calculate distance to move
            // MoveTowards never passes the target, so the object comes to rest exactly at z -100
            // and stays there.
            transform.localPosition = Vector3.MoveTowards(transform.localPosition, targetVec3, step);


        }
    }

    public void MoveStart(float moveSpeed)
    {
        speed = moveSpeed;
        moveToward = true;
    }

    public void OnTriggerEnter(Collider coll)
	{
		// Hides itself when it touches a sibling under the same parent. A collider without a
		// parent is ignored.
		if (coll.transform.parent != null && coll.transform.parent.gameObject == parent)
		{
			gameObject.SetActive(false);
		}
	}

    

}
