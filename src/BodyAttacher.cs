/*
 * Attaches, detaches and merges accessory meshes under a character's "Face_and_Hair" node.
 * AttachParts copies one named static mesh from a temporary prefab instance into a new child of
 * that node. AttachHairParts instantiates a skinned hair node and rebinds it to the bones of the
 * character's root/hips renderer. CombinePartsMesh then folds every mesh below the node into one
 * mesh with a packed texture atlas, so it should run after the parts are attached. The detach
 * methods remove one named node or clear the node's children.
 */
using UnityEngine;
using LANRIVEX.Tables;
using System.Collections.Generic;


public static class BodyAttacher
{
  /// <summary>
  /// Instantiates the prefab only as a source and destroys it at the end. The optional skin texture
  /// is applied to the copy's mesh renderers first. The mesh and material are then taken from the
  /// copy's node named nodeName. Nothing is added if the character has no Face_and_Hair node.
  /// </summary>
  public static void AttachParts(GameObject charObject, GameObject partsPrefab, string nodeName, Texture skinTexture)
  {
    var temp = GameObject.Instantiate(partsPrefab);

    if (skinTexture != null)
    {
      SkinAttacher.MeshAttach(temp, skinTexture);
    }

    Transform[] partsTransforms = temp.GetComponentsInChildren<Transform>();
    MeshFilter meshFilter = null;
    MeshRenderer meshRender = null;

    // The loop has no break, so when several transforms share nodeName, the last one in hierarchy
    // order supplies the mesh.
    foreach (var trs in partsTransforms)
    {
      if (trs.name == nodeName)
      {
        meshFilter = trs.GetComponent<MeshFilter>();
        meshRender = trs.GetComponent<MeshRenderer>();
      }
    }

    Transform parent_trs = charObject.FindChildTransformByName("Face_and_Hair");
    if (parent_trs != null)
    {
      var gobj = new GameObject(nodeName);
      // Copying the parent's layer makes layer-based culling and raycasts treat the new part like
      // the rest of the face.
      gobj.layer = parent_trs.gameObject.layer;
      gobj.transform.SetParentAndReset(parent_trs);
      var add_mesh_f = gobj.AddComponent<MeshFilter>();
      var add_mesh_r = gobj.AddComponent<MeshRenderer>();
      // Reading .mesh and .material on the source creates instance copies, so the new object keeps
      // its own mesh and material after temp is destroyed.
      add_mesh_f.mesh = meshFilter.mesh;
      add_mesh_r.material = meshRender.material;
    }

    GameObject.Destroy(temp);
  }

  /// <summary>
  /// Unlike AttachParts, this searches only the direct children of the prefab asset and
  /// instantiates that one node at the origin. Each failure after instantiation destroys the
  /// instance before returning.
  /// </summary>
  public static void AttachHairParts(GameObject charObject, GameObject partsPrefab, string nodeName)
  {
    // Transform.Find returns null for a missing child, which leaves hair_base null for the check
    // below.
    GameObject hair_base = partsPrefab.transform.Find(nodeName)?.gameObject;

    if (hair_base == null)
    {
      return;
    }

    var hair = (GameObject)GameObject.Instantiate(hair_base, Vector3.zero, Quaternion.Euler(Vector3.zero));

    if (hair == null)
    {
      return;
    }
    
    G.dataloadManager.RepairMaterialOfInstantiatedObject(hair);

    SkinnedMeshRenderer hips_mesh = charObject.transform.Find("root/hips").GetComponent<SkinnedMeshRenderer>();

    if (hips_mesh == null)
    {
      GameObject.Destroy(hair);
      return;
    }

    SkinnedMeshRenderer add_hips_mesh = hair.GetComponent<SkinnedMeshRenderer>();

    if (add_hips_mesh == null)
    {
      GameObject.Destroy(hair);
      return;
    }

    // Sharing the hips renderer's bone array makes the hair deform with the character's skeleton.
    // The hair mesh must be weighted to the same bone order.
    add_hips_mesh.bones = hips_mesh.bones;
    Transform parent_trs = charObject.FindChildTransformByName("Face_and_Hair");

    if (parent_trs != null)
    {
      hair.layer = parent_trs.gameObject.layer;
      hair.transform.SetParentAndReset(parent_trs);
    }
    else
    {
      GameObject.Destroy(hair);
    }
  }

  public static void DetachParts(GameObject charObject, string nodeName)
  {
    Transform target = charObject.FindChildTransformByName(nodeName);

    if (target != null)
    {
      // GameObject.Destroy takes effect at the end of the frame, so the node can still be found by
      // searches later in the same frame.
      GameObject.Destroy(target.gameObject);
    }
  }

  public static void DetachNodeChildren(GameObject charObject, string nodeName)
  {
    Transform target = charObject.FindChildTransformByName(nodeName);

    if (target != null)
    {
      target.gameObject.DestroyAllChildren();
    }
  }

