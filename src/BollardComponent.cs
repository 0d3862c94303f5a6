/*
 * Raises every child transform tagged Bollard by moveTo over duration seconds once an area trigger
 * fires. Awake collects those children and turns moveTo into per-second speeds. OnAreaDetected
 * sets isRising, and Update then shifts each bollard's local position every frame until the
 * elapsed time passes duration.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BollardComponent : ResetableGameObject, IEventPlay
{
    public Vector3 moveTo = new Vector3(0f,2f,0f);
    public float duration = 1f;
    public bool isRising;
    private float xSpeed;
	private float ySpeed;
    private float zSpeed;
    protected float elaspedTime;
    private List<Transform> bollards;


    protected override void Awake()
    {
        base.Awake();
        // GetComponentsInChildren also returns this object's own transform, so the root is moved
        // too if it carries the Bollard tag.
        Transform[] temp = GetComponentsInChildren<Transform>();
        bollards = new List<Transform>();
        for(int i=0; i<temp.Length; i++)
        {
            Transform t = temp[i];
            if(t.tag == "Bollard")
            {
                bollards.Add(t);
            }
        }

		// Speeds are in units per second: with moveTo (0,2,0) and duration 1, ySpeed is 2, so a
		// 0.5 s frame adds 1 to y.
		xSpeed = moveTo.x / duration;
		ySpeed = moveTo.y / duration;
		zSpeed = moveTo.z / duration;
	}

    public override void OnRespawn()
    {
        base.OnRespawn();
        // Resetting the timer lets a later trigger run the full rise again; this method does not
        // restore the bollard positions itself.
        elaspedTime = 0f;
        isRising = false;
	}

	public void OnAreaDetected(GameObject gameObject,GameObject myObject)
	{
        isRising = true; 
	}

    protected virtual void Update()
    {
        if(isRising)
        {
            if(elaspedTime < duration)
            {
                for(int i=0; i<bollards.Count; i++)
                {
                    Vector3 previous = bollards[i].localPosition;
					Vector3 current = new Vector3(
                            previous.x + xSpeed * Time.deltaTime, 
                            previous.y + ySpeed * Time.deltaTime, 
                            previous.z + zSpeed * Time.deltaTime);
					
					bollards[i].localPosition = current;
                }
                
                elaspedTime += Time.deltaTime;
              
                // The check is strictly greater-than, so if elaspedTime lands exactly on duration,
                // isRising stays true. The outer elaspedTime < duration test still stops any
                // further movement.
                if(elaspedTime > duration)    // 往前走结束
                {
                    isRising = false;
                }
            }
        }

    }

    public void OnAreaExit(GameObject gameObject)
    {

    }
     public void OnAreaStay(GameObject targetObject, GameObject myObject)
        {

        }
}
