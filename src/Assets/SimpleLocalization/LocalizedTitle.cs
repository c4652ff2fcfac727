/*
 * Sets a TextMeshPro component's title font and localized text at Start and on each
 * LocalizationChanged, until destroyed.
 */
using TMPro;
using UnityEngine;

namespace Assets.SimpleLocalization
{
	public class LocalizedTitle : MonoBehaviour
	{
		public string LocalizationKey;

		public void Start ()
		{
			Localize();
			LocalizationManager.LocalizationChanged += Localize;
		}

		public void OnDestroy ()
		{
			LocalizationManager.LocalizationChanged -= Localize;
		}

		private void Localize ()
		{
			TMP_Text tmp = GetComponent<TMP_Text>();
			// Only Japanese and the two Chinese variants have their own title font. Every other
			// language falls back to English, so Korean loads "Fonts/Title/English_Title".
			string text = "English";

			if ((LocalizationManager.Language == "Japanese") || (LocalizationManager.Language == "Chinese-CHS") || (LocalizationManager.Language == "Chinese-CHT"))
			{
				text = LocalizationManager.Language;
			}

			tmp.font = Resources.Load<TMP_FontAsset>("Fonts/Title/" + text + "_Title");
			tmp.text = LocalizationManager.Localize(LocalizationKey);
		}
	}
}
