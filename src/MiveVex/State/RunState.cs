/*
 * A running state. Left or right input pushes the player sideways with a constant force. Each
 * physics step turns the player toward its velocity, keeping its up vector on the ground normal
 * found by a downward raycast. The constructor fixes the force, the turn speed, whether vertical
 * speed is ignored when facing, and whether the turn uses Slerp or Lerp.
 */
using DG.Tweening;

using UnityEngine;

namespace MiveVex.State
{
    public class RunState : PlayerState
    {
        float miveVexForce;
        float turnSpeedPerFixedTime;
        bool isHorizontalParallel;
        bool isSlerpTurn;
        private Vector3 prevPlaneNormalVector3;

        public RunState(SnowBoardPlayer player, float miveVexForce, float turnSpeed, bool ignoreY, bool isSlerpTurn)
        {
            this.player = player;
            this.miveVexForce = miveVexForce;
            this.turnSpeedPerFixedTime = turnSpeed;
            this.isHorizontalParallel = ignoreY;
            this.isSlerpTurn = isSlerpTurn;
        }

        public override void FixedUpdate()
        {
            RotateToVelocity(turnSpeedPerFixedTime, isHorizontalParallel);
        }

        public override void LeftOngoing()
        {
            // With the player upright, Cross(forward, up) is (-1, 0, 0), so left pushes toward -x.
            // RightOngoing swaps the operands to get +x. On a slope the vector tilts with the
            // player's up.
            Vector3 horizontalNormalVector =
                Vector3.Cross(Vector3.forward, player.transform.up);

            player.rigidbodyInterface.AddForce(horizontalNormalVector * miveVexForce, ForceMode.Force);
        }

        public override void RightOngoing()
        {
            Vector3 horizontalNormalVector =
                Vector3.Cross(player.transform.up, Vector3.forward);

            player.rigidbodyInterface.AddForce(horizontalNormalVector * miveVexForce, ForceMode.Force);
        }


        void RotateToVelocity(float turnSpeed, bool ignoreY)
        {
            Vector3 velocity;
            if (ignoreY)
            {
                velocity = new Vector3(player.rigidbodyInterface.Velocity.x, 0, player.rigidbodyInterface.Velocity.z);
            }
            else
            {
                velocity = player.rigidbodyInterface.Velocity;
            }

            // Below 0.1 the facing is left alone, because LookRotation needs a non-zero direction.
            if (velocity.magnitude > 0.1)
            {
                RaycastHit hitInfo = MoreMountains.Tools.MMDebug.Raycast3D(player.transform.position,
                    -player.transform.up,
                    5f,
                    1 << LayerMask.NameToLayer("Ground"),
                    Color.green,
                    true);

                // A missed raycast returns a zero normal. In that case the ray is cast again
                // straight down, for when the player's own down axis points away from the ground.
                if (hitInfo.normal != Vector3.zero)
                {
                    prevPlaneNormalVector3 = hitInfo.normal;
                }
                else
                {
                    hitInfo = MoreMountains.Tools.MMDebug.Raycast3D(player.transform.position,
                        Vector3.down,
                        5f,
                        1 << LayerMask.NameToLayer("Ground"),
                        Color.green,
                        true);
                }

                // The blend factor is speed * turnSpeed * fixedDeltaTime. For example, 10 * 0.5 *
                // 0.02 = 0.1 moves 10% of the way each step, and values above 1 are clamped to a
                // full snap.
                Quaternion lookRotation = Quaternion.LookRotation(velocity, hitInfo.normal);
                if (isSlerpTurn)
                {
                    lookRotation = Quaternion.Slerp(player.transform.rotation, lookRotation,
                        velocity.magnitude * turnSpeed * Time.fixedDeltaTime);
                }
                else
                {
                    lookRotation = Quaternion.Lerp(player.transform.rotation, lookRotation,
                        velocity.magnitude * turnSpeed * Time.fixedDeltaTime);
                }


                // The rotation goes through the rigidbody so it stays in step with physics.
                player.rigidbodyInterface.InternalRigidBody.MoveRotation(lookRotation);
            }
        }
    }
}
