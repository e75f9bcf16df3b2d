/*
 * Retextures a model in place. Each method walks every transform below charObject and, on the
 * first renderer of its kind found there, switches the material to the Aiming/CharacterTexture
 * shader and sets skinTexture as the main texture. MeshAttach handles MeshRenderer, and
 * SkinnedMeshAttach handles SkinnedMeshRenderer.
 */
using UnityEngine;
using LANRIVEX.Tables;


public static class SkinAttacher
{

  public static void MeshAttach(GameObject charObject, Texture skinTexture)
  {
    Transform[] charTransforms = charObject.GetComponentsInChildren<Transform>();
    foreach (Transform trs in charTransforms)
    {
      MeshRenderer meshRenderer = trs.GetComponent<MeshRenderer>();
      if (meshRenderer)
      {
        meshRenderer.material.shader = Shader.Find("Aiming/CharacterTexture");
        meshRenderer.material.mainTexture = skinTexture;
      }
    }
  }

  public static void SkinnedMeshAttach(GameObject charObject, Texture skinTexture)
  {
    Transform[] charTransforms = charObject.GetComponentsInChildren<Transform>();
    foreach (Transform trs in charTransforms)
    {
      SkinnedMeshRenderer meshRenderer = trs.GetComponent<SkinnedMeshRenderer>();

      if (meshRenderer)
      {
        meshRenderer.material.shader = Shader.Find("Aiming/CharacterTexture");
        meshRenderer.material.mainTexture = skinTexture;
      }
    }
  }
}
