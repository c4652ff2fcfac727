/*
 * Loads the texture at "Textures/Language/<language>/<key>" into the RawImage, only when
 * InitLocalize is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizedSprite : MonoBehaviour
{
	public RawImage rawImage;

	public string LocalizationKey;

	public void InitLocalize ()
	{
		rawImage.texture = (Resources.Load ("Textures/Language/" + Data.CurrentLanguage + "/" + LocalizationKey) as Texture);
	}
}
