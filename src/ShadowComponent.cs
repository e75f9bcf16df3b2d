/*
 * Puts a blob shadow under a character and keeps it following the hips every frame. Attach finds
 * the hips and an optional size marker under fixed child paths, creates the shadow prefab under
 * the target, sets the base size and records a height reference. Update then hides the shadow when
 * the hips drop below zero or the component is inactive, moves it under the hips, and shrinks it
 * as the hips rise. Update does nothing until Attach succeeds.
 */
using UnityEngine;

[RequireComponent(typeof(ShadowComponent))]
public class ShadowComponent : MonoBehaviour
{
    public Transform m_hips = null;
    public GameObject m_shadow = null;
    float m_size;

    bool m_isActive = false;

    float			m_y = 5f;
    float			SHADOW_SCALE_MIN = 0.3f;
    float			SHADOW_Y = 0.03125f;

    void Awake()
    {
    }

    // Update is called once per frame
    public void Update()
    {
        if (m_shadow == null || m_hips == null)
        {
            return;
        }

        if (m_hips.position.y < 0 || m_isActive == false)
        {
            m_shadow.SetActive(false);
        }
        else if (!m_shadow.activeSelf)
        {
            m_shadow.SetActive(true);
        }

        if (m_shadow != null)
        {
            // Only x and z follow the hips; the shadow keeps its own local height.
            m_shadow.transform.localPosition = new Vector3(m_hips.localPosition.x, m_shadow.transform.localPosition.y, m_hips.localPosition.z);
			// 透視的縮小
			float y = (m_y-m_hips.position.y)/m_y;
			// The factor (m_y minus hips height) / m_y is clamped to 0.3 through 1; with m_y at 6
			// and the hips at 3, it is 0.5, so the shadow is drawn at half size.
			if( y >= 1 ) y = 1;
			if( y < SHADOW_SCALE_MIN ) y = SHADOW_SCALE_MIN;
            m_shadow.transform.localScale = Vector3.one * (float)(m_size * y);
        }
    }

    public bool Attach(GameObject target, float size)
    {
        if (target == null) return false;

        m_hips = target.transform.Find("root/hips");
        //  不明なGameObject
        if (m_hips == null)
            return false;

        m_shadow = GameObject.Instantiate((GameObject)Resources.Load("System/Shadow1")) as GameObject;
        m_shadow.name = "Shadow";
        m_shadow.transform.parent = target.transform;

        // 影を足元に配置
        m_shadow.transform.localPosition = Vector3.up * (float)SHADOW_Y;

        //  影の幅
        Transform hit = target.transform.Find("root/hit_shadow");
        if (hit != null)
        {
            // The marker's x scale divided by 100 gives the size, so 150 gives 1.5.
            m_size = (float)(hit.transform.localScale.x / 100);
            m_shadow.transform.localScale = Vector3.one * m_size;
        }
        else
        {
            m_size = size;
            m_shadow.transform.localScale = Vector3.one * size;
        }

		// m_y becomes 5 plus the hips height at attach time; it is never reset, so a second Attach
		// adds to it again.
		m_y += m_hips.transform.position.y;
		
        m_isActive = true;
        return true;
    }

    public void Detach()
    {
        if (m_shadow == null)
        {
            return;
        }

        // Unity treats the destroyed object as null afterwards, so Update returns early from the
        // next frame on.
        GameObject.Destroy(m_shadow);
    }

    public void SetActive(bool flag)
    {
        if (m_shadow == null)
        {
            return;
        }

        // Has no effect before Attach, since it returns while there is no shadow.
        m_isActive = flag;
    }

    public void SetParent(Transform parent)
    {
        m_shadow.transform.parent = parent;
    }
}
