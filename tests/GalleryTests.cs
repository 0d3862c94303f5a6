using System.Linq;
using MiveVex;
using MiveVex.UI;
using MoreMountains.InfiniteRunnerEngine;
using TMPro;
using UnityEngine;
using Xunit;

// Artifacts and the post-run piece popup, the chapter gallery, its badge, claims and the artwork popup.
public class GalleryTests : GameTest
{
    private const string Overlay = "MainUI/Canvas/GalleryOverlay/";
    private static GameDataManager GDM => GameDataManager.Instance;
    private static MainGalleryUI Page(int i) => GameObject.Find(Overlay + "Picture" + i).GetComponent<MainGalleryUI>();
    private static GalleryImage Image(int chapterID, int i) => GDM.chapterData.GetChapterByID(chapterID).galleryImageList[i];
    private static GalleryImagePopup Popup => ImagePopupContainer.Instance.MainGalleryImagePopup;
    private static long Coins => long.Parse(GDM.GetLargeCoinStringN().Replace(",", ""));

    private void Menu()
    {
        PlayerPrefs.SetInt("PrivacyPolicy", 1);
        PlayerPrefs.SetInt("IsTutorialComplete0", 1);
        MainUIInputManager.backBtnJobStack.Clear();
        BootTo("main_runtime");
        Engine.RunFrames(2);
    }

    private static void Collect(int chapterID, int image, int count = 8)
    {
        foreach (var piece in Image(chapterID, image).pieceList.Take(count)) piece.isCollected = true;
    }

    /// <summary>The menu's gallery button, on the selected chapter.</summary>
    private static void OpenGallery(int chapterID)
    {
        GDM.userData.selectChapterID = chapterID;
        Click("MainUI/Canvas/GalleryButton");
    }

    private static void PressBack()
    {
        Rewired.ReInput.SetButton("Pause", true); Engine.RunFrames(2); Rewired.ReInput.SetButton("Pause", false); Engine.Step();
    }

    // An artifact picked up in a run marks a piece of the chapter played (China sits at position 2) and
    // no other, saved; it flags the chapter as new and queues the piece; back in the menu, that chapter's gallery shows it and drops the flag.
    [Fact]
    public void ArtifactShowsInItsChaptersGallery()
    {
        Menu();
        GDM.userData.selectChapterID = 1;
        Assert.Equal(1, GDM.ObtainArtifact());
        var got = GDM.collectedImagePieces.Single();
        Assert.StartsWith("China View", got.imageParent.name);
        Assert.Equal(1, PlayerPrefs.GetInt(GDM.NEW_ARTIFACT(1)));
        Assert.Equal(1, GDM.chapterData.chapterList.Sum(c => c.galleryImageList.Sum(g => g.pieceList.Count(p => p.isCollected))));
        Assert.Contains("\"isCollected\": true", PlayerPrefs.GetString("flip_chapter_data"));

        MainUIInputManager.Instance.OpenGalleryByCurrentChapter();
        var page = Page(got.imageParent.ID);
        Assert.Equal(1, page.chapterIndex);
        Assert.Equal(0f, page.pieceImageCover[got.selectedPiece.pieceID].color.a);
        Assert.Equal(7, page.pieceImageCover.Count(c => c.color.a == 1f));
        Assert.Equal(0, PlayerPrefs.GetInt(GDM.NEW_ARTIFACT(1)));
    }

