using UnityEngine;

/// <summary>
/// Block colours. Disable marks a block that can't be used.
/// </summary>
public enum BlockColor
{
    Purple,//紫色
    Blue,//蓝色
    Red,//红色
    Yellow,//黄色
    Orange,//橙色
    Disable,//禁用色
}
