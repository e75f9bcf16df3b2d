/*
 * Declares a delegate that maps an initial float and a Renderer to a float.
 */
using UnityEngine;


public delegate float BoundsCondition(float init, Renderer renderer);
