/*
 * End-to-end checks that boot the game through Play and drive it with Host command strings such as
 * click, enter, exit, wait, key and set. They then inspect the scene by object path, the shared
 * Data fields, the files written under the temp folder and the captured log. Engine.Run and the
 * wait commands advance time so that fades and tweens finish before each assertion; shortening a
 * wait makes the next check see a half-finished transition. Achievements are read back through
 * SteamUserStats after the Play constructor has cleared them.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Assets.SimpleLocalization;
using Spine.Unity;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Inherits the temp folder, the log capture and the driving helpers from Play; xUnit builds a new
/// instance for each test, so each test gets its own folder.
/// </summary>
public class JobTests : Play
{
    [Fact]
    public void StartReadsSettingsDropsABrokenSavePicksTheLanguageAndFadesIntoTheMenu()
    {
        // Writes an unparsable save and no INI before starting. The test expects the loader to
        // recover with defaults, and the later save check shows the file is rewritten rather than
        // left broken.
        File.WriteAllText(Data.SaveDataPath, "not json");
        // With no usable stored language, the German UI culture is what the test expects to pick
        // German.
        CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
        Host.Start();
        // After one second the fade object must still exist and after 2.5 more it must be gone, so
        // the fade is expected to end between 1 and 3.5 seconds.
        Engine.Run(1f);
        Assert.True(Shown("GameRoot/Canvas/ScreenFade(Clone)"));
        Engine.Run(2.5f);
        Assert.False(Shown("GameRoot/Canvas/ScreenFade(Clone)"));
        Assert.Equal("German", Data.CurrentLanguage);
        Assert.Contains("\"CurrentLanguage\":\"German\"", File.ReadAllText(Data.SaveDataPath));
        // With no INI file, the three option flags are expected on and progress at root 1,
        // sub-level 1.
        Assert.True(Data.FullScreen && Data.DLCSwitch && Data.GalleryBtnStatus);
        Assert.Equal((1, 1), (Data.HighestRootLevel, Data.HighestSubLevel));
        Assert.Same(AudioMgr.Inst.menu, AudioMgr.Inst.musicSource.clip);
        Assert.Equal("Anim_1", Get<SkeletonGraphic>("GameRoot/Canvas/MenuUI(Clone)/Theme").AnimationState.GetCurrent(0).Animation.Name);
        // Checks that no error or exception was logged during the whole start-up.
        Assert.DoesNotContain(log, l => l.StartsWith("Error") || l.StartsWith("Exception"));
    }

    [Fact]
    public void MenuHighlightsTheHoveredButtonDimsTheGalleryAndExits()
    {
        // GalleryBtnStatus = 0 in the INI is expected to dim the Gallery button and stop it taking
        // clicks.
        Boot(ini: "GalleryBtnStatus = 0");
        // Hovering Start keeps it fully opaque and shifts its image to x = -40. Leaving keeps
        // alpha 1, and hovering Exit dims Start to 0.4, so while a button is hovered the others
        // are dimmed.
        Do("enter " + Menu + "Start/ClickRange", "wait 0.5");
        Assert.Equal(1f, Get<RawImage>(Menu + "Start/Image").color.a, 2);
        Assert.Equal(-40f, GameObject.Find(Menu + "Start/Image").transform.localPosition.x, 1);
        Do("exit " + Menu + "Start/ClickRange", "wait 0.5");
        Assert.Equal(1f, Get<RawImage>(Menu + "Start/Image").color.a, 2);
        Do("enter " + Menu + "Exit/ClickRange", "wait 0.5");
        Assert.Equal(0.4f, Get<RawImage>(Menu + "Start/Image").color.a, 2);
        Assert.Equal(0x22 / 255f, Get<RawImage>(Menu + "Gallery/Image").color.a, 2);
        // Host.Execute returns a message when nothing receives the click, which Do would reject,
        // so it is called directly to check that the dimmed Gallery button is not hit.
        Assert.StartsWith("nothing takes the pointer", Host.Execute("click " + Menu + "Gallery/ClickRange"));
        Do("click " + Menu + "Exit/ClickRange");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void OptionsSetVolumesLanguageResolutionAndWindowMode()
    {
        Boot();
        // Keeps the English Start texture so the test can later prove the language switch replaced
        // it.
        Texture english = Get<RawImage>(Menu + "Start/Image").texture;
        // set drives the Music slider to 0.3, which is expected to reach the music source volume
        // at once.
        Do("click " + Menu + "Options/ClickRange", "wait 0.5", "set " + Options + "Music 0.3");
        Assert.Equal(0.3f, AudioMgr.Inst.musicSource.volume);
        // Hovering the third language item raises its label alpha to 1 and leaves the others
        // dimmed.
        Do("click " + Options + "Language", "enter " + Options + "Language/Dropdown List/Item_2");
        Assert.Equal(1f, Get<Image>(Options + "Language/Dropdown List/Item_2/Item_Label").color.a);
        Assert.Equal(0x4C / 255f, Get<Image>(Options + "Language/Dropdown List/Item_0/Item_Label").color.a, 2);
        // In these lists, Item_2 is expected to be German and Item_1 a resolution 1280 pixels
        // wide.
        Do("click " + Options + "Language/Dropdown List/Item_2", "click " + Options + "Resolution", "click " + Options + "Resolution/Dropdown List/Item_1");
        Assert.Equal(("German", "German"), (Data.CurrentLanguage, LocalizationManager.Language));
        Assert.NotSame(english, Get<RawImage>(Menu + "Start/Image").texture);
        Assert.Equal(1280, Screen.width);
        // FullScreen then Window ends windowed, with the Window button on its Screen_2 sprite;
        // without AddOn the HD On toggle is not shown.
        Do("click " + Options + "Screen/FullScreen", "click " + Options + "Screen/Window");
        Assert.False(Screen.fullScreen);
        Assert.Equal("Screen_2", Get<Image>(Options + "Screen/Window").sprite.name);
        Assert.False(Shown(Options + "HD/On"));
        // Both files are read after all changes, since volume and language go to the save while
        // resolution and window mode go to the INI.
        string save = File.ReadAllText(Data.SaveDataPath), ini = File.ReadAllText(Data.ConfigPath);
        Assert.Contains("\"MusicValue\":0.3", save);
        Assert.Contains("German", save);
        Assert.Contains("Resolution = 1280×720", ini);
        Assert.Contains("FullScreen = 0", ini);
        // Closing needs half a second before the panel is no longer found.
        Do("click " + Options + "Close", "wait 0.5");
        Assert.False(Shown(Options));
    }

    [Fact]
    public void OptionsSwitchTheHDArtBehindTheAddOnCheck()
    {
        Boot();
        // Marks the add-on present after Boot so the HD toggles respond.
        AddOn();
        // Turning HD on and then off leaves the switch off, DLCStatus = 0 in the INI, the notice
        // on DLC_OFF and the theme on Anim_1.
        Do("click " + Menu + "Options/ClickRange", "wait 0.5", "click " + Options + "HD/On", "click " + Options + "HD/Off");
        Assert.False(Data.DLCSwitch);
        Assert.Contains("DLCStatus = 0", File.ReadAllText(Data.ConfigPath));
        Assert.Equal("DLC_OFF", Get<Image>("GameRoot/Canvas/DLCWinow(Clone)/Panel/Image").sprite.name);
        Assert.Equal("Anim_1", Get<SkeletonGraphic>("GameRoot/Canvas/MenuUI(Clone)/Theme").AnimationState.GetCurrent(0).Animation.Name);
    }

    [Fact]
    public void LevelSelectUnlocksChaptersUpToTheHighestAndGoesBack()
    {
        // Level 5 saved, with three episodes per chapter: chapter 1 shows progress_3, chapter 2
        // shows progress_1 since only level 4 is done, and chapter 3 stays locked with no click
        // range.
        Boot(5);
        Do("click " + Menu + "Start/ClickRange", "wait 3");
        Assert.Equal("progress_3", Get<RawImage>(Select + "Scroll/L1/Unlocked/Progress").texture.name);
        Assert.Equal("progress_1", Get<RawImage>(Select + "Scroll/L2/Unlocked/Progress").texture.name);
        Assert.True(Shown(Select + "Scroll/L3/Locked"));
        Assert.False(Shown(Select + "Scroll/L3/Unlocked/ClickRange"));
        Do("enter " + Select + "Scroll/L1/Unlocked/ClickRange", "wait 0.3");
        Assert.Equal(0.85f, Get<Image>(Select + "Scroll/L1/Unlocked/Hover").color.a, 2);
        // Back needs the same three-second transition as Start before the menu returns.
        Do("click " + Select + "Back", "wait 3");
        Assert.True(Shown(Menu + "Start") && !Shown(Select));
    }

    [Fact]
    public void ChapterCardShowsTheEpisodesAndTheArtworkAndBackClosesThemInTurn()
    {
        Boot(5);
        // For chapter 2 with level 5 saved, episode 1 (level 4) is completed, episode 2 (level 5)
        // is open and episode 3 is locked.
        Do("click " + Menu + "Start/ClickRange", "wait 3", "click " + Select + "Scroll/L2/Unlocked/ClickRange", "wait 1");
        Assert.Equal("Heroine 2", Get<TMP_Text>(Card + "Letter/Name").text);
        Assert.Equal("Role_Idle_2_1", Get<RawImage>(Card + "Letter/Role").texture.name);
        Assert.Equal(new[] { "completed", "unlocked_2", "locked" }, new[] { 1, 2, 3 }.Select(i => Get<RawImage>(Card + "Letter/Ep" + i).texture.name));
        // The locked episode takes no click, so Execute is called directly to read its message.
        Assert.StartsWith("nothing takes", Host.Execute("click " + Card + "Letter/Ep3/ClickRange"));
        Do("enter " + Card + "Letter/Ep1/ClickRange");
        Assert.True(Shown(Card + "Letter/Ep1/SelectedHover"));
        // Opening the artwork hides the hover mark. The first Back then closes only the artwork,
        // and a second Back closes the card and leaves the select screen.
        Do("exit " + Card + "Letter/Ep1/ClickRange", "click " + Card + "TexBtn", "wait 1");
        Assert.True(Shown(Card + "Tex") && !Shown(Card + "Letter/Ep1/SelectedHover"));
        Do("click " + Select + "Back", "wait 1");
        Assert.True(Shown(Card + "TexBtn") && !Shown(Card + "Tex"));
        Do("click " + Select + "Back", "wait 1");
        Assert.False(Shown(Card));
        Assert.True(Shown(Select));
    }

    [Fact]
    public void SolvingABoardBySwapsClearsTheLevelAndTheFinishPanelReturnsToTheCard()
    {
        Boot();
        Enter(1, 1);
        // Swapping B1 and B2 must not solve the board: progress stays 1 and input stays enabled.
        // Each half-second wait lets a swap finish before the next click.
        Do("click " + Level + "Level_1(Clone)/B1", "click " + Level + "Level_1(Clone)/B2", "wait 0.5");
        Assert.Equal(1, Data.HighestLevel);
        Assert.True(Data.EventSystem.enabled);
        // Swapping back, then swapping B1 with B3, solves the board and raises the highest level
        // from 1 to 2.
        Do("click " + Level + "Level_1(Clone)/B2", "click " + Level + "Level_1(Clone)/B1", "wait 0.5", "click " + Level + "Level_1(Clone)/B1", "click " + Level + "Level_1(Clone)/B3", "wait 0.5");
        Assert.Equal(2, Data.HighestLevel);
        // Five seconds let the board close. Closing the finish panel returns to the card, where
        // episode 2 is now open and the save holds level 2.
        Do("wait 5");
        Assert.False(Shown(Level + "Level_1(Clone)"));
        Do("click " + Level + "Finish(Clone)/Close", "wait 3");
        Assert.Contains("\"Level\":2", File.ReadAllText(Data.SaveDataPath));
        Assert.Equal("unlocked_2", Get<RawImage>(Card + "Letter/Ep2").texture.name);
    }

    [Fact]
    public void AutoCompleteClearsAReplayedEpisodeWithoutRaisingTheHighestLevel()
    {
        // Level 9 is saved and chapter 3 episode 2 (level 8) is replayed, so finishing must not
        // move the highest level.
        Boot(9);
        Enter(3, 2);
        Do("click " + Level + "AutoComplete", "wait 1");
        // One second after AutoComplete, every block under LevelRoot sits at its CorrectPos.
        Assert.All(Engine.RootObjects.Single(r => r.name == "LevelRoot").GetComponentsInChildren<Block>(), b => Assert.Equal(b.CorrectPos, b.transform.localPosition));
        Do("wait 4");
        Assert.Equal(9, Data.HighestLevel);
        Assert.True(Shown(Level + "Finish(Clone)/Panel"));
    }

    [Fact]
    public void ChapterEndingTurnsTheDialoguePagesThenUnlocksTheNextChapter()
    {
        // Level 3 is the last episode of chapter 1, so finishing it plays the chapter-end
        // dialogue.
        Boot(3);
        Enter(1, 3);
        Do("click " + Level + "AutoComplete", "wait 6");
        string text = Level + "Dialogue(Clone)/Panel/Text";
        Assert.Equal("Chapter 1 ends.", Get<TMP_Text>(text).text);
        // The first click turns to the next page, which starts typing out; a second click while it
        // types shows the whole page.
        Do("click " + Level + "Dialogue(Clone)/Screen");
        Assert.True(Get<TMP_Text>(text).maxVisibleCharacters < "A letter arrives.".Length);
        Do("click " + Level + "Dialogue(Clone)/Screen");
        Assert.Equal("A letter arrives.".Length, Get<TMP_Text>(text).maxVisibleCharacters);
        // Two more clicks end the dialogue. The card is then gone, chapter 2 is unlocked and the
        // scroll sits at ScrollTarget[1].
        Do("click " + Level + "Dialogue(Clone)/Screen", "wait 1", "click " + Level + "Dialogue(Clone)/Screen", "wait 3");
        Assert.False(Shown(Card));
        Assert.True(Shown(Select + "Scroll/L2/Unlocked"));
        Assert.Equal(Data.ScrollTarget[1], Get<ScrollRect>(Select + "Scroll").verticalNormalizedPosition, 2);
        Assert.True(SteamUserStats.GetAchievement("ACHIEVEMENT_1", out bool earned) && earned);
    }

    [Fact]
    public void LeavingABoardMidwayReturnsToTheCard()
    {
        Boot();
        Enter(1, 1);
        // Leaving mid-board removes LevelRoot, reopens the card and keeps progress at 1.
        Do("click " + Level + "Close", "wait 3");
        Assert.True(Shown(Card + "Letter") && Engine.RootObjects.All(r => r.name != "LevelRoot"));
        Assert.Equal(1, Data.HighestLevel);
    }

    [Fact]
    public void GalleryWithoutTheAddOnShowsTheNoticeWhichCloses()
    {
        Boot();
        // Without AddOn, Gallery opens the notice on its DLC_NO sprite.
        Do("click " + Menu + "Gallery/ClickRange");
        Assert.Equal("DLC_NO", Get<Image>("GameRoot/Canvas/DLCWinow(Clone)/Panel/Image").sprite.name);
        Do("wait 0.5", "click GameRoot/Canvas/DLCWinow(Clone)/Panel/Close", "wait 0.6");
        Assert.False(Shown("GameRoot/Canvas/DLCWinow(Clone)"));
        // Resets the engine and the singleton as the Play constructor does, so the second Boot in
        // this test starts afresh.
        Engine.Reset();
        GameRoot.Inst = null;
        Boot(ini: "DLCStatus = 0");
        // With the add-on present but switched off in the INI, the notice shows DLC_OFF instead.
        AddOn();
        Do("click " + Menu + "Gallery/ClickRange");
        Assert.Equal("DLC_OFF", Get<Image>("GameRoot/Canvas/DLCWinow(Clone)/Panel/Image").sprite.name);
    }

    [Fact]
    public void GalleryViewSlidesTheHoveredArtworkInAndOpensTheMainGallery()
    {
        Boot();
        AddOn();
        string view = "GameRoot/Canvas/GalleryViewUI(Clone)/";
        Do("click " + Menu + "Gallery/ClickRange", "wait 1");
        Assert.Equal("Thumbnail_4_2", Get<RawImage>(view + "Thumbs/Thumb4/Thumbnail").texture.name);
        // Hovering a thumbnail for 0.8 seconds makes it current: index 3, big image CG_3_2, and
        // only its select mark shown.
        Do("enter " + view + "Thumbs/Thumb3/Thumbnail", "wait 0.8");
        Assert.Equal(3, Data.GalleryIndex);
        Assert.Equal("CG_3_2", Get<RawImage>(view + "Tex/GalleryTex(Clone)").texture.name);
        Assert.True(Shown(view + "Thumbs/Thumb3/Select_Mark") && !Shown(view + "Thumbs/Thumb1/Select_Mark"));
        Do("click " + view + "More");
        // More is expected to open the MoreLink page through the Steam overlay, which shows only
        // in the log.
        Assert.Contains("Log: Steam overlay: https://store.steampowered.com/", log);
        Do("click " + view + "Tex/GalleryTex(Clone)", "wait 2");
        Assert.True(Shown("GameRoot/Canvas/GalleryMainUI(Clone)") && !Shown(view) && !Shown(Menu));
        Assert.DoesNotContain(log, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void MainGalleryTurnsWrappingPagesPlaysAnimationEventsAndCloses()
    {
        Boot();
        AddOn();
        // Starting at 10, D wraps forward to 1; A goes back to 10 and LeftArrow to 9, so paging
        // wraps at both ends of the ten entries.
        Data.GalleryIndex = 10;
        string main = "GameRoot/Canvas/GalleryMainUI(Clone)/";
        Do("click " + Menu + "Gallery/ClickRange", "wait 1", "click GameRoot/Canvas/GalleryViewUI(Clone)/Tex", "wait 2", "key D");
        Assert.Equal(1, Data.GalleryIndex);
        Do("key A", "key LeftArrow");
        Assert.Equal(9, Data.GalleryIndex);
        Assert.Equal("CG_9_2", Get<RawImage>(main + "Tex").texture.name);
        // Speed switches the animation to Anim_2, and 7.5 seconds of it are expected to bring
        // RitualCount to at least 30, earn achievement 13 and leave a voice playing.
        Do("click " + main + "BtnGroup/Speed");
        Assert.Equal("Anim_2", Get<SkeletonGraphic>(main + "Anim").AnimationState.GetCurrent(0).Animation.Name);
        Do("wait 7.5");
        Assert.True(Data.RitualCount >= 30);
        Assert.True(SteamUserStats.GetAchievement("ACHIEVEMENT_13", out bool earned) && earned);
        Assert.True(AudioMgr.Inst.voiceSource.isPlaying);
        // Space hides the animation, W shows the _1 image, and H hides the buttons and the cursor.
        Do("key Space");
        Assert.False(Shown(main + "Anim"));
        Do("key W");
        Assert.Equal("CG_9_1", Get<RawImage>(main + "Tex").texture.name);
        Do("key H");
        Assert.False(Shown(main + "BtnGroup") || Cursor.visible);
        // Clicking the screen brings the buttons back so Close can be hit, which returns to the
        // view with the menu shown.
        Do("click " + main + "Screen", "click " + main + "BtnGroup/Close", "wait 2");
        Assert.True(Shown("GameRoot/Canvas/GalleryViewUI(Clone)") && Shown(Menu) && !Shown(main));
        Do("click GameRoot/Canvas/GalleryViewUI(Clone)/Close", "wait 1");
        Assert.False(Shown("GameRoot/Canvas/GalleryViewUI(Clone)"));
    }

    [Fact]
    public void AddOnFileChangingWhileRunningIsNoticedAndTheScreensRefresh()
    {
        Boot();
        AddOn();
        // Replaces the add-on file with other content while the game runs. The loop gives the
        // change up to 100 frames, 50 ms apart (about five seconds), to be noticed and stops once
        // DLCStatus drops.
        Directory.CreateDirectory(Path.GetDirectoryName(Data.PatchPath));
        File.WriteAllText(Data.PatchPath, "not the add-on");
        for (int i = 0; i < 100 && Data.DLCStatus; i++)
        {
            Thread.Sleep(50);
            Engine.Frame();
        }
        Assert.False(Data.DLCStatus);
        Do("wait 0.5");
        Assert.Equal("DLC_NO", Get<Image>("GameRoot/Canvas/DLCWinow(Clone)/Panel/Image").sprite.name);
    }

    [Fact]
    public void LastLevelGrantsTheChapterAndTheFinalAchievements()
    {
        // With level 30 saved, chapter 10 episode 3 is level 30. Finishing it raises progress to
        // 31 and grants the chapter 10 and final achievements.
        Boot(30);
        Enter(10, 3);
        Do("click " + Level + "AutoComplete", "wait 1");
        Assert.Equal(31, Data.HighestLevel);
        Assert.True(SteamUserStats.GetAchievement("ACHIEVEMENT_10", out bool chapter) && chapter);
        Assert.True(SteamUserStats.GetAchievement("ACHIEVEMENT_11", out bool last) && last);
    }

    [Fact]
    public void TextFontsAndSpritesFollowTheLanguage()
    {
        // Japanese loads the Start texture from its language folder, and the Japanese fonts, size
        // and line spacing on the card text.
        Boot(language: "Japanese");
        Assert.Same(Resources.Load<Texture>("Textures/Language/Japanese/Start"), Get<RawImage>(Menu + "Start/Image").texture);
        Do("click " + Menu + "Start/ClickRange", "wait 3", "click " + Select + "Scroll/L1/Unlocked/ClickRange", "wait 1");
        var story = Get<TMP_Text>(Card + "Letter/Story");
        Assert.Equal(("ja 1", "Japanese_Content", 20f, 49.5f), (story.text, story.font.name, story.fontSize, story.lineSpacing));
        Assert.Equal("Japanese_Title", Get<TMP_Text>(Card + "Letter/Name").font.name);
        // Setting the localization language live to Korean updates the name text and font without
        // reopening the card.
        LocalizationManager.Language = "Korean";
        Assert.Equal(("ko 1", "English_Title"), (Get<TMP_Text>(Card + "Letter/Name").text, Get<TMP_Text>(Card + "Letter/Name").font.name));
    }

    [Fact]
    public void UnlockedBuildRaisesLevelsWithSpaceLogsTmpObjectsAndPrintsABundleAsset()
    {
        Boot();
        // With lockLevel off, Space is expected to raise progress by one and B to log a bundle
        // asset; SearchTmp is started by hand.
        GameRoot.Inst.lockLevel = false;
        GameRoot.Inst.StartCoroutine(GameRoot.Inst.SearchTmp());
        // This object is created after SearchTmp starts, and its error is expected once frames
        // run.
        new GameObject("TMP SubMesh");
        Do("click " + Menu + "Start/ClickRange", "wait 3", "key Space");
        Assert.Equal(2, Data.HighestLevel);
        Assert.Contains("Error: TMP SubMesh", log);
        AddOn();
        Do("key B");
        Assert.Contains("Log: CG_1_2 (UnityEngine.Texture2D)", log);
    }
}
