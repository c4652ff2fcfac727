using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fades its Graphic in to the alpha it was laid out with, or out to nothing.
/// </summary>
public class Alpha : MonoBehaviour
{
    private Graphic graphic;
    private float alpha;

    public void OpenAnim()
    {
        Color color = Target().color;
        color.a = 0f;
        graphic.color = color;
        color.a = alpha;
        graphic.DOColor(color, 0.5f);
    }

    public void CloseAnim()
    {
        Color color = Target().color;
        color.a = 0f;
        graphic.DOColor(color, 0.5f);
    }

    // The laid-out alpha is read on first use, since OpenAnim can come before this object's Awake.
    private Graphic Target()
    {
        if (graphic == null)
        {
            graphic = GetComponent<Graphic>();
            alpha = graphic.color.a;
        }
        return graphic;
    }
}
