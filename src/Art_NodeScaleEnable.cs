/*
 * Every physics step, also in edit mode, activates targetNode while this transform's local X scale
 * is above 0.5 and deactivates it otherwise.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Art/NodeScale Enable")]
public class Art_NodeScaleEnable : MonoBehaviour {
	private Transform t;

	public GameObject targetNode;

	private void FixedUpdate() {
		Transform t=this.transform;
		if(t!=null && targetNode !=null)
		{
			float	scale = t.localScale.x;
			if(scale>0.5f){
				targetNode.SetActive(true);
			}else{
				targetNode.SetActive(false);
			}
		}
	}
}
