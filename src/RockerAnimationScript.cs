/*
 * Plays a chosen clip's state, or "New State", on the attached Animator.
 */
using UnityEngine;

public class RockerAnimationScript : MonoBehaviour
{
    public AnimationClip animationClip;

    private void Start()
    {
        
    }

    public void PlayAnimation()
    {
        GetComponent<Animator>().Play(animationClip.name);
    }

    public void SetAnimationReset()
    {
        GetComponent<Animator>().Play("New State");
    }
}
