/*
 * Runs a thumbnail browser for ten gallery entries that highlights the entry at Data.GalleryIndex
 * and shows its large image. Entering another thumbnail slides a new image in from the side
 * matching the direction of travel and updates the index. Clicking the image opens GalleryMainUI
 * and removes the menu and this panel. DoOpen and DoClose slide the panel vertically and re-enable
 * Data.EventSystem when their tween ends.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GalleryViewUI : Singleton<GalleryViewUI>
{
    #pragma warning disable CS0108
    
    /// <summary>
    /// Thumbnail now shown; entering it again does nothing.
    /// </summary>
    private GameObject selectedObj;
    public RawImage texGroup;
    public List<GameObject> thumbnailGroup = new List<GameObject>();
    /// <summary>
    /// Most recently slid-in image; null until the first switch, after which UpdateData writes the
    /// large image to it rather than to texGroup.
    /// </summary>
    private GameObject texPrefab;

    private void Awake()
    {
        // Thumbnail list is zero-based while the gallery index is one-based.
        selectedObj = thumbnailGroup[Data.GalleryIndex - 1];
        UpdateData();
    }

    public void UpdateData()
    {
        // The loop is fixed at ten, so thumbnailGroup needs at least ten entries.
        for (int i = 0; i < 10; i++)
        {
            if (i == Data.GalleryIndex - 1)
            {
                thumbnailGroup[i].transform.Find("Thumbnail").GetComponent<RawImage>().color = Tools.HexToColor("FFFFFFFF");
                thumbnailGroup[i].transform.Find("Select_Mark").gameObject.SetActive(true);
            }
            else
            {
                // Unselected thumbnails are drawn mostly transparent.
                thumbnailGroup[i].transform.Find("Thumbnail").GetComponent<RawImage>().color = Tools.HexToColor("FFFFFF28");
                thumbnailGroup[i].transform.Find("Select_Mark").gameObject.SetActive(false);
            }

            Texture thumbnailAim = Tools.GetDLCAsset("Thumbnail_" + (i + 1), "_2.jpg");
            thumbnailGroup[i].transform.Find("Thumbnail").GetComponent<RawImage>().texture = thumbnailAim;
        }

        if (texPrefab != null)
        {
            texPrefab.GetComponent<RawImage>().texture = Tools.GetDLCAsset("CG_" + Data.GalleryIndex, "_2.jpg");
        }
        else
        {
            texGroup.texture = Tools.GetDLCAsset("CG_" + Data.GalleryIndex, "_2.jpg");
        }
    }

    public void OnBtnEnter(GameObject target)
    {
        if (target == selectedObj)
        {
            return;
        }
        Singleton<AudioMgr>.Inst.InitUIAudio("UI_Switch", UnityEngine.Random.Range(0.85f, 1.15f));
        if (texPrefab != null)
        {
            // The old image lingers for 1 s, longer than the 0.75 s slide, so the new image covers
            // it before it goes.
            Destroy(texPrefab, 1);
        }
        GameObject texInst = Tools.InstPrefab("UIPanel/GalleryTex", texGroup.transform);
        EventTriggerListener.Get(texInst).onClick = ScreenOnClick;
        // The entry number is parsed from the target's name after its first five characters. Going
        // from entry 2 to 5 gives side -1, so the image starts at x = -1925; going back to 1 gives
        // side 1 and a start at +1925.
        int side = Data.GalleryIndex < int.Parse(target.name.Substring(5)) ? -1 : 1;
        texInst.transform.localPosition = new Vector3(1925 * side, 0, 0);
        texInst.transform.DOLocalMoveX(0, 0.75f).SetEase(Ease.InOutQuart);
        Data.GalleryIndex = int.Parse(target.name.Substring(5));
        selectedObj = target;
        texPrefab = texInst;
        UpdateData();
    }

    public void ScreenOnClick(GameObject go = null)
    {
        Singleton<AudioMgr>.Inst.Play(Singleton<AudioMgr>.Inst.gallery);
        Singleton<AudioMgr>.Inst.InitUIAudio("UI_Main", 1);
        GameRoot.Inst.StartCoroutine(ScreenLoader.LoadUI(() =>
        {
            Data.GalleryMainUI = Tools.InstPrefab("UIPanel/GalleryMainUI", Data.Canvas).transform;
            Data.GalleryMainUI.SetSiblingIndex(Data.Canvas.childCount - 2);
            Destroy(Data.MenuUI.gameObject);
            Destroy(gameObject);
        }));
    }


    public void DoOpen()
    {
        // Starts 1080 units above and slides down into place over 0.75 s.
        transform.localPosition = new Vector3(0, 1080, 0);
        transform.DOLocalMoveY(0, 0.75f).SetEase(Ease.InOutQuart)
        .OnComplete(() =>
        {
            Data.EventSystem.enabled = true;
        });
    }

    public void DoClose()
    {
        // Slides 1085 units up, then clears Data.GalleryViewUI and destroys the panel.
        transform.DOLocalMoveY(1080 + 5, 0.6f)
        .SetEase(Ease.InOutQuint).OnComplete(() =>
        {
            Data.EventSystem.enabled = true;
            Data.GalleryViewUI = null;
            Destroy(gameObject);
        });
    }

    public void MoreOnClick()
    {
        Singleton<AudioMgr>.Inst.InitUIAudio("UI_BtnClick", 1);
        if (!GameRoot.Inst.steam)
        {
            return;
        }
        Steamworks.SteamFriends.ActivateGameOverlayToWebPage(Data.MoreLink);
    }

    public void CloseOnClick()
    {
        // Input stays off until DoClose's tween completes and turns it back on.
        Data.EventSystem.enabled = false;
        Singleton<AudioMgr>.Inst.InitUIAudio("UI_Rise", 1);
        DoClose();
    }

}
