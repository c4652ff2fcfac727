using UnityEngine;

/// <summary>
/// Sound styles for rubbing blocks.
/// </summary>
public enum RubAudioType
{
    Crisp,//清脆
    Fast,//快速
    Quiet,//安静
    Slight,//轻微
    Strong,//强烈
}
