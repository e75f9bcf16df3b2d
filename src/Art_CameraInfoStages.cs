/*
 * Stores camera data entries that two different camera enums index into, along with group ids and
 * scene path strings for the camera position and target.
 */
using UnityEngine;

public class Art_CameraInfoStages : MonoBehaviour {

    public CameraData[] cameraDatas;

    public int laneGroupId;
    public int arenaIntervalGroupId; //時間管理のグループId

    public string cameraPath = "WorldRoot/cameraGroup/MainCameraPosition";
    public string targetPath = "WorldRoot/cameraGroup/MainCameraTarget";

    public CameraData getCameraData(LANRIVEX.Task.eCAMERAINDEX cameraPos)
    {
        // An index at or past the array length returns null instead of throwing.
        if ((int)cameraPos >= cameraDatas.Length)
        {
            return null;
        }
        return cameraDatas[(int)cameraPos];
    }

    public CameraData getArenaCameraData(LANRIVEX.Task.eARENACAMERAINDEX cameraPos)
    {
        if ((int)cameraPos >= cameraDatas.Length)
        {
            return null;
        }
        return cameraDatas[(int)cameraPos];
    }

}
