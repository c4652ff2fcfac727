/*
 * Runs the level-select screen. On enable it sets each chapter's locked or unlocked state,
 * portrait, banner and progress image from Data, then may tween the scroll view toward the current
 * chapter. The back button either loads MenuUI and then destroys this panel, or closes whichever
 * detail view is open.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SelectLevelUI : Singleton<SelectLevelUI>
{
    //当前是否是在解锁动画展示时退出
    [NonSerialized]
    public bool isUnlock;

    public ScrollRect scrollRect;
    public List<Transform> letterGroup;
    public List<RawImage> progress = new List<RawImage>();
    public List<RawImage> roleHeads = new List<RawImage>();
    public List<RawImage> roleBanners = new List<RawImage>();

    private void OnEnable()
    {
        UpdateData();
        ScrollUnlockAnim();
    }

    public void UpdateData()
    {
        for (int i = 0; i < letterGroup.Count; i++)
        {
            // Only chapters before HighestRootLevel show as unlocked; with HighestRootLevel 2,
            // indices 0 and 1 unlock and the rest stay locked.
            letterGroup[i].Find("Unlocked").gameObject.SetActive(i < Data.HighestRootLevel);
            letterGroup[i].Find("Locked").gameObject.SetActive(i >= Data.HighestRootLevel);
            //更新Logo
            roleHeads[i].texture = Tools.GetRoleTexture("Letter_Unlock", "Letter_Unlock_" + (i + 1));
            roleBanners[i].texture = Tools.GetRoleTexture("Letter_Lock", "Letter_Lock_" + (i + 1));

            // Every chapter except the current one (index HighestRootLevel - 1) gets progress_3;
            // the current one uses HighestSubLevel - 1, so sub-level 2 loads progress_1.
            if (i != Data.HighestRootLevel - 1) progress[i].texture = Resources.Load("UI/SelectLevel/progress_3") as Texture;
            else progress[i].texture = Resources.Load("UI/SelectLevel/progress_" + (Data.HighestSubLevel - 1)) as Texture;
        }
    }

    public void ScrollStartAnim()
    {
        if (Data.HighestLevel > 30) return;

        float _start = 1f;
        float target = Data.ScrollTarget[Data.HighestRootLevel - 1];
        // Tweens a local value from 1 to this chapter's ScrollTarget entry over 1.5 seconds,
        // copying it into the scroll position on each update.
        DOTween.To(() => _start, x => _start = x, target, 1.5f)
            .SetEase(Ease.InOutQuart)
            .OnUpdate(() =>
            {
                scrollRect.verticalNormalizedPosition = _start;
            });
    }

    public void ScrollUnlockAnim()
    {
        // The animation only plays when isUnlock is true and HighestLevel is at most 30.
        if (Data.HighestLevel > 30 || !isUnlock) return;

        float _start = scrollRect.verticalNormalizedPosition;
        float target = Data.ScrollTarget[Data.HighestRootLevel - 1];
        DOTween.To(() => _start, x => _start = x, target, 1.5f)
            .SetEase(Ease.InOutQuart)
            .OnUpdate(() =>
            {
                scrollRect.verticalNormalizedPosition = _start;
                // The flag is cleared on the first tween update, so later enables skip this
                // animation.
                isUnlock = false;
            });
    }

    /// <summary>
    /// 点击回退键
    /// </summary>
    public void CloseOnClick()
    {
        //关闭选关界面，返回主界面
        if (Data.LevelDetailsUI == null)
        {
            Singleton<AudioMgr>.Inst.Play(Singleton<AudioMgr>.Inst.menu);
            //进入主菜单的音效
            Singleton<AudioMgr>.Inst.InitUIAudio("UI_Close");

            //关闭UI异步：先读取MenuUI，再销毁自己
            GameRoot.Inst.StartCoroutine(ScreenLoader.LoadUI(() =>
            {
                Data.MenuUI = Tools.InstPrefab("UIPanel/MenuUI", Data.Canvas).transform;
                // Places the menu as the canvas's second-to-last child.
                Data.MenuUI.SetSiblingIndex(Data.Canvas.childCount - 2);
                Destroy(gameObject);
            }));
        }
        //关闭纹理UI和具体的关卡UI
        else
        {
            // If the texture view is open, back closes only that view; otherwise it closes the
            // level detail.
            if (Singleton<LevelDetailUI>.Inst.texPrefab.gameObject.activeSelf)
                Singleton<LevelDetailUI>.Inst.CloseTexBtn();
            else Singleton<LevelDetailUI>.Inst.CloseOnClick();
        }
    }
}
