/*
 * Every frame, also in edit mode, sets the render queue of all materials under this object,
 * inactive children included, to an NGUI queue plus PanelOffset. This lets meshes and particles
 * sort among the panel's widgets.
 */
using UnityEngine;

[AddComponentMenu("Art/NGUI/Mesh and ParticleRender")]
[ExecuteInEditMode]
public class Art_NguiMeshAndParticleRender : MonoBehaviour {
	public UIPanel targetPanelQueue;
	public UIWidget targetWidget;
	public int PanelOffset;
	public int renderQueue=4000;

	// Update is called once per frame
	void Update() {
		if(targetPanelQueue!=null){
			renderQueue = targetPanelQueue.startingRenderQueue;
		}
		// Checked after the panel, so a widget with a draw call overrides the panel's starting
		// queue.
		if(targetWidget!=null && targetWidget.drawCall!=null){
			renderQueue = targetWidget.drawCall.finalRenderQueue;
		}
		Transform target=this.transform;
		if(target!=null){
			Renderer[] renderer=target.GetComponentsInChildren<Renderer>(true);
			foreach(Renderer r in renderer){
				foreach(Material m in r.sharedMaterials){
					if(m!=null){
						// Writes to the shared materials, so every renderer using the same
						// material gets this queue, e.g. 3005 + 1 = 3006.
						m.renderQueue = renderQueue + PanelOffset;
					}
				}
			}
		}
	}

}
