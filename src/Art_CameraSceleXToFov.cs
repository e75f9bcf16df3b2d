/*
 * Each late update, drives this object's Camera field of view from the target's local X scale.
 */
using UnityEngine;

/// <summary>
/// カメラのScaleXにコンストレイントしてカメラのFovに反映させる
/// </summary>
[AddComponentMenu("Art/Camera/ScaleX to CameraFov")]
[ExecuteInEditMode]
public class Art_CameraSceleXToFov : MonoBehaviour
{
	public GameObject targetObject;
	public float fovOffset = 0;
	public float fovPower = 1;
	
	// Update is called once per frame
	void LateUpdate ()
	{
		//1440の0.596が基本。これを1としてscalX にに対して反応する
		Camera cam =  this.transform.GetComponent<Camera>();
		if(cam != null){
			if(targetObject != null){
				// Example: scale 100 with fovPower 1 and fovOffset 0 gives 59.6; results at or
				// below zero become 0.01.
				float fov = targetObject.transform.localScale.x*0.596f*fovPower+fovOffset;
				if(fov <= 0.00f){
					fov = 0.01f;
				}
				cam.fieldOfView = fov;
			}
		}
	}
}
