/*
 * Adjusts a TextMeshPro component's font size and line spacing by the current language. At Start,
 * the method named by type (Preview, Details or Dialogue) is called on this object and its
 * children. Each preset splits languages into two groups: English, Russian, German and Portuguese
 * in one, and Japanese, Korean and the two Chinese variants in the other. A language not listed
 * leaves the text settings unchanged.
 */
using Assets.SimpleLocalization;
using UnityEngine;

public class FontSpacing : MonoBehaviour
{
	public TMPro.TMP_Text tmp;

	public string type;

	private void Start()
	{
		// BroadcastMessage also reaches FontSpacing components on children, and each applies the
		// preset to its own tmp. Unity logs an error if no receiver has a method named by type.
		BroadcastMessage (type);
	}

	public void Preview ()
	{
		switch (Data.CurrentLanguage)
		{
			case "English":
				tmp.fontSize = 20f;
				tmp.lineSpacing = 24f;
				break;
			case "Russian":
				tmp.fontSize = 20f;
				tmp.lineSpacing = 24f;
				break;
			case "German":
				tmp.fontSize = 20f;
				tmp.lineSpacing = 24f;
				break;
			case "Portuguese":
				tmp.fontSize = 20f;
				tmp.lineSpacing = 24f;
				break;
			// The East Asian group differs from the others only in line spacing here: 25 instead
			// of 24.
			case "Japanese":
				tmp.fontSize = 20f;
				tmp.lineSpacing = 25f;
				break;
			case "Korean":
				tmp.fontSize = 20f;
				tmp.lineSpacing = 25f;
				break;
			case "Chinese-CHS":
				tmp.fontSize = 20f;
				tmp.lineSpacing = 25f;
				break;
			case "Chinese-CHT":
				tmp.fontSize = 20f;
				tmp.lineSpacing = 25f;
				break;
		}
	}

	public void Details ()
	{
		switch (Data.CurrentLanguage)
		{
			case "English":
				tmp.fontSize = 21f;
				tmp.lineSpacing = 42f;
				break;
			case "Russian":
				tmp.fontSize = 21f;
				tmp.lineSpacing = 42f;
				break;
			case "German":
				tmp.fontSize = 21f;
				tmp.lineSpacing = 42f;
				break;
			case "Portuguese":
				tmp.fontSize = 21f;
				tmp.lineSpacing = 42f;
				break;
			// The East Asian group uses a size one point smaller, 20 instead of 21, and wider
			// spacing, 49.5 instead of 42.
			case "Japanese":
				tmp.fontSize = 20f;
				tmp.lineSpacing = 49.5f;
				break;
			case "Korean":
				tmp.fontSize = 20f;
				tmp.lineSpacing = 49.5f;
				break;
			case "Chinese-CHS":
				tmp.fontSize = 20f;
				tmp.lineSpacing = 49.5f;
				break;
			case "Chinese-CHT":
				tmp.fontSize = 20f;
				tmp.lineSpacing = 49.5f;
				break;
		}
	}

	public void Dialogue ()
	{
		switch (Data.CurrentLanguage)
		{
			case "English":
				tmp.fontSize = 21f;
				tmp.lineSpacing = 0f;
				break;
			case "Russian":
				tmp.fontSize = 21f;
				tmp.lineSpacing = 0f;
				break;
			case "German":
				tmp.fontSize = 21f;
				tmp.lineSpacing = 0f;
				break;
			case "Portuguese":
				tmp.fontSize = 21f;
				tmp.lineSpacing = 0f;
				break;
			// Line spacing is 0 for every listed language, so only the size differs: 20 here
			// against 21.
			case "Japanese":
				tmp.fontSize = 20f;
				tmp.lineSpacing = 0f;
				break;
			case "Korean":
				tmp.fontSize = 20f;
				tmp.lineSpacing = 0f;
				break;
			case "Chinese-CHS":
				tmp.fontSize = 20f;
				tmp.lineSpacing = 0f;
				break;
			case "Chinese-CHT":
				tmp.fontSize = 20f;
				tmp.lineSpacing = 0f;
				break;
		}
	}
}
