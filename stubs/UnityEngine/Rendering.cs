// Stand-in for the Unity engine: cameras (with the projection maths), renderers, materials, shaders,
// textures, meshes, lights, particle systems, animators and colliders. They hold the values set on
// them and draw, sound and simulate nothing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum TextureWrapMode { Repeat, Clamp }
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7 }
	public enum LightShadows { None, Hard, Soft }

	public class Camera : Behaviour
	{
		public static Camera main { get { return allCameras.FirstOrDefault(c => c.tag == "MainCamera"); } }
		/// <summary>
		/// Unlike Unity, where current is the camera that is rendering at that moment and is null
		/// outside rendering, this stub always gives the main camera.
		/// </summary>
		public static Camera current { get { return main; } }
		public static Camera[] allCameras { get { return Engine.FindObjects(typeof(Camera)).Cast<Camera>().Where(c => c.enabled).ToArray(); } }
		public static int allCamerasCount { get { return allCameras.Length; } }

		float m_aspect = -1f;
		public float fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f, orthographicSize = 5f, depth;
		public bool orthographic;
		public int cullingMask = -1;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
				public Rect rect = new Rect(0f, 0f, 1f, 1f);

		public Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); } }
		public int pixelWidth { get { return (int)pixelRect.width; } }
		public int pixelHeight { get { return (int)pixelRect.height; } }
		public float aspect { get { return m_aspect > 0f ? m_aspect : (pixelRect.height > 0f ? pixelRect.width / pixelRect.height : 1f); } set { m_aspect = value; } }
		/// <summary>
		/// Empty in this stub: Unity draws the camera's view into its target here, but nothing is
		/// drawn.
		/// </summary>
		public void Render() { }

		float TanHalf { get { return Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 c = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			if (orthographic) return new Vector3(0.5f + c.x / (2f * orthographicSize * aspect), 0.5f + c.y / (2f * orthographicSize), c.z);
			float z = c.z != 0f ? c.z : 1E-06f;
			return new Vector3(0.5f + c.x / (z * 2f * TanHalf * aspect), 0.5f + c.y / (z * 2f * TanHalf), c.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			Vector3 c = orthographic
				? new Vector3((v.x - 0.5f) * 2f * orthographicSize * aspect, (v.y - 0.5f) * 2f * orthographicSize, v.z)
				: new Vector3((v.x - 0.5f) * 2f * TanHalf * aspect * v.z, (v.y - 0.5f) * 2f * TanHalf * v.z, v.z);
			return transform.position + transform.rotation * c;
		}
		public Vector3 ViewportToScreenPoint(Vector3 v) { Rect r = pixelRect; return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z); }
		public Vector3 ScreenToViewportPoint(Vector3 s) { Rect r = pixelRect; return new Vector3((s.x - r.x) / r.width, (s.y - r.y) / r.height, s.z); }
		public Vector3 WorldToScreenPoint(Vector3 p) { return ViewportToScreenPoint(WorldToViewportPoint(p)); }
		public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(ScreenToViewportPoint(s)); }
		public Ray ViewportPointToRay(Vector3 v)
		{
			Vector3 o = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
			return new Ray(o, orthographic ? transform.forward : o - transform.position);
		}
		public Ray ScreenPointToRay(Vector3 s) { return ViewportPointToRay(ScreenToViewportPoint(s)); }
	}

	public class Renderer : Component
	{
		internal Material[] m_shared = new Material[0];
		[NonSerialized] bool m_instanced;
		public bool enabled = true, receiveShadows = true, castShadows = true;
						/// <summary>
						/// Unlike Unity, where this is true only while some camera sees the
						/// renderer, this stub counts any enabled renderer on an active object as
						/// visible.
						/// </summary>
						public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
		/// <summary>
		/// Unlike Unity, whose bounds wrap the mesh in world space, this stub gives a box at the
		/// object's position sized by its lossy scale, whatever the mesh.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
		public Material sharedMaterial { get { return m_shared.Length > 0 ? m_shared[0] : null; } set { if (m_shared.Length == 0) m_shared = new Material[1]; m_shared[0] = value; m_instanced = false; } }
		// The first read of material/materials gives this renderer its own copies, as the engine does.
		public Material[] materials
		{
			get
			{
				if (m_shared.Length == 0) m_shared = new[] { new Material((Shader)null) { name = "Default-Material" } };
				if (!m_instanced) { m_shared = m_shared.Select(m => m ? new Material(m) : m).ToArray(); m_instanced = true; }
				return (Material[])m_shared.Clone();
			}
			set { m_shared = (Material[])value.Clone(); m_instanced = true; }
		}
		public Material material { get { return materials[0]; } set { if (m_shared.Length == 0) m_shared = new Material[1]; m_shared[0] = value; m_instanced = true; } }
	}
	public class MeshRenderer : Renderer { }

	public class MeshFilter : Component
	{
		Mesh m_mesh;
		public Mesh mesh { get { if (!m_mesh) m_mesh = new Mesh(); return m_mesh; } set { m_mesh = value; } }
	}

	public sealed class Mesh : Object
	{
		public Vector2[] uv = new Vector2[0];
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();
		/// <summary>
		/// Unlike Unity, which gives null for a shader name it does not know, this stub makes and
		/// caches a shader for any name, so the result is never null.
		/// </summary>
		public static Shader Find(string name)
		{
			Shader s;
			if (!s_shaders.TryGetValue(name, out s)) s_shaders[name] = s = new Shader { name = name };
			return s;
		}
		public static void WarmupAllShaders() { }
		/// <summary>
		/// Settable here and 0 by default, unlike Unity's read-only value from the shader. A
		/// material with a shader and no queue of its own therefore reports 0, not the 2000 it gets
		/// without a shader.
		/// </summary>
		public int renderQueue { get; set; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> m_props = new Dictionary<string, object>();
		readonly HashSet<string> m_keywords = new HashSet<string>();
		public Shader shader;
		int m_queue = -1;
		Material() { }
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { shader = source.shader; name = source.name; CopyPropertiesFromMaterial(source); }
		public void CopyPropertiesFromMaterial(Material m)
		{
			foreach (KeyValuePair<string, object> p in m.m_props) m_props[p.Key] = p.Value;
			foreach (string k in m.m_keywords) m_keywords.Add(k);
			m_queue = m.m_queue;
		}
		public int renderQueue { get { return m_queue >= 0 ? m_queue : (shader ? shader.renderQueue : 2000); } set { m_queue = value; } }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

		T Get<T>(string name, T def) { object v; return m_props.TryGetValue(name, out v) && v is T ? (T)v : def; }
		public void SetColor(string name, Color v) { m_props[name] = v; }
		public Color GetColor(string name) { return Get(name, Color.white); }
		public void SetFloat(string name, float v) { m_props[name] = v; }
		public float GetFloat(string name) { return Get(name, 0f); }
		public void SetInt(string name, int v) { SetFloat(name, v); }
		public int GetInt(string name) { return (int)GetFloat(name); }
		public void SetVector(string name, Vector4 v) { m_props[name] = v; }
		public void SetTexture(string name, Texture v) { m_props[name] = v; }
		public Texture GetTexture(string name) { return Get<Texture>(name, null); }
		public void SetTextureOffset(string name, Vector2 v) { m_props[name + "_ST.offset"] = v; }
		public Vector2 GetTextureOffset(string name) { return Get(name + "_ST.offset", Vector2.zero); }
		public void SetTextureScale(string name, Vector2 v) { m_props[name + "_ST.scale"] = v; }
		public Vector2 GetTextureScale(string name) { return Get(name + "_ST.scale", Vector2.one); }
	}

	public class Texture : Object
	{
		internal int m_width = 2, m_height = 2;
		public virtual int width { get { return m_width; } set { m_width = value; } }
		public virtual int height { get { return m_height; } set { m_height = value; } }
		public FilterMode filterMode = FilterMode.Bilinear;
		public TextureWrapMode wrapMode;
	}

	public class Texture2D : Texture
	{
		Color32[] m_pixels;
		public TextureFormat format { get; private set; }
		Texture2D() : this(2, 2) { }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			m_width = width; m_height = height; this.format = format;
			m_pixels = new Color32[width * height];
		}
		/// <summary>
		/// This stub always clamps coordinates outside the texture and ignores wrapMode, unlike
		/// Unity, which repeats them when the wrap mode is Repeat.
		/// </summary>
		public Color GetPixel(int x, int y) { return m_pixels[Mathf.Clamp(y, 0, m_height - 1) * m_width + Mathf.Clamp(x, 0, m_width - 1)]; }
		public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < m_width && y < m_height) m_pixels[y * m_width + x] = c; }
		public void SetPixels(Color[] colors) { for (int i = 0; i < colors.Length && i < m_pixels.Length; i++) m_pixels[i] = colors[i]; }
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
		public bool Resize(int width, int height) { m_width = width; m_height = height; m_pixels = new Color32[width * height]; return true; }
		// Takes the size from a PNG header; the picture itself stays blank.
		public bool LoadImage(byte[] data)
		{
			// Unity also loads JPEG data and fills in the decoded pixels. This stub accepts only
			// data with a PNG signature and leaves the pixels blank.
			if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
			Resize((data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19], (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23]);
			return true;
		}
	}

	public sealed class Light : Behaviour
	{
		public Color color = Color.white;
		public float intensity = 1f, range = 10f, shadowStrength = 1f, shadowBias = 0.05f, shadowSoftness = 4f, shadowSoftnessFade = 1f;
		public LightShadows shadows;
		public int cullingMask = -1;
	}

	public static class RenderSettings
	{
		public static Color ambientLight { get; set; }
		public static bool fog { get; set; }
		public static Color fogColor { get; set; }
	}
	public static class QualitySettings
	{
		public static float shadowDistance { get; set; }
	}

	public sealed class LODGroup : Component
	{
		public bool enabled = true;
		/// <summary>
		/// This stub always reports one level and ForceLOD does nothing, unlike Unity, where both
		/// follow the LODs set on the group.
		/// </summary>
		public int lodCount { get { return 1; } }
		public void ForceLOD(int index) { }
	}
	public sealed class Projector : Behaviour
	{
		// The scene's projector holds its material; with no art it is a blank one.
		Material m_material;
		public Material material { get { return m_material ?? (m_material = new Material((Shader)null) { name = "Default-Material" }); } set { m_material = value; } }
		public float nearClipPlane = 0.1f, farClipPlane = 100f, fieldOfView = 60f, orthographicSize = 10f;
		public bool orthographic;
	}
	[RequireComponent(typeof(Camera))] public sealed class GUILayer : Behaviour { }
	public sealed class GUITexture : Behaviour
	{
		public Texture texture;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset;
	}
	public sealed class TextAsset : Object
	{
		public string text { get; private set; }
		/// <summary>
		/// Unlike Unity, which gives the asset's raw file bytes, this stub re-encodes the text as
		/// UTF-8, so binary content does not survive.
		/// </summary>
		public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(text); } }
		public TextAsset() { text = ""; }
		public TextAsset(string text) { this.text = text ?? ""; }
	}

	public sealed class ParticleSystem : Component
	{
		public struct Particle
		{
			public Vector3 position, velocity, rotation3D, angularVelocity3D;
			public float lifetime, startLifetime, size, rotation, angularVelocity;
			public Color32 color;
		}
		bool m_playing, m_paused;
		float m_start, m_pauseAt;
		int m_emitted;
		public bool loop = true, playOnAwake = true, enableEmission = true;
		public float duration = 5f, startDelay, startLifetime = 5f, startSpeed = 5f, startSize = 1f, gravityModifier, playbackSpeed = 1f, emissionRate = 10f;
		public Color startColor = Color.white;
		public int maxParticles = 1000;
		ParticleSystem() { if (playOnAwake) Play(false); }
		float Elapsed { get { return ((m_paused ? m_pauseAt : Time.time) - m_start) * playbackSpeed; } }
		public float time { get { return m_playing ? (loop ? Mathf.Repeat(Elapsed, duration) : Mathf.Min(Elapsed, duration)) : 0f; } set { m_start = Time.time - value / Mathf.Max(playbackSpeed, 1E-06f); } }
		// A one-shot system stops by itself once its last particle would have died.
		public bool isPlaying { get { return m_playing && !m_paused && (loop || Elapsed < startDelay + duration + startLifetime); } }
		public bool isPaused { get { return m_paused; } }
		public int particleCount { get { return isPlaying && enableEmission ? Mathf.Min(maxParticles, Mathf.CeilToInt(emissionRate * Mathf.Min(Elapsed, startLifetime))) + m_emitted : m_emitted; } }
		IEnumerable<ParticleSystem> Systems(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }; }
		public void Play() { Play(true); }
		public void Play(bool withChildren) { foreach (ParticleSystem p in Systems(withChildren)) { if (!p.m_paused || !p.m_playing) p.m_start = Time.time; else p.m_start += Time.time - p.m_pauseAt; p.m_playing = true; p.m_paused = false; } }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { foreach (ParticleSystem p in Systems(withChildren)) { p.m_playing = false; p.m_paused = false; } }
		public void Pause() { Pause(true); }
		public void Pause(bool withChildren) { foreach (ParticleSystem p in Systems(withChildren)) if (p.m_playing && !p.m_paused) { p.m_paused = true; p.m_pauseAt = Time.time; } }
		public void Clear() { Clear(true); }
		public void Clear(bool withChildren) { foreach (ParticleSystem p in Systems(withChildren)) p.m_emitted = 0; }
		public void Emit(int count) { m_emitted += count; }
		public void Emit(Vector3 position, Vector3 velocity, float size, float lifetime, Color32 color) { m_emitted++; }
		/// <summary>
		/// Unlike Unity, this stub writes nothing into the array and only returns how many
		/// particles it would have filled.
		/// </summary>
		public int GetParticles(Particle[] particles) { int n = Mathf.Min(particles.Length, particleCount); return n; }
		public void SetParticles(Particle[] particles, int size) { m_emitted = size; }
	}

	public class Collider : Component
	{
		public bool enabled = true, isTrigger;
		public Material sharedMaterial;
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		internal virtual bool Intersect(Ray ray, out float distance) { return bounds.IntersectRay(ray, out distance); }
		public bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
		{
			float d = 0f;
			bool ok = enabled && Intersect(ray, out d) && d <= maxDistance;
			// The normal points from the bounds centre to the hit point, not along the surface
			// normal as in Unity. On a box the two differ everywhere but the face centres.
			hit = ok ? new RaycastHit { point = ray.GetPoint(d), distance = d, normal = (ray.GetPoint(d) - bounds.center).normalized, collider = this } : new RaycastHit();
			return ok;
		}
	}
	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		public override Bounds bounds
		{
			get
			{
				// Rotated boxes are wrapped in this world-axis-aligned box. Because the base
				// Intersect tests that box, a ray can hit the empty corners around a rotated
				// collider.
				Bounds b = new Bounds(transform.TransformPoint(center), Vector3.zero);
				for (int i = 0; i < 8; i++)
					b.Encapsulate(transform.TransformPoint(center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1))));
				return b;
			}
		}
	}
	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)); } }
		public override Bounds bounds { get { float r = WorldRadius * 2f; return new Bounds(transform.TransformPoint(center), new Vector3(r, r, r)); } }
		internal override bool Intersect(Ray ray, out float distance)
		{
			Vector3 oc = ray.origin - transform.TransformPoint(center);
			float r = WorldRadius, b = Vector3.Dot(oc, ray.direction), c = oc.sqrMagnitude - r * r, disc = b * b - c;
			distance = 0f;
			if (disc < 0f) return false;
			float s = Mathf.Sqrt(disc), t = -b - s;
			if (t < 0f) t = -b + s;
			if (t < 0f) return false;
			// Unlike Unity, where a ray that starts inside a collider does not hit it, this stub
			// reports a hit at distance 0.
			distance = c <= 0f ? 0f : t;
			return true;
		}
	}
	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f, height = 2f;
		public int direction = 1;
		/// <summary>
		/// Capsules have no Intersect of their own, so ray casts test this scaled box around them
		/// rather than their rounded shape.
		/// </summary>
		public override Bounds bounds { get { Vector3 s = Vector3.one * radius * 2f; s[direction] = Mathf.Max(height, radius * 2f); return new Bounds(transform.TransformPoint(center), Vector3.Scale(s, transform.lossyScale)); } }
	}
	public class Collider2D : Behaviour { }
	public class Rigidbody : Component
	{
						public bool useGravity = true, isKinematic;
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
	}
}
