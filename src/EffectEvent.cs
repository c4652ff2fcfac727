/*
 * Hides the puzzle board by deactivating the ChessPanel singleton's object.
 */
using UnityEngine;

public class EffectEvent : Singleton<EffectEvent>
{
    public void VictoryEvent()
    {
        Singleton<ChessPanel>.Inst.gameObject.SetActive(false);
    }
}
