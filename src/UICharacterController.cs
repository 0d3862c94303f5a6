/*
 * Starts the UI character in its idle animation and switches it between the "UI Idle" and "UI
 * Dancing" triggers.
 */
using UnityEngine;


public class UICharacterController : MonoBehaviour {

    public Animator uiCharacterAnimator;

    public void Start()
    {
        uiCharacterAnimator.SetTrigger("UI Idle");
    }

    public void SetIdle()
    {
        uiCharacterAnimator.SetTrigger("UI Idle");
    }

    public void SetDancing()
    {
        uiCharacterAnimator.SetTrigger("UI Dancing");
    }
	
}
