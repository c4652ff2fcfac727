using UnityEngine;

public class GameData : ScriptableObject
{
    // Byte size of the released add-on patch file.
    public long patchSize;
}
