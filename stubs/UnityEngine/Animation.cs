// Stand-in for the Unity engine (UnityEngine): Animation, AnimationState, AnimationClip,
// AnimationCurve and AnimationEvent. Nothing is posed: a played state runs on Time for its clip's
// length (a looping one until stopped), and the clip's events are sent when their time is passed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	internal struct Keyframe
	{
		public float time, value, inTangent, outTangent;
		public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
	}

	[Serializable]
	public class AnimationCurve
	{
		internal Keyframe[] keys;
		AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			float tangent = timeEnd == timeStart ? 0f : (valueEnd - valueStart) / (timeEnd - timeStart);
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
		}
		/// <summary>Hermite interpolation between the keys, as Unity does; clamped outside them.</summary>
		public float Evaluate(float time)
		{
			if (keys == null || keys.Length == 0) return 0f;
			if (time <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
			{
				Keyframe a = keys[i - 1], b = keys[i];
				if (time > b.time) continue;
				float dt = b.time - a.time;
				if (dt <= 0f) return b.value;
				float t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
				return (2f * t3 - 3f * t2 + 1f) * a.value + (t3 - 2f * t2 + t) * dt * a.outTangent + (-2f * t3 + 3f * t2) * b.value + (t3 - t2) * dt * b.inTangent;
			}
			return keys[keys.Length - 1].value;
		}
	}

	public sealed class AnimationEvent
	{
		public string functionName;
		public string stringParameter;
		public float floatParameter;
		public int intParameter;
		public Object objectReferenceParameter;
		public float time;
	}

	public sealed class AnimationClip : Object
	{
		internal readonly List<AnimationEvent> m_events = new List<AnimationEvent>();
		internal readonly Dictionary<string, AnimationCurve> m_curves = new Dictionary<string, AnimationCurve>();
		float m_length = -1f;
		public AnimationClip() { }
		public WrapMode wrapMode { get; set; }
		/// <summary>The last key of its curves or events; a blank placeholder clip is 0 long.</summary>
		public float length
		{
			get
			{
				if (m_length >= 0f) return m_length;
				float l = 0f;
				foreach (AnimationCurve c in m_curves.Values) if (c.keys.Length > 0) l = Math.Max(l, c.keys[c.keys.Length - 1].time);
				foreach (AnimationEvent e in m_events) l = Math.Max(l, e.time);
				return l;
			}
		}
		public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve) { m_curves[relativePath + "/" + type.Name + "." + propertyName] = curve; }
		public void AddEvent(AnimationEvent evt) { m_events.Add(evt); }
		public AnimationEvent[] events { get { return m_events.ToArray(); } }
	}

	public sealed class AnimationState : TrackedReference
	{
		internal Animation m_owner;
		internal float m_startTime;
		internal float m_lastTime = -1f;
		internal bool m_playing;
		public AnimationClip clip { get; internal set; }
		public string name { get; set; }
		public WrapMode wrapMode { get; set; }
		public float length { get { return clip == null ? 0f : clip.length; } }
		public float time
		{
			get { return m_playing ? Time.time - m_startTime : 0f; }
			set { m_startTime = Time.time - value; m_lastTime = value - 1e-6f; }
		}
		internal bool Loops { get { WrapMode w = wrapMode != WrapMode.Default ? wrapMode : clip.wrapMode; return w == WrapMode.Loop || w == WrapMode.PingPong || w == WrapMode.ClampForever; } }
	}
	public class TrackedReference { }

	public sealed class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> m_states = new List<AnimationState>();
		AnimationClip m_clip;
		public WrapMode wrapMode { get; set; }
		public AnimationClip clip { get { return m_clip ?? (m_states.Count > 0 ? m_states[0].clip : null); } set { m_clip = value; if (value != null && this[value.name] == null) AddClip(value, value.name); } }
		public AnimationState this[string name] { get { return m_states.FirstOrDefault(s => s.name == name); } }
		public bool isPlaying { get { return m_states.Any(s => Running(s)); } }
		public IEnumerator GetEnumerator() { return m_states.ToArray().GetEnumerator(); }
		public int GetClipCount() { return m_states.Count; }
		public AnimationClip GetClip(string name) { AnimationState s = this[name]; return s == null ? null : s.clip; }
		public void AddClip(AnimationClip clip, string newName)
		{
			m_states.RemoveAll(s => s.name == newName);
			m_states.Add(new AnimationState { m_owner = this, clip = clip, name = newName });
		}

		public bool Play() { return clip != null && Play(clip.name); }
		public bool Play(string animation)
		{
			AnimationState s = this[animation];
			if (s == null) return false;
			Stop();
			Begin(s);
			return true;
		}
		/// <summary>
		/// fadeLength is ignored here: the named state starts at once, as with Play, and the others
		/// stop. Unity instead fades it in and the others out over that time.
		/// </summary>
		public void CrossFade(string animation, float fadeLength) { Play(animation); }
		public void Stop() { foreach (AnimationState s in m_states) s.m_playing = false; }

		internal override void Cloned()
		{
			m_states = m_states.Select(s => new AnimationState { m_owner = this, clip = s.clip, name = s.name, wrapMode = s.wrapMode }).ToList();
		}

		void Begin(AnimationState s)
		{
			s.m_playing = true;
			s.m_startTime = Time.time;
			s.m_lastTime = -1e-6f;
		}
		static bool Running(AnimationState s) { return s.m_playing && (s.Loops || s.time < s.length); }

		// Run by the frame loop: sends the events passed since the last frame, and ends what has run out.
		void Update()
		{
			foreach (AnimationState s in m_states.ToArray())
			{
				if (!s.m_playing || s.clip == null) continue;
				float now = s.time, len = s.length;
				foreach (AnimationEvent e in s.clip.m_events.ToArray())
				{
					bool passed = e.time > s.m_lastTime && e.time <= now;
					if (s.Loops && len > 0f && now - s.m_lastTime < len)
					{
						float a = s.m_lastTime % len, b = now % len;
						passed = a <= b ? e.time > a && e.time <= b : e.time > a || e.time <= b;
					}
					if (passed) SendMessage(e.functionName, Argument(e), SendMessageOptions.DontRequireReceiver);
				}
				s.m_lastTime = now;
				if (!s.Loops && now >= len) s.m_playing = false;
			}
		}
		/// <summary>
		/// Unity passes the parameter that matches the receiving function's parameter type. This
		/// stub passes the first one that is set (string, object, nonzero int, nonzero float), and
		/// otherwise the event itself, so a zero int or float arrives as the AnimationEvent.
		/// </summary>
		static object Argument(AnimationEvent e)
		{
			if (e.stringParameter != null) return e.stringParameter;
			if (e.objectReferenceParameter != null) return e.objectReferenceParameter;
			if (e.intParameter != 0) return e.intParameter;
			return e.floatParameter != 0f ? (object)e.floatParameter : e;
		}
	}
}
