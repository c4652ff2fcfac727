/*
 * Drives a full-screen viewer for ten gallery entries selected by Data.GalleryIndex (1 to 10),
 * showing a looping Spine animation while playing and a still texture from the asset bundle. Keys
 * and buttons toggle play, speed, UI visibility and texture variant, and each change goes through
 * UpdateData. That method reloads the texture, picks the rub audio group and a random starting
 * clip, marks the current page, rebuilds the animation through AnimState and saves. Each Spine
 * event then plays the next rub clip in a wrapping sequence plus a role voice line. Closing builds
 * the menu and gallery view panels and destroys this one.
 */
using System.Collections.Generic;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class GalleryMainUI : Singleton<GalleryMainUI>
{
    /// <summary>
    /// One-based clip number inside the current rub group; wraps back to 1 after rubLength.
    /// </summary>
    int rubIndex = 1;
    bool isAnimFast;
    /// <summary>
    /// Clip count for the current group from Data.RubAudioIndex; a missing key leaves it 0, and
    /// Random.Range(1, 1) then gives 1.
    /// </summary>
    int rubLength = 1;
    string rubType;

    public RawImage texture;
    public Image switchBtnImage;
    public GameObject screenBtn;
    public GameObject speedBtn;
    public GameObject hideBtn;
    public GameObject swtichBtn;
    public GameObject playBtn;
    public GameObject BtnGroup;
    public SkeletonGraphic sg;
    public RubSequence[] rubSequence;

    public List<GameObject> pageGroup = new List<GameObject>();
    /// <summary>
    /// Texture variant suffix, 1 or 2; PlayBtnOnClick resets it to 2 and SwitchTexOnClick flips it
    /// while paused.
    /// </summary>
    int texType = 2;
    bool isPlay = true;
    bool isShowUI = true;
    string speedBtnSprite = "Speed_1";
    string playBtnSprite = "Pause";

    [System.Serializable]
    public struct RubSequence
    {
        [SerializeField]
        public RubAudioType[] rubGroup;
    }

    public void Awake()
    {
        UpdateData();
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.H))
        {
            ScreenBtnOnClick();
        }
        if (Input.GetKeyDown(KeyCode.Space))
        {
            PlayBtnOnClick();
        }
        if (Input.GetKeyUp(KeyCode.S) || Input.GetKeyUp(KeyCode.W) || Input.GetKeyUp(KeyCode.UpArrow) || Input.GetKeyUp(KeyCode.DownArrow))
        {
            SwitchTexOnClick();
        }
        if (Input.GetKeyDown(KeyCode.S) || Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.DownArrow))
        {
            SwitchTexOnDown();
        }
        // Releasing a vertical key restores the switch button colour; because the left and right
        // branches hang off this one as else-ifs, page stepping is skipped in any frame where such
        // a key is released.
        if (Input.GetKeyUp(KeyCode.S) || Input.GetKeyUp(KeyCode.W) || Input.GetKeyUp(KeyCode.UpArrow) || Input.GetKeyUp(KeyCode.DownArrow))
        {
            SwitchTexOnUp();
        }
        else if (Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.A))
        {
            // Wraps backwards: from entry 1 the index drops to 0 and becomes 10.
            if (--Data.GalleryIndex <= 0)
            {
                Data.GalleryIndex = 10;
            }
            UpdateData();
        }
        else if (Input.GetKeyDown(KeyCode.RightArrow) || Input.GetKeyDown(KeyCode.D))
        {
            // Wraps forwards: from entry 10 the index rises to 11 and becomes 1.
            if (++Data.GalleryIndex > 10)
            {
                Data.GalleryIndex = 1;
            }
            UpdateData();
        }
    }

    //UpdateData
    public void UpdateData()
    {
        Singleton<AudioMgr>.Inst.voiceSource.Stop();
        swtichBtn.SetActive(!isPlay);
        speedBtn.SetActive(isPlay);
        GetUISprite(speedBtn.transform, speedBtnSprite);
        GetUISprite(playBtn.transform, playBtnSprite);

        // For entry 3 with texType 2 the asset is "CG_3_2.jpg".
        texture.texture = Tools.GetDLCAsset("CG_" + Data.GalleryIndex + "_" + texType, ".jpg");
        // The gallery index is one-based and the array is zero-based; the enum value's name
        // becomes the audio group name.
        rubType = rubSequence[Data.GalleryIndex - 1].rubGroup[isAnimFast ? 1 : 0].ToString();
        Data.RubAudioIndex.TryGetValue(rubType, out rubLength);
        // With rubLength 4 this is Range(1, 5), which yields 1 to 4 because the integer maximum is
        // exclusive.
        rubIndex = UnityEngine.Random.Range(1, rubLength + 1);
        for (int i = 0; i < pageGroup.Count; i++)
        {
            // pageGroup[i] stands for entry i + 1, so exactly one page shows its Selected child.
            if (i == Data.GalleryIndex - 1)
            {
                pageGroup[i].transform.Find("Normal").gameObject.SetActive(false);
                pageGroup[i].transform.Find("Selected").gameObject.SetActive(true);
            }
            else
            {
                pageGroup[i].transform.Find("Normal").gameObject.SetActive(true);
                pageGroup[i].transform.Find("Selected").gameObject.SetActive(false);
            }
        }
        AnimState();
        SaveMgr.SaveData();
    }

    //Anim
    public void AnimState()
    {
        if (!isPlay)
        {
            sg.gameObject.SetActive(false);
            Singleton<AudioMgr>.Inst.voiceSource.Stop();
        }
        else
        {
            sg.gameObject.SetActive(true);
        }
        // The skeleton for entry 3 is loaded from "Spine_CG_3_SkeletonData", even when the
        // animation is hidden.
        sg.skeletonDataAsset = Data.Bundle.LoadAsset("Spine_CG_" + Data.GalleryIndex + "_SkeletonData") as SkeletonDataAsset;
        sg.Initialize(true);
        sg.Skeleton.SetSlotsToSetupPose();
        string animType = isAnimFast ? "Anim_2" : "Anim_1";
        sg.AnimationState.SetAnimation(0, animType, true);
        sg.AnimationState.Event += OnEvent;
    }

    void OnEvent(Spine.TrackEntry trackEntry, Spine.Event e)
    {
        //Rub audio
        string rubAudioName = "Rub_" + rubType + "_" + rubIndex + ".ogg";
        // The clip name is built before advancing, so the current clip plays; with rubLength 3,
        // index 3 becomes 4, which exceeds 3, so it wraps to 1.
        rubIndex = ++rubIndex > rubLength ? 1 : rubIndex;
        Singleton<AudioMgr>.Inst.InitBundleAudio(rubAudioName);
        //Normal & fast
        string animStateType = isAnimFast ? "Fast" : "Normal";
        //Role audio
        string roleAudio = "Role_" + animStateType + "_" + Data.GalleryIndex;
        Singleton<AudioMgr>.Inst.PlayRoleVoice(roleAudio);
        if (GameRoot.Inst.steam)
        {
            Singleton<Achievement>.Inst.AddRitualCount();
        }

    }

    public void PageOnClick(int index)
    {
        // Clicking the page already shown is ignored, so the animation and audio do not restart.
        if (Data.GalleryIndex == index)
        {
            return;
        }
        Data.GalleryIndex = index;
        UpdateData();

    }

    //MoreBtn BtnOnClick
    public void MoreBtnOnClick()
    {
        Singleton<AudioMgr>.Inst.InitUIAudio("UI_BtnClick", 1);
        if (!GameRoot.Inst.steam)
        {
            return;
        }
        Steamworks.SteamFriends.ActivateGameOverlayToWebPage(Data.MoreLink);
    }

    //Screen BtnOnClick
    public void ScreenBtnOnClick()
    {
        isShowUI = !isShowUI;
        Cursor.visible = isShowUI;
        transform.Find("BtnGroup").gameObject.SetActive(isShowUI);
    }

    //Speed BtnOnClick
    public void SpeedBtnOnClick()
    {
        isAnimFast = !isAnimFast;
        speedBtnSprite = isAnimFast ? "Speed_2" : "Speed_1";
        UpdateData();
    }
    //Play BtnOnClick
    public void PlayBtnOnClick()
    {
        isPlay = !isPlay;
        // Every play/pause switch starts from texture variant 2.
        texType = 2;
        playBtnSprite = isPlay ? "Pause" : "Play";

        UpdateData();
    }

    //SwitchTex BtnOnClick
    public void SwitchTexOnClick()
    {
        // While playing, this control acts as the speed toggle; while paused it flips the texture
        // variant between 1 and 2.
        if (isPlay)
        {
            SpeedBtnOnClick();
        }
        else
        {
            texType = texType == 1 ? 2 : 1;
        }
        UpdateData();
    }
    public void SwitchTexOnDown()
    {
        // Same colour as on release but with a lower alpha while the key or button is held.
        switchBtnImage.color = Tools.HexToColor("E5C1FFB4");
    }
    public void SwitchTexOnUp()
    {
        switchBtnImage.color = Tools.HexToColor("E5C1FFFF");
    }

    /// <summary>
    ///  调用Resources文件夹下的UI图片 
    /// </summary> 
    public void GetUISprite(Transform trans, string spriteName)
    {
        // Loads the sprite from Resources/UI/Gallery and puts it on the child named "Image".
        Sprite aimSprite = Resources.Load<Sprite>("UI/Gallery/" + spriteName);
        trans.Find("Image").GetComponent<Image>().sprite = aimSprite;
    }

    public void CloseBtnOnClick()
    {
        Singleton<AudioMgr>.Inst.Play(Singleton<AudioMgr>.Inst.menu);
        Singleton<AudioMgr>.Inst.InitUIAudio("UI_Close", 1);
        GameRoot.Inst.StartCoroutine(ScreenLoader.LoadUI(() =>
        {
            Cursor.visible = true;
            Singleton<AudioMgr>.Inst.voiceSource.Stop();
            Data.GalleryViewUI = Tools.InstPrefab("UIPanel/GalleryViewUI", Data.Canvas).transform;
            // With N children on the canvas, the gallery view goes in at index N - 1 and the menu
            // then at N - 2, so the menu sits under the gallery view and both stay below the child
            // that was last before.
            Data.GalleryViewUI.SetSiblingIndex(Data.Canvas.childCount - 2);
            Data.MenuUI = Tools.InstPrefab("UIPanel/MenuUI", Data.Canvas).transform;
            Data.MenuUI.SetSiblingIndex(Data.Canvas.childCount - 3);
            Destroy(gameObject);
        }));
    }

}
