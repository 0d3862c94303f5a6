using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;
using UnityEngine;

public class FinishGameObject : MonoBehaviour
{
    /// <summary>
    /// Only objects tagged Player end the game.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            OnGameFinish();
        }
    }

    /// <summary>
    /// The rider follows this object's child points to the end of the track and dances there.
    /// </summary>
    private void OnGameFinish()
    {
        var player = LevelManager.Instance.CurrentPlayingCharacter;
        if (player == null || transform.childCount == 0)
        {
            return;
        }
        var nodes = new Vector3[transform.childCount];
        for (int i = 0; i < nodes.Length; i++)
        {
            nodes[i] = transform.GetChild(i).position;
        }
        player.StartFinish(nodes);
    }
}
