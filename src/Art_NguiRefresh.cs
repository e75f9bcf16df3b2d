/*
 * Every frame, also in edit mode, flips the alpha of this object's UIPanel between 1 and 0.999 and
 * records in log which panel it found.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Art_NguiRefresh : MonoBehaviour {
	private UIPanel uiPanel;
	
	public string log=string.Empty;
	
	void Update() {
		
		// The panel is cached once found, and the lookup is tried again on each frame while it is
		// missing.
		if (uiPanel == null) {
			uiPanel = this.transform.gameObject.GetComponent<UIPanel>();
		}
		if (uiPanel != null) {
			log = "UIPanel:"+uiPanel.name;
			if(uiPanel.alpha==0.999f){
				uiPanel.alpha = 1f;
			}else{
				uiPanel.alpha = 0.999f;
			}
		} else {
			log = "[Error]UIPanel not found.";
		}
	}
}
