/*
 * Every frame, also in edit mode, draws a LineRenderer path of segment+1 points running straight
 * from startNode to endNode, with each point raised by curve times arcHeight.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Art_TargetLine : MonoBehaviour {
	public GameObject startNode;
	public GameObject endNode;
	public LineRenderer lineRender;
	public AnimationCurve curve;

	public int segment=10;
	public float loopSec=2f;
	public float width=2f;
	public float arcHeight=10f;

	void Update () {
		if((startNode==null)||(endNode==null)) return;

		lineRender.SetVertexCount(segment+1);
		lineRender.SetWidth(width,width);

		for(int i=0; i<segment+1; i++){
			Vector3 pos=Vector3.zero;
			float persent=(float)i/(float)segment;
			// Scaling by a vector with three equal components is plain interpolation. With segment
			// 10, i=5 gives t=0.5, the midpoint.
			pos = (startNode.transform.position) + (Vector3.Scale( endNode.transform.position-startNode.transform.position , new Vector3(persent,persent,persent) ));
			// At the midpoint, curve(0.5)=1 with arcHeight 10 puts the point 10 units above the
			// straight line.
			pos.y = curve.Evaluate(persent)*arcHeight+ pos.y;
			lineRender.SetPosition(i,pos);
		}
	}
}
