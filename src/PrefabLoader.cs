/*
 * Loads camera, lane and interval prefabs from Resources by group id. The AnimationAttach methods
 * copy every clip from a camera-group prefab onto the given camera's Animation component. The load
 * methods destroy any existing object of the same component type and instantiate the new prefab
 * under the stage's camera group root. Then they return its component. Only loadCameraGroup
 * catches a failed load, and it falls back to a fixed camera group.
 */
using UnityEngine;
using LANRIVEX;
using LANRIVEX.Task;

public class PrefabLoader
{
  /// <summary>
  /// Returns the camera it was given, with each clip added under its state name. A missing prefab
  /// is only logged. Both the prefab and the camera need an Animation component.
  /// </summary>
  public static GameObject ArenaCameraAnimationAttach(ushort cameraGroupId, GameObject camera)
  {
    string siteDataPath = "System/ArenaCameras/1_CameraGroups/acg_" + NyIDParser.CameraGroupIdString(cameraGroupId);
    GameObject obj = (GameObject)Resources.Load(siteDataPath);
    TriLogger.Log("load animation:" + siteDataPath);
    if (obj == null)
    {
      TriLogger.Log("load error:" + siteDataPath);
      return camera;
    }
    Animation anm = obj.GetComponent<Animation>();
    foreach (AnimationState state in anm)
    {
      TriLogger.Log("add animation:" + state.name);
      camera.GetComponent<Animation>().AddClip(state.clip, state.name);
    }
    return camera;
  }
  /// <summary>
  /// Same as ArenaCameraAnimationAttach, but it loads from the non-arena cg_ path.
  /// </summary>
  public static GameObject CameraAnimationAttach(ushort cameraGroupId, GameObject camera)
  {
    string siteDataPath = "System/Cameras/1_CameraGroups/cg_" + NyIDParser.CameraGroupIdString(cameraGroupId);
    GameObject obj = (GameObject)Resources.Load(siteDataPath);
    TriLogger.Log("load animation:" + siteDataPath);
    if (obj == null) 
    {
      TriLogger.Log("load error:" + siteDataPath);
      return camera;
    }
    Animation anm = obj.GetComponent<Animation>();
    foreach (AnimationState state in anm)
    {
      TriLogger.Log("add animation:" + state.name);
      camera.GetComponent<Animation>().AddClip(state.clip, state.name);
    }
    return camera;
  }
  /// <summary>
  /// Instantiates a resource and parents it under the stage's camera group root when there is
  /// one; otherwise it is left at the scene root.
  /// </summary>
  static GameObject instantiateOnCameraGroup(string resourceName)
  {
    // If the resource is missing, Resources.Load returns null and Instantiate throws;
    // loadCameraGroup catches this.
    var go = (GameObject)GameObject.Instantiate(Resources.Load(resourceName));
    // The object is parented only when the stage task exists, has a camera group root entry, and
    // that entry is not null.
    if (G.g_stageTask == null)
      return go;

    if (!G.g_stageTask.m_objs.ContainsKey(eGOBJID.CAMERA_GROUP_ROOT))
      return go;

    if (G.g_stageTask.m_objs[eGOBJID.CAMERA_GROUP_ROOT] == null)
      return go;

    // Assigning transform.parent keeps the object's world position.
    go.transform.parent = G.g_stageTask.m_objs[eGOBJID.CAMERA_GROUP_ROOT].transform;
    return go;
  }
  public static Art_CameraInfoStages loadCameraGroup(ushort cameraGroupId)
  {
    string siteDataPath = "System/Cameras/1_CameraGroups/cg_" + NyIDParser.CameraGroupIdString(cameraGroupId);
    Art_CameraInfoStages obj = GameObject.FindObjectOfType<Art_CameraInfoStages>();
    // Destroy takes effect at the end of the frame, so the old and the new object both exist until
    // then.
    if (obj != null) GameObject.Destroy(obj.gameObject);
    try
    {
      var newObj = instantiateOnCameraGroup(siteDataPath);
      var info = newObj.GetComponent<Art_CameraInfoStages>();
      return info;
    }
    catch (System.Exception e)
    {
      // After logging, the method falls through to the fallback group.
      TriLogger.LogError("Load Camera Group 'cg_" + NyIDParser.CameraGroupIdString(cameraGroupId) + "' Failed. Exception:" + e);
    }
    //ErrorType0027の対策。
    //cameraGroupIdを利用しbundleを読み込む場合は、
    //基本的に直前にそのIDのbundleをData追加済のケースが多い。
    //よってLoadしようとしたCameraGroupが実は追加更新の途中で
    //存在しない、というケースをハンドルするため、
    //ロードできない場合はcg_00_002_00をロードするforce_pass。
    siteDataPath = "System/Cameras/1_CameraGroups/cg_00_002_00";
    // The fallback is outside the try, so a failure here reaches the caller.
    var newObj2 = instantiateOnCameraGroup(siteDataPath);
    var info2 = newObj2.GetComponent<Art_CameraInfoStages>();
    return info2;
  }

  public static Art_LanePosInfoStages loadLaneGroup(int laneGroupId)
  {
    var obj = GameObject.FindObjectOfType<Art_LanePosInfoStages>();
    if (obj != null) GameObject.Destroy(obj.gameObject);
    // {0:000} pads the id to three digits, so id 7 becomes lg_007.
    var siteDataPath = string.Format("System/Cameras/2_LaneGroups/lg_{0:000}", laneGroupId);
    var newObj = instantiateOnCameraGroup(siteDataPath);
    var info = newObj.GetComponent<Art_LanePosInfoStages>();
    return info;
  }

  public static Art_CharacterIntervalInfoStages loadIntervalGroup(int intervalGroupId)
  {
    var obj = GameObject.FindObjectOfType<Art_CharacterIntervalInfoStages>();
    if (obj != null) GameObject.Destroy(obj.gameObject);
    var siteDataPath = string.Format("System/Cameras/3_IntervalGroups/ig_{0:000}", intervalGroupId);
    var newObj = instantiateOnCameraGroup(siteDataPath);
    var info = newObj.GetComponent<Art_CharacterIntervalInfoStages>();
    return info;
  }

  /// <summary>
  /// Unlike loadCameraGroup, this has no fallback, so a missing prefab throws.
  /// </summary>
  public static Art_CameraInfoStages loadArenaCameraGroup(ushort cameraGroupId)
  {
    string siteDataPath = "System/ArenaCameras/1_CameraGroups/acg_" + NyIDParser.CameraGroupIdString(cameraGroupId);
    Art_CameraInfoStages obj = GameObject.FindObjectOfType<Art_CameraInfoStages>();
    if (obj != null) GameObject.Destroy(obj.gameObject);
    var newObj = instantiateOnCameraGroup(siteDataPath);
    var info = newObj.GetComponent<Art_CameraInfoStages>();
    return info;
  }

  public static Art_CharacterArenaIntervalInfoStages loadArenaIntervalGroup(int intervalGroupId)
  {
    var obj = GameObject.FindObjectOfType<Art_CharacterArenaIntervalInfoStages>();
    if (obj != null) GameObject.Destroy(obj.gameObject);
    // Same padding as above: id 12 becomes aig_012.
    var siteDataPath = string.Format("System/ArenaCameras/3_IntervalGroups/aig_{0:000}", intervalGroupId);
    var newObj = instantiateOnCameraGroup(siteDataPath);
    var info = newObj.GetComponent<Art_CharacterArenaIntervalInfoStages>();
    return info;
  }
}
