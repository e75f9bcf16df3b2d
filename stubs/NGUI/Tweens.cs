// Stand-in for the NGUI toolkit's tweens: UITweener, TweenPosition, TweenAlpha, TweenTransform.
// An enabled tweener plays once from its start to its end over its duration, advanced by Update
// in the engine's frame loop with Time.deltaTime (at once where the duration is 0), then disables
// itself and runs onFinished, as NGUI does.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	static UITweener s_current;

	public float delay;
	public float duration = 1f;
	public int tweenGroup;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	bool m_started;
	float m_startTime;
	float m_amountPerDelta = 1000f;
	float m_factor;

	float amountPerDelta
	{
		get
		{
			if (duration == 0f) return 1000f;
			return Mathf.Abs(1f / duration) * Mathf.Sign(m_amountPerDelta);
		}
	}

	public float tweenFactor { get { return m_factor; } set { m_factor = Mathf.Clamp01(value); } }

	void Start() { Update(); }

	void Update()
	{
		// Scaled game time is used, whereas NGUI's tweeners by default ignore the time scale and
		// advance on real time.
		float delta = Time.deltaTime;
		float time = Time.time;
		if (!m_started)
		{
			delta = 0f;
			m_started = true;
			m_startTime = time + delay;
		}
		if (time < m_startTime) return;

		m_factor += duration == 0f ? (m_amountPerDelta < 0f ? -1f : 1f) : amountPerDelta * delta;
		if (duration == 0f || m_factor > 1f || m_factor < 0f)
		{
			m_factor = Mathf.Clamp01(m_factor);
			OnUpdate(m_factor, true);
			enabled = false;
			if (s_current != this)
			{
				UITweener before = s_current;
				s_current = this;
				List<EventDelegate> list = onFinished;
				onFinished = new List<EventDelegate>();
				EventDelegate.Execute(list);
				foreach (EventDelegate ed in list)
					if (ed != null && !onFinished.Contains(ed)) onFinished.Add(ed);
				s_current = before;
			}
		}
		else OnUpdate(m_factor, false);
	}

	public void PlayForward() { Play(true); }
	public void PlayReverse() { Play(false); }

	void Play(bool forward)
	{
		m_amountPerDelta = Mathf.Abs(amountPerDelta);
		if (!forward) m_amountPerDelta = -m_amountPerDelta;
		enabled = true;
		Update();
	}

	public void ResetToBeginning()
	{
		m_started = false;
		m_factor = amountPerDelta < 0f ? 1f : 0f;
		OnUpdate(m_factor, false);
	}

	/// <summary>
	/// This receives the linear factor as it is, whereas NGUI first reshapes the factor through the
	/// tweener's easing method and animation curve.
	/// </summary>
	protected abstract void OnUpdate(float factor, bool isFinished);
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;
	protected override void OnUpdate(float factor, bool isFinished) { transform.localPosition = from * (1f - factor) + to * factor; }
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;
	protected override void OnUpdate(float factor, bool isFinished)
	{
		UIRect rect = GetComponent<UIRect>();
		if (rect != null) rect.alpha = Mathf.Lerp(from, to, factor);
	}
}

public class TweenTransform : UITweener
{
	public Transform from;
	public Transform to;
	protected override void OnUpdate(float factor, bool isFinished)
	{
		if (from == null || to == null) return;
		transform.position = from.position * (1f - factor) + to.position * factor;
		transform.localScale = Vector3.Lerp(from.localScale, to.localScale, factor);
		transform.rotation = Quaternion.Slerp(from.rotation, to.rotation, factor);
	}
}
