/*
 * After a 3.5 s wait, plays the finish sound, shows the blur and shrinks the panel from 1.15 to
 * full scale while child Alpha components fade in, except one named "Press". After a further 0.5 s
 * the text image is shown and faded in, and 0.25 s later Data.EventSystem is enabled again.
 * Closing loads scene 0 and restores the level-selection panels.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.SimpleLocalization;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class FinishUI : Singleton<FinishUI>
{
    public Image text;
    public Transform Blur;
    public Transform panel;

    void Start()
    {
        StartCoroutine(DoOpen());
    }

    public IEnumerator DoOpen()
    {
        yield return new WaitForSeconds(3.5f);
        Singleton<AudioMgr>.Inst.InitUIAudio("Finish", 1);
        Blur.gameObject.SetActive(true);
        panel.localScale = new Vector3(1.15f, 1.15f, 1.15f);
        panel.DOScale(Vector3.one, 0.75f).SetEase(Ease.OutQuart);

        Alpha[] alphas = transform.GetComponentsInChildren<Alpha>();
        for (int i = 0; i < alphas.Length; i++)
        {
            if (alphas[i].name != "Press")
            {
                alphas[i].OpenAnim();
            }
        }
        yield return new WaitForSeconds(0.5f);
        text.gameObject.SetActive(true);
        text.GetComponent<Alpha>().OpenAnim();
        yield return new WaitForSeconds(0.25f);

        // Nothing here disables input, so input stays in whatever state it had until the whole
        // opening sequence has run.
        Data.EventSystem.enabled = true;
    }

    public void CloseBtnOnClick()
    {
        Singleton<AudioMgr>.Inst.Play(Singleton<AudioMgr>.Inst.selectLevel);
        Singleton<AudioMgr>.Inst.InitUIAudio("UI_Close", 1);
        GameRoot.Inst.StartCoroutine(ScreenLoader.LoadScene(0, () =>
        {
            // On sub level 3 the level details panel is destroyed rather than re-shown.
            if (Data.CurrentSubLevel == 3)
            {
                Destroy(Data.LevelDetailsUI.gameObject);
            }
            else
            {
                Data.LevelDetailsUI.gameObject.SetActive(true);
            }
            Data.SelectLevelUI.gameObject.SetActive(true);
        }));
    }

}
