/*
 * The options dialog. Awake copies the current settings from Data into the controls and scales the
 * panel in. Each change handler writes the new value to Data and applies it (volume, language,
 * resolution, full screen or the DLC switch). Screen-mode, resolution and DLC changes also go to
 * Config; every handler except ToggleValueChange ends with SaveMgr.SaveData. UpdateData repaints
 * the whole dialog from Data and is called again after most changes. CloseOnClick blocks input,
 * clears Data.Options, scales the panel out and destroys it.
 */
using System;
using Assets.SimpleLocalization;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class OptionsUI : Singleton<OptionsUI>
{
    [NonSerialized] public Image highlightLabel;
    public Image windowBtn;
    public Image fullScreenBtn;
    public RawImage fullScreenLabel;
    public RawImage windowLabel;
    public Image DLCONBtn;
    public Image DLCOFFBtn;
    public RawImage DLCONLabel;
    public RawImage DLCOFFLabel;
    public Slider soundSlider;
    public Slider musicSlider;
    public Transform panel;
    public GameObject closeBtn;
    public TMP_Dropdown dropLanguage;
    public TMP_Dropdown dropResolution;

    private void Awake()
    {
        UpdateData();
        DoOpen();
    }

    public void UpdateData()
    {
        // In each two-button pair, the Screen_2 sprite with label colour FDF7F0 marks the selected
        // option, and Screen_1 with A48FBB marks the other.
        if (Data.FullScreen)
        {
            windowBtn.sprite = Resources.Load("UI/Options/Screen_1", typeof(Sprite)) as Sprite;
            windowLabel.color = Tools.HexToColor("A48FBBFF");
            fullScreenBtn.sprite = Resources.Load("UI/Options/Screen_2", typeof(Sprite)) as Sprite;
            fullScreenLabel.color = Tools.HexToColor("FDF7F0FF");
        }
        else
        {
            windowBtn.sprite = Resources.Load("UI/Options/Screen_2", typeof(Sprite)) as Sprite;
            windowLabel.color = Tools.HexToColor("FDF7F0FF");
            fullScreenBtn.sprite = Resources.Load("UI/Options/Screen_1", typeof(Sprite)) as Sprite;
            fullScreenLabel.color = Tools.HexToColor("A48FBBFF");
        }

        if (Data.DLCSwitch)
        {
            DLCOFFBtn.sprite = Resources.Load("UI/Options/Screen_1", typeof(Sprite)) as Sprite;
            DLCOFFLabel.color = Tools.HexToColor("A48FBBFF");
            DLCONBtn.sprite = Resources.Load("UI/Options/Screen_2", typeof(Sprite)) as Sprite;
            DLCONLabel.color = Tools.HexToColor("FDF7F0FF");
        }
        else
        {
            DLCOFFBtn.sprite = Resources.Load("UI/Options/Screen_2", typeof(Sprite)) as Sprite;
            DLCOFFLabel.color = Tools.HexToColor("FDF7F0FF");
            DLCONBtn.sprite = Resources.Load("UI/Options/Screen_1", typeof(Sprite)) as Sprite;
            DLCONLabel.color = Tools.HexToColor("A48FBBFF");
        }

        BroadcastMessage("MovePos");
        BroadcastMessage("InitLocalize");
        soundSlider.value = Data.SoundValue;
        musicSlider.value = Data.MusicValue;
        // The DLC toggle pair is shown only when the DLC is present. The panel swaps to PanelBG_2
        // in that case, and SetNativeSize resizes the panel to fit the new background.
        DLCONBtn.gameObject.SetActive(Data.DLCStatus);
        DLCOFFBtn.gameObject.SetActive(Data.DLCStatus);
        panel.GetComponent<RawImage>().texture = Resources.Load("UI/Options/PanelBG_" + (Data.DLCStatus ? 2 : 1)) as Texture;
        panel.GetComponent<RawImage>().SetNativeSize();
        // Each dropdown selects the option whose text equals the string stored in Data.
        dropLanguage.value = dropLanguage.options.FindIndex(option => option.text == Data.CurrentLanguage);
        dropResolution.value = dropResolution.options.FindIndex(option => option.text == Data.CurrentResolution);
    }

    public void MusicValueChange(Slider slider)
    {
        Data.MusicValue = slider.value;
        Singleton<AudioMgr>.Inst.musicSource.volume = slider.value;
        SaveMgr.SaveData();
    }

    public void SoundValueChange(Slider slider)
    {
        Data.SoundValue = slider.value;
        Singleton<AudioMgr>.Inst.voiceSource.volume = slider.value;
        SaveMgr.SaveData();
    }

    public void LanguageValueChange(TMP_Dropdown dropdown)
    {
        Data.CurrentLanguage = dropdown.options[dropdown.value].text;
        LocalizationManager.Language = Data.CurrentLanguage;
        UpdateData();
        // The main menu behind the dialog is re-localized too, so its labels change without
        // reopening it.
        Data.MenuUI.BroadcastMessage("InitLocalize");
        SaveMgr.SaveData();
    }

    public void ResolutionValueChange(TMP_Dropdown dropdown)
    {
        Data.CurrentResolution = dropdown.options[dropdown.value].text;
        // The resolution text is split on the multiplication sign, so 1920×1080 gives width 1920
        // and height 1080. int.Parse needs both parts to be plain integers.
        var resolutionData = Data.CurrentResolution.Split('×');
        Screen.SetResolution(int.Parse(resolutionData[0]), int.Parse(resolutionData[1]), Data.FullScreen);
        Config.SetConfig("Options", "Resolution", Data.CurrentResolution);
        UpdateData();
        SaveMgr.SaveData();
    }

    /// <summary>
    ///     切换全屏模式
    /// </summary>
    public void SwitchScreenMode(bool mode)
    {
        // The method returns early when the requested mode is already set, so after the flip
        // Data.FullScreen equals mode. Config stores it as 1 or 0.
        if (Data.FullScreen == mode)
            return;

        Data.FullScreen = !Data.FullScreen;
        Screen.fullScreen = Data.FullScreen;
        Config.SetConfig("Options", "FullScreen", Data.FullScreen ? "1" : "0");
        UpdateData();
        SaveMgr.SaveData();
    }

    /// <summary>
    ///     切换HD资源包
    /// </summary>
    public void SwitchDLCStatus(bool ison)
    {
        // The same guard-and-flip pattern as SwitchScreenMode. A DLC notice window then confirms
        // the new state.
        if (Data.DLCSwitch == ison)
            return;
        Data.DLCSwitch = !Data.DLCSwitch;
        Config.SetConfig("Options", "DLCStatus", Data.DLCSwitch ? "1" : "0");
        Data.DLCWindow = Tools.InstPrefab("UIPanel/DLCWinow", Data.Canvas).transform;
        Data.DLCWindow.GetComponent<DLCWindow>().InitSprite(ison ? "DLC_ON" : "DLC_OFF");
        // The main menu is refreshed only if it exists and is active, so its theme and Gallery
        // button follow the new switch.
        if (Data.MenuUI != null)
            if (Data.MenuUI.gameObject.activeSelf)
                Singleton<MenuUI>.Inst.UpdateData();
        UpdateData();
        SaveMgr.SaveData();
    }

    public void ToggleValueChange(Toggle toggle)
    {
        // Only the toggle being turned on is handled; its Item_Label image is set to white and
        // kept in highlightLabel.
        if (toggle.isOn)
        {
            highlightLabel = toggle.transform.Find("Item_Label").GetComponent<Image>();
            highlightLabel.color = Color.white;
        }
    }

    public void DoOpen()
    {
        // The panel grows from 0.8 to full scale in 0.4 s, and input is re-enabled when the
        // scale-up finishes. DoClose runs the reverse and destroys the object at the end.
        panel.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        panel.DOScale(Vector3.one, 0.4f).SetEase(Ease.OutQuart).OnComplete(() => { Data.EventSystem.enabled = true; });
        BroadcastMessage("OpenAnim");
    }

    public void DoClose()
    {
        panel.DOScale(new Vector3(0.8f, 0.8f, 0.8f), 0.4f).SetEase(Ease.OutQuart).OnComplete(() =>
        {
            Data.EventSystem.enabled = true;
            Destroy(gameObject);
        });
        BroadcastMessage("CloseAnim");
    }

    public void CloseOnClick()
    {
        Data.EventSystem.enabled = false;
        Singleton<AudioMgr>.Inst.InitUIAudio("UI_Options_Close");
        Data.Options = null;
        DoClose();
    }
}
