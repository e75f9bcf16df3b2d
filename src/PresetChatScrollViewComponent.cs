/*
 * Tracks the selected preset page and scrolls to it: SetPage highlights the page's registered
 * toggle and centres the page with UICenterOnChild, and a drag that centres a different page calls
 * SetPage as well. Pages are matched by their PageIndex, not by their position in Pages.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class PresetChatScrollViewComponent : MonoBehaviour
{
    private const string activePageIndexSpriteName = "spr_pages_current";
    private const string notActivePageIndexSpriteName = "spr_pages_bg";

    public List<PresetChatPageComponent> Pages = new List<PresetChatPageComponent>();

    private int currentPageIndex = 0;
    private Dictionary<int, UIToggle> m_Toggles = new Dictionary<int, UIToggle>();

    /// <summary>
    /// When not assigned in the inspector, the swipe arrows are found by name among the parent's
    /// children on first access.
    /// </summary>
    [SerializeField] private GameObject _leftArrow;
    [SerializeField] private GameObject _rightArrow;
    private GameObject LeftArrow
    {
        get
        {
            if (_leftArrow == null)
            {
                _leftArrow = transform.parent.FindChild("Spr_swipeLeft").gameObject;
            }
            return _leftArrow;
        }
    }
    private GameObject RightArrow
    {
        get
        {
            if (_rightArrow == null)
            {
                _rightArrow = transform.parent.FindChild("Spr_swipeRight").gameObject;
            }
            return _rightArrow;
        }
    }

    private PresetChatPageComponent CurrentPage
    {
        get
        {
            // Out-of-range indexes wrap around: past the end goes to 0, and below 0 goes to the
            // last page.
            if (currentPageIndex >= Pages.Count)
            {
                currentPageIndex = 0;
            }
            else if (currentPageIndex < 0)
            {
                currentPageIndex = Pages.Count - 1;
            }
            return Pages.FirstOrDefault(item => item.PageIndex == currentPageIndex);
        }
    }

    private UICenterOnChild center;
    void Awake()
    {
        if (center == null)
        {
            center = gameObject.AddComponent<UICenterOnChild>();
        }
        // onCenter fires after a drag or a CenterOn call settles on a child.
        center.onCenter = OnDragPresetPages;
    }

    private void OnDragPresetPages(GameObject obj)
    {
        var page = obj.GetComponent<PresetChatPageComponent>();
        // The index check stops the CenterOn call in SetPage from re-entering SetPage for the page
        // just chosen.
        if (page != null && currentPageIndex != page.PageIndex)
        {
            SetPage(page.PageIndex);
        }
    }

    public void SetToggle(int page, UIToggle toggle)
    {
        // The first toggle registered for a page is kept, and later ones are ignored.
        if (m_Toggles.ContainsKey(page))
        {
            return;
        }
        m_Toggles.Add(page, toggle);
    }

    /// <summary>
    /// Clamps the stored index to the pages that exist; the toggle and the scroll target use
    /// the clamped index.
    /// </summary>
    public void SetPage(int page)
    {
        // Re-selecting the current page plays no sound and does not re-centre.
        if (page == currentPageIndex)
        {
            return;
        }
        G.audioManager.PlaySE(AudioEnum.SE.System_Next, eSOUNDPRIORITY.SYSTEM_SE);
        // 古いページのボタン状態を変更
        if (m_Toggles.ContainsKey(currentPageIndex))
        {
            m_Toggles[currentPageIndex].Set(false);
        }

        // 飛んできた値を併せて更新
        if (page >= Pages.Count)
        {
            // With four pages, SetPage(7) selects page 3 and SetPage(-2) selects page 0.
            currentPageIndex = Pages.Count - 1;
        }
        else if (page < 0)
        {
            currentPageIndex = 0;
        }
        else
        {
            currentPageIndex = page;
        }
        if (m_Toggles.ContainsKey(currentPageIndex))
        {
            m_Toggles[currentPageIndex].Set(true);
        }

        // 指定ページにスクロール
        var current = Pages.FirstOrDefault(item => item.PageIndex == currentPageIndex);
        center.CenterOn(current.transform);
    }
}
