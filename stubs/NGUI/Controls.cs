// Stand-in for the NGUI toolkit's controls: UICamera, UIWidgetContainer, UIButtonColor, UIButton,
// UIToggle, UIInput, UIPopupList, UIProgressBar, UISlider, UIScrollBar, UIEventTrigger,
// UIEventListener. They keep their state and call their EventDelegate lists as NGUI does (the
// "current" control is set during the call). A press arrives as NGUI's OnClick message
// (gameObject.SendMessage("OnClick")); nothing is drawn, so no screen point hits a widget.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	/// <summary>Whether a widget lies under the screen point: nothing is drawn, so none does.</summary>
	public static bool Raycast(Vector3 inPos) { return false; }
}

public class UIWidgetContainer : MonoBehaviour { }

public class UIButtonColor : UIWidgetContainer
{
	public enum State { Normal, Hover, Pressed, Disabled }

	public GameObject tweenTarget;
	protected State m_state = State.Normal;

	/// <summary>
	/// This only records the state; NGUI's also tweens the target widget's colour toward the colour
	/// of the new state.
	/// </summary>
	public virtual void SetState(State state, bool instant) { m_state = state; }
}

public class UIButton : UIButtonColor
{
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();
	bool m_isEnabled = true;
	string m_normalSprite;

	public bool isEnabled
	{
		// This stub keeps the enabled state as a flag of its own, whereas NGUI's button reads and
		// sets the enabled state of its collider, so an NGUI button with no enabled collider
		// counts as disabled.
		get { return enabled && m_isEnabled; }
		set
		{
			if (isEnabled == value) return;
			m_isEnabled = value;
			SetState(value ? State.Normal : State.Disabled, false);
		}
	}

	public string normalSprite
	{
		get { return m_normalSprite; }
		set
		{
			m_normalSprite = value;
			if (m_state == State.Normal) SetSprite(value);
		}
	}

	public override void SetState(State state, bool instant)
	{
		base.SetState(state, instant);
		if (state == State.Normal) SetSprite(m_normalSprite);
	}

	void SetSprite(string sp)
	{
		if (string.IsNullOrEmpty(sp)) return;
		UISprite sprite = (tweenTarget != null ? tweenTarget : gameObject).GetComponent<UISprite>();
		if (sprite != null) sprite.spriteName = sp;
	}

	void OnClick()
	{
		if (current == null && isEnabled)
		{
			current = this;
			EventDelegate.Execute(onClick);
			current = null;
		}
	}
}

public class UIToggle : UIWidgetContainer
{
	static readonly List<UIToggle> s_list = new List<UIToggle>();
	public static UIToggle current;

	public int group;
	public UIWidget activeSprite;
	public bool startsActive;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	bool m_isActive = true;
	bool m_started;

	public bool value
	{
		get { return m_started ? m_isActive : startsActive; }
		set
		{
			if (!m_started) startsActive = value;
			else if (group == 0 || value) Set(value);
		}
	}

	void OnEnable() { s_list.Add(this); }
	void OnDisable() { s_list.Remove(this); }

	void Start()
	{
		if (m_started) return;
		m_isActive = !startsActive;
		m_started = true;
		Set(startsActive);
	}

	void OnClick() { if (enabled) value = !value; }

	public void Set(bool state) { Set(state, true); }
	public void Set(bool state, bool notify)
	{
		if (!m_started)
		{
			m_isActive = state;
			startsActive = state;
			if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;
		}
		else if (m_isActive != state)
		{
			if (group != 0 && state)
				foreach (UIToggle cb in s_list.ToArray())
					if (cb != this && cb.group == group) cb.Set(false);
			m_isActive = state;
			if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;
			if (notify && current == null)
			{
				current = this;
				EventDelegate.Execute(onChange);
				current = null;
			}
		}
	}
}

public class UIInput : MonoBehaviour
{
	public enum KeyboardType { Default = 0, ASCIICapable = 1, NumbersAndPunctuation = 2, URL = 3, NumberPad = 4, PhonePad = 5, NamePhonePad = 6, EmailAddress = 7 }
	public enum OnReturnKey { Default, Submit, NewLine }

	public static UIInput current;
	static UIInput s_selection;

	public UILabel label;
	public int characterLimit;
	public KeyboardType keyboardType = KeyboardType.Default;
	public OnReturnKey onReturnKey = OnReturnKey.Default;
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	string m_value = "";
	string m_defaultText;

	public string defaultText
	{
		get { Init(); return m_defaultText; }
		set { Init(); m_defaultText = value; UpdateLabel(); }
	}

	public string value
	{
		get { return m_value; }
		set
		{
			Init();
			if (value == null) value = "";
			if (m_value == value) return;
			m_value = value;
			UpdateLabel();
			current = this;
			EventDelegate.Execute(onChange);
			current = null;
		}
	}

	/// <summary>Whether the input has the keyboard focus, which NGUI's OnSelect message gives and takes.</summary>
	public bool isSelected { get { return s_selection == this; } }
	void OnSelect(bool selected)
	{
		if (selected) s_selection = this;
		else if (s_selection == this) s_selection = null;
	}

	void Init() { if (m_defaultText == null) m_defaultText = label != null ? label.text : ""; }
	void UpdateLabel() { if (label != null) label.text = string.IsNullOrEmpty(m_value) ? m_defaultText : m_value; }

	/// <summary>What the return key does when the input takes it: the value goes to onSubmit.</summary>
	public void Submit()
	{
		if (!gameObject.activeInHierarchy) return;
		current = this;
		EventDelegate.Execute(onSubmit);
		current = null;
	}
}

public class UIPopupList : UIWidgetContainer
{
	public static UIPopupList current;
	/// <summary>Whether a popup's list is open: the list is never drawn, so none is.</summary>
	public static bool isOpen { get { return false; } }

	public List<string> items = new List<string>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	string m_selectedItem;

	public string value
	{
		get { return m_selectedItem; }
		set
		{
			if (m_selectedItem == value) return;
			m_selectedItem = value;
			if (m_selectedItem == null) return;
			UIPopupList old = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = old;
		}
	}

	public void Clear() { items.Clear(); }
	public void AddItem(string text) { items.Add(text); }
}

public class UIProgressBar : UIWidgetContainer
{
	public enum FillDirection { LeftToRight, RightToLeft, BottomToTop, TopToBottom }

	public static UIProgressBar current;

	public UIWidget foregroundWidget;
	public UIWidget backgroundWidget;
	public FillDirection fillDirection = FillDirection.LeftToRight;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	float m_value = 1f;

	public float value
	{
		get { return m_value; }
		set
		{
			float val = Mathf.Clamp01(value);
			if (m_value == val) return;
			// Only the value is kept: NGUI's progress bar also fills or resizes foregroundWidget
			// to match, and this stub never changes that widget.
			m_value = val;
			if (current != null || !isActiveAndEnabled) return;
			current = this;
			EventDelegate.Execute(onChange);
			current = null;
		}
	}
}

public class UISlider : UIProgressBar { }

public class UIScrollBar : UISlider { }

public class UIEventTrigger : MonoBehaviour
{
	static UIEventTrigger s_current;
	public List<EventDelegate> onClick = new List<EventDelegate>();

	void OnClick()
	{
		if (s_current != null) return;
		s_current = this;
		EventDelegate.Execute(onClick);
		s_current = null;
	}
}

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public VoidDelegate onClick;

	void OnClick() { if (onClick != null) onClick(gameObject); }
}
