/*
 * Swaps a TextMeshPro component's font to the current language's content font at Start and on each
 * LocalizationChanged. The text itself is left unchanged.
 */
using TMPro;
using UnityEngine;

namespace Assets.SimpleLocalization
{
	public class LocalizedDialogue : MonoBehaviour
	{
		public string LocalizationKey;

		public void Start ()
		{
			Localize();
			LocalizationManager.LocalizationChanged += Localize;
		}

		public void OnDestroy ()
		{
			// Unsubscribing keeps the static event from calling into a destroyed component.
			LocalizationManager.LocalizationChanged -= Localize;
		}

		private void Localize ()
		{
			TMP_Text tmp = GetComponent<TMP_Text>();
			tmp.font = Resources.Load<TMP_FontAsset>("Fonts/Content/" + LocalizationManager.Language + "_Content");
		}
	}
}
