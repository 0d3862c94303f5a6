/*
 * Player states are kept as a stack. StateStack makes a push exit the old top and enter the new
 * one, and a pop exit the top and re-enter the state beneath. StateStackManager starts from an
 * initial state and offers transitions chosen by the current top. From FreeRunState it pushes, so
 * that state stays underneath. From JumpState or LineRunState it replaces the top.
 * possibleTimeToRunState is shared across the jump and rocket transitions, and ChangeToRun will
 * not pop a jump or rocket state before that time.
 */
using DG.Tweening;

using MoreMountains.Tools;

using UnityEngine;

namespace MiveVex.State
{
    public class StateStack : System.Collections.Generic.Stack<PlayerState>
    {
        /// <summary>
        /// The new modifier hides Stack.Push only through a StateStack reference; calls through
        /// Stack&lt;PlayerState&gt; skip the enter and exit calls.
        /// </summary>
        public new void Push(PlayerState state)
        {
            if (Count > 0)
                Peek().ExitState();
            base.Push(state);
            state.EnterState();
        }

        /// <summary>
        /// Needs at least two states. Popping the last one leaves Peek on an empty stack, which
        /// throws InvalidOperationException.
        /// </summary>
        public new void Pop()
        {
            base.Pop().ExitState();
            Peek().EnterState();
        }
    }

    public class StateStackManager
    {
        StateStack _stateStack;
        float possibleTimeToRunState;

        public StateStackManager(PlayerState initState)
        {
            _stateStack = new StateStack();
            Init(initState);
        }

        /// <summary>
        /// Stack.Clear removes the old states without calling ExitState. Only the initial state
        /// gets EnterState.
        /// </summary>
        public PlayerState Init(PlayerState initState)
        {
            Clear();
            _stateStack.Push(initState);
            return _stateStack.Peek();
        }

        public PlayerState CurrentState()
        {
            return _stateStack.Peek();
        }

        void Clear()
        {
            _stateStack.Clear();
        }

        public void ExitCurrentState()
        {
            _stateStack.Pop();
        }

        /// <summary>
        /// Each pop exits the top and re-enters the state below, until a FreeRunState is on top. A
        /// FreeRunState must be somewhere on the stack, or the loop reaches an empty stack and
        /// throws.
        /// </summary>
        public void GoBackInitialState()
        {
            while (CurrentState() as FreeRunState == null)
            {
                ExitCurrentState();
            }
        }

        public void ChangeToJump(SnowBoardPlayer player, Vector3 jumpVelocity,
            float? maxVelocity = null, bool fixXVelocity = true, float dontChangeToRunStateTime = 0,
            bool isAcrobatic = false, JumpState.JumpRotateType jumpRotateType = JumpState.JumpRotateType.ZAxis)
        {
            if (player.isDead)
            {
                return;
            }

            PlayerState currentState = _stateStack.Peek();
            // An acrobatic jump works from any state: the stack unwinds to the base before
            // MinigameState is pushed. A normal jump starts only from FreeRunState. Otherwise
            // nothing changes, including possibleTimeToRunState.
            if (isAcrobatic)
            {
                // For example, at 12.0 seconds with a delay of 0.5, ChangeToRun waits until 12.5.
                possibleTimeToRunState = Time.timeSinceLevelLoad + dontChangeToRunStateTime;
                GoBackInitialState();
                _stateStack.Push(new MinigameState(player, jumpVelocity, fixXVelocity));
                player.OnJumpAnimation();
            }
            else if (currentState as FreeRunState != null)
            {
                possibleTimeToRunState = Time.timeSinceLevelLoad + dontChangeToRunStateTime;
                _stateStack.Push(new JumpState(player, jumpVelocity, maxVelocity, fixXVelocity, jumpRotateType));
                player.OnJumpAnimation();
            }
        }


        /// <summary>
        /// 不管什么状态都要执行Jump状态改变方法
        /// </summary>
        /// <param name="player"></param>
        /// <param name="jumpVelocity"></param>
        /// <param name="maxVelocity"></param>
        /// <param name="fixXVelocity"></param>
        /// <param name="dontChangeToRunStateTime"></param>
        /// <param name="isAcrobatic"></param>
        /// <param name="jumpRotateType"></param>
        public void ChangeToJumpByEffector(SnowBoardPlayer player, Vector3 jumpVelocity,
            float? maxVelocity = null, bool fixXVelocity = true, float dontChangeToRunStateTime = 0,
            bool isAcrobatic = false, JumpState.JumpRotateType jumpRotateType = JumpState.JumpRotateType.ZAxis)
        {
            // After the normal jump logic, any JumpState on top has its velocity overwritten,
            // whether it is the new one or was already there. The rotate type is set through the
            // JumpState type, not a particular instance.
            ChangeToJump(player, jumpVelocity, maxVelocity, fixXVelocity, dontChangeToRunStateTime, isAcrobatic,
                jumpRotateType);

            if (CurrentState() is JumpState)
            {
                player.rigidbodyInterface.Velocity = jumpVelocity;
                JumpState.jumpRotateType = jumpRotateType;
            }
        }

