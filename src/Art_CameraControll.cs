/*
 * Moves a camera position node and its target node, which Start looks up by name when they are not
 * assigned. It also sets the field of view of the first Camera under the position node.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Art_CameraControll : MonoBehaviour {
	public GameObject ArtCam;
	public GameObject ArtCamTarget;

	// Use this for initialization
	void Start () {
		if(ArtCam == null){
			ArtCam = GameObject.Find("MainCameraPosition");		
		}
		if(ArtCamTarget == null){
			ArtCamTarget = GameObject.Find("MainCameraTarget");		
		}
	}
	
	
	// タイム付だがワープ
	public void setTimeCamera(Vector3 camera ,Vector3 target,float time, iTween.EaseType easetype ){
		// In play mode iTween moves both nodes over time with the given ease; in the editor they
		// jump straight to the positions.
		if(Application.isPlaying){
			iTween.MoveTo(ArtCam, iTween.Hash("position", camera, "time", time ,"easetype",easetype));
			iTween.MoveTo(ArtCamTarget, iTween.Hash("position", target, "time", time ,"easetype",easetype));
		}else{
 			ArtCam.transform.position = camera;
 			ArtCamTarget.transform.position = target;
		}
	}
	
	// FOV Set
	public void setFov(float fov){
		Camera cam = ArtCam.GetComponentInChildren<Camera>();
		if(cam != null){
			cam.fieldOfView = fov;		
		}
	}
	
	
	// Update is called once per frame
	void Update () {
	}
}
