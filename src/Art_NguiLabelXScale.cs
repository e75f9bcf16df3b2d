/*
 * Runs every frame, also in edit mode, and shrinks the label's X scale so a label wider than
 * maxWidth fits inside it.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Art/NGUI/Label ScaleX")]
public class Art_NguiLabelXScale : MonoBehaviour {
	
	public UILabel targetLabel;
	public float maxWidth;
	public float baseScaleX=1f;
	
	void Update() {
		if(targetLabel!=null){
			Vector3 scale=targetLabel.transform.localScale;
			if(targetLabel.width>maxWidth){
				// Width 200 with maxWidth 150 and baseScaleX 1 gives a scale.x of 0.75. Labels
				// that already fit keep baseScaleX.
				float bai=maxWidth/targetLabel.width;
				scale.x = bai * baseScaleX;
			}else{
				scale.x = baseScaleX;
			}
			targetLabel.transform.localScale = scale;
		}
	}
}
