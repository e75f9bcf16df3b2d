/*
 * Applies a twirl distortion to each rendered camera image, using the base class material and the
 * public angle, center and radius values.
 */
using UnityEngine;

public class TwirlEffect : ImageEffectBase
{
	public float angle = 0;
	public Vector2 radius = Vector2.zero;
	public Vector2 center = Vector2.zero;

	void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		ImageEffects.RenderDistortion (material, source, destination, angle, center, radius);
	}
}
