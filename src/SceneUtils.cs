/*
 * Loads a scene by build index, replacing the scenes already loaded.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneUtils : MonoBehaviour
{
    public void loadScene(int sceneId)
    {
        SceneManager.LoadScene(sceneId);
    }
}
