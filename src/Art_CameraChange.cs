/*
 * Resets a camera rig found by name under cameraRootPath. After confirming that an ArtParams
 * object with an Art_GParams component exists, it zeroes the main camera's field of view and the
 * local positions of the move camera and move target nodes. With now set, it also zeroes the main
 * camera position and target nodes. Change and ChangeNow pass cameraTagName into ChangeString,
 * where the tag is only checked for being non-empty.
 */
using UnityEngine;

/// <summary>
/// カメラアニメの切り替え  
/// </summary>
[AddComponentMenu("Art/Camera Change")]
public class Art_CameraChange : MonoBehaviour
{
	public string cameraRootPath = "cameraGroup"; // = シーン内に存在する、カメラ情報の親 
	
	private const string cameraPath = "/MainCameraPosition/MainCamera";
	private const string nowTargetPath = "/MainCameraTarget";
	private const string nowCameraPath = "/MainCameraPosition";
	private const string moveTargetPath = "/move_MainCameraTarget";
	private const string moveCameraPath ="/move_MainCamera";
	
	private Camera nodeCamera;
	private GameObject nodeNowTarget;
	private GameObject nodeNowCamera;
	private GameObject nodeMoveTarget;
	private GameObject nodeMoveCamera;
	
	private Art_GParams artG;
	
	private string artGPath = "ArtParams";//パラメータを持っているプレハブ
	
	public string cameraTagName;
	
//-------------------------------------------------------------------
	
	// カメラ切り替えボタン
	[ContextMenu ("Do Change")]
	public void Change(){
		this.ChangeString(this.cameraTagName, false);
	}
	
	// カメラ即時切り替えボタン
	[ContextMenu ("Do Change Now")]
	public void ChangeNow(){
		this.ChangeString(this.cameraTagName, true);
	}
	
	
//-------------------------------------------------------------------
	// カメラ切り替え関数
	public void ChangeString(string str ,bool now){
		// This local shadows the cameraTagName field and holds the str argument; when it is
		// empty, the branch below takes the "Camera data not found" path.
		string cameraTagName = str; 
		GameObject temp_GameObject;
		// Without an ArtParams object holding Art_GParams, the method returns without logging
		// anything.
		temp_GameObject = GameObject.Find(artGPath); //シーン内からパラメータ用のプレハブ名
		if(temp_GameObject){
			artG = temp_GameObject.GetComponent<Art_GParams>();
			if(artG){
				if(cameraTagName != string.Empty){
					string tempPath;
					// With the default root this builds
					// "cameraGroup/MainCameraPosition/MainCamera"; GameObject.Find follows a path
					// containing slashes through the hierarchy.
					tempPath = cameraRootPath+cameraPath;
					temp_GameObject = GameObject.Find(tempPath);//シーン内からターゲットカメラの名前参照
					if(temp_GameObject){
						nodeCamera = temp_GameObject.GetComponent<Camera>();	
						tempPath = cameraRootPath+moveCameraPath;
						temp_GameObject = GameObject.Find(tempPath);//シーン内からターゲットカメラの名前参照
						if(temp_GameObject){
							nodeMoveCamera = temp_GameObject;
							tempPath = cameraRootPath+moveTargetPath;
							temp_GameObject = GameObject.Find(tempPath);//シーン内からターゲットカメラターゲットの名前参照
							if(temp_GameObject){
								nodeMoveTarget = temp_GameObject;
								
								// These three resets happen only when the camera, move camera and
								// move target are all found; a missing one logs which lookup
								// failed.
								nodeCamera.fieldOfView = 0;
								nodeMoveCamera.transform.localPosition = new Vector3(0 , 0, 0);
								nodeMoveTarget.transform.localPosition = new Vector3(0 , 0, 0);
							}else{
								TriLogger.Log("[Art]Camera Change ...move Target not found..");
							}
						}else{
							TriLogger.Log("[Art]Camera Change ...move Camera not found..");
						}
					}else{
						TriLogger.Log("[Art]Camera Change ...Camera not found..");
					}
					// The immediate branch runs whether or not the move nodes were found above,
					// and does nothing when either of its own two nodes is missing.
					if(now)
					{
						tempPath = cameraRootPath+nowCameraPath;
						temp_GameObject = GameObject.Find(tempPath);;//シーン内から制御用カメラの参照
						if(temp_GameObject){
							nodeNowCamera = temp_GameObject;
							tempPath = cameraRootPath+nowTargetPath;
							temp_GameObject = GameObject.Find(tempPath);//シーン内から制御用ターゲットの参照
							if(temp_GameObject){
								nodeNowTarget = temp_GameObject;
							
								nodeNowCamera.transform.localPosition = new Vector3(0 , 0, 0);
								nodeNowTarget.transform.localPosition = new Vector3(0 , 0, 0);
							}
						}
					}
					
				}else{
						TriLogger.Log("[Art]Camera Change ...Camera data not found..");
				}
			}
		}
	}
}
