/*
 * Shows a DLC notice window: Awake shrinks the panel to 0.85 and tweens it open, InitSprite swaps
 * its picture and plays a matching sound, and ClosePanel shrinks it back and destroys it. DoSwitch
 * replays the opening without recreating the window.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// A pop-up whose panel grows from 0.85 to full scale. isBusy stays set while a tween runs, so
/// repeated clicks during the animation are ignored.
/// </summary>
public class DLCWindow : Singleton<DLCWindow>
{
    private bool isBusy = false;
    public Image image;
    public Transform panel;
    
    void Awake()
    {
        UpdateData();
        DoOpen();
    }

    private void UpdateData()
    {
        panel.localScale = new Vector3(0.85f, 0.85f, 0.85f);
    }

    public void InitSprite(string spriteName)
    {
        // The names DLC_ON and DLC_Unlock play UI_DLC_Unlock; any other name plays UI_DLC_NO.
        image.sprite = Resources.Load("UI/Common/" + spriteName, typeof(Sprite)) as Sprite;
        Singleton<AudioMgr>.Inst.InitUIAudio("UI_" + (spriteName == "DLC_ON" ||  spriteName == "DLC_Unlock" ? "DLC_Unlock" : "DLC_NO"), 1f);
    }

    public void DoOpen()
    {
        if (isBusy)
        {
            return;
        }
        
        isBusy = true;

        panel.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutQuart).OnComplete(() =>
        {
            isBusy = false;
        });

        // Calls OpenAnim on every component of this object and its children that defines it.
        BroadcastMessage("OpenAnim");
    }
    
    public void DoClose()
    {
        // DoClose has no isBusy guard of its own; ClosePanel supplies it.
        panel.DOScale(new Vector3(0.85f, 0.85f, 0.85f), 0.5f).SetEase(Ease.OutQuart).OnComplete(() =>
        {
            Destroy(gameObject);
        });
        
        BroadcastMessage("CloseAnim");
    }
    
    public void DoSwitch()
    {
        if (isBusy)
        {
            return;
        }
        
        isBusy = true;

        UpdateData();
        
        panel.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutQuart).OnComplete(() =>
        {
            isBusy = false;
        });
        
        // Unlike DoOpen, the BlackBG fade is skipped, so the backdrop stays in place while the
        // content replays.
        foreach (var item in GetComponentsInChildren<Alpha>())
        {
            if (item.name != "BlackBG")
            {
                item.OpenAnim();
            }
        }
    }

    public void ClosePanel(Button btn)
    {
        if (isBusy)
        {
            return;
        }
        // isBusy is never cleared here, because the close ends by destroying the window.
        isBusy = true;
        Singleton<AudioMgr>.Inst.InitUIAudio("UI_Close", 1f);
        // Data.DLCWindow is cleared at once, before the 0.5 s close tween ends.
        Data.DLCWindow = null;
        
        DoClose();
    }
}
