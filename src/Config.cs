/*
 * Reads game options from an INI file at Data.ConfigPath into Data fields and writes single values
 * back. Each getter opens its own INIParser, reads one key with a default and closes it.
 * InitConfig reads FullScreen before Resolution because GetResolution passes Data.FullScreen to
 * Screen.SetResolution.
 */
using System;
using UnityEngine;

public class Config : Singleton<Config>
{
    public static void InitConfig()
    {
        GetMoreLink("Link", "More");
        
        GetDLCStatus("Options", "DLCStatus");
        GetScreenMode("Options", "FullScreen");
        GetGalleryBtnStatus("Options", "GalleryBtnStatus");
        GetResolution("Options", "Resolution");
    }

    public static void SetConfig(string SectionName, string key, string value)
    {
        INIParser ini = new INIParser();
        ini.Open(Data.ConfigPath);
        // Each call opens and closes the file and writes just one key.
        ini.WriteValue(SectionName , key , value); 
        ini.Close();
    }

    public static void GetDLCStatus(string SectionName, string key)
    {
        INIParser ini = new INIParser();
        ini.Open(Data.ConfigPath);
        Data.DLCSwitch = ini.ReadValue(SectionName, key, true);
        ini.Close();
    }

    public static void GetScreenMode(string SectionName, string key)
    {
        INIParser ini = new INIParser();
        ini.Open(Data.ConfigPath);
        Data.FullScreen = ini.ReadValue(SectionName, key, true);
        ini.Close();
    }

    public static void GetGalleryBtnStatus(string SectionName, string key)
    {
        INIParser ini = new INIParser();
        ini.Open(Data.ConfigPath);
        Data.GalleryBtnStatus = ini.ReadValue(SectionName, key, true);
        ini.Close();
    }

    public static void GetResolution(string SectionName, string key)
    {
        INIParser ini = new INIParser();
        ini.Open(Data.ConfigPath);
        // Any value other than the five listed resolutions, including a missing key, ends up as
        // 1920×1080.
        string value = ini.ReadValue(SectionName, key, "1920×1080");
        if (value != "1024×576" && value != "1280×720" && value != "1366×768" && value != "1600×900")
        {
            value = "1920×1080";
        }

        Data.CurrentResolution = value;
        // Splits on the '×' sign, not the letter x: "1366×768" gives width 1366 and height 768.
        string[] resolutionData = Data.CurrentResolution.Split('×');
        Screen.SetResolution(int.Parse(resolutionData[0]), int.Parse(resolutionData[1]), Data.FullScreen);
        ini.Close();
    }

    public static void GetMoreLink(string SectionName, string key)
    {
        INIParser ini = new INIParser();
        ini.Open(Data.ConfigPath);
        Data.MoreLink = ini.ReadValue(SectionName, key, "https://store.steampowered.com/");
        ini.Close();
    }
}
