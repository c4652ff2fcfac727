/*
 * Sets the image to a transparent color at Start, waits 0.75 seconds, then fades it over 1.5
 * seconds with an InOutQuint ease.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TipTex : Singleton<TipTex>
{
	public Image image;

	public void Start ()
	{
		image.color = Tools.HexToColor ("FFFFFF00");
		StartCoroutine (DoAnim ());
	}

	public IEnumerator DoAnim ()
	{
		yield return new WaitForSeconds (0.75f);
		image.DOColor (Tools.HexToColor ("FFFFFF3C"), 1.5f).SetEase (Ease.InOutQuint);
	}
}
