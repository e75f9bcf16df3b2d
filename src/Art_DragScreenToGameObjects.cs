/*
 * Maps the local position of one screen object onto several target objects. The screen's X and Y
 * are normalized between the recorded screen min and max, then spread across each target's own min
 * and max range and written to its local X and Z, or to its local Y rotation. Context-menu entries
 * record current poses as those limits.
 */
using System;
using UnityEngine;

[Serializable]
public class DragTargetObject
{
	public GameObject targetObject;
	public string path;
	/// <summary>
	/// The limits hold local X in x and local Z in y, matching how Update writes them.
	/// </summary>
	public Vector2 max;
	public Vector2 min;
	public bool screenYtoObjectY;
	public bool screenXtoObjectRotateY;
	
}
/// <summary>
/// スクリーンのドラックを制御してゲームオブジェクトを変形する
/// </summary>
public class Art_DragScreenToGameObjects : MonoBehaviour
{

	public GameObject screenObject;
	public Vector2 screenObject_Max;
	public Vector2 screenObject_Min;
	public DragTargetObject[] targets;
	
	
	void Update () {
		if(screenObject != null){
			foreach(var target in targets){
				GameObject temp_GameObject;
				if(target.targetObject != null){
					temp_GameObject = target.targetObject;
				}else{
					// Targets given only by path are searched again every frame, since the result
					// is not stored back.
					temp_GameObject = GameObject.Find(target.path); //シーン内からターゲット木探す ^^;
				}
				if(temp_GameObject != null){
					//スクリーンオブジェクトの座標値計算
					Vector3 screenPos = screenObject.transform.localPosition;
					//ターゲットオブジェクトの座標値計算
					Vector3 targetPos = temp_GameObject.transform.localPosition;
					//スクリーンの0～1に正規化
					Vector2 screenNormalize;
					// Screen max and min must differ on each axis; positions outside them give
					// values beyond 0 to 1 and so extrapolate past the target limits.
					screenNormalize.x =(screenPos.x - screenObject_Min.x)/ (screenObject_Max.x - screenObject_Min.x);
					screenNormalize.y =(screenPos.y - screenObject_Min.y)/ (screenObject_Max.y - screenObject_Min.y);
					//デバイスオブジェクトに反映
					Vector2 statusPos;
					// Example: screen min (0,0) and max (100,200) with the screen at (25,100)
					// normalizes to (0.25,0.5); a target range of min (-1,0) to max (3,10) then
					// gets X 0 and Z 5.
					statusPos.x = ((target.max.x - target.min.x)*screenNormalize.x)+target.min.x;
					statusPos.y = ((target.max.y - target.min.y)*screenNormalize.y)+target.min.y;

					targetPos.x = statusPos.x;
					targetPos.z = statusPos.y;
					
					if(!target.screenXtoObjectRotateY){
						temp_GameObject.transform.localPosition = targetPos;
					}else{
						// In rotate mode only the mapped X value is used, as the Y angle in
						// degrees, and position is left unchanged.
						Vector3 roateY = temp_GameObject.transform.localEulerAngles;
						roateY.y = targetPos.x;
						temp_GameObject.transform.localEulerAngles = roateY;
					}
				}
			}
		}
	}
	
//-------------------------------------------------------------------
	// Preset Params lock
	
	[ContextMenu ("Set Target Max")]
	public virtual void setTargetMax(){
		foreach(var target in targets){
			if(target.targetObject != null){
				// Only targets with a direct object reference are captured; path-only entries keep
				// their old limits.
				Vector3 targetPos = target.targetObject.transform.localPosition;
				target.max.x = targetPos.x;
				target.max.y = targetPos.z;
			}
		}
    }

	[ContextMenu ("Set Target Min")]
	public virtual void setTargetMin(){
		foreach(var target in targets){
			if(target.targetObject != null){
				Vector3 targetPos = target.targetObject.transform.localPosition;
				target.min.x = targetPos.x;
				target.min.y = targetPos.z;
			}
		}
    }
    //----
    
    
    [ContextMenu ("Set Screen Max")]
	public virtual void setScreenMax(){
		if(screenObject != null){
			Vector3 targetPos = screenObject.transform.localPosition;
			screenObject_Max.x = targetPos.x;
			screenObject_Max.y = targetPos.y;
		}
    }
	[ContextMenu ("Set Screen Min")]
	public virtual void setScreenMin(){
		if(screenObject != null){
			Vector3 targetPos = screenObject.transform.localPosition;
			screenObject_Min.x = targetPos.x;
			screenObject_Min.y = targetPos.y;
		}
    }
}
