/*
 * Sets a TextMeshPro component's font and text from the current language and LocalizationKey at
 * Start, and again on each LocalizationChanged until destroyed.
 */
using TMPro;
using UnityEngine;

namespace Assets.SimpleLocalization
{
	public class LocalizedContent : MonoBehaviour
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
			// For English this loads "Fonts/Content/English_Content".
			tmp.font = Resources.Load<TMP_FontAsset>("Fonts/Content/" + LocalizationManager.Language + "_Content");
			tmp.text = LocalizationManager.Localize(LocalizationKey);
		}
	}
}