        public void LineRunToJump(SnowBoardPlayer player)
        {
            // Pops whatever is on top, with no type check.
            _stateStack.Pop();
            _stateStack.Push(new JumpState(player,
                Vector3.zero,
                null,
                false,
                JumpState.JumpRotateType.ZAxis)
            );
            player.OnJumpAnimation();
        }

        public void ChangeToRun(SnowBoardPlayer player)
        {
            PlayerState currentState = _stateStack.Peek();

            if (currentState as JumpState != null || currentState as RocketState != null)
            {
                // Before the stored time nothing happens, so a caller must retry on a later step.
                if (possibleTimeToRunState <= Time.timeSinceLevelLoad)
                {
                    player.OnRunAnimation();
                    _stateStack.Pop();
                }
            }
        }

        public void ChangeToFly(SnowBoardPlayer player, bool isFirstFly = false, bool isLastFly = false)
        {
            // Replacing a top state means Pop re-enters the state beneath, then Push exits it
            // again, so that state sees EnterState followed at once by ExitState. From any other
            // top, the call does nothing.
            PlayerState currentState = _stateStack.Peek();
            if (currentState as FreeRunState != null)
            {
                _stateStack.Push(new FlyState(player, isFirstFly, isLastFly));
            }
            else if (currentState as JumpState != null)
            {
                _stateStack.Pop();
                _stateStack.Push(new FlyState(player, isFirstFly, isLastFly));
            }
            else if (currentState as LineRunState != null)
            {
                _stateStack.Pop();
                _stateStack.Push(new FlyState(player, isFirstFly, isLastFly));
            }
        }

        public void ChangeToCenterFly(SnowBoardPlayer snowBoardPlayer)
        {
            PlayerState currentState = _stateStack.Peek();
            if (currentState as FreeRunState != null)
            {
                _stateStack.Push(new FlyCenterState(snowBoardPlayer));
                snowBoardPlayer.OnFlyCenterAnimation();
            }
            else if (currentState as JumpState != null)
            {
                _stateStack.Pop();
                _stateStack.Push(new FlyCenterState(snowBoardPlayer));
                snowBoardPlayer.OnFlyCenterAnimation();
            }
            else if (currentState as LineRunState != null)
            {
                _stateStack.Pop();
                _stateStack.Push(new FlyCenterState(snowBoardPlayer));
                snowBoardPlayer.OnFlyCenterAnimation();
            }
        }

        public void ChangeToLineRun(SnowBoardPlayer player, Transform contactedLine)
        {
            PlayerState currentState = _stateStack.Peek();

            if (currentState as FreeRunState != null)
            {
                _stateStack.Push(new LineRunState(player, contactedLine));
            }
            else if (currentState as JumpState != null)
            {
                _stateStack.Pop();
                _stateStack.Push(new LineRunState(player, contactedLine));
            }
            else if (currentState as LineRunState != null)
            {
                _stateStack.Pop();
                _stateStack.Push(new LineRunState(player, contactedLine));
            }

            // The line-run animation plays even when no state changed.
            player.OnLineRunAnimation();
        }

        public void ChangeToFinish(SnowBoardPlayer player, Vector3[] leanTweenPositions)
        {
            // Only pushed when a FinishState is not already on top, so repeated calls do not stack
            // finish states.
            if (_stateStack.Peek() as FinishState == null)
            {
                _stateStack.Push(new FinishState(player, leanTweenPositions));
            }
        }

        public void ChangeToRocket(SnowBoardPlayer player, float dontChangeToRunStateTime)
        {
            // The timestamp is set first, whatever the current top. A Jump or LineRun top is
            // replaced, while any other state stays beneath the rocket, and ChangeToRun later
            // returns to it.
            possibleTimeToRunState = Time.timeSinceLevelLoad + dontChangeToRunStateTime;
            PlayerState playerState = _stateStack.Peek();
            if (playerState as JumpState != null || playerState as LineRunState != null)
            {
                _stateStack.Pop();
            }

            _stateStack.Push(new RocketState(player));
        }
    }
}
