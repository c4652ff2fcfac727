/*
 * Sets up a persistent root object: the first instance survives scene loads, later ones destroy
 * themselves, and InitGame fills shared Data, reads config, loads the bundle and save, and sets
 * the language and level state. Coroutines that must outlive a scene, such as level loads, run on
 * GameRoot.Inst. With lockLevel off, Space raises HighestLevel on the select screen and SearchTmp
 * logs objects whose names start with "TMP".
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GameRoot : MonoBehaviour
{
    public static GameRoot Inst;
    
    public bool steam = true;
    public bool startAnim = true;
    public bool lockLevel = true;

    private void Awake()
    {
        if (Inst != null)
        {
            // Returning right away keeps the duplicate from replacing Inst or running InitGame
            // again.
            Destroy(gameObject);
            return;
        }

        Inst = this;
        // Keeps this whole object, including the Canvas and EventSystem stored in Data, alive
        // across scene changes.
        DontDestroyOnLoad(this);
        Application.targetFrameRate = 60;
        
        if (steam)
        {
            gameObject.AddComponent<SteamManager>();
        }
        
        InitGame();
    }

    public void InitGame()
    {
        Data.Canvas = transform.Find("Canvas");
        Data.EventSystem = transform.Find("EventSystem").GetComponent<EventSystem>();
        Data.PatchSize = Resources.Load<GameData>("ScriptableObjects/GameData").patchSize;
        // Config must load before the asset bundle and DLC state, because LevelRoot later combines
        // Data.DLCStatus with Data.DLCSwitch read from the INI.
        Config.InitConfig();
        AssetBundleMgr.GetBundle();
        StartCoroutine(AssetBundleMgr.UpdateDLCState());
        Singleton<FileWatcher>.Inst.CreateFileWatcher();
        SaveMgr.LoadData();
        Tools.InitLanguage();
        Tools.LevelConversion();
        
        if (!lockLevel)
        {
            StartCoroutine(SearchTmp());
        }

        if (startAnim)
        {
            StartCoroutine(ScreenLoader.StartGame());
        }
    }

    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space) && !lockLevel)
        {
            // Only while the select-level UI is active; the details panel is refreshed too when it
            // exists.
            if (Data.SelectLevelUI != null && Data.SelectLevelUI.gameObject.activeSelf)
            {
                Data.HighestLevel++;
                Tools.LevelConversion();
                Singleton<SelectLevelUI>.Inst.UpdateData();
                if (Data.LevelDetailsUI != null)
                {
                    Singleton<LevelDetailUI>.Inst.UpdateData();
                }
            }
        }

        if (Input.GetKeyDown(KeyCode.B))
        {
            print(Data.Bundle.LoadAsset<Texture>("CG_1_2.jpg"));
        }
    }

    public IEnumerator SearchTmp()
    {
        while (true)
        {
            // FindObjectsOfTypeAll also returns inactive objects; the scan repeats every 0.25 s
            // for the life of this object.
            GameObject[] allObjects = Resources.FindObjectsOfTypeAll(typeof(GameObject)) as GameObject[];
            for (var i = 0; i < allObjects.Length; i++)
            {
                if (allObjects[i].name.Length >= 3 && allObjects[i].name.Substring(0,3) == "TMP")
                {
                    Debug.LogError(allObjects[i].name);
                }
            }

            yield return new WaitForSeconds(0.25f);
        }
    }
}
