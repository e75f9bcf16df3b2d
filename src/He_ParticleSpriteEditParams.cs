/*
 * A set of inspector-editable fields with no behaviour of their own.
 */
using UnityEngine;

[AddComponentMenu("He/ParticleSpriteEdit - Params")]
public class He_ParticleSpriteEditParams : MonoBehaviour {
	public string memo;
	public string data;
	public bool anim;
	public Vector2 tilesXY;
	public int row;
	public int frame;
	public int cycles;
}
