/*
 * Moves the player kinematically along a rail described by the positions of the children of a
 * "Nodes" object. The constructor collects these node positions and sorts them by z. EnterState
 * turns off gravity, makes the body kinematic and hands LeanTween a Bezier path built by
 * CreateLeanTweenPathPosition, travelling at the speed the player had on entry. While the tween
 * runs, OnTweenUpdate tilts the player toward its travel direction and the ground normal below it.
 * When the tween ends, MoveComplete launches the player forward and up and asks it to leave the
 * state, and ExitState cancels the tween and restores physics.
 */
using System;
using UnityEngine;
using MiveVex.State;
using MoreMountains.InfiniteRunnerEngine;
using DG.Tweening;
using MoreMountains.Tools;

namespace MiveVex.State
{
    public class LineRunState : PlayerState
    {
        float exitableTime = 0.05f;
        /// <summary>
        /// Launch speed used by MoveComplete; it is taken from player.maxVelocity on entry, not
        /// from the entry speed.
        /// </summary>
        float enterVelocityLength;

        Transform nodes;
        Vector3[] nodesPosition;

        float enterTime;
        Vector3 prevPosition;

        AudioSource audioSource;

        PlayerEffectComp pec;

        public LineRunState(SnowBoardPlayer player, Transform line)
        {
            this.player = player;

            // Looks for a child named Nodes on the line's grandparent; when none is found,
            // nodesPosition stays null.
            nodes = line.parent.parent.Find("Nodes");

            if (nodes != null)
            {
                nodesPosition = new Vector3[nodes.childCount];
                for (int i = 0; i < nodesPosition.Length; i++)
                {
                    nodesPosition[i] = nodes.GetChild(i).position;
                }
                // Sorted by ascending z so that both the path and the scan for the node behind the
                // player walk forward along the track.
                Array.Sort(nodesPosition, (a, b) => { if (a.z < b.z) return -1; else return 1; });
            }
            
            pec = player.playerEffectComp;
        }

        void OnTweenUpdate(float ratio)
        {
            Vector3 currentPosition = player.transform.localPosition;

            // Casts 5 units straight down from raycastStart, ignoring the player layer; the
            // rotation below runs only when the returned hit has a non-zero normal.
            RaycastHit hitPoint = MMDebug.Raycast3D(player.raycastStart.transform.position, -Vector3.up, 5f, ~(1 << LayerMask.NameToLayer("player")), Color.green, true);


            // rotate towards its current path
            Vector3 newVelocity = currentPosition - prevPosition;
            // The travel direction is the change in local position since the last update; a zero
            // change skips LookRotation, which needs a non-zero forward vector.
            if (newVelocity.sqrMagnitude > 0.0f)
            {
                if(hitPoint.normal.sqrMagnitude > 0.0f)
                {
                    Quaternion rotation = Quaternion.LookRotation(newVelocity, hitPoint.normal);

                    Quaternion finalPlayerRotation = Quaternion.identity;
                    // Eases toward the target instead of snapping. With fixedDeltaTime 0.02 and
                    // JumpMotionSpeed 5, each update covers 10% of the remaining angle.
                    finalPlayerRotation = Quaternion.Slerp(player.transform.rotation, rotation, Time.fixedDeltaTime * player.JumpMotionSpeed); 

                    // MoveRotation is used because the body is kinematic during the ride.
                    player.rigidbodyInterface.InternalRigidBody.MoveRotation(finalPlayerRotation);
                }
                
            }


            prevPosition = player.transform.localPosition;
        }


        public override void EnterState()
        {

            // Looping line-run sound parented to the player; ExitState stops it using the same
            // "LineRun" key.
            audioSource = SoundManager.Instance.PlaySoundInParent(SoundManager.Instance.LineRun, player.transform, true, "LineRun", "LineRun");


            float currentSpeed = player.rigidbodyInterface.Velocity.magnitude;
            enterVelocityLength = player.maxVelocity;


            // Gravity is off and the body is kinematic so that the tween, not physics, owns the
            // position until ExitState undoes both.
            player.rigidbodyInterface.InternalRigidBody.useGravity = false;
            player.rigidbodyInterface.IsKinematic(true);

            Vector3 playerLocalPosition = player.transform.localPosition;
            // When no node lies ahead, this calls MoveComplete and returns null. In that case no
            // tween starts and the exit request happens during this EnterState.
            Vector3[] leanTweenPathPosition = CreateLeanTweenPathPosition(playerLocalPosition, nodesPosition);

            if (leanTweenPathPosition != null && leanTweenPathPosition.Length > 0)
            {
                // LeanTween reads the array as cubic Bezier segments of four points each. The time
                // of 0 is overridden by setSpeed, so the ride keeps the entry speed, and
                // orientation is left to OnTweenUpdate.
                LeanTween.move(player.gameObject, leanTweenPathPosition, 0f)
                   .setSpeed(currentSpeed)
                   .setOrientToPath(false)
                   .setOnComplete(MoveComplete)
                   .setOnUpdate(OnTweenUpdate);
            }
            enterTime = Time.fixedTime;
            pec.LineRunParticle.Play();
        }



