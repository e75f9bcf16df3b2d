// Stand-in for the Unity engine (UnityEngine): colliders, rigidbodies, rays, layers and input.
// No physics runs: bodies keep the values set on them; a ray is tested against the boxes of the
// enabled box colliders (axis-aligned). There is no touch screen or mouse: input reads as idle.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
		bool m_enabled = true;
		public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}
	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;
		public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(transform.lossyScale, size)); } }
	}
	public class CapsuleCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float height = 2f;
	}

	public class Rigidbody : Component
	{
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		public void MoveRotation(Quaternion r) { rotation = r; }
	}

	public struct Ray
	{
		Vector3 m_direction;
		public Vector3 origin;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; m_direction = direction.normalized; }
		public Vector3 direction { get { return m_direction; } set { m_direction = value.normalized; } }
	}

	public struct RaycastHit
	{
		public float distance;
		public Collider collider { get; internal set; }
	}

	public static class Physics
	{
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
		{
			var hits = new List<RaycastHit>();
			Vector3 d = direction.normalized;
			foreach (BoxCollider c in Object.FindObjectsOfType<BoxCollider>())
			{
				if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				float t;
				if (Slab(origin, d, c.bounds, out t) && t <= maxDistance)
					hits.Add(new RaycastHit { collider = c, distance = t });
			}
			return hits.ToArray();
		}
		// Where the ray enters the box; false when it misses it.
		static bool Slab(Vector3 o, Vector3 d, Bounds b, out float t)
		{
			float near = 0f, far = float.MaxValue;
			Vector3 lo = b.min, hi = b.max;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-8f) { if (o[i] < lo[i] || o[i] > hi[i]) { t = 0f; return false; } continue; }
				float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
				if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
				near = Math.Max(near, t1); far = Math.Min(far, t2);
				if (near > far) { t = 0f; return false; }
			}
			t = near;
			return true;
		}
	}

	public struct LayerMask
	{
		static readonly string[] s_names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
		int m_mask;
		public static implicit operator int(LayerMask mask) { return mask.m_mask; }
		public static implicit operator LayerMask(int intVal) { return new LayerMask { m_mask = intVal }; }
		/// <summary>The built-in layers keep Unity's numbers; a project layer gets a steady number of its own from 8 on.</summary>
		public static int NameToLayer(string layerName)
		{
			int i = Array.IndexOf(s_names, layerName);
			if (i >= 0 && layerName.Length > 0) return i;
			if (string.IsNullOrEmpty(layerName)) return -1;
			lock (s_layers)
			{
				if (!s_layers.Contains(layerName)) s_layers.Add(layerName);
				return 8 + s_layers.IndexOf(layerName) % 24;
			}
		}
		static readonly List<string> s_layers = new List<string>();
	}

	public static class Input
	{
		public static Vector3 mousePosition { get { return Vector3.zero; } }
		public static bool GetMouseButtonDown(int button) { return false; }
	}
}
