/*
 * After a 3.5 s delay, loads the localized end-of-story text for the current root level, splits it
 * into pages on '|', scales the panel in and types each page out one character at a time with a
 * tween. Data.EventSystem stays disabled until the panel's scale-in completes. The fields index,
 * str and tween carry the page state between DoTextAnim and ScreenBtnClick. Each screen click
 * finishes the running page, starts the next one, or after the last page loads scene 0 and
 * restores the level-selection panels.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.SimpleLocalization;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class DialogueUI : Singleton<DialogueUI>
{
    public TMP_Text tmp;
    public GameObject DialogueMask;
    public LocalizedDialogue localizedDialogue;
    /// <summary>
    /// Index of the next page to show; DoTextAnim advances it after each page, so once the last
    /// page starts it equals str.Length.
    /// </summary>
    int index;
    string[] str;
    Tween tween;


    private void Awake()
    {
        StartCoroutine(DoOpen());
    }
    public IEnumerator DoOpen()
    {
        yield return new WaitForSeconds(3.5f);
        Data.EventSystem.enabled = false;
        // For root level 2 the key is "Story_End_2".
        localizedDialogue.LocalizationKey = "Story_End_" + Data.CurrentRootLevel;
        str = LocalizationManager.Localize(localizedDialogue.LocalizationKey).Split('|');
        transform.Find("Panel").localScale = new Vector3(0.85f, 0.85f, 0.85f);
        transform.Find("Panel").DOScale(Vector3.one, 0.5f)
        .SetEase(Ease.OutQuart).OnComplete(() =>
        {
            Data.EventSystem.enabled = true;
        });
        BroadcastMessage("OpenAnim");
        DialogueMask.BroadcastMessage("OpenAnim");
        DoTextAnim();
    }

    public void DoTextAnim()
    {
        // Skips one empty page, e.g. from a doubled '|', unless it is the last; two empty pages in a
        // row would still show one blank page.
        if (str[index].Length == 0 && index + 1 < str.Length)
        {
            index++;
        }
        tmp.text = str[index];
        tmp.useMaxVisibleDescender = true;
        tmp.maxVisibleCharacters = 0;
        // Duration grows with page length: a 40-character English page at 0.02 s per character
        // types out in 0.8 s, at a steady rate because of the linear ease.
        tween = tmp.DOMaxVisibleCharacters(str[index].Length, str[index].Length * TextSpeed()).SetEase(Ease.Linear);
        index += 1;
    }

    public void ScreenBtnClick()
    {
        // Stays null until DoOpen's delay has passed and the first page has started, so clicks
        // before then do nothing.
        if (tween == null)
            return;
        if (tween.active)
        {
            // Shows the whole page at once; only the following click moves on to the next page.
            tween.Complete();
        }
        else if (index < str.Length)
        {
            DoTextAnim();
        }
        else if (index >= str.Length)
        {
            CloseBtnOnClick();
        }
    }

    /// <summary>
    /// Seconds per typed character for each language; any language not listed gets 0.035.
    /// </summary>
    public float TextSpeed()
    {
        switch (Data.CurrentLanguage)
        {
            case "Chinese-CHS":
                return 0.035f;
            case "Chinese-CHT":
                return 0.035f;
            case "Japanese":
                return 0.035f;
            case "Korean":
                return 0.03f;
            case "English":
                return 0.02f;
            case "Russian":
                return 0.02f;
            case "German":
                return 0.02f;
            case "Portuguese":
                return 0.02f;
            default:
                return 0.035f;
        }
    }

    public void CloseBtnOnClick()
    {
        Singleton<AudioMgr>.Inst.Play(Singleton<AudioMgr>.Inst.selectLevel);
        Singleton<AudioMgr>.Inst.InitUIAudio("UI_Close", 1);
        GameRoot.Inst.StartCoroutine(ScreenLoader.LoadScene(0, () =>
        {
            // On sub level 3 the level details panel is destroyed instead of being shown again;
            // the level selection panel is shown in both cases.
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
