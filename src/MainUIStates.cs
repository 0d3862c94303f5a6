/*
 * A touch-driven state machine that pages the main menu sideways between chapters. Each frame a
 * state gets the touch status and axis delta through StateUpdate, drives the controller, and
 * changes state with controller.ChangeState. Idle waits for a touch, records the start time and
 * the first scroll, then hands over to manual scrolling. Manual scrolling follows the finger with
 * the buttons disabled; on release it returns to idle if a page is aligned, or else passes to the
 * auto swipe, which eases the offset to 1 and returns to idle. TouchState is the shared base that
 * holds the controller.
 */
using lnrgame;
using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AutoSwipeState : TouchState
{
    protected bool moveToRight;
    protected float scrollStartOffSet;
    protected int startIdx;
    protected int targetIdx;
    protected float swipeTime;
    protected float elapsedTime;
    protected bool titleSnapped;
    /// <summary>
    /// An offset at or below this (0.05) counts as barely moved, and the swipe is turned back
    /// toward the page it came from.
    /// </summary>
    protected float revertOffsetLimit = 0.05f;
    public AutoSwipeState(MainUIController controller) : base(controller)
    {

    }

    public override void StateBegin()
    {
        moveToRight = controller.IsSwipeToRightFromPrev();
        scrollStartOffSet = controller.GetScrollOffset(moveToRight);

        // Example: an offset of 0.03 to the right becomes a move to the left that starts at 0.97,
        // so only 0.03 is left to cover. The direction flips before the start and target indices
        // are chosen, because both depend on it.
        if (IsRevert(scrollStartOffSet))
        {
            moveToRight = !moveToRight;
            scrollStartOffSet = 1-scrollStartOffSet;
        }
        startIdx = controller.GetSwipeStartIdx(moveToRight);
        targetIdx = controller.GetSwipeTargetIdx(moveToRight, startIdx);

        swipeTime = controller.SwipeTime;
        elapsedTime = 0f;

        titleSnapped = false;

        SoundManager.Instance.PlaySoundOneTime(SoundManager.Instance.ChapterScroll, controller.transform.position);
    }

    public bool IsRevert(float offset)
    {
        if(offset <= revertOffsetLimit)
        {
            return true;
        }
        return false;
    }

    public override void StateUpdate(bool isTouchDown, float axisDelta)
    {
        // The swipe ends when time runs out or the offset is within 0.01 of 1; the final
        // SetSnapValue with 1 places the pages exactly before going idle.
        if (elapsedTime >= swipeTime || scrollStartOffSet>=0.99f)
        {
            controller.SetSnapValue(startIdx, targetIdx, 1f, moveToRight);
            controller.ChangeState(controller.IDLE);
        }
        else
        {
            // The lerp starts from the current offset, not the original one, and uses a growing
            // fraction, so the motion speeds up. At a fraction of 0.5, half of the remaining gap
            // is covered in that frame.
            scrollStartOffSet = Mathf.Lerp(scrollStartOffSet, 1f, elapsedTime / swipeTime);
            controller.SetSnapValue(startIdx, targetIdx, scrollStartOffSet, moveToRight);
            // The title and indicator change only once per swipe, on the first frame where the
            // offset passes TitleSnapOffset.
            if(titleSnapped == false && scrollStartOffSet >= controller.TitleSnapOffset)
            {
                controller.SnapTitleAndIndicator(targetIdx, moveToRight);
                titleSnapped = true;
            }
        }
        // Time advances after the step, so the first frame lerps with fraction 0 and leaves the
        // offset unchanged.
        elapsedTime += Time.deltaTime;
    }

    public override void StateEnd()
    {

    }

}

public class ForceSwipeState : AutoSwipeState
{
    public ForceSwipeState(MainUIController controller) : base(controller)
    {

    }

    public override void StateBegin()
    {
        // A fixed leftward swipe from index 1 to index 0 that starts at offset 0 and skips the
        // direction and revert checks; StateUpdate is inherited.
        moveToRight = false;
        scrollStartOffSet = 0f;
        startIdx = 1;
        targetIdx = 0;

        swipeTime = controller.SwipeTime;
        elapsedTime = 0f;

        titleSnapped = false;

        SoundManager.Instance.PlaySoundOneTime(SoundManager.Instance.ChapterScroll, controller.transform.position);
    }
}

public class IdleState : TouchState
{
    public IdleState(MainUIController controller) : base(controller)
    {

    }

    public override void StateBegin()
    {
        controller.SetInteractiveUIButtons(true);
    }

    public override void StateUpdate(bool isTouchDown, float axisDelta)
    {
        if (isTouchDown)
        {
            // The first touch frame both records the start time and applies the raw delta before
            // manual scrolling takes over.
            controller.TouchStart(Time.time);
            controller.UpdateScroll(axisDelta);
            controller.ChangeState(controller.MANUAL);
        }
    }

    public override void StateEnd()
    {

    }

}

public class ManualScrollState : TouchState
{
    public ManualScrollState(MainUIController controller) : base(controller)
    {

    }

    public override void StateBegin()
    {
        // Buttons stay non-interactive while the finger drags; IdleState enables them again.
        controller.SetInteractiveUIButtons(false);
    }

    public override void StateUpdate(bool isTouchDown, float axisDelta)
    {
        if (isTouchDown)
        {
            controller.UpdateScroll(controller.GetScrollDelta(axisDelta));
        }

        else
        {
            // On release, a page that is already aligned goes straight to idle; any position in
            // between is finished by the auto swipe.
            if (controller.IsScrollSnapped(controller.IsSwipeToRightFromPrev()))
            {
                controller.ChangeState(controller.IDLE);
            }
            else
            {
                controller.ChangeState(controller.SWIPE);
            }
        }
    }

    public override void StateEnd()
    {

    }

}

/// <summary>
/// Base state whose hooks do nothing; subclasses override only what they need and share the
/// controller field.
/// </summary>
public class TouchState
{
    protected MainUIController controller;

    public TouchState(MainUIController controller)
    {
        this.controller = controller;
    }

    public virtual void StateBegin()
    {

    }

    public virtual void StateUpdate(bool isTouchDown, float axisDelta)
    {

    }

    public virtual void StateEnd()
    {

    }
}
