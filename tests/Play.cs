/*
 * Base fixture for the game tests. Each instance points the save, INI and add-on paths into its
 * own temp folder, resets the engine, the singleton and shared Data fields, clears achievements 1
 * to 13, and records each Unity log message as "Type: text". Boot writes a save and an optional
 * INI and starts the host; Do, Enter and AddOn then drive it, while Get and Shown read the scene
 * by path. Dispose removes the log hook and deletes the folder, and tests run one at a time
 * because they share static state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Steamworks;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game through the example's scenes in a temp folder and drives it like a player.</summary>
public abstract class Play : IDisposable
{
    /// <summary>
    /// Paths end in a slash so tests can append child names; Shown trims the slash before lookup.
    /// </summary>
    protected const string Menu = "GameRoot/Canvas/MenuUI(Clone)/BtnGroup/";
    protected const string Select = "GameRoot/Canvas/SelectLevelUI(Clone)/";
    protected const string Card = Select + "LevelDetails(Clone)/";
    protected const string Options = "GameRoot/Canvas/OptionsUI(Clone)/Panel/";
    protected const string Level = "LevelRoot/Canvas/";
    /// <summary>
    /// Each test instance gets a fresh temp folder, which Dispose deletes recursively.
    /// </summary>
    protected readonly string dir = Directory.CreateTempSubdirectory().FullName;
    protected readonly List<string> log = new List<string>();

    protected Play()
    {
        Engine.Reset();
        GameRoot.Inst = null;
        Data.ConfigPath = Path.Combine(dir, "Config.ini");
        Data.SaveDataPath = Path.Combine(dir, "SaveData.es3");
        Data.PatchPath = Path.Combine(dir, "DLC", "HD.patch");
        Data.Bundle = null;
        Data.DLCStatus = false;
        Data.GalleryIndex = 1;
        Data.RitualCount = 0;
        Application.logMessageReceived += Log;
        for (int i = 1; i <= 13; i++)
        {
            SteamUserStats.ClearAchievement("ACHIEVEMENT_" + i);
        }
    }

    private void Log(string text, string stack, LogType type) => log.Add(type + ": " + text);

    public void Dispose()
    {
        Engine.Reset();
        Application.logMessageReceived -= Log;
        Directory.Delete(dir, true);
    }

    /// <summary>Launches with the given save level (and INI text), until the fade-in is over.</summary>
    protected void Boot(int level = 1, string ini = null, string language = "English")
    {
        // The save holds only Level and CurrentLanguage, e.g. Boot(5) writes
        // {"Level":5,"CurrentLanguage":"English"}. If ini is null, an INI already in the folder
        // stays as it is.
        File.WriteAllText(Data.SaveDataPath, "{\"Level\":" + level + ",\"CurrentLanguage\":\"" + language + "\"}");
        if (ini != null)
        {
            File.WriteAllText(Data.ConfigPath, "[Options]\n" + ini + "\n");
        }
        Host.Start();
        // 3.5 seconds is enough for the fade-in to finish before a test acts.
        Engine.Run(3.5f);
    }

    protected void Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            // Any non-empty reply, such as a click that hits nothing, fails the test at that
            // command.
            Assert.Equal("", Host.Execute(command));
        }
    }

    /// <summary>
    /// GameObject.Find returns null for a missing or inactive object, so Get then throws instead of
    /// returning a value.
    /// </summary>
    protected static T Get<T>(string path) => GameObject.Find(path).GetComponent<T>();

    protected static bool Shown(string path) => GameObject.Find(path.TrimEnd('/')) != null;

    /// <summary>Opens chapter root's card from the menu and starts its episode, up to the board's scale-in.</summary>
    protected void Enter(int root, int episode)
    {
        // Three seconds for the select screen, one for the card and three for the board to scale
        // in.
        Do("click " + Menu + "Start/ClickRange", "wait 3", "click " + Select + "Scroll/L" + root + "/Unlocked/ClickRange", "wait 1",
            "click " + Card + "Letter/Ep" + episode + "/ClickRange", "wait 3");
    }

    /// <summary>Stands behind the add-on check as the tests may: sets the state and a bundle written here.</summary>
    protected void AddOn()
    {
        // Builds a zip in the temp folder and loads it as the bundle. For artworks 1 to 10 it
        // holds two CG images, a thumbnail, two voice clips and a skeleton, plus a theme skeleton
        // and the Rub clips counted by RubAudioIndex.
        string zip = Path.Combine(dir, "bundle.zip");
        using (ZipArchive archive = ZipFile.Open(zip, ZipArchiveMode.Create))
        {
            var names = new List<string> { "Theme_SkeletonData.asset" };
            for (int n = 1; n <= 10; n++)
            {
                names.AddRange(new[] { "CG_" + n + "_1.jpg", "CG_" + n + "_2.jpg", "Thumbnail_" + n + "_2.jpg", "Role_Normal_" + n + ".ogg", "Role_Fast_" + n + ".ogg", "Spine_CG_" + n + "_SkeletonData.asset" });
            }
            names.AddRange(Data.RubAudioIndex.SelectMany(r => Enumerable.Range(1, r.Value).Select(i => "Rub_" + r.Key + "_" + i + ".ogg")));
            foreach (string name in names)
            {
                using var writer = new StreamWriter(archive.CreateEntry(name).Open());
                // .asset entries get the skeleton text with Anim_1 and Anim_2; all other entries
                // get a single character.
                writer.Write(name.EndsWith(".asset") ? "SkeletonDataAsset{animations=Anim_1/1/0.5|Anim_2/0.25/0.1}" : "x");
            }
        }
        Data.Bundle = AssetBundle.LoadFromFile(zip);
        // Both flags are set so the game reacts as if the add-on had just been detected.
        Data.DLCStatus = Data.DLCStatusChange = true;
    }
}
