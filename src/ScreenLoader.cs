/*
 * Builds full-screen fade transitions from a ScreenFade image placed on Data.Canvas. StartGame
 * fades in from black at launch; LoadUI and LoadScene disable input, fade to black, run the switch
 * at full black, then fade back, save and re-enable input.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ScreenLoader : Singleton<ScreenLoader>
{
    public static IEnumerator StartGame()
    {
        Image _image = Tools.InstPrefab("UIPanel/ScreenFade", Data.Canvas).GetComponent<Image>();
        Singleton<AudioMgr>.Inst.Play(Singleton<AudioMgr>.Inst.menu);
        _image.color = new Color(0, 0, 0, 1);
        yield return new WaitForSeconds(1f);
        _image.DOColor(new Color(0, 0, 0, 0), 2f).SetEase(Ease.Unset).OnComplete(() =>
        {
            Destroy(_image.gameObject);
        });
        yield return new WaitForSeconds(0.5f);
        // After 0.5 s the still-fading overlay stops blocking clicks.
        _image.raycastTarget = false;
    }
    
    public static IEnumerator LoadUI(System.Action action)
    {
        Data.EventSystem.enabled = false;
        Image _image = Tools.InstPrefab("UIPanel/ScreenFade", Data.Canvas).GetComponent<Image>();
        _image.DOColor(new Color(0, 0, 0, 1), 0.75f).SetEase(Ease.InOutQuad).OnComplete(() =>
        {
            action();
        });
        // The 0.75 s fade to black ends before this 1 s wait does, so the screen holds black for
        // about 0.25 s.
        yield return new WaitForSeconds(1f);
        _image.DOColor(new Color(0, 0, 0, 0), 1f).SetEase(Ease.InOutQuad).OnComplete(() =>
        {
            Data.EventSystem.enabled = true;
            SaveMgr.SaveData();
            Destroy(_image.gameObject);
        });
    }

    public static IEnumerator LoadScene(int scene, System.Action action)
    {
        Data.EventSystem.enabled = false;
        
        Image _image = Tools.InstPrefab("UIPanel/ScreenFade", Data.Canvas).GetComponent<Image>();
        _image.color = new Color(0, 0, 0, 0);
        _image.DOColor(new Color(0, 0, 0, 1), 0.75f).SetEase(Ease.InOutQuad).OnComplete(() =>
        {
            // The overlay survives the load because Data.Canvas belongs to the persistent
            // GameRoot; action runs right after the load is requested.
            SceneManager.LoadScene(scene);
            action();
        });
        
        yield return new WaitForSeconds(1f);
        
        _image.DOColor(new Color(0, 0, 0, 0), 1f).SetEase(Ease.InOutQuad).OnComplete(() =>
        {
            Data.EventSystem.enabled = true;
            SaveMgr.SaveData();
            Destroy(_image.gameObject);
        });
    }
}
