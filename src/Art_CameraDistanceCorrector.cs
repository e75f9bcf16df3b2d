/*
 * Moves this object along its local z axis on each physics step, based on the main camera's field
 * of view and aspect ratio. The camera is found by object name and looked up again on later steps
 * until it exists.
 */
using UnityEngine;

public class Art_CameraDistanceCorrector : MonoBehaviour
{
    private Camera m_camera;

    // 開始処理
    void Start()
    {
        m_camera = GetCamera();
    }

    // 定時処理
    void FixedUpdate()
    {
        if (m_camera == null)
        {
            m_camera = GetCamera();
        }
        if (m_camera != null)
        {
            CorrectionDistance();
        }
    }

    private Camera GetCamera()
    {
        GameObject obj = GameObject.Find("MainCamera");
        if (obj == null)
        {
            return null;
        }
        return obj.GetComponent<Camera>();
    }

    /// <summary> 距離補正 </summary>
    private void CorrectionDistance()
    {
        // The field of view is scaled by the gap between the current aspect and 0.6667. For
        // example, fov 60 with aspect 1.0 gives about 20, so z becomes about 4.27, and aspect
        // 0.6667 gives z 0.
        float aspectDifference = (m_camera.fieldOfView * m_camera.aspect) - (m_camera.fieldOfView * 0.6667f);
        float distanceZ = 0.2133f * aspectDifference;
        var pos = transform.localPosition;
        pos.z = distanceZ;
        transform.localPosition = pos;
    }
}
