/*
 * Base class for player states. It holds a player reference, which the subclasses shown here set,
 * plus empty virtual hooks for the frame loop, entry, exit, and directional and touch input, so
 * each state overrides only what it uses. It also provides shared helpers: a boost toward a target
 * velocity inside areas, a debug line drawer, a check for flying states, and a gradual speed
 * limiter.
 */
using UnityEngine;
using MoreMountains.InfiniteRunnerEngine;
using MiveVex.State;
using MoreMountains.Tools;

namespace MiveVex.State
{
    public class PlayerState
    {
        protected SnowBoardPlayer player;

        public virtual void FixedUpdate()
        {

        }
        public virtual void Update()
        {

        }

        public virtual void EnterState()
        {

        }

        public virtual void ExitState()
        {

        }

        public virtual void LeftStart()
        {

        }

        public virtual void LeftOngoing()
        {

        }

        public virtual void LeftEnd()
        {
           
        }

        public virtual void RightStart()
        {
           
        }

        public virtual void RightOngoing()
        {

        }

        public virtual void RightEnd()
        {
           
        }

        public virtual void DownStart()
        {

        }

        public virtual void DownOngoing()
        {

        }
        public virtual void DownEnd()
        {

        }
        public virtual void UpStart()
        {

        }

        public virtual void UpOngoing()
        {

        }

        public virtual void UpEnd()
        {

        }

        public virtual void OnTouchStart()
        {

        }

        public virtual void OnTouchEnd()
        {

        }

        /// <summary>
        /// Accelerates only while the player's y–z speed (x ignored) is below the target's
        /// magnitude. Each call adds the target's direction times fixedDeltaTime times the
        /// multiplier, for example 0.02 * 50 = 1 unit/s per step. Because the check comes before
        /// the add, the result can end slightly above the target.
        /// </summary>
        public virtual void OnAreaStay(Vector3 targetVelocity, float fixedFrameMultiplier)
        {
            if (player != null)
            {
                Vector3 crossedVelocity = new Vector3(0.0f, player.rigidbodyInterface.Velocity.y, player.rigidbodyInterface.Velocity.z);

                if (crossedVelocity.magnitude < targetVelocity.magnitude)
                {
                    player.rigidbodyInterface.Velocity = player.rigidbodyInterface.Velocity + (targetVelocity.normalized * Time.fixedDeltaTime * fixedFrameMultiplier);
                }
            }
            
            
        }

        public virtual bool isStateEnd()
        {
            return false;
        }

        /// <summary>
        /// Keeps one LineRenderer child per key under the given object. The first call creates and
        /// names it, and later calls only move its two end points to the object's position and that
        /// position plus direction.
        /// </summary>
        public virtual void DrawLine(GameObject player, Vector3 direction, Color color, string key)
        {
            Transform frontLine = player.transform.Find(key);
            if (frontLine == null)
            {
                GameObject lineObj = new GameObject();
                lineObj.AddComponent<LineRenderer>();
                LineRenderer line = lineObj.GetComponent<LineRenderer>();
                line.material = new Material(Shader.Find("Particles/Alpha Blended Premultiply"));
                line.startColor = color;
                line.endColor = color;
                line.startWidth = 0.1f;
                line.endWidth = 0.1f;
                line.SetPosition(0, player.transform.position);
                line.SetPosition(1, player.transform.position + direction);
                lineObj.name = key;
                lineObj.transform.SetParent(player.transform);
                lineObj.transform.localPosition = Vector3.zero;

            }
            else
            {
                LineRenderer line = frontLine.GetComponent<LineRenderer>();
                line.SetPosition(0, player.transform.position);
                line.SetPosition(1, player.transform.position + direction);
            }
        }

        public virtual void OnDrawGizmo()
        {

        }

        public virtual bool IsFlyingState()
        {
            // Only these three state types count as flying, and since is-checks also match derived
            // types, their subclasses count too.
            return this is FlyState || this is FlyCenterState || this is RocketState;
        }

        /// <summary>
        /// Brakes instead of clamping: above maxVelocity the speed drops by 2 * fixedDeltaTime per
        /// call, which is 0.04 at a 0.02 step, so it returns to the limit over many steps.
        /// </summary>
        protected virtual void LimitVelocity()
        {
            if (player.rigidbodyInterface.Velocity.magnitude > player.maxVelocity)
            {
                player.rigidbodyInterface.Velocity = player.rigidbodyInterface.Velocity - (player.rigidbodyInterface.Velocity.normalized * Time.fixedDeltaTime * 2.0f);
            }
        }
    }
}
