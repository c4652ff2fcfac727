using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// State shared by the scripts: paths, settings from the INI and the save, level numbers, the
/// add-on state and the open screens.
/// </summary>
public static class Data
{
    public static string ConfigPath = Application.dataPath + "/Config.ini";
    public static string SaveDataPath = Application.persistentDataPath + "/SaveData.es3";
    public static string PatchPath = Application.dataPath + "/DLC/HD.patch";
    public static string MoreLink;

    // Add-on: PatchSize comes from GameData; DLCStatus is set by AssetBundleMgr.GetBundle, and the
    // file watcher's thread writes DLCStatusChange for UpdateDLCState to act on.
    public static long PatchSize;
    public static AssetBundle Bundle;
    public static bool DLCStatus;
    public static volatile bool DLCStatusChange;

    // From the INI.
    public static bool DLCSwitch = true;
    public static bool FullScreen = true;
    public static bool GalleryBtnStatus = true;
    public static string CurrentResolution = "1920×1080";

    // From the save.
    public static string CurrentLanguage = "None";
    public static float MusicValue = 0.5f;
    public static float SoundValue = 0.5f;
    public static int HighestLevel = 1;

    public static int HighestRootLevel = 1;
    public static int HighestSubLevel = 1;
    public static int CurrentRootLevel = 1;
    public static int CurrentSubLevel = 1;
    public static int InGameMusicIndex;
    public static int GalleryIndex = 1;
    public static int RitualCount;

    // Clips per rub sound style in the add-on: Rub_<style>_1 to Rub_<style>_<count>.
    public static Dictionary<string, int> RubAudioIndex = new Dictionary<string, int>
    {
        { "Crisp", 3 }, { "Fast", 3 }, { "Quiet", 3 }, { "Slight", 3 }, { "Strong", 3 }
    };

    // Select screen scroll position that brings each chapter into view.
    public static float[] ScrollTarget = { 1f, 0.889f, 0.778f, 0.667f, 0.556f, 0.444f, 0.333f, 0.222f, 0.111f, 0f };

    public static Transform Canvas;
    public static Transform LevelCanvas;
    public static Transform LevelRoot;
    public static Transform MenuUI;
    public static Transform Options;
    public static Transform SelectLevelUI;
    public static Transform LevelDetailsUI;
    public static Transform GalleryViewUI;
    public static Transform GalleryMainUI;
    public static Transform DLCWindow;
    public static EventSystem EventSystem;
}
