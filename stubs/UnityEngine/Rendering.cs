// Stand-in for the Unity engine (UnityEngine): cameras, renderers, meshes, materials, textures,
// sprites, particles, the screen and the device info. Nothing is drawn: these keep the values the
// program sets and give back what it reads; a camera projects points with its own transform.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// The camera maps screen, viewport and world points through PixelRect and its transform; the
	/// other types keep what is set, and compute only mesh bounds, combined meshes, PNG bytes and
	/// atlas rectangles.
	/// </summary>
	public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }
	public enum SkinQuality { Auto = 0, Bone1 = 1, Bone2 = 2, Bone4 = 4 }
	public enum ParticleSystemRenderMode { Billboard = 0, Stretch = 1, HorizontalBillboard = 2, VerticalBillboard = 3, Mesh = 4 }
	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
	public enum AndroidActivityIndicatorStyle { DontShow = -1, Large = 0, InversedLarge = 1, Small = 2, InversedSmall = 3 }

	public sealed class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		public float aspect { get { return Screen.height * rect.height == 0f ? 1f : Screen.width * rect.width / (Screen.height * rect.height); } }
		Rect PixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); } }

		// Viewport x, y run 0..1 over the view; z is the distance along it.
		Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 v = transform.InverseTransformDirection(p - transform.position);
			float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * (v.z == 0f ? 1e-5f : v.z);
			return new Vector3(0.5f + v.x / (2f * h * aspect), 0.5f + v.y / (2f * h), v.z);
		}
		Vector3 ViewportToWorldPoint(Vector3 p)
		{
			float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * p.z;
			var local = new Vector3((p.x - 0.5f) * 2f * h * aspect, (p.y - 0.5f) * 2f * h, p.z);
			return transform.position + transform.TransformDirection(local);
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 v = WorldToViewportPoint(p);
			Rect r = PixelRect;
			return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
		}
		Vector3 ScreenToViewportPoint(Vector3 p) { Rect r = PixelRect; return new Vector3((p.x - r.x) / r.width, (p.y - r.y) / r.height, p.z); }
		public Vector3 ScreenToWorldPoint(Vector3 p) { return ViewportToWorldPoint(ScreenToViewportPoint(p)); }
		public Ray ScreenPointToRay(Vector3 p)
		{
			Vector3 v = ScreenToViewportPoint(p);
			Vector3 near = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
			return new Ray(transform.position, near - transform.position);
		}
	}

	public static class Screen
	{
		/// <summary>
		/// The size is fixed at 1280 by 720, whereas Unity reports the real screen or window size.
		/// </summary>
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
	}

	public static class SystemInfo
	{
		/// <summary>
		/// A fixed string, where Unity reports the device's model.
		/// </summary>
		public static string deviceModel { get { return "Stand-in device"; } }
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
		/// <summary>Kept in PlayerPrefs, so one machine keeps one id, as a device does.</summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				if (!PlayerPrefs.HasKey("__deviceUniqueIdentifier")) PlayerPrefs.SetString("__deviceUniqueIdentifier", Guid.NewGuid().ToString("N"));
				return PlayerPrefs.GetString("__deviceUniqueIdentifier");
			}
		}
		/// <summary>
		/// Always false here, where Unity reports what the graphics device supports.
		/// </summary>
		public static bool supportsImageEffects { get { return false; } }
	}

	public static class Handheld
	{
		/// <summary>
		/// These do nothing, where Unity shows and hides the platform's activity indicator.
		/// </summary>
		public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style) { }
		public static void StartActivityIndicator() { }
		public static void StopActivityIndicator() { }
	}

	public static class RenderSettings
	{
		public static bool fog;
		public static FogMode fogMode = FogMode.ExponentialSquared;
		public static Color fogColor = Color.gray;
		public static float fogDensity = 0.01f;
		public static float fogStartDistance;
		public static float fogEndDistance = 300f;
	}

	public struct Bounds
	{
		public Vector3 center;
		Vector3 extents;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }
		internal void Encapsulate(Vector3 p) { Vector3 lo = Vector3.Min(min, p), hi = Vector3.Max(max, p); center = (lo + hi) * 0.5f; extents = (hi - lo) * 0.5f; }
	}

	public class Renderer : Component
	{
		bool m_enabled = true;
		Material[] m_materials = { new Material(Shader.Find("Standard")) };
		bool m_instanced;
		public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
		/// <summary>
		/// A zero-size box at the transform's position, unlike Unity, which bounds the rendered
		/// geometry in world space.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		public Material sharedMaterial { get { return m_materials.Length == 0 ? null : m_materials[0]; } set { if (m_materials.Length == 0) m_materials = new Material[1]; m_materials[0] = value; } }
		public Material[] sharedMaterials { get { return m_materials; } set { m_materials = value; } }
		// Reading material makes this renderer's own copy, as Unity does.
		public Material material { get { Instance(); return sharedMaterial; } set { sharedMaterial = value; m_instanced = true; } }
		public Material[] materials { get { Instance(); return m_materials; } set { m_materials = value; m_instanced = true; } }
		void Instance()
		{
			if (m_instanced) return;
			m_instanced = true;
			m_materials = m_materials.Select(m => m == null ? null : new Material(m)).ToArray();
		}
	}
	public class MeshRenderer : Renderer { }
	// A renderer or filter starts with a blank mesh, so one on a placeholder model reads as empty.
	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh = new Mesh();
		public Transform[] bones = new Transform[0];
		public SkinQuality quality;
	}
	public class LineRenderer : Renderer
	{
		Vector3[] m_positions = new Vector3[0];
		float m_startWidth, m_endWidth;
		public void SetVertexCount(int count) { Array.Resize(ref m_positions, count); }
		public void SetPosition(int index, Vector3 position) { m_positions[index] = position; }
		public void SetWidth(float start, float end) { m_startWidth = start; m_endWidth = end; }
	}
	public sealed class MeshFilter : Component
	{
		public Mesh sharedMesh = new Mesh();
		public Mesh mesh { get { return sharedMesh ?? (sharedMesh = new Mesh()); } set { sharedMesh = value; } }
	}

	public struct BoneWeight
	{
		public int boneIndex0, boneIndex1, boneIndex2, boneIndex3;
	}
	public struct CombineInstance
	{
		public Mesh mesh;
		public int subMeshIndex;
		public Matrix4x4 transform;
	}
	public struct Matrix4x4
	{
		public float m00, m01, m02, m03, m10, m11, m12, m13, m20, m21, m22, m23, m30, m31, m32, m33;
		public float this[int row, int column]
		{
			get { return row == 0 ? Row(m00, m01, m02, m03, column) : row == 1 ? Row(m10, m11, m12, m13, column) : row == 2 ? Row(m20, m21, m22, m23, column) : Row(m30, m31, m32, m33, column); }
		}
		static float Row(float a, float b, float c, float d, int i) { return i == 0 ? a : i == 1 ? b : i == 2 ? c : d; }
		public Vector3 MultiplyPoint3x4(Vector3 p) { return new Vector3(m00 * p.x + m01 * p.y + m02 * p.z + m03, m10 * p.x + m11 * p.y + m12 * p.z + m13, m20 * p.x + m21 * p.y + m22 * p.z + m23); }
		// The matrix of an affine map, read off from where it takes the origin and the three axes.
		internal static Matrix4x4 Affine(Func<Vector3, Vector3> map)
		{
			Vector3 o = map(Vector3.zero), x = map(Vector3.right) - o, y = map(Vector3.up) - o, z = map(Vector3.forward) - o;
			return new Matrix4x4 { m00 = x.x, m10 = x.y, m20 = x.z, m01 = y.x, m11 = y.y, m21 = y.z, m02 = z.x, m12 = z.y, m22 = z.z, m03 = o.x, m13 = o.y, m23 = o.z, m33 = 1 };
		}
		public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
		{
			var r = new float[16];
			for (int i = 0; i < 4; i++)
				for (int j = 0; j < 4; j++)
					for (int k = 0; k < 4; k++) r[i * 4 + j] += a[i, k] * b[k, j];
			return new Matrix4x4 { m00 = r[0], m01 = r[1], m02 = r[2], m03 = r[3], m10 = r[4], m11 = r[5], m12 = r[6], m13 = r[7], m20 = r[8], m21 = r[9], m22 = r[10], m23 = r[11], m30 = r[12], m31 = r[13], m32 = r[14], m33 = r[15] };
		}
	}

	public sealed class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		internal Vector3[] normals = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public Vector2[] uv2 = new Vector2[0];
		public Color[] colors = new Color[0];
		internal int[] triangles = new int[0];
		public BoneWeight[] boneWeights = new BoneWeight[0];
		public Matrix4x4[] bindposes = new Matrix4x4[0];
		public Bounds bounds;
		public int vertexCount { get { return vertices.Length; } }
		public int subMeshCount { get; set; }
		public void Optimize() { }
		public void RecalculateBounds()
		{
			if (vertices.Length == 0) { bounds = new Bounds(); return; }
			var b = new Bounds(vertices[0], Vector3.zero);
			foreach (Vector3 v in vertices) b.Encapsulate(v);
			bounds = b;
		}
		/// <summary>
		/// Every normal is left as the zero vector, where Unity computes them from the triangles.
		/// </summary>
		public void RecalculateNormals() { normals = new Vector3[vertices.Length]; }
		// Joins the meshes' vertices, uvs, colours, triangles and bone weights into this one.
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes = true, bool useMatrices = true)
		{
			// Normals and uv2 are not carried over, and mergeSubMeshes and subMeshIndex are
			// ignored; Unity keeps them.
			var v = new List<Vector3>(); var uvs = new List<Vector2>(); var c = new List<Color>(); var t = new List<int>(); var w = new List<BoneWeight>();
			foreach (CombineInstance ci in combine)
			{
				if (ci.mesh == null) continue;
				int start = v.Count;
				v.AddRange(useMatrices ? ci.mesh.vertices.Select(p => ci.transform.MultiplyPoint3x4(p)) : ci.mesh.vertices);
				uvs.AddRange(ci.mesh.uv); c.AddRange(ci.mesh.colors); w.AddRange(ci.mesh.boneWeights);
				t.AddRange(ci.mesh.triangles.Select(i => i + start));
			}
			vertices = v.ToArray(); uv = uvs.ToArray(); colors = c.ToArray(); triangles = t.ToArray(); boneWeights = w.ToArray();
		}
	}

	public sealed class Shader : Object
	{
		Shader() { }
		/// <summary>
		/// Find never returns null and every shader reports support, unlike Unity, which gives null
		/// for a shader it cannot find.
		/// </summary>
		public bool isSupported { get { return true; } }
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> m_values = new Dictionary<string, object>();
		Material() : this(Shader.Find("Standard")) { }
		public Material(Shader shader) { this.shader = shader; name = shader == null ? "Default-Material" : shader.name; }
		public Material(Material source) : this(source.shader)
		{
			name = source.name;
			foreach (var kv in source.m_values) m_values[kv.Key] = kv.Value;
		}
		public Shader shader { get; set; }
		public int renderQueue { get; set; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return m_values.ContainsKey("_MainTex_ST") ? (Vector2)m_values["_MainTex_ST"] : Vector2.one; } set { m_values["_MainTex_ST"] = value; } }
		T Get<T>(string key, T fallback) { object v; return m_values.TryGetValue(key, out v) && v is T ? (T)v : fallback; }
		/// <summary>
		/// True only for properties set on this material, where Unity asks the shader.
		/// </summary>
		public bool HasProperty(string propertyName) { return m_values.ContainsKey(propertyName); }
		public void SetColor(string propertyName, Color value) { m_values[propertyName] = value; }
		public Color GetColor(string propertyName) { return Get(propertyName, Color.white); }
		public void SetFloat(string propertyName, float value) { m_values[propertyName] = value; }
		public void SetTexture(string propertyName, Texture value) { m_values[propertyName] = value; }
		Texture GetTexture(string propertyName) { return Get<Texture>(propertyName, null); }
		void SetTextureOffset(string propertyName, Vector2 offset) { m_values[propertyName + "_Offset"] = offset; }
		Vector2 GetTextureOffset(string propertyName) { return Get(propertyName + "_Offset", Vector2.zero); }
	}

	public class Texture : Object
	{
		internal int m_width = 2, m_height = 2;
		public virtual int width { get { return m_width; } set { m_width = value; } }
		public virtual int height { get { return m_height; } set { m_height = value; } }
	}
	public sealed class Texture2D : Texture
	{
		readonly TextureFormat m_format = TextureFormat.RGBA32;
		Texture2D() : this(2, 2) { }
		public Texture2D(int width, int height) { m_width = width; m_height = height; }
		public static readonly Texture2D whiteTexture = new Texture2D(4, 4);
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { m_format = format; }
		public void Apply() { }
		// Nothing is rendered, so the pixels read are blank.
		public void ReadPixels(Rect source, int destX, int destY) { }
		/// <summary>A real PNG of the texture's (blank) pixels.</summary>
		public byte[] EncodeToPNG()
		{
			int bpp = m_format == TextureFormat.RGB24 ? 3 : 4;
			var pixels = new MemoryStream();
			using (var z = new ZLibStream(pixels, CompressionLevel.Fastest, true))
				for (int y = 0; y < m_height; y++) { z.WriteByte(0); z.Write(new byte[m_width * bpp], 0, m_width * bpp); }
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			var header = new MemoryStream();
			header.Write(BigEndian(m_width), 0, 4); header.Write(BigEndian(m_height), 0, 4);
			header.Write(new byte[] { 8, (byte)(bpp == 3 ? 2 : 6), 0, 0, 0 }, 0, 5);
			Chunk(png, "IHDR", header.ToArray()); Chunk(png, "IDAT", pixels.ToArray()); Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}
		static byte[] BigEndian(int v) { return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }; }
		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] body = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
			uint c = 0xFFFFFFFF;
			foreach (byte b in body) { c ^= b; for (int k = 0; k < 8; k++) c = (c >> 1) ^ (0xEDB88320u & (uint)-(int)(c & 1)); }
			s.Write(BigEndian(data.Length), 0, 4); s.Write(body, 0, body.Length); s.Write(BigEndian((int)~c), 0, 4);
		}
		// Lays the textures out in one row and gives back each one's rectangle in 0..1 units.
		public Rect[] PackTextures(Texture2D[] textures, int padding, int maximumAtlasSize = 2048, bool makeNoLongerReadable = false)
		{
			// maximumAtlasSize is ignored, so the row can grow past it, and no pixels are copied;
			// Unity caps the atlas and scales down.
			m_width = Math.Max(1, textures.Sum(t => t.width + padding)); m_height = Math.Max(1, textures.Length == 0 ? 1 : textures.Max(t => t.height));
			var rects = new Rect[textures.Length];
			float x = 0f;
			for (int i = 0; i < textures.Length; i++) { rects[i] = new Rect(x / m_width, 0f, (float)textures[i].width / m_width, (float)textures[i].height / m_height); x += textures[i].width + padding; }
			return rects;
		}
	}
	public sealed class RenderTexture : Texture
	{
		RenderTexture() { }
	}

	public sealed class Sprite : Object
	{
		Sprite() { }
		public Texture2D texture { get; private set; }
		public Rect textureRect { get; private set; }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, textureRect = rect, name = texture == null ? "" : texture.name }; }
	}

	public class ParticleSystem : Component
	{
		bool m_playing;
		public float duration = 5f;
		public bool loop = true;
		/// <summary>
		/// Stays true until Stop, whereas Unity's goes false once a non-looping system has
		/// finished.
		/// </summary>
		public bool isPlaying { get { return m_playing; } }
		IEnumerable<ParticleSystem> All(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }; }
		public void Play() { Play(true); }
		public void Play(bool withChildren) { foreach (ParticleSystem p in All(withChildren)) p.m_playing = true; }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { foreach (ParticleSystem p in All(withChildren)) p.m_playing = false; }
		// No particles are ever emitted, so there are none to clear.
		public void Clear() { }
	}
	public class ParticleSystemRenderer : Renderer
	{
		public ParticleSystemRenderMode renderMode;
		public float lengthScale = 2f;
	}
}
