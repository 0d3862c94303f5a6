/*
 * Moves its children by moveTo in world space on each forward phase and back again on each
 * backward phase. The timing and speed fields come from RepetitiveObj. If an EventTriggerComponent
 * exists on this object or below, only the first direct child tagged Obstacles moves; otherwise
 * every direct child moves. A RotateXYZ on that first moved object can be told to change its
 * rotation at the start of each phase.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
public class RepetitiveMoveObject : RepetitiveObj
{
    public Vector3 moveTo = new Vector3(0f,2f,0f);
    private List<GameObject> moveObjs;
    private RotateXYZ rotateXYZ;
    private bool isChangeRotate; //서로 다른 회전방향 속도변화 적용 유무
    private EventTriggerComponent etc;
    protected override void Awake()
    {
        base.Awake();
        moveObjs = new List<GameObject>();

    // Speeds are per second, derived from the inherited duration: moveTo (0,2,0) over a duration
    // of 2 gives a ySpeed of 1.
    xSpeed = moveTo.x/duration;
	ySpeed = moveTo.y/duration;
	zSpeed = moveTo.z/duration;

        etc =  GetComponentInChildren<EventTriggerComponent>();
        // 이벤트 트리거 컴포넌트를 발견한다면 obstacles 태그에만 적용
        if(etc != null)
        {
            for(int i=0; i<gameObject.transform.childCount; i++)
            {
                GameObject temp = gameObject.transform.GetChild(i).gameObject;
                // Only direct children are checked, and only the Obstacles tag is kept.
                if(temp.CompareTag("Obstacles"))
                {
               moveObjs.Add(temp);
                }
           
            }
        }
        else
        {
               for(int i=0; i<gameObject.transform.childCount; i++)
            {
                GameObject temp = gameObject.transform.GetChild(i).gameObject;
                moveObjs.Add(temp);
            }
        }
    }

    /// <summary>
    /// Awake runs again so the editor preview rebuilds the speeds and a fresh child list; the list
    /// is recreated rather than appended to.
    /// </summary>
    public override void OnEditorModePreviewInit()
	{
		base.OnEditorModePreviewInit();
		Awake();
	}

    public override void OnRespawn()
    {
        base.OnRespawn();
        if(etc != null)
        {
            // When the trigger exists this needs at least one Obstacles child, because indexing
            // moveObjs[0] on an empty list throws.
            rotateXYZ = moveObjs[0].transform.GetComponent<RotateXYZ>();
            if(rotateXYZ!=null)
            {
            isChangeRotate = rotateXYZ.isChangeRotate;
		    } 
        }
    }


    protected override void OnForwardDoingInUpdate()
    {
       // A zero elaspedTime is taken as the first frame of a phase, so the rotation change fires
       // once per phase. isChangeRotate can only become true on the trigger path, where rotateXYZ
       // is set.
       if(elaspedTime==0f && isChangeRotate==true)
       {
      rotateXYZ.ChangeRotate();
       }
           if(etc != null)
        {
            // World position is used here, unlike the local position in BollardComponent.
            Vector3 previous = moveObjs[0].transform.position;
            Vector3 current = new Vector3(
				previous.x + xSpeed * Time.deltaTime, previous.y + ySpeed * Time.deltaTime, previous.z + zSpeed * Time.deltaTime);
			
			moveObjs[0].transform.position = current;
          


                           
        }
        else
        {
           for(int i=0; i<moveObjs.Count; i++)
            {
               
                 Vector3 previous = moveObjs[i].transform.position;
                    Vector3 current = new Vector3(
				previous.x + xSpeed * Time.deltaTime, previous.y + ySpeed * Time.deltaTime, previous.z + zSpeed * Time.deltaTime);
			
			moveObjs[i].transform.position = current;          
            }
            
        }
    }

    protected override void OnBackwardDoingInUpdate()
	{
	    
        	if(elaspedTime==0f && isChangeRotate==true)
        {
            rotateXYZ.ChangeRotate();
        }
      // This mirrors the forward pass with negated speeds, so equal forward and backward phases
      // bring the objects back near where they started.
      if(etc != null)
      {
           // go backward using negative speeds
				Vector3 previous = moveObjs[0].transform.position;
				Vector3 current = new Vector3(
					previous.x + (-xSpeed) * Time.deltaTime, 
					previous.y + (-ySpeed) * Time.deltaTime, 
					previous.z + (-zSpeed) * Time.deltaTime
				);
				
				// Update position
				moveObjs[0].transform.position = current;
        }
       else
        {
          
                	for (int i = 0; i < moveObjs.Count; i++)
			{
				// go backward using negative speeds
				Vector3 previous = moveObjs[i].transform.position;
				Vector3 current = new Vector3(
					previous.x + (-xSpeed) * Time.deltaTime, 
					previous.y + (-ySpeed) * Time.deltaTime, 
					previous.z + (-zSpeed) * Time.deltaTime
				);
				
				// Update position
				moveObjs[i].transform.position = current;
			}
        }
	}
}
