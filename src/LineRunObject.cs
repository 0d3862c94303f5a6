/*
 * Resettable game object whose IEventPlay area callbacks for enter, stay and exit all do nothing.
 */
using UnityEngine;

public class LineRunObject : ResetableGameObject, IEventPlay {
      
    public void OnAreaDetected(GameObject gameObject, GameObject myObject){

    }
    public void OnAreaExit(GameObject gameObject)
    {

    }

    public void OnAreaStay(GameObject targetObject, GameObject myObject)
    {
    }
}
