/*
 * Makes this object follow a target transform per axis, each axis only when its flag is set. World
 * position follows with offsetPosition, world Euler angles follow with offsetRotation, and local
 * scale is copied without offset. Constraint runs in both FixedUpdate and Update, so physics steps
 * and rendered frames both see the latest target pose.
 */
using UnityEngine;

/// <summary>
/// Constraint 制御用  
/// </summary>
[ExecuteInEditMode]
public class Art_Constraint : MonoBehaviour
{
	public Transform targetTransform;
	public Vector3 offsetPosition;
	public Vector3 offsetRotation;
	
	//trueでコンストレイント
	public bool constraintPosX = true;
	public bool constraintPosY = true;
	public bool constraintPosZ = true;
	
	public bool constraintRotX = true;
	public bool constraintRotY = true;
	public bool constraintRotZ = true; 
	
	public bool constraintScaX = true;
	public bool constraintScaY = true;
	public bool constraintScaZ = true; 

//-------------------------------------------------------------------
	void FixedUpdate() {
		Constraint();
	}
	void Update() {
		Constraint();
	}
	
//-------------------------------------------------------------------
	public void Constraint(){
		if(targetTransform != null){
			//自身の位置を取得 
			Vector3 posPos =this.transform.position;
			if(constraintPosX){
				posPos.x = targetTransform.position.x+offsetPosition.x;
			}
			
			if(constraintPosY){
				posPos.y = targetTransform.position.y+offsetPosition.y;
			}
			if(constraintPosZ){
				posPos.z = targetTransform.position.z+offsetPosition.z;
			}
			this.transform.position = posPos;
			
			// Euler angles are summed per component; for example, target Y 350 plus offset 20
			// gives 370, which Unity stores as an equivalent rotation.
			posPos =this.transform.eulerAngles;
			if(constraintRotX){
				posPos.x = targetTransform.eulerAngles.x+offsetRotation.x;
			}
			
			if(constraintRotY){
				posPos.y = targetTransform.eulerAngles.y+offsetRotation.y;
			}
			if(constraintRotZ){
				posPos.z = targetTransform.eulerAngles.z+offsetRotation.z;
			}
			this.transform.eulerAngles = posPos;
			
			posPos =this.transform.localScale;
			if(constraintScaX){
				posPos.x = targetTransform.localScale.x;
			}
			
			if(constraintScaY){
				posPos.y = targetTransform.localScale.y;
			}
			if(constraintScaZ){
				posPos.z = targetTransform.localScale.z;
			}
			this.transform.localScale = posPos;
		}else{
			// A missing target logs on every call, from both update loops.
			TriLogger.Log("[Art]Constraint Target not found.");
		}
	}
}
