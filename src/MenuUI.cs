/*
 * Runs the main menu. Start stores the menu's transform in Data.MenuUI and refreshes localization,
 * the Gallery button and the background theme, all of which depend on Data.DLCStatus and
 * Data.DLCSwitch. Buttons open the select-level, options, DLC-notice or gallery panels under
 * Data.Canvas, or quit. Hover highlighting tracks one button in selectBtn: OnEnter fades the
 * previous button back through OnExit before highlighting the new one.
 */
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class MenuUI : Singleton<MenuUI>
{
    /// <summary>
    /// The button highlighted by the last OnEnter, or null before any hover or after the Gallery
    /// button is disabled.
    /// </summary>
    private Transform selectBtn;
    public SkeletonGraphic theme;

    public void Start()
    {
        Data.MenuUI = transform;
        UpdateData();
    }

    /// <summary>
    ///     更新UI与动画状态
    /// </summary>
    public void UpdateData()
    {
        BroadcastMessage("InitLocalize");
        GalleryBtnStatus();
        AnimState();
    }

    public void AnimState()
    {
        if (Data.DLCStatus && Data.DLCSwitch)
            theme.skeletonDataAsset = Data.Bundle.LoadAsset("Theme_SkeletonData") as SkeletonDataAsset;
        else
            theme.skeletonDataAsset =
                Resources.Load("Animation/BG/Theme/Theme_SkeletonData") as SkeletonDataAsset;
        // Initialize(true) rebuilds the skeleton from the newly assigned data asset. Resetting to
        // the setup pose clears slots left over from the previous animation before the looping
        // track 0 starts.
        theme.Initialize(true);
        theme.Skeleton.SetSlotsToSetupPose();
        var animName = Data.DLCStatus && Data.DLCSwitch ? "Anim_2" : "Anim_1";
        theme.AnimationState.SetAnimation(0, animName, true);
    }

    /// <summary>
    ///     开始按钮点击事件
    /// </summary>
    public void StartOnClick(Image clickRange)
    {
        Singleton<AudioMgr>.Inst.Play(Singleton<AudioMgr>.Inst.selectLevel);
        Singleton<AudioMgr>.Inst.InitUIAudio("UI_Main");
        GameRoot.Inst.StartCoroutine(ScreenLoader.LoadUI(() =>
        {
            Data.SelectLevelUI = Tools.InstPrefab("UIPanel/SelectLevelUI", Data.Canvas).transform;
            // childCount - 2 places the new panel just below the canvas's last child.
            Data.SelectLevelUI.SetSiblingIndex(Data.Canvas.childCount - 2);
            Data.SelectLevelUI.GetComponent<SelectLevelUI>().ScrollStartAnim();
            Destroy(gameObject);
        }));
    }

    /// <summary>
    ///     设置按钮点击事件
    /// </summary>
    public void OptionOnClick()
    {
        Data.EventSystem.enabled = false;
        Singleton<AudioMgr>.Inst.InitUIAudio("UI_Options_Open");
        Data.Options = Tools.InstPrefab("UIPanel/OptionsUI", Data.Canvas).transform;
    }

    public void GalleryBtnStatus()
    {
        // Without the DLC and with Data.GalleryBtnStatus false, the Gallery button is made
        // unclickable and dimmed to alpha 0x22. If it is currently hovered, its image is moved
        // back and selectBtn is cleared, so OnExit will not animate it. Otherwise it gets the 0x66
        // resting alpha that OnExit also uses.
        if (!Data.DLCStatus && !Data.GalleryBtnStatus)
        {
            if (selectBtn != null && selectBtn.name == "Gallery")
            {
                selectBtn.Find("Image").localPosition = new Vector3(0, 0, 0);
                selectBtn = null;
            }

            transform.Find("BtnGroup/Gallery/ClickRange").GetComponent<Image>().raycastTarget = false;
            transform.Find("BtnGroup/Gallery/Image").GetComponent<RawImage>().color = Tools.HexToColor("FFFFFF22");
            transform.Find("BtnGroup/Gallery/Flower").GetComponent<RawImage>().color = Tools.HexToColor("FFFFFF00");
        }
        else
        {
            transform.Find("BtnGroup/Gallery/Image").GetComponent<RawImage>().color = Tools.HexToColor("FFFFFF66");
            transform.Find("BtnGroup/Gallery/ClickRange").GetComponent<Image>().raycastTarget = true;
        }
    }

    public void GalleryOnClick()
    {
        // Without the DLC, the DLC_NO notice is shown. With the DLC present but switched off,
        // DLC_OFF is shown. The gallery opens only when the DLC is both present and switched on.
        if (!Data.DLCStatus)
        {
            Data.DLCWindow = Tools.InstPrefab("UIPanel/DLCWinow", Data.Canvas).transform;
            Data.DLCWindow.GetComponent<DLCWindow>().InitSprite("DLC_NO");
        }
        else if (Data.DLCStatus)
        {
            if (!Data.DLCSwitch)
            {
                Data.DLCWindow = Tools.InstPrefab("UIPanel/DLCWinow", Data.Canvas).transform;
                Data.DLCWindow.GetComponent<DLCWindow>().InitSprite("DLC_OFF");
            }
            else
            {
                Data.EventSystem.enabled = false;
                Singleton<AudioMgr>.Inst.InitUIAudio("UI_Fall");
                Data.GalleryViewUI = Tools.InstPrefab("UIPanel/GalleryViewUI", Data.Canvas).transform;
                Data.GalleryViewUI.GetComponent<GalleryViewUI>().DoOpen();
            }
        }
    }

    /// <summary>
    ///     关闭游戏
    /// </summary>
    public void ExitOnClick()
    {
        Application.Quit();
    }

    public void OnEnter(Transform trans)
    {
        // Entering the button that is already selected does nothing. Because OnExit leaves
        // selectBtn set, a button is only re-highlighted after another button has been entered.
        if (!Data.EventSystem.IsActive() || trans == selectBtn) return;
        OnExit();
        selectBtn = trans;
        Singleton<AudioMgr>.Inst.InitUIAudio("UI_Switch", Random.Range(0.85f, 1.15f));
        // The highlight brings the image and flower to full opacity and slides the image to x =
        // -40. OnExit reverses this to 0x66, a transparent flower and x = 0.
        trans.Find("Image").GetComponent<RawImage>().DOColor(Tools.HexToColor("FFFFFFFF"), 0.5f);
        trans.Find("Flower").GetComponent<RawImage>().DOColor(Tools.HexToColor("FFFFFFFF"), 0.5f).SetEase(Ease.Linear);
        trans.Find("Image").GetComponent<RawImage>().transform.DOLocalMoveX(-40, 0.5f).SetEase(Ease.OutQuint);
    }

    public void OnExit()
    {
        if (selectBtn == null) return;
        selectBtn.Find("Image").GetComponent<RawImage>().DOColor(Tools.HexToColor("FFFFFF66"), 0.5f);
        selectBtn.Find("Flower").GetComponent<RawImage>().DOColor(Tools.HexToColor("FFFFFF00"), 0.5f)
            .SetEase(Ease.OutCubic);
        selectBtn.Find("Image").GetComponent<RawImage>().transform.DOLocalMoveX(0, 0.5f).SetEase(Ease.OutQuint);
    }
}
