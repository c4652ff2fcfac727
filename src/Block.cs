using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// One tile of a board. The first click picks it, a click on another tile swaps the two and then
/// checks the board, and a second click on the picked tile drops it.
/// </summary>
public class Block : MonoBehaviour, IPointerClickHandler
{
    // Pipe openings: 0 up, 1 down, 2 left, 3 right.
    public bool[] valve = new bool[4];
    public int animSequence;
    public Vector3 CorrectPos;
    public BlockColor blockColor;

    public void OnPointerClick(PointerEventData eventData)
    {
        if (blockColor == BlockColor.Disable)
        {
            return;
        }

        ChessPanel panel = Singleton<ChessPanel>.Inst;
        if (panel.firstBlock == null)
        {
            panel.firstBlock = this;
        }
        else if (panel.firstBlock == this)
        {
            panel.firstBlock = null;
        }
        else
        {
            Block other = panel.firstBlock;
            panel.firstBlock = null;
            other.transform.DOLocalMove(transform.localPosition, 0.2f);
            transform.DOLocalMove(other.transform.localPosition, 0.2f).OnComplete(panel.VictoryCheck);
        }
    }
}
