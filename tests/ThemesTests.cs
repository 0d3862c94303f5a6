using System.Collections.Generic;
using System.Linq;
using MiveVex;
using MoreMountains.InfiniteRunnerEngine;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The level theme's colour sets, the coin and jewel icons that fly to the counters, the flash
// transition. The other jobs of the area only change how things look.
public class ThemesTests : GameTest
{
    private static ThemeManager Theme => ThemeManager.Instance;
    private static GameDataManager GDM => GameDataManager.Instance;

    private void Menu()
    {
        PlayerPrefs.SetInt("PrivacyPolicy", 1);
        PlayerPrefs.SetInt("IsTutorialComplete0", 1);
        BootTo("main_runtime");
    }

    // The level's theme gives the run its four colour sets, shuffled, each with its own copy of the
    // obstacle material; the rider takes one, and an obstacle matches it through the shuffled slot of its
    // colour set, whose material it shows.
    [Fact]
    public void LevelThemeSetsTheColoursForMatching()
    {
        Menu();
        var chapter = GDM.chapterData.GetChapterByID(0);
        LoadingSceneManager.LoadScene(chapter.MySceneName, null, chapter);
        Assert.True(Engine.RunUntil(() => LevelManager.IsExist() && LevelManager.Instance.CurrentPlayingCharacter != null, 10f));
        var rider = LevelManager.Instance.CurrentPlayingCharacter.colorComponent;
        Assert.Contains(rider.myColorSet, Theme.runtimeColorSets);
        Assert.Equal(rider.myColorSet.color, Theme.GetCurrentCharacterColor());

        var assets = Enumerable.Range(0, 4).Select(i => Resources.Load<ColorSet>("Themes/Color" + i)).ToArray();
        Assert.Equal(new[] { 0, 1, 2, 3 }, Theme.originalSets.Select(s => s.id));
        Assert.Equal(new[] { 0, 1, 2, 3 }, Theme.runtimeColorSets.Select(s => s.id).OrderBy(i => i));
        foreach (var set in Theme.runtimeColorSets)
        {
            Assert.Equal(assets[set.id].color, set.color);
            Assert.NotSame(assets[set.id].ObsMaterial, set.ObsMaterial);
            Assert.Equal(set.id, Theme.GetShuffledId(Theme.FindShuffledId(set.id)));
        }
        Assert.Equal(-1, Theme.FindShuffledId(4));

        rider.ChangeColor(Theme.runtimeColorSets[2]);
        Assert.Equal(Theme.runtimeColorSets[2].color, Theme.GetCurrentCharacterColor());
        Assert.Equal(new[] { false, false, true, false }, assets.Select(rider.IsSameColorSet));

        Assert.True(Engine.RunUntil(() => Object.FindObjectsOfType<ColorObstacle>().Any(), 30f));
        foreach (var block in Object.FindObjectsOfType<ColorObstacle>())
            Assert.Same(Theme.runtimeColorSets[block.colorSet.id].ObsMaterial, block.GetComponent<MeshRenderer>().sharedMaterial);
    }

    // The win screen's coin burst flies all 20 icons from a pool of one, growing the pool as it
    // goes; they land on the counter with "Hit" and a sound each, and the next burst reuses them.
    [Fact]
    public void CoinBurstFliesEveryIcon()
    {
        Engine.Boot("SceneTest");
        Engine.RunFrames(1);
        var effect = GameObject.Find("Canvas/WinCanvas/CoinEffect").GetComponent<MyCoinEffect>();
        var coins = effect._pooledCoinObjects[0];
        Click("Canvas/CoinAnim");
        Assert.Equal(20, coins.Count(c => c.activeSelf));
        Assert.True(Engine.RunUntil(() => coins.All(c => !c.activeSelf), 3f));
        Assert.Equal("Hit", effect.CoinAnimator.CurrentState);
        Assert.Equal(20, AudioSource.Played.Count(s => s == "Coin_1" || s == "JewelRewards" || s == "Silver"));
        Click("Canvas/CoinAnim");
        Assert.Equal(20, coins.Count);
    }

    // In the menu a jewel gain flies one icon per jewel to the counter; the side panel's jewel label
    // takes the new total from the icons' callback, once they land.
    [Fact]
    public void MenuJewelLabelWaitsForTheIcons()
    {
        Menu();
        var label = GameObject.Find("MainUI/Canvas/LeftPanel/Jewel").GetComponent<Text>();
        var icons = GameObject.Find("MainUI/Canvas/CoinEffect").transform;
        string before = label.text;
        GDM.AddJewel(15);
        Engine.RunFrames(2);
        Assert.Equal(15, icons.Cast<Transform>().Count(t => t.name.StartsWith("CoinIcon") && t.gameObject.activeSelf));
        Assert.Equal(before, label.text);
        Assert.True(Engine.RunUntil(() => label.text != before, 3f));
        Assert.Equal(GDM.totalJewel.ToString("n0"), label.text);
        Assert.Equal("Hit", GameObject.Find("MainUI/Canvas/Wallet/Jewel").GetComponent<Animator>().CurrentState);
    }

    // The flash runs its callback when the light covers the screen (the animation event), not when it
    // starts, and hides two seconds later; played again, it runs the new callback.
    [Fact]
    public void FlashRunsItsCallbackWhenCovered()
    {
        Menu();
        Click("MainUI/Canvas/GalleryButton");
        var flash = GameObject.Find("MainUI/Canvas/GalleryOverlay/Picture0").GetComponent<MainGalleryUI>().EffectObj;
        var calls = new List<string>();
        flash.Play(() => calls.Add("first"));
        Engine.RunSeconds(0.3f);
        Assert.Empty(calls);
        Assert.True(Engine.RunUntil(() => calls.Count > 0, 1f));
        Engine.RunSeconds(1.9f);
        Assert.True(flash.gameObject.activeSelf);
        Engine.RunSeconds(0.2f);
        Assert.False(flash.gameObject.activeSelf);

        flash.Play(() => calls.Add("second"));
        Engine.RunSeconds(1f);
        Assert.Equal(new[] { "first", "second" }, calls);
    }
}
