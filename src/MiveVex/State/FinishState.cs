using MoreMountains.InfiniteRunnerEngine;
using UnityEngine;

namespace MiveVex.State
{
    /// <summary>
    /// Takes over the player at the finish, moving along the given nodes at the arrival speed and
    /// dancing at the end.
    /// </summary>
    public class FinishState : PlayerState
    {
        Vector3[] nodePositions;
        Vector3 prevPosition;
        Vector3[] pathPositions;

        public FinishState(SnowBoardPlayer player, Vector3[] nodePositions)
        {
            this.player = player;
            this.nodePositions = nodePositions;
            player.OnRunAnimation();
        }
        
        public override void EnterState()
        {
            ConsoleProDebug.LogToFilter("enter FinishState", "Flip Debug");
            // 속도 변경
            float previousVelocity = this.player.rigidbodyInterface.Velocity.magnitude;

            player.rigidbodyInterface.InternalRigidBody.useGravity = false;
            player.rigidbodyInterface.IsKinematic(true);

            // 라인을 레프트탄 으로
            var playerLocalPosition = player.transform.localPosition;
            var leanTweenPath = CreateLeanTweenPathPosition(playerLocalPosition, nodePositions);
            foreach (var node in leanTweenPath )
            {
                Debug.Log(node);
            }

            if(leanTweenPath != null && leanTweenPath.Length > 0)
            {
                // setSpeed replaces the zero duration with one worked out from path length and
                // speed.
                LeanTween.move(player.gameObject, leanTweenPath, 0 /*fakeDuration*/ ).setSpeed(previousVelocity).setOrientToPath( true ).setOnComplete( MoveComplete ).setOnUpdate( OnTweenUpdate );
            }
        }

        /// <summary>
        /// Straight segments in groups of four (start, the midpoint twice, end): the player to the
        /// first node, then node to node; nodes must hold at least one point.
        /// </summary>
        Vector3[] CreateLeanTweenPathPosition(Vector3 playerPosition, Vector3[] linesLocalPosition)
        {
            var nodes = linesLocalPosition;
            // Two nodes give eight points: player, midpoint, midpoint, node 0, node 0, midpoint,
            // midpoint, node 1.
            Vector3[] results = new Vector3[nodes.Length * 4];
            for(int i=0; i<nodes.Length; ++i)
            {
                Vector3 from = i == 0 ? playerPosition : nodes[i - 1];
                results[i * 4] = from;
                results[i * 4 + 1] = (from + nodes[i]) / 2;
                results[i * 4 + 2] = (from + nodes[i]) / 2;
                results[i * 4 + 3] = nodes[i];
            }

            return results;
        }

        void OnTweenUpdate(float ratio)
        {
        }

        void MoveComplete()
        {
            player.PlayDancing();
        }
    }
}
