/*
 * Every physics step, also in edit mode, copies this transform's local X scale into the alpha of
 * the assigned renderers' material colour.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Art/NodeScale Material Alpha")]
public class Art_NodeScaleMaterialAlpha : MonoBehaviour {
	private Transform t;

	public SkinnedMeshRenderer skinRender;
	public MeshRenderer meshRender;

	private void FixedUpdate() {
		Transform t=this.transform;
		if(t!=null)
		{
			float	scale = t.localScale.x;
			Color	color;
			if(skinRender!=null)
			{
				// sharedMaterial is changed, so every renderer using the same material gets the
				// same alpha. The scale is not clamped here, so a scale of 0.3 gives alpha 0.3.
				color = skinRender.sharedMaterial.color;
				color.a = scale;
				skinRender.sharedMaterial.color = color;
			}
			if(meshRender!=null)
			{
				color = meshRender.sharedMaterial.color;
				color.a = scale;
				meshRender.sharedMaterial.color = color;
			}
		}
	}
}
