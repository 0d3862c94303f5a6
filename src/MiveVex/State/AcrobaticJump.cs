/*
 * Jump state for the acrobatic swipe sequence: each direction input is checked against the
 * direction SwipePadHandler is currently asking for. A match records the swipe, recolours the
 * player with a theme colour set and plays the matching animation. A mismatch ends the whole
 * sequence, while input after the current prompt has been answered is ignored.
 */
using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;
using UnityEngine;

namespace MiveVex.State
{
    public class AcrobaticJump : JumpState
    {
        ColorPlayerComp cpc = null;
        /// <summary>
        /// Jumps with a zero vector and Y-axis rotation; the colour component is cached once so the
        /// handlers need not fetch it on every input.
        /// </summary>
        public AcrobaticJump(SnowBoardPlayer player, bool fixXVelocity = true) : base(player, Vector3.zero, null, fixXVelocity, JumpRotateType.YAxis)
        {
            this.cpc = player.colorComponent;
        }

        override public void LeftStart () {
            if (Singleton<SwipePadHandler>.Instance.currentState == SwipePadHandler.SwipeState.LEFT)
            {
                // SwipeLeft sets the state to ALREADY_INSERTED, so a second left input on the same
                // prompt falls through both tests and is ignored instead of stopping the sequence.
                Singleton<SwipePadHandler>.Instance.SwipeLeft();
                cpc.ChangeColor(ThemeManager.Instance.runtimeColorSets[0], true, false);
                player.OnAcrobaticLeftAnimation();
            }
            else if (Singleton<SwipePadHandler>.Instance.currentState != SwipePadHandler.SwipeState.ALREADY_INSERTED)
            {
                Singleton<SwipePadHandler>.Instance.StopSwipeHandling();
            }
        }

        override public void RightStart () {
            
            if (Singleton<SwipePadHandler>.Instance.currentState == SwipePadHandler.SwipeState.RIGHT)
            {
                Singleton<SwipePadHandler>.Instance.SwipeRight();
                cpc.ChangeColor(ThemeManager.Instance.runtimeColorSets[1], true, false);
                player.OnAcrobaticRightAnimation();
            }
            else if (Singleton<SwipePadHandler>.Instance.currentState != SwipePadHandler.SwipeState.ALREADY_INSERTED)
            {
                Singleton<SwipePadHandler>.Instance.StopSwipeHandling();
            }
        }

        override public void UpStart () {
            
            if (Singleton<SwipePadHandler>.Instance.currentState == SwipePadHandler.SwipeState.UP)
            {
                Singleton<SwipePadHandler>.Instance.SwipeUp();
                cpc.ChangeColor(ThemeManager.Instance.runtimeColorSets[2], true, false);
                player.OnAcrobaticUpAnimation();
            }
            else if (Singleton<SwipePadHandler>.Instance.currentState != SwipePadHandler.SwipeState.ALREADY_INSERTED)
            {
                Singleton<SwipePadHandler>.Instance.StopSwipeHandling();
            }
        }

        override public void DownStart () {
            
            if (Singleton<SwipePadHandler>.Instance.currentState == SwipePadHandler.SwipeState.DOWN)
            {
                Singleton<SwipePadHandler>.Instance.SwipeDown();
                // Down takes the last colour set: index 3 when four sets exist, but index 2, the
                // same as up, when only three do.
                cpc.ChangeColor(ThemeManager.Instance.runtimeColorSets[ThemeManager.Instance.runtimeColorSets.Length - 1 ], true, false);
                player.OnAcrobaticDownAnimation();
            }
            else if (Singleton<SwipePadHandler>.Instance.currentState != SwipePadHandler.SwipeState.ALREADY_INSERTED)
            {
                Singleton<SwipePadHandler>.Instance.StopSwipeHandling();
            }
        }
    }
}
