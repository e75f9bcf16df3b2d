/*
 * Each frame, including in the editor, draws a line renderer from startNode to endNode in
 * segment+1 evenly spaced points. Each point is bowed along world X by the curve value times
 * arcPower.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Art_ConnectLine : MonoBehaviour
{
	public GameObject startNode;
	public GameObject endNode;
	public LineRenderer lineRender;
	public AnimationCurve curve;
	public int segment = 10;
	public float width = 2;
	public float arcPower = 10;
	
	void Update () {
		float scale = transform.localScale.x;
		lineRender.SetVertexCount(segment+1);
		lineRender.SetWidth(width*0.01f*scale,width*0.01f*scale);
		
		for(int i = 0;i<segment+1;i++){
			// segment must be at least 1; with 10, point 5 sits halfway at level 0.5.
			float level = i/(float)segment;
			Vector3 temp = startNode.transform.position + Vector3.Scale(endNode.transform.position-startNode.transform.position, new Vector3(level,level,level)) ;
			temp.x = curve.Evaluate(level)*arcPower+temp.x;
			lineRender.SetPosition(i,temp);
		}

	}
}
