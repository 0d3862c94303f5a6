/*
 * Pooled animated effect that starts inactive; Recycle deactivates it so it counts as free again.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class PoolableAnimatorFX : MonoBehaviour {
	private GameObject ownObject;

	// Use this for initialization
	void Awake () {
		ownObject = gameObject;
		ownObject.SetActive(false);
	}
	
	public void Recycle()
	{
		ownObject.SetActive(false);
	}

}
