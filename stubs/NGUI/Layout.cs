// Stand-in for the NGUI toolkit's layout parts: UIGrid (lays its children out in cells),
// UIScrollView, UIDragScrollView, UICenterOnChild and UIViewport. Nothing is drawn or dragged.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// UIGrid lays the children from GetChildList out in rows or columns of maxPerLine cells, on Start
/// and on the Update after repositionNow is set; the scroll and centring classes mostly just keep
/// their settings and callbacks.
/// </summary>
public class UIGrid : UIWidgetContainer
{
	public delegate void OnReposition();
	public enum Arrangement { Horizontal, Vertical }
	public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive;
	public OnReposition onReposition;
	public System.Comparison<Transform> onCustomSort;

	/// <summary>Asks for a reposition on the next Update.</summary>
	public bool repositionNow { set { if (value) enabled = true; } }

	public List<Transform> GetChildList()
	{
		var list = new List<Transform>();
		foreach (Transform t in transform)
			if (!hideInactive || t.gameObject.activeInHierarchy) list.Add(t);
		if (sorting != Sorting.None)
		{
			if (sorting == Sorting.Alphabetic) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
			else if (sorting == Sorting.Horizontal) list.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
			else if (sorting == Sorting.Vertical) list.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
			else if (onCustomSort != null) list.Sort(onCustomSort);
		}
		return list;
	}

	public bool RemoveChild(Transform t)
	{
		List<Transform> list = GetChildList();
		if (!list.Remove(t)) return false;
		ResetPosition(list);
		return true;
	}

	void Start()
	{
		Reposition();
		enabled = false;
	}

	void Update()
	{
		Reposition();
		enabled = false;
	}

	public void Reposition()
	{
		ResetPosition(GetChildList());
		if (onReposition != null) onReposition();
	}

	void ResetPosition(List<Transform> list)
	{
		int x = 0, y = 0;
		foreach (Transform t in list)
		{
			float depth = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal ? new Vector3(cellWidth * x, -cellHeight * y, depth) : new Vector3(cellWidth * y, -cellHeight * x, depth);
			if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
		}
	}
}

public class UIScrollView : MonoBehaviour
{
	public delegate void OnDragNotification();

	public bool disableDragIfFits;
	public float momentumAmount = 35f;
	public float scrollWheelFactor = 0.25f;
	public UIProgressBar verticalScrollBar;
	public OnDragNotification onDragFinished;

	public UIPanel panel { get { return GetComponent<UIPanel>(); } }

	/// <summary>Scrolls to the given place (0 to 1 on each axis), and moves the scroll bar there when asked.</summary>
	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		// Only the vertical scroll bar's value changes in this stub, while NGUI's SetDragAmount
		// also moves the panel's content to the place asked.
		if (updateScrollbars && verticalScrollBar != null) verticalScrollBar.value = y;
	}

	public void ResetPosition() { SetDragAmount(0f, 0f, true); }

	/// <summary>Moves the content to where the scroll bars stand; the content is not drawn.</summary>
	public void UpdatePosition() { }
}

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
}

public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);
	public OnCenterCallback onCenter;

	public void CenterOn(Transform target)
	{
		if (onCenter != null) onCenter(target != null ? target.gameObject : null);
	}
}

public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
}