  public static void DetachFaceAndHairParts(GameObject charObject)
  {
    DetachNodeChildren(charObject, "Face_and_Hair");
  }

  /// <summary>
  /// Merges all mesh filters under Face_and_Hair into one mesh on the node itself. Each renderer's
  /// first texture is packed into a 1024 atlas, and every part's UVs are remapped into its atlas
  /// rect. Source renderers are disabled at once, and their objects are destroyed at the end.
  /// </summary>
  public static void CombinePartsMesh(GameObject charObject)
  {
    Transform target = charObject.FindChildTransformByName("Face_and_Hair");

    if (target == null)
    {
      return;
    }

    MeshFilter[] meshFilters = target.GetComponentsInChildren<MeshFilter>();
    List<int> vertexCounts = new List<int>();

    CombineInstance[] combine = new CombineInstance[meshFilters.Length];
    for (int i = 0; i < meshFilters.Length; ++i)
    {
      combine[i].mesh = meshFilters[i].sharedMesh;
      combine[i].mesh.Optimize();

      // These per-part vertex counts mark where each part's vertices start in the combined mesh;
      // the UV loop below uses them to pick the atlas rect.
      vertexCounts.Add(combine[i].mesh.vertexCount);
    }

    var textures = new List<Texture2D>();
    var materials = new List<Material>();
    var destoryObjs = new List<GameObject>();
    var meshRenderers = target.GetComponentsInChildren<MeshRenderer>();

    for (int j = 0; j < meshRenderers.Length; j++)
    {
      Texture2D partTexture = null;
      foreach (var mt in meshRenderers[j].materials)
      {
        var mat = mt;

        if (mat == null)
        {
          mat = new Material(Shader.Find("Aiming/CharacterTexture"));
        }

        // The first texture of each mesh is its atlas entry, since rectMaps are indexed by mesh.
        if (partTexture == null && mat.mainTexture != null)
        {
          partTexture = mat.mainTexture as Texture2D;
        }

        materials.Add(mat);
      }

      // Parts without a texture get the built-in white texture, which keeps exactly one entry per
      // renderer in textures.
      textures.Add(partTexture != null ? partTexture : Texture2D.whiteTexture);

      meshRenderers[j].enabled = false;
      destoryObjs.Add(meshRenderers[j].gameObject);
    }

    var mainMeshFilter = target.gameObject.AddComponent<MeshFilter>();

    mainMeshFilter.mesh = new Mesh();
    mainMeshFilter.mesh.name = "CombinedMesh";
    // mergeSubMeshes true yields a single submesh for the single combined material. useMatrices
    // false keeps each part's vertices as stored in its mesh.
    mainMeshFilter.mesh.CombineMeshes(combine, true, false);

    var mainMeshRenderer = target.gameObject.AddComponent<MeshRenderer>();
    var packTexture = new Texture2D(1024, 1024);
    // PackTextures may resize packTexture and returns one normalized rect per input texture, in
    // input order.
    var rectMaps = packTexture.PackTextures(textures.ToArray(), 0, 1024);
    var uvBackup = mainMeshFilter.mesh.uv;
    var newUvs = new Vector2[uvBackup.Length];

    int materialIdx = 0, tmpVertexCount = 0;

    for (int i = 0; i < newUvs.Length; i++)
    {
      // This advances to the next part once i reaches the running vertex total. Example: with
      // counts {100, 50}, indices 0–99 use rect 0; at i = 100, tmpVertexCount becomes 100, and
      // rect 1 serves 100–149.
      if (i >= vertexCounts[materialIdx] + tmpVertexCount)
      {
        tmpVertexCount += vertexCounts[materialIdx];
        materialIdx += 1;
      }

      // Lerp maps the 0–1 source UV into the part's rect, e.g. rect x 0.5–1.0 and u 0.2 give 0.6.
      // Mathf.Lerp clamps t, so source UVs outside 0–1 land on the rect edge.
      newUvs[i].x = Mathf.Lerp(rectMaps[materialIdx].xMin, rectMaps[materialIdx].xMax, uvBackup[i].x);
      newUvs[i].y = Mathf.Lerp(rectMaps[materialIdx].yMin, rectMaps[materialIdx].yMax, uvBackup[i].y);
    }

    var combinedMat = new Material(Shader.Find("Aiming/CharacterTexture")) { mainTexture = packTexture };
    mainMeshFilter.mesh.uv = newUvs;
    mainMeshFilter.mesh.uv2 = newUvs;
    mainMeshFilter.mesh.Optimize();
    mainMeshRenderer.materials = new[] { combinedMat };

    foreach (var obj in destoryObjs)
    {
      GameObject.Destroy(obj);
    }
  }
}
