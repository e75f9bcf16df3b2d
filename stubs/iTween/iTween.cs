// Stand-in for iTween (the tweening library): MoveTo, RotateTo, ScaleTo, ShakePosition and ValueTo
// as the code calls them, each a component on the target that the engine's frame loop advances
// with Time.deltaTime; Stop removes them. Argument keys are read without regard to case, and the
// easing defaults to easeOutExpo, as in iTween. Spring, bounce, back, elastic and punch easings
// run as linear.
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Launch stores lower-cased arguments on a new component; Update waits out the delay, takes start
/// values once in Begin, applies an eased fraction each frame and destroys the component at the
/// end.
/// </summary>
public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic,
		easeInQuart, easeOutQuart, easeInOutQuart, easeInQuint, easeOutQuint, easeInOutQuint,
		easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo,
		easeInCirc, easeOutCirc, easeInOutCirc, linear, spring,
		easeInBounce, easeOutBounce, easeInOutBounce, easeInBack, easeOutBack, easeInOutBack,
		easeInElastic, easeOutElastic, easeInOutElastic, punch
	}

	enum Kind { Move, Rotate, Scale, Shake, Value }

	Kind m_kind;
	Hashtable m_args;
	float m_time, m_delay, m_elapsed;
	bool m_started, m_local;
	EaseType m_ease;
	Vector3 m_start;
	Vector3[] m_path;
	Quaternion m_startRot, m_endRot;

	public static Hashtable Hash(params object[] args)
	{
		var table = new Hashtable(args.Length / 2);
		for (int i = 0; i + 1 < args.Length; i += 2) table[args[i].ToString().ToLowerInvariant()] = args[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Move); }
	public static void MoveTo(GameObject target, Vector3 position, float time) { MoveTo(target, Hash("position", position, "time", time)); }
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Rotate); }
	public static void RotateTo(GameObject target, Vector3 rotation, float time) { RotateTo(target, Hash("rotation", rotation, "time", time)); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale); }
	public static void ShakePosition(GameObject target, Hashtable args) { Launch(target, args, Kind.Shake); }
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Value); }

	/// <summary>Stops every tween running on the target.</summary>
	public static void Stop(GameObject target)
	{
		if (target == null) return;
		foreach (iTween tween in target.GetComponents<iTween>()) { tween.m_args = null; Destroy(tween); }
	}

	static void Launch(GameObject target, Hashtable args, Kind kind)
	{
		if (target == null) return;
		var clean = new Hashtable(args.Count);
		foreach (DictionaryEntry e in args) clean[e.Key.ToString().ToLowerInvariant()] = e.Value;
		iTween tween = target.AddComponent<iTween>();
		tween.m_kind = kind;
		tween.m_args = clean;
		// Keys such as looptype, speed, oncomplete and onstart are never read, so there are no
		// repeats and no start or end callbacks, as iTween has.
		tween.m_time = clean.ContainsKey("time") ? Convert.ToSingle(clean["time"]) : 1f;
		tween.m_delay = clean.ContainsKey("delay") ? Convert.ToSingle(clean["delay"]) : 0f;
		tween.m_local = clean.ContainsKey("islocal") && (bool)clean["islocal"];
		object ease = clean["easetype"];
		tween.m_ease = ease is EaseType ? (EaseType)ease : ease is string ? (EaseType)Enum.Parse(typeof(EaseType), (string)ease, true) : EaseType.easeOutExpo;
	}

	void Update()
	{
		if (m_args == null) return;
		if (m_delay > 0f) { m_delay -= Time.deltaTime; if (m_delay > 0f) return; }
		if (!m_started) { m_started = true; Begin(); }
		m_elapsed += Time.deltaTime;
		float t = m_time > 0f ? Mathf.Clamp01(m_elapsed / m_time) : 1f;
		Apply(t);
		if (t >= 1f) Destroy(this);
	}

	/// <summary>Takes the start values when the tween starts (after its delay), as iTween does.</summary>
	void Begin()
	{
		Transform tr = transform;
		if (m_kind == Kind.Move || m_kind == Kind.Shake)
		{
			m_start = m_local ? tr.localPosition : tr.position;
			Vector3 end = m_start;
			// The path is followed in straight legs between its points, whereas iTween runs a
			// smooth curve through them.
			if (m_args.ContainsKey("path")) m_path = (Vector3[])m_args["path"];
			else if (m_args.ContainsKey("position")) end = (Vector3)m_args["position"];
			if (m_args.ContainsKey("x")) end.x = Convert.ToSingle(m_args["x"]);
			if (m_args.ContainsKey("y")) end.y = Convert.ToSingle(m_args["y"]);
			if (m_args.ContainsKey("z")) end.z = Convert.ToSingle(m_args["z"]);
			if (m_path == null && m_kind == Kind.Move) m_path = new[] { m_start, end };
		}
		else if (m_kind == Kind.Rotate)
		{
			object r = m_args["rotation"];
			m_startRot = m_local ? tr.localRotation : tr.rotation;
			m_endRot = r is Transform ? ((Transform)r).rotation : Quaternion.Euler((Vector3)r);
		}
		else if (m_kind == Kind.Scale)
		{
			m_start = tr.localScale;
		}
	}

	void Apply(float t)
	{
		Transform tr = transform;
		float e = Ease(m_ease, t);
		switch (m_kind)
		{
		case Kind.Move:
			Vector3 pos = PathPoint(e);
			if (m_args.ContainsKey("orienttopath") && (bool)m_args["orienttopath"] && t < 1f) tr.LookAt(m_local && tr.parent != null ? tr.parent.TransformPoint(PathPoint(Ease(m_ease, Mathf.Min(1f, t + 0.05f)))) : PathPoint(Ease(m_ease, Mathf.Min(1f, t + 0.05f))));
			if (m_local) tr.localPosition = pos; else tr.position = pos;
			break;
		case Kind.Rotate:
			Quaternion rot = Quaternion.Slerp(m_startRot, m_endRot, e);
			if (m_local) tr.localRotation = rot; else tr.rotation = rot;
			break;
		case Kind.Scale:
			tr.localScale = Vector3.Lerp(m_start, (Vector3)m_args["scale"], e);
			break;
		case Kind.Shake:
			Vector3 amount = (Vector3)m_args["amount"];
			Vector3 offset = t >= 1f ? Vector3.zero : new Vector3(UnityEngine.Random.Range(-amount.x, amount.x), UnityEngine.Random.Range(-amount.y, amount.y), UnityEngine.Random.Range(-amount.z, amount.z)) * (1f - t);
			if (m_local) tr.localPosition = m_start + offset; else tr.position = m_start + offset;
			break;
		case Kind.Value:
			object from = m_args["from"], to = m_args["to"];
			// Only numbers are tweened; iTween's ValueTo also takes Vector3, Color and Rect.
			float v = Mathf.LerpUnclamped(Convert.ToSingle(from), Convert.ToSingle(to), e);
			object value = from is int ? (object)Mathf.RoundToInt(v) : v;
			GameObject receiver = m_args["onupdatetarget"] as GameObject ?? gameObject;
			if (m_args.ContainsKey("onupdate")) receiver.SendMessage((string)m_args["onupdate"], value, SendMessageOptions.DontRequireReceiver);
			break;
		}
	}

	/// <summary>The point a fraction of the way along the path, each leg taking an equal share.</summary>
	Vector3 PathPoint(float f)
	{
		if (m_path.Length == 1) return m_path[0];
		float legs = (m_path.Length - 1) * Mathf.Clamp01(f);
		int i = Mathf.Min((int)legs, m_path.Length - 2);
		return Vector3.LerpUnclamped(m_path[i], m_path[i + 1], legs - i);
	}

	static float Ease(EaseType type, float t)
	{
		switch (type)
		{
		case EaseType.easeInQuad: return Mathf.Pow(t, 2);
		case EaseType.easeOutQuad: return 1f - Mathf.Pow(1f - t, 2);
		case EaseType.easeInOutQuad: return InOut(t, 2);
		case EaseType.easeInCubic: return Mathf.Pow(t, 3);
		case EaseType.easeOutCubic: return 1f - Mathf.Pow(1f - t, 3);
		case EaseType.easeInOutCubic: return InOut(t, 3);
		case EaseType.easeInQuart: return Mathf.Pow(t, 4);
		case EaseType.easeOutQuart: return 1f - Mathf.Pow(1f - t, 4);
		case EaseType.easeInOutQuart: return InOut(t, 4);
		case EaseType.easeInQuint: return Mathf.Pow(t, 5);
		case EaseType.easeOutQuint: return 1f - Mathf.Pow(1f - t, 5);
		case EaseType.easeInOutQuint: return InOut(t, 5);
		case EaseType.easeInSine: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
		case EaseType.easeOutSine: return Mathf.Sin(t * Mathf.PI / 2f);
		case EaseType.easeInOutSine: return (1f - Mathf.Cos(t * Mathf.PI)) / 2f;
		case EaseType.easeInExpo: return t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
		case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
		case EaseType.easeInOutExpo: return t <= 0f || t >= 1f ? t : t < 0.5f ? Mathf.Pow(2f, 20f * t - 10f) / 2f : (2f - Mathf.Pow(2f, -20f * t + 10f)) / 2f;
		case EaseType.easeInCirc: return 1f - Mathf.Sqrt(1f - t * t);
		case EaseType.easeOutCirc: return Mathf.Sqrt(1f - (t - 1f) * (t - 1f));
		case EaseType.easeInOutCirc: return t < 0.5f ? (1f - Mathf.Sqrt(1f - 4f * t * t)) / 2f : (Mathf.Sqrt(1f - Mathf.Pow(-2f * t + 2f, 2)) + 1f) / 2f;
		default: return t;
		}
	}

	static float InOut(float t, float p) { return t < 0.5f ? Mathf.Pow(2f * t, p) / 2f : 1f - Mathf.Pow(2f - 2f * t, p) / 2f; }
}
