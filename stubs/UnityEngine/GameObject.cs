// Stand-in for the Unity engine (UnityEngine): GameObject, Component, Behaviour and MonoBehaviour,
// with the life cycle (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy) run by Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal bool m_activeSelf = true;
		internal bool m_placeholder;
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			var t = new Transform();
			t.m_gameObject = this;
			m_components.Add(t);
			Engine.Roots.Add(this);
			foreach (Type c in components) AddComponent(c);
		}

		public Transform transform { get { return (Transform)m_components[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_activeSelf; } }
		public bool activeInHierarchy
		{
			get
			{
				if (m_destroyed || !m_activeSelf) return false;
				Transform p = transform.parent;
				return p == null || p.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (m_destroyed || m_activeSelf == value) return;
			bool before = activeInHierarchy;
			m_activeSelf = value;
			bool after = activeInHierarchy;
			if (before != after) Engine.ActiveChanged(this, after);
		}

		/// <summary>
		/// A plain string comparison: a tag that is not defined just gives false here, unlike
		/// Unity, which reports an error for it.
		/// </summary>
		public bool CompareTag(string t) { return tag == t; }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type r in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
					if (r != null && !r.IsAssignableFrom(type) && GetComponent(r) == null) AddComponent(r);
			var c = (Component)Activator.CreateInstance(type, true);
			c.m_gameObject = this;
			c.name = name;
			m_components.Add(c);
			Engine.Added(c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			Component found = m_components.FirstOrDefault(c => !c.m_destroyed && type.IsInstanceOfType(c));
			// A placeholder object gains any missing concrete component it is asked for, where
			// Unity would return null.
			if (found == null && m_placeholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract) found = AddComponent(type);
			return found;
		}
		public Component GetComponent(string type) { return m_components.FirstOrDefault(c => !c.m_destroyed && c.GetType().Name == type); }
		public T[] GetComponents<T>() { return m_components.Where(c => !c.m_destroyed && c is T).Cast<T>().ToArray(); }
		public Component[] GetComponents(Type type) { return m_components.Where(c => !c.m_destroyed && type.IsInstanceOfType(c)).ToArray(); }

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive)
		{
			T found = GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
			return found == null && m_placeholder ? GetComponent<T>() : found;
		}
		public Component GetComponentInChildren(Type type) { return GetComponentsInChildren(type, false).FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> result) { result.Clear(); result.AddRange(GetComponentsInChildren<T>(includeInactive)); }
		public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			var list = new List<Component>();
			Collect(this, type, includeInactive, list);
			return list.ToArray();
		}
		static void Collect(GameObject go, Type type, bool includeInactive, List<Component> list)
		{
			if (go.m_destroyed || (!includeInactive && !go.activeInHierarchy)) return;
			list.AddRange(go.GetComponents(type));
			foreach (Transform child in go.transform.m_children.ToArray()) Collect(child.gameObject, type, includeInactive, list);
		}
		public T GetComponentInParent<T>() { return GetComponentsInParent<T>(false).FirstOrDefault(); }
		public T[] GetComponentsInParent<T>(bool includeInactive = false) { return GetComponentsInParent(typeof(T), includeInactive).Cast<T>().ToArray(); }
		public Component[] GetComponentsInParent(Type type, bool includeInactive = false)
		{
			var list = new List<Component>();
			for (Transform t = transform; t != null; t = t.parent)
				if (includeInactive || t.gameObject.activeInHierarchy) list.AddRange(t.gameObject.GetComponents(type));
			return list.ToArray();
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		/// <summary>
		/// The options are ignored: no receiver passes silently here, unlike Unity, which logs an
		/// error for RequireReceiver when no method is found.
		/// </summary>
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			foreach (Component c in m_components.ToArray())
				if (c is MonoBehaviour && !c.m_destroyed) Engine.Call(c, methodName, value);
		}
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			foreach (Component c in GetComponentsInChildren(typeof(MonoBehaviour))) Engine.Call(c, methodName, parameter);
		}
		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			for (Transform t = transform; t != null; t = t.parent) t.gameObject.SendMessage(methodName, value, options);
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject root in Engine.Roots.ToArray())
			{
				if (!root.activeInHierarchy) continue;
				if (name.Contains("/"))
				{
					string path = name.TrimStart('/');
					int slash = path.IndexOf('/');
					if (root.name == path.Substring(0, slash)) { Transform t = root.transform.Find(path.Substring(slash + 1)); if (t != null && t.gameObject.activeInHierarchy) return t.gameObject; }
					continue;
				}
				GameObject found = FindIn(root, go => go.name == name);
				if (found != null) return found;
			}
			return null;
		}
		static GameObject FindIn(GameObject go, Func<GameObject, bool> match)
		{
			if (!go.activeInHierarchy) return null;
			if (match(go)) return go;
			foreach (Transform c in go.transform.m_children.ToArray()) { GameObject f = FindIn(c.gameObject, match); if (f != null) return f; }
			return null;
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
		/// <summary>
		/// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			var list = new List<GameObject>();
			foreach (GameObject root in Engine.Roots.ToArray())
				foreach (Transform t in root.GetComponentsInChildren<Transform>()) if (t.gameObject.tag == tag) list.Add(t.gameObject);
			return list.ToArray();
		}

		internal override void DestroyNow()
		{
			if (m_destroyed) return;
			foreach (Transform child in transform.m_children.ToArray()) child.gameObject.DestroyNow();
			if (activeInHierarchy) Engine.ActiveChanged(this, false);
			// Its components are destroyed with it, so they compare equal to null as Unity's do.
			foreach (Component c in m_components.ToArray()) { Engine.ComponentDestroyed(c); c.m_destroyed = true; }
			m_destroyed = true;
			Transform p = transform.parent;
			if (p != null) p.m_children.Remove(transform);
			Engine.Roots.Remove(this);
		}

		internal GameObject Clone(Dictionary<Object, Object> map)
		{
			bool top = map == null;
			if (top) map = new Dictionary<Object, Object>();
			var copy = new GameObject(name + (top ? "(Clone)" : ""));
			copy.m_activeSelf = m_activeSelf; copy.tag = tag; copy.layer = layer; copy.m_placeholder = m_placeholder;
			Engine.Roots.Remove(copy);
			map[this] = copy;
			Transform src = transform, dst = copy.transform;
			dst.m_localPosition = src.m_localPosition; dst.m_localRotation = src.m_localRotation; dst.m_localScale = src.m_localScale;
			map[src] = dst;
			foreach (Component c in m_components.Skip(1))
			{
				if (c.m_destroyed) continue;
				// The memberwise copy carries every field, private and non-serialized ones too,
				// where Unity's Instantiate copies only serialized fields and leaves the rest at
				// their initial values.
				var cc = (Component)c.MemberwiseCloneObject();
				cc.m_gameObject = copy;
				cc.Cloned();
				if (cc is Behaviour) ((Behaviour)cc).m_started = false;
				copy.m_components.Add(cc);
				map[c] = cc;
			}
			foreach (Transform child in src.m_children)
			{
				GameObject cg = child.gameObject.Clone(map);
				cg.transform.m_parent = dst;
				dst.m_children.Add(cg.transform);
			}
			if (top)
			{
				foreach (Object o in map.Values) if (o is Component && !(o is Transform)) Remap(o, map);
				Engine.Roots.Add(copy);
				foreach (Object o in map.Values.ToArray()) if (o is Component && !(o is Transform)) Engine.Added((Component)o, true);
			}
			return copy;
		}
		static void Remap(object o, Dictionary<Object, Object> map, int depth = 0)
		{
			for (Type t = o.GetType(); t != typeof(Component) && t != typeof(object) && t != null; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					f.SetValue(o, Copy(f.GetValue(o), map, depth));
		}
		/// <summary>What a copy holds: references inside the copied prefab point into the copy, and the lists
		/// and [Serializable] classes a component serializes are copied with it (to Unity's depth of 10), as Unity's
		/// Instantiate does.</summary>
		static object Copy(object v, Dictionary<Object, Object> map, int depth)
		{
			Object u = v as Object; Object n;
			if (!ReferenceEquals(u, null)) return map.TryGetValue(u, out n) ? n : v;
			if (v == null || v is string || v is Delegate || depth >= 10) return v;
			Type type = v.GetType();
			// An array of value types is returned as is, so an int[] stays shared by original and
			// copy, unlike Unity's Instantiate, which gives the copy its own array.
			if (type.IsArray && !type.GetElementType().IsValueType)
			{
				var arr = (Array)((Array)v).Clone();
				for (int i = 0; i < arr.Length; i++) arr.SetValue(Copy(arr.GetValue(i), map, depth + 1), i);
				return arr;
			}
			// A list whose element type is from the core library, such as List<int> or
			// List<string>, falls through and stays shared, unlike Unity, which copies it.
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) && Serialized(type.GetGenericArguments()[0]))
			{
				var list = (IList)Activator.CreateInstance(type);
				foreach (object e in (IList)v) list.Add(Copy(e, map, depth + 1));
				return list;
			}
			if (!type.IsValueType && type.IsDefined(typeof(SerializableAttribute), false) && Serialized(type))
			{
				object c = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(v, null);
				Remap(c, map, depth + 1);
				return c;
			}
			return v;
		}
		static bool Serialized(Type t) { return typeof(Object).IsAssignableFrom(t) || (t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly); }
	}

	public class Component : Object
	{
		internal GameObject m_gameObject;
		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject == null ? null : m_gameObject.transform; } }
		/// <summary>A component's name is its GameObject's, as in Unity.</summary>
		public override string name { get { return m_gameObject == null ? base.name : m_gameObject.name; } set { if (m_gameObject == null) base.name = value; else m_gameObject.name = value; } }

		public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return m_gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return m_gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return m_gameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return m_gameObject.GetComponentInParent<T>(); }
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { m_gameObject.SendMessage(methodName, value, options); }

		/// <summary>Run on the copy Instantiate makes, for a component to take its own copy of what it holds.</summary>
		internal virtual void Cloned() { }

		internal override void DestroyNow()
		{
			if (m_destroyed) return;
			// Destroying a Transform destroys its whole GameObject here, unlike Unity, which
			// refuses to destroy a Transform and logs an error.
			if (this is Transform) { m_gameObject.DestroyNow(); return; }
			Engine.ComponentDestroyed(this);
			m_destroyed = true;
			m_gameObject.m_components.Remove(this);
		}
	}

	public class Behaviour : Component
	{
		bool m_enabled = true;
		internal bool m_awoken, m_started, m_onEnabled;
		public bool enabled
		{
			get { return m_enabled; }
			set { if (m_enabled == value) return; m_enabled = value; Engine.EnabledChanged(this); }
		}
		public bool isActiveAndEnabled { get { return m_enabled && gameObject != null && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var routine = Engine.Call(this, methodName, value) as IEnumerator;
			Coroutine c = routine == null ? null : StartCoroutine(routine);
			if (c != null) c.m_methodName = methodName;
			return c;
		}
		public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, c => c.m_routine == routine); }
		public void StopCoroutine(Coroutine routine) { Engine.StopCoroutines(this, c => c == routine); }
		public void StopAllCoroutines() { Engine.StopCoroutines(this, c => true); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { StartCoroutine(Invoker(methodName, time, repeatRate)).m_methodName = "invoke:" + methodName; }
		IEnumerator Invoker(string methodName, float time, float repeatRate)
		{
			yield return new WaitForSeconds(time);
			do
			{
				Engine.Call(this, methodName, null);
				if (repeatRate < 0f) yield break;
				yield return new WaitForSeconds(repeatRate);
			} while (true);
		}
	}
}
