/*
 * Pairs a name and memo with a Color, and formats the color in brackets as an NGUI label color
 * tag.
 */
using System;
using UnityEngine;

/// <summary>
/// A192 NGUIColor名pair  
/// </summary>
[Serializable]
public class ColorData
{
    public string name;
    public Color color;
    public string memo;

    public string ToNGUILabelColorCode{
        get{
            return "["+ColorX.RGBToHex(color)+"]";
        }
    }
}
