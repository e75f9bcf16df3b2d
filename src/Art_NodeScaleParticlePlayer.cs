/*
 * Starts the particle systems under this object whose names end in "root" while its local X scale
 * is above 0.5, and stops them otherwise, checked every frame.
 */
using UnityEngine;

public class Art_NodeScaleParticlePlayer : MonoBehaviour {
	private Transform t;
	private ParticleSystem particle;
	
	void Update() {
		t=transform;
		if(t!=null){
			if(t.localScale.x>0.5f){
				foreach( ParticleSystem p in t.GetComponentsInChildren<ParticleSystem>() ){
					// The isPlaying check keeps a running system from being restarted on each
					// frame.
					if(p.name.EndsWith("root") && p.isPlaying==false){
						p.Play();
					}
				}
			}else{
				foreach( ParticleSystem p in t.GetComponentsInChildren<ParticleSystem>() ){
					if(p.name.EndsWith("root")){
						p.Stop();
					}
				}
			}
		}
	}
}