    // At the end of a run the level shows the piece on its artwork, reveals it with a sound; Back moves on to the
    // next piece, then to the game-over screen. The level scene's GUIManager hosts the popup in its GalleryScreen.
    [Fact]
    public void PostRunPopupRevealsTheNewPiece()
    {
        Menu();
        var chapter = GDM.chapterData.GetChapterByID(1);
        GDM.userData.selectChapterID = 1;
        LevelManager.obtainedBoards?.Clear();
        LoadingSceneManager.LoadScene(chapter.MySceneName, null, chapter);
        Assert.True(Engine.RunUntil(() => Scene == chapter.MySceneName && GameManager.Instance.Status == GameManager.GameStatus.GameInProgress, 15f));
        var gui = GUIManager.Instance;
        var blur = CameraBehavior.Instance.GetComponent<MobileBlur>();

        GDM.ObtainArtifact();
        GDM.ObtainArtifact();
        GameManager.Instance.SetLives(1);
        LevelManager.Instance.KillCharacter(LevelManager.Instance.CurrentPlayingCharacter, true);
        Engine.Step();
        var ui = InGameGalleryUI.Instance;
        var piece = GDM.collectedImagePieces[0].selectedPiece;
        var cover = ui.pieceImageCover[piece.pieceID];
        Assert.True(ui.panel.activeSelf);
        Assert.False(gui.InGameUIScreen.activeSelf);
        Assert.True(blur.enabled);
        Assert.Equal("<sprite=6>10", ui.ImageReward.text);
        Assert.Equal(1f, cover.color.a);
        Assert.True(cover.transform.GetChild(0).gameObject.activeSelf);

        Engine.RunSeconds(1.2f);
        Assert.Equal(0f, cover.color.a);
        Assert.EndsWith("GalleryPiece", AudioSource.Played.Last());

        Click("UI/Canvas/Gallery/InGameGalleryUI/Panel/Back");
        Assert.True(ui.panel.activeSelf);
        Assert.True(ui.pieceImageCover[GDM.collectedImagePieces[1].selectedPiece.pieceID].transform.GetChild(0).gameObject.activeSelf);
        Assert.Equal(GUIManager.GameGUIState.GALLERY, gui.currentState);
        Click("UI/Canvas/Gallery/InGameGalleryUI/Panel/Back");
        Assert.False(ui.panel.activeSelf);
        Assert.False(blur.enabled);
        Assert.Equal(GUIManager.GameGUIState.GAMEOVER, gui.currentState);
        Assert.True(gui.GameOverScreen.activeSelf);
        // Closed before the engine reset, whose teardown would otherwise leave the AchievementManager that the
        // panel's OnDisable makes as a stray singleton for the next test.
        gui.GameOverScreen.SetActive(false);
    }

    // A tap on a chapter's 3D gallery button opens that chapter's gallery and clears its "new" flag; Back closes it.
    [Fact]
    public void ChapterGalleryButtonOpensItsGallery()
    {
        Menu();
        PlayerPrefs.SetInt(GDM.NEW_ARTIFACT(0), 1);
        Input.TouchAt(new Vector2(1040f, 460f)); Engine.Step();
        Input.ReleaseTouch(); Engine.RunFrames(2);
        Assert.True(GameObject.Find("MainUI/Canvas/GalleryOverlay") != null);
        Assert.Equal(MainUITransition.GALLERY, MainUITransition.CURRENT_OVERLAY);
        Assert.Equal(0, PlayerPrefs.GetInt(GDM.NEW_ARTIFACT(0)));
        Assert.All(new[] { 0, 1, 2 }, i => Assert.Equal(0, Page(i).chapterIndex));

        PressBack();
        Assert.Null(GameObject.Find("MainUI/Canvas/GalleryOverlay"));
        Assert.Equal(MainUITransition.MAIN, MainUITransition.CURRENT_OVERLAY);
    }

    // The badge counts complete pictures not yet claimed, over all chapters, and hides at 0.
    [Fact]
    public void BadgeCountsUnclaimedPictures()
    {
        Menu();
        var noti = GameObject.Find("MainUI/Canvas/GalleryButton").transform.Find("Noti").gameObject;
        Assert.False(noti.activeSelf);
        Collect(0, 1);
        Collect(5, 2);
        Collect(3, 0, 7);
        Engine.Step();
        Assert.True(noti.activeSelf);
        Assert.Equal("2", noti.GetComponentInChildren<TextMeshProUGUI>().text);
        Image(5, 2).isRewardGot = true;
        Image(0, 1).isRewardGot = true;
        Engine.Step();
        Assert.False(noti.activeSelf);
    }

