/*
 * Sets up the level scene: it stores its transform and Canvas in Data, instantiates the level
 * prefab for the current root and sub level, and picks the character's idle animation. Its buttons
 * either auto-solve the board or return to scene 0.
 */
using Spine.Unity;
using UnityEngine;

public class LevelRoot : Singleton<LevelRoot>
{
    public GameObject victoryEffect;
    public SkeletonGraphic roleSpine;

    public void Awake()
    {
        Data.LevelRoot = transform;
        Data.LevelCanvas = transform.Find("Canvas");

        // Root 3, sub-level 2 loads Level/Level_8.
        Tools.InstPrefab("Level/Level_" + ((Data.CurrentRootLevel - 1) * 3 + Data.CurrentSubLevel), Data.LevelCanvas);

        AnimState();
    }

    public void AnimState()
    {
        string resName = "Spine_Idle_" + Data.CurrentRootLevel + "_SkeletonData";
        // DLC assets come from Data.Bundle and play Anim_2 only when DLCStatus and DLCSwitch are
        // both true; otherwise Resources supplies the asset and Anim_1 plays.
        if (Data.DLCStatus && Data.DLCSwitch)
        {
            roleSpine.skeletonDataAsset = Data.Bundle.LoadAsset(resName) as SkeletonDataAsset;
        }
        else
        {
            roleSpine.skeletonDataAsset = Resources.Load("Animation/Idle/Idle_" + Data.CurrentRootLevel + "/" + resName) as SkeletonDataAsset;
        }
        
        roleSpine.Initialize(true);
        roleSpine.Skeleton.SetSlotsToSetupPose();
        string animName = (Data.DLCStatus && Data.DLCSwitch) ? "Anim_2" : "Anim_1";
        roleSpine.AnimationState.SetAnimation(0, animName, true);
    }

    public void AutoCompleteBtn(Transform trans)
    {
        Data.EventSystem.enabled = false;
        trans.SendMessage("CloseAnim");
        
        // The coroutine is hosted by the persistent GameRoot rather than this object.
        GameRoot.Inst.StartCoroutine(Singleton<ChessPanel>.Inst.AutoFinish());
    }

    public void CloseOnClick()
    {
        Singleton<AudioMgr>.Inst.Play(Singleton<AudioMgr>.Inst.selectLevel);
        Singleton<AudioMgr>.Inst.InitUIAudio("UI_Close", 1f);

        GameRoot.Inst.StartCoroutine(ScreenLoader.LoadScene(0, () =>
        {
            Data.LevelDetailsUI.gameObject.SetActive(true);
            Data.SelectLevelUI.gameObject.SetActive(true);
        }));
    }
}