        public override void ExitState()
        {
            SoundManager.Instance.StopSound(audioSource, "LineRun");

            // Cancels any tween still running on the player, so leaving early does not fire
            // MoveComplete afterwards.
            LeanTween.cancel(player.gameObject);
            player.rigidbodyInterface.IsKinematic(false);
            player.rigidbodyInterface.InternalRigidBody.useGravity = true;
            pec.LineRunParticle.Stop();
        }

        void MoveComplete()
        {
            Debug.Log("Line MoveComplete");

            // Launches at 45 degrees, up and forward with no sideways part. A speed of 20 gives
            // (0, 14.14, 14.14).
            Vector3 newVelocity = new Vector3(0.0f, 1.0f, 1.0f).normalized * enterVelocityLength;
            player.rigidbodyInterface.Velocity = newVelocity;

            player.OnLineRunExit();
        }

        Vector3[] CreateLeanTweenPathPosition(Vector3 playerPosition, Vector3[] linesLocalPosition)
        {
            // Nodes ahead of the player in z become the rail; nodes behind are used only to find
            // the projection point below.
            Vector3[] validPositions = Array.FindAll(linesLocalPosition, x => x.z > playerPosition.z);

            Vector3 noUsePosition = Vector3.zero;
            // Because the nodes are sorted by z, this loop ends on the closest node behind the
            // player; Vector3.zero is read as "none found".
            for (int i = 0; i < linesLocalPosition.Length; i++)
            {
                if (linesLocalPosition[i].z < playerPosition.z)
                {
                    noUsePosition = linesLocalPosition[i];
                }
                else
                {
                    break;
                }
            }

            if (validPositions.Length == 0)
            {
                MoveComplete();
                return null;
            }

            // When no node is behind, the ride starts with a straight segment from the player to
            // the first node ahead. With three nodes ahead the array has 12 points: player to v0,
            // v0 to v1, and v1 to v2.
            if (noUsePosition == Vector3.zero)
            {
                // Each segment is start, two equal midpoint controls and end, which makes a
                // straight line: one lead-in segment plus one per node pair.
                Vector3[] paths = new Vector3[validPositions.Length * 4];
                paths[0] = playerPosition;
                paths[1] = (playerPosition + validPositions[0]) / 2.0f;
                paths[2] = (playerPosition + validPositions[0]) / 2.0f;
                paths[3] = validPositions[0];

                for (int i = 0; i < validPositions.Length - 1; i++)
                {
                    int arrayIndex = (i + 1) * 4;
                    paths[arrayIndex] = validPositions[i];
                    paths[arrayIndex + 1] = (validPositions[i] + validPositions[i + 1]) / 2.0f;
                    paths[arrayIndex + 2] = (validPositions[i] + validPositions[i + 1]) / 2.0f;
                    paths[arrayIndex + 3] = validPositions[i + 1];
                }
                return paths;

            }
            else
            {
                // When a node is behind, an extra leading segment brings the player onto the rail
                // at its projection on the line from that node to the first node ahead. The
                // control points keep the player's x, so this join curves only in y and z.
                Vector3[] paths = new Vector3[(validPositions.Length + 1) * 4];
                // For example, with the node behind at (0,0,10), the first node ahead at (0,10,20)
                // and the player at (1,0,15), the offset (1,0,5) projects onto (0,10,10) by
                // 50/200, giving (0,2.5,12.5).
                Vector3 projectedPoint = Vector3.Project(playerPosition - noUsePosition, validPositions[0] - noUsePosition) + noUsePosition;

                paths[0] = playerPosition;
                paths[1] = new Vector3(playerPosition.x, projectedPoint.y, projectedPoint.z);
                paths[2] = new Vector3(playerPosition.x, playerPosition.y, projectedPoint.z);
                paths[3] = projectedPoint;
                paths[4] = projectedPoint;
                paths[5] = (projectedPoint + validPositions[0]) / 2.0f;
                paths[6] = (projectedPoint + validPositions[0]) / 2.0f;
                paths[7] = validPositions[0];

                for (int i = 0; i < validPositions.Length - 1; i++)
                {
                    // Node-pair segments start at index 8 here because two leading segments come
                    // first.
                    int arrayIndex = (i + 2) * 4;
                    paths[arrayIndex] = validPositions[i];
                    paths[arrayIndex + 1] = (validPositions[i] + validPositions[i + 1]) / 2.0f;
                    paths[arrayIndex + 2] = (validPositions[i] + validPositions[i + 1]) / 2.0f;
                    paths[arrayIndex + 3] = validPositions[i + 1];
                }
                return paths;

            }



        }

        
    }
}
