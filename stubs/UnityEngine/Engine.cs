// Stand-in for the Unity engine (UnityEngine): the frame loop. Unity's player runs this itself;
// here the example (or a test) calls Engine.RunFrame / Engine.RunFrames. Each frame: Start for
// new behaviours, the fixed steps due (FixedUpdate, then what waits for it, every
// Time.fixedDeltaTime of game time), Update, the coroutines, LateUpdate, then the destroys asked for.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> Roots = new List<GameObject>();
		static readonly List<Behaviour> s_behaviours = new List<Behaviour>();
		static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<float, Object>> s_pendingDestroy = new List<KeyValuePair<float, Object>>();
		static readonly Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();
		static float s_fixedTime;

		/// <summary>Seconds one frame advances Time.time by.</summary>
		public static float FrameTime = 1f / 30f;

		/// <summary>Runs one frame of the player loop.</summary>
		public static void RunFrame()
		{
			Time.Advance(FrameTime);
			foreach (Behaviour b in s_behaviours.ToArray())
				if (!b.m_started && b.m_awoken && b.isActiveAndEnabled && !b.m_destroyed) { b.m_started = true; CallStart(b); }
			while (s_fixedTime + Time.fixedDeltaTime <= Time.time)
			{
				s_fixedTime += Time.fixedDeltaTime;
				Time.inFixedStep = true;
				foreach (Behaviour b in s_behaviours.ToArray()) if (b.isActiveAndEnabled && b.m_started && !b.m_destroyed) Call(b, "FixedUpdate", null);
				StepCoroutines(true);
				Time.inFixedStep = false;
			}
			foreach (Behaviour b in s_behaviours.ToArray()) if (b.isActiveAndEnabled && b.m_started && !b.m_destroyed) Call(b, "Update", null);
			StepCoroutines(false);
			foreach (Behaviour b in s_behaviours.ToArray()) if (b.isActiveAndEnabled && b.m_started && !b.m_destroyed) Call(b, "LateUpdate", null);
			foreach (var p in s_pendingDestroy.ToArray())
				if (p.Key <= Time.time) { s_pendingDestroy.Remove(p); if (p.Value) p.Value.DestroyNow(); }
		}
		public static void RunFrames(int count) { for (int i = 0; i < count; i++) RunFrame(); }
		/// <summary>Runs frames until the condition holds or the frame count runs out; says whether it held.</summary>
		public static bool RunUntil(Func<bool> condition, int maxFrames)
		{
			for (int i = 0; i < maxFrames; i++) { if (condition()) return true; RunFrame(); }
			return condition();
		}
		/// <summary>Destroys every object, as leaving the scene does.</summary>
		public static void Reset()
		{
			foreach (GameObject go in Roots.ToArray()) go.DestroyNow();
			Roots.Clear(); s_behaviours.Clear(); s_coroutines.Clear(); s_pendingDestroy.Clear();
			s_fixedTime = Time.time;
		}

		internal static void DestroyAtEndOfFrame(Object obj) { s_pendingDestroy.Add(new KeyValuePair<float, Object>(float.MinValue, obj)); }
		internal static void DestroyLater(Object obj, float at) { s_pendingDestroy.Add(new KeyValuePair<float, Object>(at, obj)); }

		internal static void Added(Component c, bool cloned = false)
		{
			var b = c as Behaviour;
			if (b == null || !(b is MonoBehaviour)) { if (b != null) s_behaviours.Add(b); return; }
			s_behaviours.Add(b);
			if (c.gameObject.activeInHierarchy) { b.m_awoken = true; Call(b, "Awake", null); if (b.enabled && !b.m_destroyed) { b.m_onEnabled = true; Call(b, "OnEnable", null); } }
		}
		internal static void ActiveChanged(GameObject go, bool active)
		{
			foreach (Component c in go.m_components.ToArray())
			{
				var b = c as Behaviour;
				if (b == null || c.m_destroyed) continue;
				if (active)
				{
					if (!b.m_awoken) { b.m_awoken = true; Call(b, "Awake", null); }
					if (b.enabled && !b.m_onEnabled) { b.m_onEnabled = true; Call(b, "OnEnable", null); }
				}
				else if (b.m_onEnabled) { b.m_onEnabled = false; StopCoroutines(b as MonoBehaviour, x => true); Call(b, "OnDisable", null); }
			}
			foreach (Transform child in go.transform.m_children.ToArray())
				if (child.gameObject.activeSelf) ActiveChanged(child.gameObject, active);
		}
		internal static void EnabledChanged(Behaviour b)
		{
			if (!b.gameObject.activeInHierarchy) return;
			if (b.enabled && !b.m_onEnabled) { if (!b.m_awoken) { b.m_awoken = true; Call(b, "Awake", null); } b.m_onEnabled = true; Call(b, "OnEnable", null); }
			else if (!b.enabled && b.m_onEnabled) { b.m_onEnabled = false; Call(b, "OnDisable", null); }
		}
		internal static void ComponentDestroyed(Component c)
		{
			var b = c as Behaviour;
			if (b == null) return;
			if (b.m_onEnabled) { b.m_onEnabled = false; Call(b, "OnDisable", null); }
			if (b.m_awoken) Call(b, "OnDestroy", null);
			s_behaviours.Remove(b);
			s_coroutines.RemoveAll(x => x.m_owner == b);
		}

		static void CallStart(Behaviour b)
		{
			var r = Call(b, "Start", null) as IEnumerator;
			if (r != null && b is MonoBehaviour) StartCoroutine((MonoBehaviour)b, r);
		}

		/// <summary>Calls a message method (public or not) by name, as Unity does; null when there is none.</summary>
		internal static object Call(object target, string method, object arg)
		{
			Type type = target.GetType();
			string key = type.FullName + ":" + method;
			MethodInfo m;
			if (!s_methods.TryGetValue(key, out m))
			{
				for (Type t = type; t != null && m == null; t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(x => x.Name == method && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition)
						.OrderBy(x => x.GetParameters().Length == (arg == null ? 0 : 1) ? 0 : 1).FirstOrDefault();
				s_methods[key] = m;
			}
			if (m == null) return null;
			try
			{
				return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			var c = new Coroutine { m_owner = owner, m_routine = routine };
			s_coroutines.Add(c);
			Step(c);
			return c;
		}
		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
		{
			if (owner == null) return;
			foreach (Coroutine c in s_coroutines.Where(x => x.m_owner == owner && match(x)).ToArray()) Finish(c);
		}
		internal static bool HasCoroutine(MonoBehaviour owner, string name)
		{
			return s_coroutines.Any(x => x.m_owner == owner && (name == null ? x.m_methodName != null && x.m_methodName.StartsWith("invoke:") : x.m_methodName == name));
		}
		static void Finish(Coroutine c) { c.m_done = true; s_coroutines.Remove(c); }

		// The fixed pass resumes only what waits for the fixed step; the frame pass all the rest.
		static void StepCoroutines(bool fixedStep)
		{
			foreach (Coroutine c in s_coroutines.ToArray())
			{
				if (c.m_done || fixedStep != (c.m_wait is WaitForFixedUpdate)) continue;
				if (!c.m_owner || !c.m_owner.gameObject.activeInHierarchy) { Finish(c); continue; }
				if (Waiting(c.m_wait)) continue;
				Step(c);
			}
		}
		static bool Waiting(object wait)
		{
			if (wait == null) return false;
			if (wait is WaitForSeconds) return Time.time < ((WaitForSeconds)wait).m_until;
			if (wait is WaitForSecondsRealtime) return ((WaitForSecondsRealtime)wait).keepWaiting;
			if (wait is Coroutine) return !((Coroutine)wait).m_done;
			if (wait is CustomYieldInstruction) return ((CustomYieldInstruction)wait).keepWaiting;
			if (wait is AsyncOperation) return !((AsyncOperation)wait).isDone;
			// A yielded WaitForEndOfFrame also ends here, so its coroutine resumes after Update in
			// the next frame, not at the end of the current frame as in Unity.
			return false;
		}
		static void Step(Coroutine c)
		{
			bool more;
			try { more = c.m_routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); more = false; }
			if (!more) { Finish(c); return; }
			object y = c.m_routine.Current;
			if (y is IEnumerator) y = StartCoroutine(c.m_owner, (IEnumerator)y);
			else if (y is WaitForSeconds) ((WaitForSeconds)y).m_until = Time.time + ((WaitForSeconds)y).m_seconds - 1e-5f;
			c.m_wait = y;
			if (y is Coroutine && ((Coroutine)y).m_done) c.m_wait = null;
		}
	}

	public class YieldInstruction { }
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_owner;
		internal IEnumerator m_routine;
		internal object m_wait;
		internal bool m_done;
		internal string m_methodName;
	}
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_seconds, m_until;
		public WaitForSeconds(float seconds) { m_seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}
	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		readonly float m_until;
		public WaitForSecondsRealtime(float time) { m_until = Time.realtimeSinceStartup + time; }
		public override bool keepWaiting { get { return Time.realtimeSinceStartup < m_until; } }
	}
	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> m_predicate;
		public WaitUntil(Func<bool> predicate) { m_predicate = predicate; }
		public override bool keepWaiting { get { return !m_predicate(); } }
	}
	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> m_predicate;
		public WaitWhile(Func<bool> predicate) { m_predicate = predicate; }
		public override bool keepWaiting { get { return m_predicate(); } }
	}
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}

	public static class Time
	{
		/// <summary>
		/// realtimeSinceStartup counts from when this class is initialized, not from when the
		/// player started as in Unity.
		/// </summary>
		static readonly System.Diagnostics.Stopwatch s_clock = System.Diagnostics.Stopwatch.StartNew();
		/// <summary>
		/// Time.time stays the frame's time inside FixedUpdate here, unlike Unity, where it returns
		/// Time.fixedTime there.
		/// </summary>
		public static float time { get; private set; }
		static float s_deltaTime;
		internal static bool inFixedStep;
		/// <summary>In the fixed step (FixedUpdate and what waits for it) this is fixedDeltaTime, as in Unity.</summary>
		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : s_deltaTime; } private set { s_deltaTime = value; } }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
		public static int frameCount { get; private set; }
		public static float realtimeSinceStartup { get { return (float)s_clock.Elapsed.TotalSeconds; } }
		internal static void Advance(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt; unscaledTime += dt;
			deltaTime = dt * timeScale; time += deltaTime;
		}
	}
}
