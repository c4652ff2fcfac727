/*
 * Highlights an options toggle on hover by brightening its label and showing its background, and
 * dims both again on exit.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ToggleChanged : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
	public Image label;

	public Image background;

	public void OnPointerEnter (PointerEventData eventData)
	{
		// Only one label stays highlighted at a time. The label OptionsUI had highlighted is
		// dimmed and cleared so this toggle takes over.
		if (Singleton<OptionsUI>.Inst.highlightLabel != null)
		{
			Singleton<OptionsUI>.Inst.highlightLabel.color = Tools.HexToColor ("FFFFFF4C");
			Singleton<OptionsUI>.Inst.highlightLabel = null;
		}

		label.color = Color.white;
		background.color = Tools.HexToColor ("51406BFF");
	}

	public void OnPointerExit (PointerEventData eventData)
	{
		label.color = Tools.HexToColor ("FFFFFF4C");
		background.color = Tools.HexToColor ("51406B00");
	}
}
