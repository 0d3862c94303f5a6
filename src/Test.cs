/*
 * Builds a list of 100 level buttons from the template btn, which stands for level 1, with clones
 * for levels 2 to 100 placed beside it. A click stores the zero-based level index and writes a map
 * name to PlayerPrefs. It then loads "main_runtime". If a GameDataManager exists, the index goes
 * into its live user data and is saved through DataManager. Otherwise it goes into the JSON stored
 * under "flip_player_data". Pressing W tweens image along x.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MiveVex;
using MiveVex.Pool;
using MoreMountains.Tools;
using UnityEngine.SceneManagement;
public class Test : MonoBehaviour
{
    public GameObject btn;
    public GameObject image;
    private void Awake()
    {

    }
    private void Start()
    {
        // Read once when Start runs, so every click deserializes this same snapshot.
        string playerDataJson = PlayerPrefs.GetString("flip_player_data", "");
        btn.GetComponent<Button>().onClick.AddListener(() => {
            UserData _userData = new UserData();
            if (GameDataManager.IsExist())
            {
                _userData = GameDataManager.Instance.userData;
                // Labels are one-based: label "1" gives index 0.
                _userData.selectedLevelIndex = int.Parse(btn.GetComponentInChildren<Text>().text) - 1;
                DataManager.Instance.SaveUserData();
            }
            else
            {
                _userData = JsonHelper.Deserialize<UserData>(playerDataJson);
                _userData.selectedLevelIndex = int.Parse(btn.GetComponentInChildren<Text>().text) - 1;
                PlayerPrefs.SetString("flip_player_data", JsonHelper.Serialize(_userData));
            }

            // The template button always loads this fixed map, whatever its label says.
            PlayerPrefs.SetString("LevelSceneWindow_sceneMapAssets", "Level_01_arctic_02");
            SceneManager.LoadScene("main_runtime");
        });
        // i runs from 1 to 99, giving labels 2 to 100 and 99 clones in all.
        for (int i = 1; i < 100; i++)
        {
            var n = Instantiate(btn);
            n.transform.SetParent(btn.transform.parent);
            n.GetComponentInChildren<Text>().text = (i + 1) + "";
            // n is declared inside the loop body, so each lambda reads its own clone's label.
            n.GetComponent<Button>().onClick.AddListener(() => {
                Debug.Log(n.GetComponentInChildren<Text>().text);
                UserData _userData = new UserData();
                if (GameDataManager.IsExist())
                {
                    _userData = GameDataManager.Instance.userData;
                    _userData.selectedLevelIndex = int.Parse(n.GetComponentInChildren<Text>().text) - 1;
                    DataManager.Instance.SaveUserData();
                }
                else
                {
                    _userData = JsonHelper.Deserialize<UserData>(playerDataJson);
                    _userData.selectedLevelIndex = int.Parse(n.GetComponentInChildren<Text>().text) - 1;
                    PlayerPrefs.SetString("flip_player_data", JsonHelper.Serialize(_userData));
                }


                string numLevel = "";
                // Single-digit labels get a leading zero: "7" becomes "07", while "12" stays "12".
                if (int.Parse(n.GetComponentInChildren<Text>().text) < 10)
                    numLevel = "0" + n.GetComponentInChildren<Text>().text;
                else
                    numLevel = n.GetComponentInChildren<Text>().text;
                // The chapter name cycles every 7 levels: label "12" gives index 11, and 11 % 7 =
                // 4, so the name is "Level_12_" + GetSceneName(4) + "_02".
                string mapName = "Level_"  + numLevel + "_" + ChapterData.GetSceneName(_userData.selectedLevelIndex % 7) + "_02";
                PlayerPrefs.SetString("LevelSceneWindow_sceneMapAssets", mapName);
                SceneManager.LoadScene("main_runtime");
            });
        }
    }
    #region
    public List<MiveVex.Pool.SRunnerMapAsset> sRunnerMapAssets = new List<MiveVex.Pool.SRunnerMapAsset>();
    public string[] levelNames = { "Level_01_arctic_02", "Level_02_korea_02", "Level_03_china_02", "Level_04_japan_02", "Level_05_egypt_02", "Level_06_italy_02" };

    private void Update()
    { 
        if(Input.GetKeyDown(KeyCode.W))
        {
            // Tweens image to x = 100 over one second.
            LeanTween.moveX(image, 100, 1);
        }
    }
    /// <summary>
    /// Maps indices 0 to 6 to scene names; any other index keeps the default "arctic".
    /// </summary>
    public string GetSceneName(int sceneIndex) {
        string scenename = "arctic";
        switch (sceneIndex)
        {
            case 0:
                scenename = "arctic";
                break;
            case 1:
                scenename = "korea";
                break;
            case 2:
                scenename = "china";
                break;
            case 3:
                scenename = "japan";
                break;
            case 4:
                scenename = "egypt";
                break;
            case 5:
                scenename = "italy";
                break;
            case 6:
                scenename = "sea";
                break;
        }
        return scenename;
    }
    #endregion Level
}
