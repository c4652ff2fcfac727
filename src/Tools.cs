/*
 * Static helpers shared by the UI panels: hex colour parsing, position rounding, prefab creation
 * from Resources, texture loading from Data.Bundle or Resources, startup language choice, level
 * number conversion and a coroutine that logs frame times.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.SimpleLocalization;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Tools : Singleton<Tools>
{
    public static Color HexToColor(string hexColor)
    {
        // Takes hex digits without '#'; the parse result is ignored and the out colour is returned
        // either way.
        ColorUtility.TryParseHtmlString("#" + hexColor, out Color color);
        return color;
    }

    public static Transform TransRound(Transform trans)
    {
        // Rounds to one decimal place: 12.345 becomes 123.45, then 123, then 12.3.
        float x = Mathf.Round(trans.localPosition.x * 10) / 10;
        float y = Mathf.Round(trans.localPosition.y * 10) / 10;
        float z = Mathf.Round(trans.localPosition.z * 10) / 10;
        trans.localPosition = new Vector3(x, y, z);
        return trans;
    }

    public static GameObject InstPrefab(string path, Transform parent)
    {
        // Path is relative to Resources/Prefabs, as in "UIPanel/MenuUI".
        GameObject go = Instantiate(Resources.Load("Prefabs/" + path)) as GameObject;
        // Passing false keeps the prefab's local layout under the new parent.
        go.transform.SetParent(parent, false);
        return go;
    }

    ///<summary>
    /// 获取资源包内图片。
    ///</summary> 
    public static Texture GetDLCAsset(string fileName, string suffix)
    {
        // Name and suffix are joined, so ("CG_3", "_2.jpg") loads "CG_3_2.jpg".
        return Data.Bundle.LoadAsset<Texture>(fileName + suffix);
    }

    public static Texture GetRoleTexture(string folder, string fileName, string suffix = ".jpg")
    {
        // Only when both flags are set is variant "_2" taken from the bundle; otherwise variant
        // "_1" comes from Resources, where the suffix is not used.
        string path = Data.DLCStatus && Data.DLCSwitch ? fileName + "_2" : fileName + "_1";
        if (Data.DLCStatus && Data.DLCSwitch)
        {
            return Data.Bundle.LoadAsset<Texture>(path + suffix);
        }
        else
        {
            return Resources.Load("Textures/RoleTexture/" + folder + "/" + path) as Texture;
        }
    }

    public static void InitLanguage()
    {
        // "None" means no saved choice, so the language comes from the system setting and is saved
        // once; Chinese maps to the simplified set and unlisted languages map to English.
        if (Data.CurrentLanguage == "None")
        {
            switch (Application.systemLanguage)
            {
                case SystemLanguage.Chinese:
                    LocalizationManager.Language = "Chinese-CHS";
                    break;
                case SystemLanguage.Japanese:
                    LocalizationManager.Language = "Japanese";
                    break;
                case SystemLanguage.Korean:
                    LocalizationManager.Language = "Korean";
                    break;
                case SystemLanguage.Russian:
                    LocalizationManager.Language = "Russian";
                    break;
                case SystemLanguage.German:
                    LocalizationManager.Language = "German";
                    break;
                case SystemLanguage.Portuguese:
                    LocalizationManager.Language = "Portuguese";
                    break;
                default:
                    LocalizationManager.Language = "English";
                    break;

            }
            Data.CurrentLanguage = LocalizationManager.Language;
            SaveMgr.SaveData();
        }
        else
        {
            LocalizationManager.Language = Data.CurrentLanguage;
        }
    }

    ///<summary>
    /// 等级转换。
    ///</summary> 
    public static void LevelConversion()
    {
        // Levels come in groups of three: level 7 gives root (6 / 3) + 1 = 3 and sub (6 % 3) + 1 =
        // 1, while level 3 gives root 1 and sub 3.
        Data.HighestRootLevel = (Data.HighestLevel - 1) / 3 + 1;
        Data.HighestSubLevel = (Data.HighestLevel - 1) % 3 + 1;
    }

    /// <summary>
    /// Logs Time.deltaTime once per frame for the given number of frames, since yield return 0
    /// waits one frame, then prints a separator.
    /// </summary>
    public static IEnumerator GetDeltaTime(int time = 5)
    {
        var index = 0;
        while (index < time)
        {
            print(Time.deltaTime);
            index++;
            yield return 0;
        }
        print("--------------------");
    }
}
