// Stand-in for Unity's standard assets ImageEffects: the full-screen distortion a camera effect
// draws with. Nothing is rendered here, so the image is left as it is.
using UnityEngine;

public static class ImageEffects
{
	public static void RenderDistortion(Material material, RenderTexture source, RenderTexture destination, float angle, Vector2 center, Vector2 radius) { }
}
