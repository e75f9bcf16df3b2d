using UnityEngine;

public class TestLineRender : MonoBehaviour {
	private Transform mTrans;
	private Mesh mesh;
	private Vector2[] uvs;

	//テクスチャのスクロールする速さ
	public float scrollSpeed = 2.5f;

	// Use this for initialization
	void Start () {
		if (mTrans == null)
		{
			mTrans = transform;
			// Reading MeshFilter.mesh gives this object its own mesh instance, so the scrolling
			// leaves the shared asset alone.
			mesh = mTrans.gameObject.GetComponent<MeshFilter>().mesh;
		}
		uvs = mesh.uv;
	}
	
	// Update is called once per frame
	void Update () {
		for (int j = 0; j < uvs.Length; j++)
		{
            // Both U and V move by scrollSpeed every frame, so the speed depends on the frame
            // rate.
            uvs[j].x += scrollSpeed;	// Panning the u
            uvs[j].y += scrollSpeed;	// Panning the v
		}
		mesh.uv = uvs;
	}
}
