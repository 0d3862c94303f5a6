using UnityEngine;

/// <summary>
/// Class to handle proper updating of level objects
/// </summary>
public class LevelObjectManager : MonoBehaviour
{
    //Object that need to be updated manually using this manager
    public LevelObject[] levelObstacles;
    public SnowCoin[] levelCoins;


    /// <summary>
    /// When false, level objects get no ManualUpdate calls from this manager.
    /// </summary>
    public bool ManualUpdate;

    //Global deltaTime of levelObstacles
    public static float GlobalDeltaTime;

    private void Start()
    {
    }

    //Update all level objects
    private void Update()
    {
        if (ManualUpdate)
        {
            // Shared so obstacles read one frame time set before any of them update.
            GlobalDeltaTime = Time.deltaTime;

            //Update all level obstacles
            for (int i = 0; i < levelObstacles.Length; i++)
            {
                // Every array element must be assigned; an empty slot throws.
                levelObstacles[i].ManualUpdate();
            }
        }
    }
}
