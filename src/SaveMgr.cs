/*
 * Keeps the highest level, language, and music and sound volumes in one ES3 file at
 * Data.SaveDataPath. Loading and saving both first run CheckSaveData, which deletes a file that is
 * empty or does not start with "{".
 */
using System.IO;
using UnityEngine;

public class SaveMgr
{
    public static void LoadData()
    {
        CheckSaveData();

        // A missing key or deleted file yields these defaults: level 1, language "None", volumes
        // 0.5.
        Data.HighestLevel = ES3.Load<int>("Level", Data.SaveDataPath, 1);
        Data.CurrentLanguage = ES3.Load<string>("CurrentLanguage", Data.SaveDataPath, "None");
        Data.MusicValue = ES3.Load("MusicValue", Data.SaveDataPath, 0.5f);
        Data.SoundValue = ES3.Load("SoundValue", Data.SaveDataPath, 0.5f);
    }

    public static void SaveData()
    {
        CheckSaveData();
        ES3.Save("Level", Data.HighestLevel, Data.SaveDataPath);
        ES3.Save("CurrentLanguage", Data.CurrentLanguage, Data.SaveDataPath);

        ES3.Save("MusicValue", Data.MusicValue, Data.SaveDataPath);
        ES3.Save("SoundValue", Data.SoundValue, Data.SaveDataPath);

    }


    public static void CheckSaveData()
    {
        if (File.Exists(Data.SaveDataPath))
        {
            string content = ES3.LoadRawString(Data.SaveDataPath);
            // IsNullOrEmpty short-circuits, so content[0] is read only when at least one character
            // exists.
            if (string.IsNullOrEmpty(content) || content[0].ToString() != "{")
            {
                ES3.DeleteFile(Data.SaveDataPath);
            }

        }
    }
}
