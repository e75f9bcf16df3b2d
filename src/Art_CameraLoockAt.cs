using UnityEngine;

/// <summary>
/// Rotate to face the target object.
/// </summary>
[ExecuteInEditMode]
[AddComponentMenu("Art/Transform/Art_CameraLoockAt")]
public class Art_CameraLoockAt : MonoBehaviour
{
	private Transform mTrans;

	public GameObject targetObject;

	/// <summary>
	/// Cache the transform.
	/// </summary>

	void Start ()
	{
		if (mTrans == null) mTrans = transform;
	}

	/// <summary>
	/// LateUpdate runs after other scripts move the target this frame, so the facing does not lag a
	/// frame behind.
	/// </summary>
	void LateUpdate ()
	{
		if (mTrans != null)
		{
			if(targetObject != null){
				mTrans.LookAt(targetObject.transform);
			}
		}
	}
}
