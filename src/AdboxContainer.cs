/*
 * Drives the ad box's Animator. SetTrigger maps a progress state to the "Waiting" or "Complete"
 * trigger, and any other state sets no trigger. PlayOpeningAnim stores a callback and fires
 * "Open", and OnFinishedOpenAnim later runs that stored callback, so it must only be reached after
 * PlayOpeningAnim. DisableFX deactivates every listed FX object.
 */
using UnityEngine;

public class AdboxContainer : MonoBehaviour {

  public GameObject[] FXObjects;
  public MeshRenderer UIRendererForScaling;

  private Animator animator;
  private System.Action finishedAction;

  private void Awake() {
    animator = GetComponent<Animator>();
  }

  public void SetTrigger(ADBoxDisplay.Progress progress) {
    // Fetching the Animator again lets this work even when Awake has not run yet, for example
    // while the object is still inactive.
    animator = GetComponent<Animator>();
    switch (progress) {
      case ADBoxDisplay.Progress.Progressing:
        animator.SetTrigger("Waiting");
        break;
      case ADBoxDisplay.Progress.Completed:
        animator.SetTrigger("Complete");
        break;
    }
  }

  /// <summary>
  /// ADBox 열리는 애니메이션을 재생하는 메소드
  /// </summary>
  public void PlayOpeningAnim(System.Action finishedAction) {
    this.finishedAction = finishedAction;
    animator.SetTrigger("Open");
  }

  public void OnFinishedOpenAnim() {
    finishedAction(); //광고 객체에서 광고를 위해 지정한 콜백메소드 호출
  }

  public void DisableFX() {
    for(int i=0; i<FXObjects.Length; i++) {
      FXObjects[i].SetActive(false);
    }
  }
}
