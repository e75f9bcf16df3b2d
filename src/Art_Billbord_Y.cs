/*
 * Each frame, including in the editor, resets the object's local scale to a uniform charactorSize.
 * When a target is set, it also turns the object to face that target with world up as its up axis,
 * then tilts it by rollPower degrees about local X.
 */
using UnityEngine;

/// <summary>
/// Rotate to face the target object.
/// </summary>
[AddComponentMenu("Transform/Art_Billbord_Y")]
[ExecuteInEditMode]
public class Art_Billbord_Y : MonoBehaviour
{
	private Transform mTrans;

	public GameObject targetObject;
	public float offset;
	public bool invRotate = false;
	public float rollPower = 0.5f;	//ロール回転。<= 地面と平行でカメラ向き、真下でキャラ回転限界になるので、回転角度を調整
	public float charactorSize = 1;	//もし、スケールで倍率計算が面倒なら後ろで固定ScaleをSetしてしまうというもの

	/// <summary>
	/// Cache the transform.
	/// </summary>
	void Start ()
	{
		if (mTrans == null) mTrans = transform;
	}

	void Update ()
	{
		if (mTrans != null)
		{
			Vector3 tempScale = new Vector3();
			tempScale.x = charactorSize;
			tempScale.y = charactorSize;
			tempScale.z = charactorSize;
			// Scale is overwritten every frame, so any other scale change to this object is
			// undone; for example, charactorSize 2 gives (2,2,2).
			mTrans.localScale = tempScale;
			if(targetObject != null){
				Vector3 tempLookAtLocalY = new Vector3();
				tempLookAtLocalY.x = 0;
				tempLookAtLocalY.y = 1;
				tempLookAtLocalY.z = 0;
				mTrans.LookAt(targetObject.transform,tempLookAtLocalY);			
				//軸回転をLook処理で作りかえる!
				tempScale = transform.localEulerAngles;
				// The tilt is added after LookAt, which rebuilds the rotation from scratch each
				// frame, so the tilt does not accumulate.
				tempScale.x = transform.localEulerAngles.x+rollPower;//ロール回転
				tempScale.y = transform.localEulerAngles.y;			//ヨー回転
				tempScale.z = transform.localEulerAngles.z;			//ピッチ回転
				transform.localEulerAngles = tempScale;
			}
		}
	}
}
