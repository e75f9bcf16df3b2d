/*
 * Scrolls a skinned mesh's texture horizontally over time and can stretch it to the distance
 * between two nodes. Start gives the SkinnedMeshRenderer its own copy of the shared mesh and keeps
 * the original as baseMesh. Each LateUpdate rebuilds the copy's UVs and vertex colours from
 * baseMesh, so changes never accumulate. Ynum and YNo pick one horizontal strip of a texture split
 * into Ynum rows.
 */
using UnityEngine;
/// <summary>
/// UVアニメーション
/// </summary>
public class Ny_LineAnimations : MonoBehaviour {
 public int Ynum = 1;    //テクスチャの縦の数
    public float XScale = 1.0f;
    public float Speed = 2.5f;
    public float Ceil = 1.0f;
    public int YNo = 0;
    public Color VertexColor = Color.white;
    public GameObject nodeStart;
    public GameObject nodeEnd;
    public bool debugLog;
    SkinnedMeshRenderer skin;
    private float nowXScale;
    Mesh baseMesh;
    Mesh mesh;
	// Use this for initialization
	public void Start () {
		skin = transform.GetComponentInChildren<SkinnedMeshRenderer>();
        if (skin != null)
        {
            baseMesh = skin.sharedMesh;
            // Editing a copy leaves other renderers that share the asset mesh unchanged.
            mesh = GameObject.Instantiate(skin.sharedMesh) as Mesh;
            skin.sharedMesh = mesh;
        }
        else
        {
            TriLogger.LogWarning("[UVAnimation] SkinMeshRender not found.");
        }

        nowXScale = XScale;
	}

	// Update is called once per frame
    public void LateUpdate()
    {
        string log = "[UVAnimation]\n";
        //見やすくする
        float moveOffsetX = Time.time * Speed;
        // Rounds the offset up to steps of Ceil/100: with Ceil 5 the step is 0.05, so 2.5075
        // becomes 2.55.
        moveOffsetX = Mathf.Ceil(moveOffsetX * ((100.0f / Ceil))) / (100.0f / Ceil);
       // テクスチャの長さが変わればオフセット量を修正
       if (nodeStart != null && nodeEnd != null)
       {
           float length = Vector3.Distance(nodeStart.transform.position, nodeEnd.transform.position);
           // Without both nodes, nowXScale keeps its last value, which starts as XScale.
           nowXScale = XScale * length;
           log += "XScale:" + XScale + " Length:" + length + "\n";
       }

        if (mesh != null)
        {
            Vector2 Vec = Vector2.one;
            //u,vの2次元座標
            Vector2[] uv = mesh.uv;
            Vector2[] bsUv = baseMesh.uv;
            //テクスチャを横スクロールさせるために、U座標を少しずつずらす
            for (int i = 0; i < uv.Length; i++)
			{
                // Reads from baseMesh's UVs, so the offset is absolute rather than added to last
                // frame's result.
                Vec = vectorUVset(bsUv[i], moveOffsetX);
                uv[i] = Vec;
                log += "Vertex:" + Vec.x + "," + Vec.y + "\n";
			}
            //uvを反映させる
            mesh.uv = uv;
            mesh = vertexColor(mesh, VertexColor);
        }

        if (debugLog)
        {
            TriLogger.Log("offset:" + moveOffsetX + "\n" + log);
            // The flag clears after one log, so setting it again prints one more frame.
            debugLog = false;
        }
    }


    private Vector2 vectorUVset(Vector2 baseVec, float offset)
    {
        Vector2 uvVec = Vector2.one;
        float x = baseVec.x;
        // Example with Ynum 4, YNo 1 and base v 0.5: 0.5/4 - 1/4 = -0.125.
        float y = baseVec.y/Ynum+(((1.0f/Ynum))*(YNo))*(-1);
        uvVec.x = x*nowXScale+ offset;
        uvVec.y = y;
        return uvVec;
    }

    Mesh vertexColor(Mesh srcMesh, Color color)
    {
        Color[] vertexColors = srcMesh.colors;
        var bsColors = baseMesh.colors;
        for (var i = 0; i < vertexColors.Length; i++)
        {
            // Multiplies the untouched base colours by the tint; a mesh without vertex colours
            // yields an empty array, and nothing changes.
            vertexColors[i] = bsColors[i] * color;
        }
        srcMesh.colors = vertexColors;

        return srcMesh;
    }
}
