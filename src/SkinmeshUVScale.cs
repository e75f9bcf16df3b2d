/*
 * Shows one frame of a sprite sheet with Xnum columns and Ynum rows on a SkinnedMeshRenderer on
 * the same object. Start replaces its shared mesh with a private copy, remaps the copy's UVs from
 * baseMesh into frame No and sets every vertex colour to VertexColor. Update repeats this every
 * frame unless NoUpdate is set, so No and VertexColor can change at runtime.
 */
using UnityEngine;

public class SkinmeshUVScale : MonoBehaviour
{
    public int No = 0;
    public Color VertexColor = Color.white;
    public bool NoUpdate;
    public AnimationCurve curve;
    public int Xnum = 8;   //テクスチャの横の数
    public int Ynum = 8;    //テクスチャの縦の数
    SkinnedMeshRenderer skin;
    Mesh baseMesh;
    Mesh mesh;

    // Use this for initialization
    void Start()
    {
        skin = transform.GetComponent<SkinnedMeshRenderer>();

        if (skin != null)
        {
            baseMesh = skin.sharedMesh;
            mesh = GameObject.Instantiate(skin.sharedMesh) as Mesh;
            skin.sharedMesh = mesh;
        }
        else
        {
            TriLogger.LogWarning("[SkinmeshUVScale] SkinMeshRender not found.");
        }

        if (mesh != null)
        {
            mesh = UVScale(mesh, baseMesh , Xnum, Ynum, No);
            mesh = vertexColor(mesh, VertexColor);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (!NoUpdate)
        {
            if (mesh != null)
            {
                mesh = UVScale(mesh, baseMesh , Xnum, Ynum, No);
                mesh = vertexColor(mesh, VertexColor);
            }
        }
    }


    /// <summary>
    /// UVスケールを軸X、軸Y、番号を指定して書き換える
    /// </summary>
    /// <param name="srcMesh">対象</param>
    /// <param name="bsMesh">元のUVを持つmesh</param>
    /// <param name="Xn">X軸の分割数</param>
    /// <param name="Yn">Y軸の分割数</param>
    /// <param name="n">指定番号</param>
    /// <returns>編集後のmesh</returns>
    Mesh UVScale(Mesh srcMesh, Mesh bsMesh, int Xn, int Yn, int n)
    {
        Vector2 Vec = Vector2.one;
        //u,vの2次元座標
        Vector2[] uv = srcMesh.uv;
        Vector2[] bsUv = bsMesh.uv;

        //指定番号のコマにUV座標を合わせる
        for (int i = 0; i < uv.Length; i++)
        {
            // Frame n sits at column n % Xn and row n / Xn (integer division), counted from UV 0.
            // With an 8x8 sheet and n 10, that is column 2, row 1, so u = base/8 + 0.25 and v =
            // base/8 + 0.125.
            float x = bsUv[i].x / Xn + (1.0f / Xn) * (n % Xn);
            float y = bsUv[i].y / Yn + ((1.0f / Yn) * (Mathf.Floor(n / Xn)));
            Vec.x = x;
            Vec.y = y;
            uv[i] = Vec;
        }

        //uvを反映させる
        srcMesh.uv = uv;
        return srcMesh;
    }

    Mesh vertexColor(Mesh srcMesh, Color color)
    {
        Color[] vertexColors = srcMesh.colors;
        for (var i = 0; i < vertexColors.Length; i++)
        {
            // Replaces each colour outright rather than tinting it.
            vertexColors[i] = color;
        }
        srcMesh.colors = vertexColors;

        return srcMesh;
    }
}
