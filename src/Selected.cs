/*
 * Fades a hover highlight in and out on a level entry. A click opens that level's details panel
 * under the level selection screen, with input disabled.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Selected : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
	public int index;

	public Image image;

	public void OnPointerEnter (PointerEventData eventData)
	{
		// The fade-in is skipped while the EventSystem is inactive, but the fade-out always runs.
		if (!Data.EventSystem.IsActive ())
		{
			return;
		}

		DoAlpha ("fadeIn");
	}

	public void OnPointerExit (PointerEventData eventData)
	{
		DoAlpha ("fadeOut");
	}

	public void OnBtnClick ()
	{
		Data.EventSystem.enabled = false;
		Singleton<AudioMgr>.Inst.InitUIAudio ("UI_Detail_Open", 1f);
		Data.CurrentRootLevel = index;
		Data.LevelDetailsUI = Tools.InstPrefab ("UIPanel/LevelDetails", Data.SelectLevelUI).transform;
		// The new panel is the last child. Moving it to childCount - 2 places it just before the
		// child that was previously last.
		Data.LevelDetailsUI.SetSiblingIndex (Data.SelectLevelUI.childCount - 2);
	}

	public void DoAlpha (string type)
	{
		// The tween starts from a fixed alpha, not the current one, so leaving mid-fade jumps
		// straight to 0.85 before fading out.
		float start = (type == "fadeIn") ? 0f : 0.85f;
		float end = (type == "fadeIn") ? 0.85f : 0f;
		DOTween.To (() => start, x => start = x, end, 0.3f).OnUpdate (() =>
		{
			image.color = new Color (1f, 1f, 1f, start);
		});
	}
}
