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
			TMP_Text tMP_Text = GetComponent<TMP_Text>();
			// Only Japanese and the two Chinese variants have their own title font; every other
			// language, Korean included, uses the English one.
			string text = "English";

			if ((LocalizationManager.Language == "Japanese") || (LocalizationManager.Language == "Chinese-CHS") || (LocalizationManager.Language == "Chinese-CHT"))
			{
				text = LocalizationManager.Language;
			}

			tMP_Text.font = Resources.Load<TMP_FontAsset>("Fonts/Title/" + text + "_Title");
			tMP_Text.text = LocalizationManager.Localize(LocalizationKey);
		}
	}
}
