/*
 * Coroutine helpers that load player and NPC model prefabs through G.dataloadManager, instantiate
 * them, and dress them with body textures, parts, weapons, shadows and mask effects. Public
 * loaders chain private coroutines: LoadPlayerModelAsset resolves a prefab name,
 * LoadPlayerModelInstance instantiates it, and the public method repairs materials and passes the
 * result to a callback. Results move between coroutines through captured locals set in callbacks,
 * so each StartCoroutine is yielded before its local is read. The part and weapon methods re-check
 * unitObject after loading, because a destroyed Unity object compares equal to null once the wait
 * is over.
 */
using LANRIVEX.Tables;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace LANRIVEX.Units
{
  public static class ViewLoadUtils
  {
    /// <summary>
    /// Loads and instantiates the player model for primeId. A missing model throws
    /// ArgumentException inside the coroutine instead of calling onComplete with null.
    /// </summary>
    public static IEnumerator LoadBodyPart(uint primeId, Action<GameObject> onComplete)
    {
      GameObject unitObject = null;

      yield return G.dataloadManager.StartCoroutine(
        LoadPlayerModelInstance(
          primeId,
          (GameObject objectInstance) => { unitObject = objectInstance; }
        )
      );

      if (unitObject == null)
      {
        var message = "PlayerModel: object is null";
        throw new ArgumentException(message);
      }

      G.dataloadManager.RepairMaterialOfInstantiatedObject(unitObject);
      onComplete(unitObject);
    }

    /// <summary>
    /// Same flow as LoadBodyPart, keyed by class and battle flag. This asset path has no
    /// default-color retry.
    /// </summary>
    public static IEnumerator LoadPrimeBody(eCLASS classCode, bool isBattle, Action<GameObject> onComplete)
    {
      GameObject unitObject = null;

      yield return G.dataloadManager.StartCoroutine(
        LoadPlayerModelInstance(
          classCode,
          isBattle,
          (GameObject objectInstance) => { unitObject = objectInstance; }
        )
      );

      if (unitObject == null)
      {
        var message = "PlayerModel: object is null";
        throw new ArgumentException(message);
      }

      G.dataloadManager.RepairMaterialOfInstantiatedObject(unitObject);
      onComplete(unitObject);
    }

    /// <summary>
    /// Takes the main texture of the item model's first skinned renderer and applies it to every
    /// skinned renderer on unitObject, then destroys the temporary item instance. Failures only log
    /// a warning and end the coroutine.
    /// </summary>
    public static IEnumerator AttachBody(GameObject unitObject, uint itemid)
    {
      GameObject charObject = null;

      yield return G.dataloadManager.StartCoroutine(LoadPlayerModelInstance(itemid, (GameObject objectInstance) =>
      {
        charObject = objectInstance;
      }));

      if (charObject == null)
      {
        TriLogger.LogWarning("not instantiate:" + itemid.ToString());
        yield break;
      }

      G.dataloadManager.RepairMaterialOfInstantiatedObject(charObject);
      var skin = charObject.GetComponentInChildren<SkinnedMeshRenderer>();

      if (skin == null)
      {
        TriLogger.LogWarning("not found skinned meshrenderer:" + itemid.ToString());
        yield break;
      }

      SkinAttacher.SkinnedMeshAttach(unitObject, skin.material.mainTexture);

      GameObject.Destroy(charObject);
    }

    /// <summary>
    /// Every exit path calls onComplete with a hair type, so callers can carry that type between
    /// calls. A Head part sets the type, and a later Hair call uses it to choose the hair node
    /// variant. A partsId of 0 removes the node instead of loading anything.
    /// </summary>
    public static IEnumerator AttachBodyParts(
      GameObject unitObject, 
      uint partsId, 
      string nodeName, 
      eHAIRTYPE hairType, 
      Action<eHAIRTYPE> onComplete
    ){
      if (unitObject == null)
      {
        onComplete(hairType);
        yield break;
      }

      if (partsId == 0)
      {
        BodyAttacher.DetachParts(unitObject, nodeName);
        onComplete(hairType);
        yield break;
      }

      GameObject partsBase = null;
      yield return G.dataloadManager.StartCoroutine(LoadPlayerModelAsset(partsId, (GameObject objectAsset) =>
      {
        partsBase = objectAsset;
      }));

      if (partsBase == null)
      {
        TriLogger.LogWarning("not instantiate:" + partsId.ToString());
        onComplete(hairType);
        yield break;
      }
      else if (unitObject == null)
      {
        partsBase = null;
        onComplete(hairType);
        yield break;
      }

      var partsObject = GameObject.Instantiate(partsBase);
      G.dataloadManager.RepairMaterialOfInstantiatedObject(partsObject);

      var keyNodeName = nodeName;

      if (nodeName == "Head")
      {
        keyNodeName = "Head_Full";

        // The scan has no break, so if several marker nodes exist, the last in hierarchy order
        // decides. With no marker, keyNodeName stays Head_Full and hairType keeps its incoming
        // value. Example: a head containing only Head_Half yields HALF and Head_Half.
        var partsTransforms = partsObject.GetComponentsInChildren<Transform>();

        foreach (var partsTransform in partsTransforms)
        {
          if (partsTransform.name == "Head_Full")
          {
            hairType = eHAIRTYPE.FULL;
            keyNodeName = "Head_Full";
          }
          else if (partsTransform.name == "Head_Half")
          {
            hairType = eHAIRTYPE.HALF;
            keyNodeName = "Head_Half";
          }
          else if (partsTransform.name == "Head_None")
          {
            hairType = eHAIRTYPE.DFLT;
            keyNodeName = "Head_None";
          }
        }

        TriLogger.Log("SetHairType:" + hairType);
      }
      else if (nodeName == "Hair")
      {
        // Maps the hair type from an earlier Head attach to the matching hair node; any other
        // value falls back to Hair_Full.
        keyNodeName = "Hair_Full";

        if (hairType == eHAIRTYPE.FULL)
        {
          keyNodeName = "Hair_Full";
        }
        else if (hairType == eHAIRTYPE.HALF)
        {
          keyNodeName = "Hair_Half";
        }
        else if (hairType == eHAIRTYPE.DFLT)
        {
          keyNodeName = "Hair_None";
        }
      }

      if (nodeName == "Hair")
      {
        // Both attach paths receive the prefab asset and create their own instances. partsObject
        // is used only for the texture lookup below and is destroyed afterwards.
        BodyAttacher.AttachHairParts(unitObject, partsBase, keyNodeName);
      }
      else
      {
        // The texture comes from the first MeshRenderer found in the instantiated copy, and
        // AttachParts applies it to its own new instance.
        var mesh = partsObject.GetComponentInChildren<MeshRenderer>();

        if (mesh == null)
        {
          GameObject.Destroy(partsObject);
          TriLogger.LogWarning("not found mesh renderer:" + partsId.ToString());
          onComplete(hairType);
          yield break;
        }

        BodyAttacher.AttachParts(unitObject, partsBase, keyNodeName, mesh.material.mainTexture);
      }

      GameObject.Destroy(partsObject);
      onComplete(hairType);
    }

    /// <summary>
    /// Null-guarded entry to BodyAttacher.CombinePartsMesh; call it after the face and hair parts
    /// are attached.
    /// </summary>
    public static void CombinePartsMesh(GameObject unitObject)
    {
      if (unitObject == null)
      {
        return;
      }

      BodyAttacher.CombinePartsMesh(unitObject);
    }

    public static IEnumerator EquipWeapon(GameObject unitObject, uint weaponId)
    {
      if (unitObject == null)
      {
        yield break;
      }

      // Existing weapons are detached before the id check, so a weaponId of 0 simply unequips.
      WeaponAttacher.Detach(unitObject);

      if (weaponId == 0)
      {
        yield break;
      }

      GameObject weaponBase = null;
      yield return G.dataloadManager.StartCoroutine(LoadPlayerModelAsset(weaponId, (GameObject assetObject) =>
      {
        weaponBase = assetObject;
      }));

      if (unitObject == null)
      {
        weaponBase = null;
        yield break;
      }

      // A null callback here means no model registration, unlike EquipWeaponModel.
      WeaponAttacher.Attach(unitObject, weaponBase, null);
    }

    /// <summary>
    /// Loads one weapon asset and attaches it. The two GameObjects that WeaponAttacher.Attach
    /// passes back go to addWeaponModel together with the weapon's model id.
    /// </summary>
    private static IEnumerator EquipWeaponModel(
      GameObject unitObject,
      uint weaponId,
      Action<uint, GameObject, GameObject> addWeaponModel
    )
    {
      GameObject weaponBase = null;
      yield return G.dataloadManager.StartCoroutine(LoadPlayerModelAsset(weaponId, (GameObject assetObject) =>
      {
        weaponBase = assetObject;
      }));

      if (unitObject == null)
      {
        weaponBase = null;
        yield break;
      }

      WeaponAttacher.Attach(
        unitObject,
        weaponBase,
        (GameObject l, GameObject r) => { addWeaponModel(WeaponIdToModelId(weaponId), l, r); }
      );
    }

    public static IEnumerator EquipMultipleWeapon(
      GameObject unitObject, 
      uint[] weaponIds,
      Action<uint, GameObject, GameObject> addWeaponModel
    )
    {
      if (unitObject == null)
      {
        yield break;
      }

      // Keeps one weapon per model id (id/100). Example: ids {1200, 1201, 1300} load 1200 and 1300.
      List<uint> existWeaponId = new List<uint>();

      var preEquipIds = new List<uint>();
      foreach (var weaponId in weaponIds)
      {
        var modelId = WeaponIdToModelId(weaponId);
        if (!existWeaponId.Exists((uint id) => id == modelId))
        {
          existWeaponId.Add(modelId);
          preEquipIds.Add(weaponId);
        }
      }

      // Detach runs once, before any loading. The weapons then load in array order, each yield
      // finishing before the next load begins.
      WeaponAttacher.Detach(unitObject);

      foreach (var equipingId in preEquipIds)
      {
        yield return G.dataloadManager.StartCoroutine(
          EquipWeaponModel(unitObject, equipingId, addWeaponModel)
        );
      }
    }

    /// <summary>
    /// scale multiplies the prefab's own localScale, so 2 on a prefab scaled 1.5 gives 3.
    /// </summary>
    private static IEnumerator LoadShape(byte mType, byte mModel, byte mColor, float scale, Action<GameObject> onComplete)
    {
      GameObject unitObject = null;
      yield return G.dataloadManager.StartCoroutine(
        LoadNPCModelInstance(
          mType,
          mModel,
          mColor,
          (GameObject loadedInstance) => { unitObject = loadedInstance; }
        )
      );

      if (unitObject == null)
      {
        var message = "MonsterModel: object is null";
        throw new ArgumentException(message);
      }

      G.dataloadManager.RepairMaterialOfInstantiatedObject(unitObject);
      unitObject.transform.localScale = unitObject.transform.localScale * scale;
      onComplete(unitObject);
    }

    public static IEnumerator LoadMonster(byte mType, byte mModel, byte mColor, float scale, Action<GameObject> onComplete)
    {
      GameObject unitObject = null;
      yield return G.dataloadManager.StartCoroutine(LoadShape(mType, mModel, mColor, scale, (GameObject instanceObject) =>
      {
        unitObject = instanceObject;
      }));

      // Relays the instance received from LoadShape unchanged.
      onComplete(unitObject);
    }

    /// <summary>
    /// Instantiates the Resources prefab System/Shadow1 under the unit and positions it at
    /// effectRoot's x and z with a fixed y. Each of its meshes gets a new shadow-shader material
    /// tinted shadowColor. Returns null if either object is missing.
    /// </summary>
    public static GameObject AttachShadow(
      GameObject unitObject, 
      GameObject effectRoot, 
      Color shadowColor,
      float shadowSize
    ){
      if (unitObject == null)
      {
        return null;
      }

      if (effectRoot == null)
      {
        return null;
      }

      GameObject shadowObject = GameObject.Instantiate((GameObject)Resources.Load("System/Shadow1"));
      shadowObject.name = "Shadow";
      // Assigning parent keeps the world position, but localPosition is overwritten right after.
      shadowObject.transform.parent = unitObject.transform;

      if (effectRoot != null)
      {
        shadowObject.transform.localPosition = new Vector3(
          effectRoot.transform.localPosition.x,
          0.03125f,
          effectRoot.transform.localPosition.z
        );
      }
      else
      {
        shadowObject.transform.localPosition = Vector3.up * 0.03125f;
      }

      // Sizes of 1 or below leave the prefab's scale untouched, so the shadow can only be
      // enlarged.
      if (shadowSize > 1)
      {
        shadowObject.transform.localScale = Vector3.one * shadowSize;
      }

      var meshes = shadowObject.GetComponentsInChildren<MeshRenderer>();

      foreach (var mesh in meshes)
      {
        mesh.material = new Material(Shader.Find("Aiming/CharacterShadow"));
        mesh.material.color = shadowColor;
      }

      return shadowObject;
    }

    /// <summary>
    /// Applies the mask settings to every renderer's materials, setting only the shader properties
    /// each material declares. Reading renderer.materials yields per-renderer instances, so shared
    /// materials are left unchanged.
    /// </summary>
    public static void ChangeMask(GameObject unitObject, CharacterMaskEffect maskEffect)
    {
      var renderers = unitObject.GetComponentsInChildren<Renderer>();
      foreach (var renderer in renderers)
      {
        foreach (var mat in renderer.materials)
        {
          if (mat.HasProperty("_Scroll"))
          {
            mat.SetFloat("_Scroll", maskEffect.scrollPower);
          }

          if (mat.HasProperty("_UVy"))
          {
            mat.SetFloat("_UVy", maskEffect.uvY);
          }

          if (mat.HasProperty("_Tiles"))
          {
            mat.SetFloat("_Tiles", maskEffect.tiles);
          }

          if (mat.HasProperty("_EfxColor"))
          {
            mat.SetColor("_EfxColor", maskEffect.color);
          }
        }
      }
    }

    /// <summary>
    /// Tries the id's own asset name first, then DataPathManager's default-color name for the same
    /// id. onComplete gets null only when both loads fail.
    /// </summary>
    static IEnumerator LoadPlayerModelAsset(uint id, Action<GameObject> onComplete)
    {
      string prefabName = DataPathManager.PlayerModelAssetName(id);

      GameObject partsBase = null;

      yield return G.dataloadManager.StartCoroutine(G.dataloadManager.LoadAsGameObjectAsync(
        prefabName,
        (GameObject assetObject) =>
        {
          partsBase = assetObject;
        }
      ));

      if (partsBase == null)
      {
        TriLogger.LogWarning("Not found partsBase(" + prefabName + "), so use dummy model...");

        prefabName = DataPathManager.DefaultColorPlayerModelAssetName(id);

        yield return G.dataloadManager.StartCoroutine(G.dataloadManager.LoadAsGameObjectAsync(
          prefabName,
          (GameObject assetObject) =>
          {
            partsBase = assetObject;
          }
        ));
      }

      onComplete(partsBase);
    }

    static IEnumerator LoadPlayerModelAsset(eCLASS classCode, bool isBattle, Action<GameObject> onComplete)
    {
      string prefabName = DataPathManager.PlayerModelAssetName(classCode, isBattle);

      GameObject partsBase = null;

      yield return G.dataloadManager.StartCoroutine(G.dataloadManager.LoadAsGameObjectAsync(
        prefabName,
        (GameObject assetObject) =>
        {
          partsBase = assetObject;
        }
      ));

      onComplete(partsBase);
    }

    /// <summary>
    /// Integer division drops the last two digits, so weapon 1234 maps to model 12.
    /// </summary>
    public static uint WeaponIdToModelId(uint weaponId)
    {
      return weaponId / 100;
    }

    static IEnumerator LoadPlayerModelInstance(uint id, Action<GameObject> onComplete)
    {
      GameObject loadedAsset = null;

      yield return G.dataloadManager.StartCoroutine(
        LoadPlayerModelAsset(
          id,
          asset => { loadedAsset = asset; }
        )
      );

      // Instantiates only when an asset loaded; otherwise the callback receives null.
      onComplete(loadedAsset == null ? null : GameObject.Instantiate(loadedAsset));
      yield break;
    }

    static IEnumerator LoadPlayerModelInstance(eCLASS classCode, bool isBattle, Action<GameObject> onComplete)
    {
      GameObject loadedAsset = null;

      yield return G.dataloadManager.StartCoroutine(
        LoadPlayerModelAsset(
          classCode,
          isBattle,
          asset => { loadedAsset = asset; }
        )
      );

      onComplete(loadedAsset == null ? null : GameObject.Instantiate(loadedAsset));
      yield break;
    }

    /// <summary>
    /// Falls back to color 0 of the same type and model when the colored prefab is missing.
    /// </summary>
    static IEnumerator LoadNPCModelInstance(byte mType, byte mModel, byte mColor, Action<GameObject> onComplete)
    {
      string prefabName = DataPathManager.NpcModelAssetName(mType, mModel, mColor);
      TriLogger.Log("load monster:" + prefabName);
      GameObject monsterBase = null;

      yield return G.dataloadManager.StartCoroutine(G.dataloadManager.LoadAsGameObjectAsync(
        prefabName,
        (GameObject loadedAsset) =>
        {
          monsterBase = loadedAsset;
        }
      ));

      if (monsterBase == null)
      {
        TriLogger.LogWarning("Not found monsterBase, so use dummy model...:" + prefabName);

        prefabName = DataPathManager.NpcModelAssetName(mType, mModel, 0);

        yield return G.dataloadManager.StartCoroutine(G.dataloadManager.LoadAsGameObjectAsync(
          prefabName,
          (GameObject loadedAsset) =>
          {
            monsterBase = loadedAsset;
          }
        ));
      }

      onComplete(GameObject.Instantiate(monsterBase));
    }
  }
}
