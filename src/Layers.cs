/*
 * Names Unity layer indices with explicit values, so gaps such as 3, 6 and 7 are skipped.
 */
using UnityEngine;

/// <summary>
/// Layer列表
/// </summary>
public enum Layers : int
{
    Default = 0,
    TransparentFX = 1,
    IgnoreRaycast = 2,
    Water = 4,
    UI = 5,
    NavMesh = 8,
    NPC = 9,
    RealTimeShadowed = 10,
    RealTimeShadowedStatic = 11,
    SelectableModel = 12,
    UICharacter = 20,
    ForefrontUI = 21,
}
