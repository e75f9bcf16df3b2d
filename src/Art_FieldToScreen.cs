/*
 * Pins this UI object over a point in the 3D scene. Each frame it resolves the target and the two
 * cameras from their path strings when they are unset. It then projects the target through the
 * game camera to screen space and converts that back to world space through the UI camera.
 * Exec_NodeToPathString stores full hierarchy paths for assigned references, so they can be found
 * by name later.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Art_FieldToScreen : MonoBehaviour {
	public string targetNodePath;
	public GameObject targetNode;

	public Camera gameCamera;
	public string gameCameraPath = "cameraGroup";

	public Camera uiCamera;
	public string uiCameraPath = "UI Root (2D)";

	public Vector3 offsetWorld = Vector3.zero;
	public Vector3 offsetUI = Vector3.zero;
	public float offsetY = 0;

	void Update () {
		PathToNode();
		if(uiCamera != null&gameCamera != null&targetNode != null){
			Vector3 postionUI = gameCamera.WorldToScreenPoint(targetNode.transform.position+offsetWorld);
			// offsetY shifts in screen pixels, while offsetWorld and offsetUI shift in each
			// camera's world units.
			postionUI.y = postionUI.y+offsetY;
			// A negative depth means the target is behind the game camera; depth -1000 pushes the
			// UI point away instead of showing it mirrored.
			postionUI.z = postionUI.z < 0 ? -1000 : 0; // 後ろに吹っ飛んだときはZ軸-1000で移動させて裏まで吹っ飛んでくるのを避けるw
			transform.position = uiCamera.ScreenToWorldPoint(postionUI);
			transform.position += offsetUI;
		}
	}
	
//-------------------------------------------------------------------
	// =Test= Update
	[ContextMenu ("Execute:Update")]
	public virtual void Exec_Update(){
		this.Update();
    }
    
//-------------------------------------------------------------------
	// =Test= Node 2 Path
	[ContextMenu ("Node to Path String")]
	public virtual void Exec_NodeToPathString(){
		if(targetNode != null){
			targetNodePath = nodePathString(targetNode);
		}
		if(gameCamera != null){
			gameCameraPath = nodePathString(gameCamera.gameObject);
		}
		if(uiCamera != null){
			uiCameraPath = nodePathString(uiCamera.gameObject);
		}
    }
    
	public void PathToNode(){
		GameObject temp_GameObject;
		if(targetNode == null){
			temp_GameObject = GameObject.Find(targetNodePath); //シーン内からターゲット木探す ^^;
			targetNode = temp_GameObject;
		}
		
		if(gameCamera == null){
			temp_GameObject = GameObject.Find(gameCameraPath); //カメラ ^^;
			if(temp_GameObject != null){
				gameCamera = temp_GameObject.GetComponentInChildren<Camera>();
			}
		}
		if(uiCamera == null){
			temp_GameObject = GameObject.Find(uiCameraPath); //カメラ ^^;
			if(temp_GameObject != null){
				uiCamera = temp_GameObject.GetComponentInChildren<Camera>();
			}
		}
	}
	
	/// <summary>
	/// Example: node Head under Body under Player gives "/Player/Body/Head", while a root object
	/// gets just its name.
	/// </summary>
	private static string nodePathString(GameObject node){
		string resultPath = ""+node.name;
		if(node.transform.parent != null){
			resultPath = "/"+resultPath;
		}
		while(node.transform.parent != null){
			node = node.transform.parent.gameObject;
			resultPath = "/"+node.name+resultPath;
		}
		return resultPath;
	}
}
