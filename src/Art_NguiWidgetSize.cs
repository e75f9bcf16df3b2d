/*
 * Resizes this object's UIWidget every frame, also in edit mode. It copies the target widget's
 * size plus offsets, or, with no target widget, sizes it from a UI root found by name.
 */
using UnityEngine;

[AddComponentMenu("Art/NGUI/Widget Size")]
[ExecuteInEditMode]
public class Art_NguiWidgetSize : MonoBehaviour {
	
	[Tooltip("widgetを指定するとそのサイズに依存します")]
	[SerializeField]
	public UIWidget targetWidget=null;
	public int offsetHeight=0;
	public int offsetWidth=0;
	[Tooltip("widgetがNoneの場合は、ここに文字列UI Root(2D)等を指定するとそのサイズに依存します")]
	[SerializeField]
	public string uiRootPath=string.Empty;

	[Tooltip("画面の縦幅に依存して設定します")]
	[SerializeField]
	public bool baseOnHeight=false;
	private UIPanel uiRootPanel;
	private UIRoot uiRoot;

	void Start() {
		change();
	}

	void Update() {
		change();
	}

	void change() {
		
		// This object is expected to carry a UIWidget, because tWidget is written without a null
		// check.
		UIWidget tWidget = this.transform.GetComponent<UIWidget>();
		if(targetWidget!=null){
			int h=targetWidget.height+offsetHeight;
			int w=targetWidget.width+offsetWidth;
			tWidget.height=h;
			tWidget.width=w;
		}else{
			// GameObject.Find by uiRootPath is repeated on each frame until a panel is found, then
			// the cached references are used.
			if (uiRootPanel == null) {
				GameObject objUIRoot = GameObject.Find(uiRootPath);	//"UI Root (2D)"
				if(objUIRoot!=null){
					uiRootPanel =objUIRoot.GetComponent<UIPanel>();
					uiRoot =objUIRoot.GetComponent<UIRoot>();
				}

			}
			// With baseOnHeight set, this branch leaves the widget size unchanged.
			if(uiRootPanel!=null && uiRoot!=null && baseOnHeight==false){
				float ratio =(float)uiRoot.manualHeight/(float)uiRoot.manualWidth ;
				float wRatio =uiRootPanel.height/uiRootPanel.width;
				// Takes the larger of the manual aspect and the panel aspect. For manual 1136x640
				// (0.563) and a 1024x768 panel (0.75), the height becomes 1136 * 0.75 = 852 plus
				// offsetHeight, and the width becomes 1136 plus offsetWidth.
				if(ratio>wRatio)wRatio=ratio;
				
				int h=(int)(uiRoot.manualWidth *wRatio)+offsetHeight;
				int w=uiRoot.manualWidth +offsetWidth;
				tWidget.height=h;
				tWidget.width=w;
			}

		}
	}
}
