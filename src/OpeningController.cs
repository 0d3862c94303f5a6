/*
 * Waits for the animation on layer 0 of this object's Animator to play through once, then resets
 * the tutorial index to 0 and loads the Tutorial-Arctic scene. The isWaiting flag makes the load
 * happen only once, because normalizedTime stays at or above 1 after that point.
 */
using UnityEngine;
using MoreMountains.InfiniteRunnerEngine;

public class OpeningController : MonoBehaviour
{
    Animator anim;
    bool isWaiting;

    // Use this for initialization
    void Start()
    {
        anim = GetComponent<Animator>();
        isWaiting = true;
    }

    void Update()
    {
        if (anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1 && isWaiting)
        {
            TutorialManager.tutorialIndex = 0;
            LoadingSceneManager.LoadScene("Tutorial-Arctic");
            isWaiting = false;
        }
    }
}
