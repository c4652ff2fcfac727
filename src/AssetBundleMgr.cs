/*
 * Sets a DLC flag by checking that a patch file on disk has exactly the expected size, and loads
 * that file as an asset bundle once. UpdateDLCState is a per-frame coroutine. It compares the flag
 * with the value it captured when it started. On every frame where the two differ, it re-runs
 * GetBundle, refreshes each open screen and shows or updates the DLC window.
 */
using System.Collections;
using System.IO;
using UnityEngine;

public class AssetBundleMgr : Singleton<AssetBundleMgr>
{
	public static void GetBundle ()
	{
		if (File.Exists (Data.PatchPath))
		{
			long num = new FileInfo (Data.PatchPath).Length;
			// The size must match exactly. A file shorter than Data.PatchSize, for example a
			// partial copy, leaves the flag false.
			Data.DLCStatus = (num == Data.PatchSize);

			// Data.Bundle being non-null skips loading, so the bundle is loaded at most once.
			if (Data.Bundle == null && Data.DLCStatus)
			{
				Data.Bundle = AssetBundle.LoadFromFile (Data.PatchPath);

				if (GameRoot.Inst.steam)
				{
					Singleton<Achievement>.Inst.GetAchieve ("12");
				}
			}
		}
		else
		{
			// A missing file only clears the flag and leaves any loaded Data.Bundle in place.
			Data.DLCStatus = false;
		}
	}

	public static IEnumerator UpdateDLCState ()
	{
		// This snapshot is taken once, when the coroutine starts, and the loop compares against
		// it.
		Data.DLCStatusChange = Data.DLCStatus;

		while (true)
		{
			if (Data.DLCStatus != Data.DLCStatusChange)
			{
				// GetBundle runs first so the screens and the window sprite below read the
				// refreshed DLCStatus.
				GetBundle ();

				// Each screen is refreshed only if its object exists and is active.
				if (Data.MenuUI != null && Data.MenuUI.gameObject.activeSelf)
				{
					Singleton<MenuUI>.Inst.UpdateData ();
				}

				if (Data.Options != null && Data.Options.gameObject.activeSelf)
				{
					Singleton<OptionsUI>.Inst.UpdateData ();
				}

				if (Data.GalleryMainUI != null && Data.GalleryMainUI.gameObject.activeSelf)
				{
					Singleton<GalleryMainUI>.Inst.UpdateData ();
				}

				if (Data.GalleryViewUI != null && Data.GalleryViewUI.gameObject.activeSelf)
				{
					Singleton<GalleryViewUI>.Inst.UpdateData ();
				}

				if (Data.LevelDetailsUI != null && Data.LevelDetailsUI.gameObject.activeSelf)
				{
					Singleton<LevelDetailUI>.Inst.UpdateData ();
				}

				if (Data.SelectLevelUI != null && Data.SelectLevelUI.gameObject.activeSelf)
				{
					Singleton<SelectLevelUI>.Inst.UpdateData ();
				}

				if (Data.LevelRoot != null && Data.LevelRoot.gameObject.activeSelf)
				{
					Singleton<LevelRoot>.Inst.AnimState ();
				}

				// An existing window is switched, otherwise a new one is instantiated. In both
				// cases its sprite is then set.
				if (Data.DLCWindow)
				{
					Data.DLCWindow.GetComponent<DLCWindow> ().DoSwitch ();
				}
				else
				{
					Data.DLCWindow = Tools.InstPrefab ("UIPanel/DLCWinow", Data.Canvas).transform;
				}

				Data.DLCWindow.GetComponent<DLCWindow> ().InitSprite (Data.DLCStatus ? "DLC_Unlock" : "DLC_NO");
			}

			// Yielding 0 waits one frame before checking again.
			yield return 0;
		}
	}
}
