/*
 * Starts the MoveTowardsChild components below this object one after another when its area trigger
 * fires, all at the shared speed, with moveWaitTime seconds between starts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
public class MoveTowardsParent : ResetableGameObject, IEventPlay
{

    public float speed = 5f;
    private MoveTowardsChild[] moveChildren;
    private float moveWaitTime = 2f;
    protected override void Awake()
    {
        base.Awake();
        // Children are gathered once here, so only those found at Awake are ever started.
        moveChildren =  transform.GetComponentsInChildren<MoveTowardsChild>();
    }

 

    public override void OnRespawn()
    {
        base.OnRespawn();
    }

    public void OnAreaDetected(GameObject gameObject,GameObject myObject)
	{
        // Each detection starts a new coroutine, so a repeated trigger calls MoveStart again on
        // children that are already moving.
        StartCoroutine(MoveChildren());
	}

    public void OnAreaExit(GameObject gameObject)
    {

    }

    private IEnumerator MoveChildren()
    {
        for(int i=0; i<moveChildren.Length; i++)
        {
                moveChildren[i].MoveStart(speed); 
               // With speed 5 and the 2 s wait, the third child starts about 4 s after the first
               // one.
               yield return new WaitForSeconds(moveWaitTime); 
        }
     
    }

       public void OnAreaStay(GameObject targetObject, GameObject myObject)
        {

        }


}
