using UnityEngine;

/// <summary>
/// Very simple script that will continuously spin the attached widget or transform.
/// </summary>

[AddComponentMenu("Art/NGUI_Spin")]
public class Art_Spin : MonoBehaviour
{
	Rigidbody mRb;
	Transform mTrans;
	public Vector3 rotationsPerSecond = new Vector3(0f, 0.1f, 0f);

	void Start () { mTrans = transform; mRb = GetComponent<Rigidbody>(); }
	/// <summary>
	/// With a Rigidbody the rotation moves to FixedUpdate and goes through MoveRotation, so physics
	/// sees it.
	/// </summary>
	void Update () { if (mRb == null) ApplyDelta(Time.deltaTime); }
	void FixedUpdate () { if (mRb != null) ApplyDelta(Time.deltaTime); }

	/// <summary>
	/// Apply the rotation.
	/// </summary>

	public void ApplyDelta (float delta)
	{
		// Rotations are turned into degrees, so 0.1 rotations per second over one second gives 36
		// degrees.
		delta *= 360f;
		Quaternion rot = Quaternion.Euler(rotationsPerSecond * delta);

		if (mRb == null)
		{
			mTrans.rotation = mTrans.rotation * rot;
		}
		else
		{
			mRb.MoveRotation(mRb.rotation * rot);
		}
	}
}