    // Each page uncovers the collected pieces and shows the reward with its currency icon (5 coin, 6 jewel),
    // and whether it can be claimed or is done.
    [Fact]
    public void ArtworkPageShowsPiecesRewardAndState()
    {
        Menu();
        Collect(0, 0, 3);
        Collect(0, 1);
        Collect(0, 2);
        Image(0, 2).isRewardGot = true;
        OpenGallery(0);
        Assert.Equal(new[] { 0f, 0f, 0f, 1f, 1f, 1f, 1f, 1f }, Page(0).pieceImageCover.Select(c => c.color.a));
        Assert.Equal("<sprite=5>1000", Page(0).RewardText.text);
        Assert.False(Page(0).RewardBtn.interactable);
        Assert.False(Page(0).NotRewardGotPanel.activeSelf);
        Assert.True(Page(1).RewardBtn.interactable);
        Assert.True(Page(1).NotRewardGotPanel.activeSelf);
        Assert.True(Page(2).CompletePanel.activeSelf);
        Assert.Equal(Image(0, 1).imagePath.Split('/').Last(), Page(1).backgroundImage.sprite.name);

        OpenGallery(1);
        Assert.Equal("<sprite=6>10", Page(0).RewardText.text);
    }

    // Claiming a complete picture pays its jewels once and flags that picture (China at position 2),
    // then shows the artwork; the chapter's new-picture marker stays while another picture waits. An incomplete one pays
    // nothing.
    [Fact]
    public void ClaimPaysOnceInItsCurrency()
    {
        Menu();
        Collect(1, 0);
        Collect(1, 2);
        Collect(1, 1, 7);
        OpenGallery(1);
        int jewels = GDM.totalJewel;
        long coins = Coins;

        Click(Overlay + "Picture1/RewardBtn");
        Click(Overlay + "Picture0/RewardBtn");
        Engine.RunSeconds(1f);
        Assert.Equal(jewels + 10, GDM.totalJewel);
        Assert.Equal(coins, Coins);
        Assert.True(Image(1, 0).isRewardGot);
        Assert.Equal(1, GDM.chapterData.chapterList.Sum(c => c.galleryImageList.Count(g => g.isRewardGot)));
        Assert.Contains("\"isRewardGot\": true", PlayerPrefs.GetString("flip_chapter_data"));
        Assert.True(Popup.gameObject.activeSelf);
        Assert.Equal("China View", Popup.ImageTitle.text);
        Assert.True(MainUIController.Instance.StageObjects[1].NewPictureIndicator.activeSelf);
        Assert.True(Page(0).CompletePanel.activeSelf);
        Assert.False(Page(0).RewardBtn.gameObject.activeSelf);

        Page(0).Init();
        Page(0).RewardBtn.onClick.Invoke();
        Engine.RunSeconds(3f);
        Assert.Equal(jewels + 10, GDM.totalJewel);
    }

    // Info opens the full artwork once per tap however often the page was filled; Back closes it and
    // leaves the gallery open, the close button does the same.
    [Fact]
    public void InfoOpensOnePopupPerTap()
    {
        Menu();
        OpenGallery(0);
        OpenGallery(0);
        Click(Overlay + "Picture2/InfoBtn");
        Assert.Single(MainUIInputManager.backBtnJobStack);
        Assert.Equal("Arctic View 3", Popup.ImageTitle.text);
        Assert.Equal("Studio\n(2019)", Popup.ImageAuthor.text);
        PressBack();
        Assert.False(Popup.gameObject.activeSelf);
        Assert.Equal(MainUITransition.GALLERY, MainUITransition.CURRENT_OVERLAY);

        Click(Overlay + "Picture2/InfoBtn");
        Click("MainUI/Canvas/ImagePopupContainer/GalleryImagePopup/CloseButton");
        Assert.False(Popup.gameObject.activeSelf);
        Assert.Empty(MainUIInputManager.backBtnJobStack);
    }

    // The artwork popup's year: 9999 is unknown, a negative year is BC.
    [Fact]
    public void PopupYearRule()
    {
        Menu();
        var image = Image(0, 0);
        image.year = 9999;
        Popup.ShowImage(image);
        Assert.Equal("Studio\n(?)", Popup.ImageAuthor.text);
        image.year = -500;
        Popup.ShowImage(image);
        Assert.Equal("Studio\n(BC 500)", Popup.ImageAuthor.text);
    }

    // A coin picture's reward is paid once however often it is claimed.
    [Fact]
    public void CoinRewardIsPaidOnce()
    {
        Menu();
        Collect(0, 0);
        long coins = Coins;
        int jewels = GDM.totalJewel;
        GDM.AddImageCollectReward(0, Image(0, 0));
        GDM.AddImageCollectReward(0, Image(0, 0));
        Assert.Equal(coins + 1000, Coins);
        Assert.Equal(jewels, GDM.totalJewel);
    }
}
