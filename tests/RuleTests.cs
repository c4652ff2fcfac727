/*
 * Checks single rules directly rather than through the menus: valve matching between tiles, the
 * victory check with one misplaced block, INI defaults and resolution fallback, loading a partial
 * save, the add-on file check and once-only achievements. Only the victory test boots the game.
 */
using System.IO;
using System.Linq;
using Steamworks;
using UnityEngine;
using Xunit;

public class RuleTests : Play
{
    /// <summary>
    /// Builds a bare Block with its valve flags set as given; ValveCheck reads them by direction.
    /// </summary>
    private static Block Tile(params bool[] valve)
    {
        Block block = new GameObject("Tile").AddComponent<Block>();
        block.valve = valve;
        return block;
    }

    [Fact]
    public void ValveCheckMatchesEachSideWithTheFacingSideOfTheNeighbour()
    {
        ChessPanel panel = new GameObject("Board").AddComponent<ChessPanel>();
        // cross and mirror differ in every slot, so they pass in all four directions. Against
        // closed, down passes while up and right fail, and an unknown direction such as north
        // returns false.
        Block cross = Tile(true, false, false, true), mirror = Tile(false, true, true, false), closed = Tile(false, false, false, false);
        Assert.All(new[] { "up", "down", "left", "right" }, dir => Assert.True(panel.ValveCheck(cross, mirror, dir)));
        Assert.False(panel.ValveCheck(cross, closed, "up"));
        Assert.False(panel.ValveCheck(cross, closed, "right"));
        Assert.True(panel.ValveCheck(cross, closed, "down"));
        Assert.False(panel.ValveCheck(cross, mirror, "north"));
    }

    [Fact]
    public void VictoryCheckRefusesAnOpeningThatLeadsOffTheBoard()
    {
        Boot();
        Enter(1, 1);
        Block[] blocks = GameObject.Find(Level + "Level_1(Clone)").GetComponentsInChildren<Block>();
        foreach (Block block in blocks)
        {
            block.transform.localPosition = block.CorrectPos;
        }
        // Every block is placed correctly except B4, moved to (300, 300). The check must then
        // leave progress at 1 and input enabled.
        blocks.Single(b => b.name == "B4").transform.localPosition = new Vector3(300, 300, 0);
        ChessPanel.Inst.VictoryCheck();
        Assert.Equal(1, Data.HighestLevel);
        Assert.True(Data.EventSystem.enabled);
    }

    [Fact]
    public void ConfigFallsBackToDefaultsAndToTheDefaultResolution()
    {
        // With no INI file, all three flags are on and 1920×1080 is used, and no file is written.
        Config.InitConfig();
        Assert.True(Data.DLCSwitch && Data.FullScreen && Data.GalleryBtnStatus);
        Assert.Equal(("1920×1080", "https://store.steampowered.com/"), (Data.CurrentResolution, Data.MoreLink));
        Assert.False(File.Exists(Data.ConfigPath));
        // 800×600 is not accepted and falls back to 1920×1080 while FullScreen = 0 still applies;
        // a later 1366×768 is kept.
        File.WriteAllText(Data.ConfigPath, "[Options]\nResolution = 800×600\nFullScreen = 0\n");
        Config.InitConfig();
        Assert.Equal(("1920×1080", 1920, false), (Data.CurrentResolution, Screen.width, Screen.fullScreen));
        File.WriteAllText(Data.ConfigPath, "[Options]\nResolution = 1366×768\n");
        Config.InitConfig();
        Assert.Equal(("1366×768", 768), (Data.CurrentResolution, Screen.height));
    }

    [Fact]
    public void ASaveMissingKeysFallsBackToTheirDefaults()
    {
        // The save has no CurrentLanguage, so the language falls back to "None" while Level and
        // MusicValue load.
        File.WriteAllText(Data.SaveDataPath, "{\"Level\":7,\"MusicValue\":0.2}");
        SaveMgr.LoadData();
        Assert.Equal((7, 0.2f, "None"), (Data.HighestLevel, Data.MusicValue, Data.CurrentLanguage));
    }

    [Fact]
    public void GetBundleRefusesAMissingFileAndAFileOfAnotherSize()
    {
        // Takes the expected size from GameData. A missing file, then a file with other content,
        // each clear DLCStatus and leave no bundle.
        Data.PatchSize = Resources.Load<GameData>("ScriptableObjects/GameData").patchSize;
        Data.DLCStatus = true;
        AssetBundleMgr.GetBundle();
        Assert.False(Data.DLCStatus);
        Directory.CreateDirectory(Path.GetDirectoryName(Data.PatchPath));
        File.WriteAllText(Data.PatchPath, "not the add-on");
        AssetBundleMgr.GetBundle();
        Assert.False(Data.DLCStatus);
        Assert.Null(Data.Bundle);
    }

    [Fact]
    public void AnAchievementIsSetOnlyOnce()
    {
        Achievement achievement = new GameObject("Achievement").AddComponent<Achievement>();
        // Getting achievement 5 twice must log the set only once.
        SteamAPI.Init();
        achievement.GetAchieve("5");
        achievement.GetAchieve("5");
        Assert.Single(log, l => l == "Log: Steam: achievement ACHIEVEMENT_5 set");
    }
}
