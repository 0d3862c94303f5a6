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

    private void OnGameFinish()
    {
    }
}
