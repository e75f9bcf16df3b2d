/*
 * After each frame's updates, sets the length scale of Stretch-mode particle renderers from the
 * current distance between two transforms, relative to a recorded rest distance. setCurrentSize
 * records that rest distance from the nodes' present positions.
 */
using UnityEngine;

[System.Serializable]
public class HeParticleStretchRenders {
	public ParticleSystemRenderer ptcRender;
	public float strechSize = 1.0f;
}

[AddComponentMenu("He/Particle Stretch from Two Nodes")]
public class He_ParticleStretchFromTwoNodes : MonoBehaviour {

	public Transform nodeA;
	public Transform nodeB;
	public float defaultSize = 0.0f;

	public HeParticleStretchRenders[] ptcRenders;

	void LateUpdate() {
		if(nodeA != null && nodeB != null){
			float distance = Vector3.Distance(nodeA.position, nodeB.position);

			foreach(HeParticleStretchRenders nodes in ptcRenders){
				if(nodes.ptcRender.renderMode == ParticleSystemRenderMode.Stretch){
					if(distance != 0.0f && defaultSize != 0.0f){
						// For example, rest distance 2, current distance 3 and strechSize 1.5 give
						// 2.25. A zero distance or a rest size of 0 sets the scale to 0.
						nodes.ptcRender.lengthScale = (distance / defaultSize) * nodes.strechSize;
					}else {
						nodes.ptcRender.lengthScale = 0.0f;
					}
				}
			}
		}
	}

	[ContextMenu("Set Current Size")]
	public virtual void setCurrentSize(){
		if(nodeA != null && nodeB != null){
			defaultSize = Vector3.Distance(nodeA.position, nodeB.position);
		}
	}
}
