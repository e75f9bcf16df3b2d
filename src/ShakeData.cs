/*
 * Holds a named shake setting made of a power vector, an AnimationCurve and a time, serializable
 * for the inspector.
 */
using System;
using UnityEngine;

/// <summary>
/// A192 カメラシェイクパラメータ  
/// </summary>
[Serializable]
public class ShakeData
{
    public string name;
    public Vector3 power;
    public AnimationCurve curve;
    public float time = 0;
}
