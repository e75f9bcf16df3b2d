// Stand-in for the NGUI toolkit's widgets: UIRect, UIWidget, UIBasicSprite, UISprite, UI2DSprite,
// UITexture, UILabel, UIPanel, UIRoot, UIDrawCall. They keep what the code sets on them (text,
// colour, alpha, sprite name, size, fill); nothing is drawn.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }
	public UIRect parent { get { return transform.parent == null ? null : transform.parent.GetComponentInParent<UIRect>(); } }
}

public class UIWidget : UIRect
{
	Color m_color = Color.white;
	int m_width = 100, m_height = 100;
	public int depth;

	public Color color { get { return m_color; } set { m_color = value; } }
	public override float alpha { get { return m_color.a; } set { m_color.a = value; } }
	public int width { get { return m_width; } set { m_width = Mathf.Max(2, value); } }
	public int height { get { return m_height; } set { m_height = Mathf.Max(2, value); } }
	public void SetDimensions(int w, int h) { width = w; height = h; }
	/// <summary>Nothing is drawn, so no widget has a draw call.</summary>
	public UIDrawCall drawCall { get { return null; } }
	/// <summary>The corners in world space (bottom-left, top-left, top-right, bottom-right), centred on the transform.</summary>
	public Vector3[] worldCorners
	{
		get
		{
			float x = m_width * 0.5f, y = m_height * 0.5f;
			return new[] { transform.TransformPoint(-x, -y, 0f), transform.TransformPoint(-x, y, 0f), transform.TransformPoint(x, y, 0f), transform.TransformPoint(x, -y, 0f) };
		}
	}
	public virtual void MakePixelPerfect() { }
}

public abstract class UIBasicSprite : UIWidget
{
	float m_fillAmount = 1f;
	public float fillAmount { get { return m_fillAmount; } set { m_fillAmount = Mathf.Clamp01(value); } }
}

public class UISprite : UIBasicSprite
{
	public string spriteName;
}

public class UI2DSprite : UIBasicSprite
{
	public Sprite sprite2D;
}

public class UITexture : UIBasicSprite
{
	public Texture mainTexture;
}

public class UILabel : UIWidget
{
	string m_text = "";
	public Color effectColor = Color.black;
	public int maxLineCount;
	public string text { get { return m_text; } set { m_text = value ?? ""; } }
	public void UpdateNGUIText() { }
}

public class UIPanel : UIRect
{
	float m_alpha = 1f;
	public UIDrawCall.Clipping clipping = UIDrawCall.Clipping.None;
	public Vector4 baseClipRegion;
	public Vector2 clipOffset;
	public int startingRenderQueue = 3000;
	public override float alpha { get { return m_alpha; } set { m_alpha = Mathf.Clamp01(value); } }
	/// <summary>The clip region when clipping, else the size of the UI root the panel lies under.</summary>
	public float width { get { UIRoot r = GetComponentInParent<UIRoot>(); return clipping != UIDrawCall.Clipping.None || r == null ? baseClipRegion.z : r.manualWidth; } }
	public float height { get { UIRoot r = GetComponentInParent<UIRoot>(); return clipping != UIDrawCall.Clipping.None || r == null ? baseClipRegion.w : r.manualHeight; } }
}

public class UIRoot : MonoBehaviour
{
	public int manualWidth = 1280;
	public int manualHeight = 720;
}

public class UIDrawCall : MonoBehaviour
{
	public enum Clipping { None = 0, TextureMask = 1, SoftClip = 3, ConstrainButDontClip = 4 }
	public int finalRenderQueue;
}
