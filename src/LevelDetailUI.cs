/*
 * Shows the detail panel for the root level in Data.CurrentRootLevel: its localized title and
 * story, role image, CG picture, progress bar and a row of sub-level buttons. Awake sets the
 * localization keys and plays the opening animation, and OnEnable repaints every texture from
 * Data. Closing the panel and moving the CG overlay disable Data.EventSystem first, and each
 * DOTween animation re-enables it in its OnComplete callback, so input is blocked during
 * transitions. Clicking a sub-level button advances the in-game music and loads scene 1, whose
 * callback records the sub-level and hides the select-level and detail panels.
 */
using System.Collections.Generic;
using Assets.SimpleLocalization;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LevelDetailUI : Singleton<LevelDetailUI>
{
    public RawImage role;
    public RawImage progress;
    public Transform texPrefab;
    public Transform letter;
    public LocalizedTitle localizedTitle;
    public LocalizedContent localizedContent;
    public List<Transform> btnGroup;

    private void Awake()
    {
        localizedTitle.LocalizationKey = "Role_Name_" + Data.CurrentRootLevel;
        localizedContent.LocalizationKey = "Story_Details_" + Data.CurrentRootLevel;
        DoOpen();
    }

    private void OnEnable()
    {
        UpdateData();
    }

    public void UpdateData()
    {
        role.texture = Tools.GetRoleTexture("RoleIdle", "Role_Idle_" + Data.CurrentRootLevel, ".png");

        texPrefab.GetComponent<RawImage>().texture = GetTexAsset("CG_1", "CG_" + Data.CurrentRootLevel);
        // A root level other than the highest shows the full bar, progress_3. On the highest one
        // the bar index is HighestSubLevel - 1, so HighestSubLevel 2 loads progress_1.
        if (Data.CurrentRootLevel != Data.HighestRootLevel)
            progress.texture = (Texture) Resources.Load("UI/LevelDetails/progress_3");
        else
            progress.texture = (Texture) Resources.Load("UI/LevelDetails/progress_" + (Data.HighestSubLevel - 1));
        // On the highest root level, buttons before HighestSubLevel - 1 are completed, the one at
        // that index is unlocked and the rest are locked. With HighestSubLevel 2, button 0 is
        // completed and clickable, button 1 gets unlocked_2 and is clickable, and buttons 2 and up
        // are locked with ClickRange disabled.
        for (var i = 0; i < btnGroup.Count; i++)
            if (Data.CurrentRootLevel != Data.HighestRootLevel)
            {
                btnGroup[i].GetComponent<RawImage>().texture = (Texture) Resources.Load("UI/LevelDetails/completed");
            }
            else
            {
                if (i < Data.HighestSubLevel - 1)
                {
                    btnGroup[i].GetComponent<RawImage>().texture = (Texture) Resources.Load("UI/LevelDetails/completed");
                    btnGroup[i].Find("ClickRange").GetComponent<Image>().enabled = true;
                }

                if (i == Data.HighestSubLevel - 1)
                {
                    btnGroup[i].GetComponent<RawImage>().texture =
                        (Texture) Resources.Load("UI/LevelDetails/unlocked_" + (i + 1));
                    btnGroup[i].Find("ClickRange").GetComponent<Image>().enabled = true;
                }

                if (i > Data.HighestSubLevel - 1)
                {
                    btnGroup[i].GetComponent<RawImage>().texture = (Texture) Resources.Load("UI/LevelDetails/locked");
                    btnGroup[i].Find("ClickRange").GetComponent<Image>().enabled = false;
                }
            }
    }

    public void OnBtnEnter(GameObject obj)
    {
        // IsActive is false while Data.EventSystem is disabled for a transition, so hovers are
        // ignored then. OnBtnExit has no such check and always clears the highlight.
        if (!Data.EventSystem.IsActive()) return;
        obj.transform.Find("SelectedHover").gameObject.SetActive(true);
    }

    public void OnBtnExit(GameObject obj)
    {
        obj.transform.Find("SelectedHover").gameObject.SetActive(false);
    }

    public void OnBtnClick(int index)
    {
        Singleton<AudioMgr>.Inst.Play(Singleton<AudioMgr>.Inst.ingame[Data.InGameMusicIndex]);
        // The compound assignment increments the index first, then wraps it. With 3 tracks and
        // index 2, track 2 plays, the index becomes 3, and 3 >= 3 resets it to 0.
        Data.InGameMusicIndex = (Data.InGameMusicIndex += 1) >= Singleton<AudioMgr>.Inst.ingame.Count
            ? 0
            : Data.InGameMusicIndex;
        Singleton<AudioMgr>.Inst.InitUIAudio("UI_Detail_Click");
        GameRoot.Inst.StartCoroutine(ScreenLoader.LoadScene(1, () =>
        {
            Data.CurrentSubLevel = index;

            Data.SelectLevelUI.gameObject.SetActive(false);
            Data.LevelDetailsUI.gameObject.SetActive(false);
        }));
    }

    public void DoOpen()
    {
        // The letter starts at 1.15 scale and eases to 1 over 0.75 s. Children that handle
        // OpenAnim animate alongside it.
        letter.localScale = new Vector3(1.15f, 1.15f, 1.15f);
        letter.DOScale(Vector3.one, 0.75f).SetEase(Ease.OutQuart).OnComplete(() => { Data.EventSystem.enabled = true; });
        BroadcastMessage("OpenAnim");
    }

    public void DoClose()
    {
        // The object is destroyed only in OnComplete, so the scale-out animation finishes before
        // the panel disappears.
        letter.DOScale(new Vector3(1.15f, 1.15f, 1.15f), 0.6f).SetEase(Ease.OutQuart).OnComplete(() =>
        {
            Data.EventSystem.enabled = true;
            Destroy(gameObject);
        });
        BroadcastMessage("CloseAnim");
    }

    public void CloseOnClick()
    {
        Data.EventSystem.enabled = false;
        Singleton<AudioMgr>.Inst.InitUIAudio("UI_Detail_Close");
        DoClose();
    }

    public void OpenTexBtn()
    {
        Data.EventSystem.enabled = false;
        Singleton<AudioMgr>.Inst.InitUIAudio("UI_Fall");
        transform.Find("TexBtn").SendMessage("CloseAnim");
        texPrefab.gameObject.SetActive(true);
        // The CG starts one 1920-unit width off to the left and slides to x = 0. TexBtn is hidden
        // only after the slide ends.
        texPrefab.localPosition = new Vector3(-1920, 0, 0);
        texPrefab.DOLocalMoveX(0, 0.75f).SetEase(Ease.InOutQuart).OnComplete(() =>
        {
            transform.Find("TexBtn").gameObject.SetActive(false);
            Data.EventSystem.enabled = true;
        });
    }

    public void CloseTexBtn()
    {
        Data.EventSystem.enabled = false;
        Singleton<AudioMgr>.Inst.InitUIAudio("UI_Rise");
        texPrefab.localPosition = new Vector3(0, 0, 0);
        transform.Find("TexBtn").gameObject.SetActive(true);
        transform.Find("TexBtn").SendMessage("OpenAnim");
        texPrefab.DOLocalMoveX(-1920, 0.75f).SetEase(Ease.InOutQuart).OnComplete(() =>
        {
            texPrefab.gameObject.SetActive(false);
            Data.EventSystem.enabled = true;
        });
    }

    /// <summary>
    /// With the DLC present the texture comes from Data.Bundle, named fileName + _2 (switch on) or
    /// _1 (switch off) + suffix. Without it, Resources loads Textures/RoleTexture/folder/fileName_1
    /// with no extension. For level 3 without the DLC, that is Textures/RoleTexture/CG_1/CG_3_1.
    /// </summary>
    public Texture GetTexAsset(string folder, string fileName, string suffix = ".jpg")
    {
        var filePrefix = Data.DLCStatus && Data.DLCSwitch ? fileName + "_2" : fileName + "_1";
        if (Data.DLCStatus)
            return Data.Bundle.LoadAsset<Texture>(filePrefix + suffix);
        return (Texture) Resources.Load("Textures/RoleTexture/" + folder + "/" + filePrefix);
    }
}
