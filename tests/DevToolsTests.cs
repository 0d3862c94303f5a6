using System.Linq;
using MiveVex;
using MiveVex.Achievement;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The developer tools (scene DevTools) and the scene-test data manager (scene SceneTest).
public class DevToolsTests : GameTest
{
    private static SceneTestGameDataManager Data => SceneTestGameDataManager.Instance;

    private static void Start(string scene)
    {
        Engine.Boot(scene);
        Engine.RunFrames(1);
    }

    private static void Type(KeyCode key)
    {
        Input.PressKey(key); Engine.Step();
        Input.ReleaseKey(key); Engine.Step();
    }

    private static int CollectedPieces() =>
        JObject.Parse(PlayerPrefs.GetString("chapterData")).SelectTokens("chapterList[0].galleryImageList[*].pieceList[*].isCollected").Count(t => (bool)t);

    // Started without boot, a scene runs on the scene-test manager with its own data: the saved
    // user data, artifacts, coins, the doubling revive price, the high distance, mission slots.
    [Fact]
    public void SceneTestManagerRunsWithoutBoot()
    {
        PlayerPrefs.SetString("userData", "{\"selectChapterID\":0,\"selectedBoardIndex\":1}");
        Start("SceneTest");
        Assert.False(GameDataManager.IsExist());
        Assert.Equal("Pine", Data.GetEquipedBoard().name);
        Assert.Equal("Rin", Data.GetEquipedCharacter().name);
        Click("Canvas/Artifact");
        Assert.Equal(1, Data.ingameTotalArtifactCount);
        Assert.Equal(1, CollectedPieces());
        Click("Canvas/Coin");
        Assert.Equal(100, PlayerPrefs.GetInt("totalCoin"));
        Click("Canvas/Revive");
        Click("Canvas/Revive");
        Assert.Equal(8, Data.CurrentReviveJewel);
        Click("Canvas/Distance");
        Assert.Equal(1200, Data.GetHighDistance(0));
        Data.SetSelectedMission(1, new SnowRunAchievement { AchievementID = "run", eventType = AchievementGameEventType.RunForSeconds });
        Assert.Equal(AchievementGameEventType.RunForSeconds, Data.GetSelectedMission(1).eventType);
        Assert.Null(Data.GetSelectedMission(0));
        Assert.Empty(Engine.Exceptions);
    }

    // A save that does not parse falls back to the bundled data; saved pieces survive a restart until
    // the bundled gallery's version changes; once every piece is found an artifact adds no progress.
    [Fact]
    public void SceneTestDataFallsBackAndKeepsProgress()
    {
        PlayerPrefs.SetString("boardData", "not json");
        PlayerPrefs.SetString("characterData", "[");
        Start("SceneTest");
        Assert.Equal(2, Data.boardArray.Length);
        Assert.Equal(2, Data.characterArray.Length);
        for (int i = 0; i < 8; i++) Click("Canvas/Artifact");
        Assert.False(Data.isPossibleToGetArtifact());
        Click("Canvas/Artifact");
        Assert.Equal(9, Data.ingameTotalArtifactCount);
        Assert.Equal(8, CollectedPieces());

        Engine.Reset();
        Start("SceneTest");
        Assert.False(Data.isPossibleToGetArtifact());
        PlayerPrefs.SetString("chapterData", PlayerPrefs.GetString("chapterData").Replace("\"version\":1.0", "\"version\":0.0"));
        Engine.Reset();
        Start("SceneTest");
        Assert.True(Data.isPossibleToGetArtifact());
    }

    // The test grid holds levels 1-100; a level's button saves it as the selected level, with its
    // map name, and opens the menu.
    [Fact]
    public void LevelGridSelectsTheLevelAndOpensTheMenu()
    {
        PlayerPrefs.SetString("flip_player_data", Resources.Load<TextAsset>("flip_player_data").text);
        Start("DevTools");
        var levels = GameObject.Find("Canvas/LevelTest/Levels").transform;
        Assert.Equal(100, levels.childCount);
        var twelve = levels.GetChild(11).gameObject;
        Assert.Equal("12", twelve.GetComponentInChildren<Text>().text);
        Engine.Post(() => EventSystem.Click(twelve));
        Engine.Step();
        Assert.Equal(11, (int)JObject.Parse(PlayerPrefs.GetString("flip_player_data"))["selectedLevelIndex"]);
        Assert.Equal("Level_12_egypt_02", PlayerPrefs.GetString("LevelSceneWindow_sceneMapAssets"));
        Assert.True(Engine.RunUntil(() => Scene == "main_runtime", 1));
    }

    // Each tap spawns five copies 3 apart and counts all of
    // them; Clear removes them.
    [Fact]
    public void SpawnerCreatesCopiesAndCountsThem()
    {
        Start("DevTools");
        Assert.Contains(Log, l => l.StartsWith("Console Pro Remote Server is disabled"));
        Assert.Contains("123,456,789,12,345,678,901,234,567,891", Log);
        Click("Canvas/Spawner/Create");
        var copies = Engine.RootObjects().Where(g => g.name == "Cube(Clone)").ToList();
        Assert.Equal(new float[] { 10, 13, 16, 19, 22 }, copies.Select(c => c.transform.position.z));
        Click("Canvas/Spawner/Create");
        Assert.Equal("10", GameObject.Find("Canvas/Spawner/Count").GetComponent<Text>().text);
        Click("Canvas/Spawner/Clear");
        Assert.DoesNotContain(Engine.RootObjects(), g => g.name == "Cube(Clone)");
    }

    // Digits typed into the field put the target at that depth and the camera 7 in front;
    // text that is not a number leaves them.
    [Fact]
    public void ZFightingMovesTargetToTypedDepth()
    {
        Start("DevTools");
        Click("Canvas/ZFighting/Input");
        Type(KeyCode.Alpha2);
        Type(KeyCode.Alpha0);
        Assert.Equal(20, GameObject.Find("ZTarget").transform.position.z);
        Assert.Equal(13, GameObject.Find("ZCamera").transform.position.z);
        Type(KeyCode.X);
        Assert.Equal("20x", GameObject.Find("Canvas/ZFighting/Input").GetComponent<InputField>().text);
        Assert.Equal(20, GameObject.Find("ZTarget").transform.position.z);
    }
}
