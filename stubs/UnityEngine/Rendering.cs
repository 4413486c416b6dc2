// Engine stand-in: rendering values (nothing is drawn): Renderer, Material, Texture, Camera, Light, GUITexture, GUIText, TextMesh, ParticleEmitter (Unity is not on these machines).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object
	{
		internal int m_Width, m_Height;
		public int width { get { return m_Width; } }
		public int height { get { return m_Height; } }
	}

	// A blank texture: new Texture2D(64, 64) { name = "x" } is the placeholder a scene's art would be.
	public class Texture2D : Texture
	{
		Color[] m_Pixels;

		public Texture2D(int width, int height) { m_Width = width; m_Height = height; }

		// Blank pixels read as white until set.
		public Color GetPixel(int x, int y)
		{
			if (m_Pixels == null || m_Width <= 0 || m_Height <= 0) return Color.white;
			// Coordinates outside the texture are always clamped to the nearest edge pixel here,
			// while Unity clamps or repeats them according to the texture's wrap mode.
			return m_Pixels[Mathf.Clamp(y, 0, m_Height - 1) * m_Width + Mathf.Clamp(x, 0, m_Width - 1)];
		}
		public void SetPixel(int x, int y, Color color)
		{
			if (x < 0 || y < 0 || x >= m_Width || y >= m_Height) return;
			if (m_Pixels == null) { m_Pixels = new Color[m_Width * m_Height]; for (int i = 0; i < m_Pixels.Length; i++) m_Pixels[i] = Color.white; }
			m_Pixels[y * m_Width + x] = color;
		}
		/// <summary>
		/// Empty here, because nothing is drawn; in Unity, Apply uploads the pixels set so far to
		/// the GPU.
		/// </summary>
		public void Apply() { }
		// Bilinear sample at normalized coordinates, clamped at the edges.
		public Color GetPixelBilinear(float u, float v)
		{
			float x = u * m_Width - 0.5f, y = v * m_Height - 0.5f;
			int x0 = Mathf.FloorToInt(x), y0 = Mathf.FloorToInt(y);
			float fx = x - x0, fy = y - y0;
			Color bottom = Color.Lerp(GetPixel(x0, y0), GetPixel(x0 + 1, y0), fx);
			Color top = Color.Lerp(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), fx);
			return Color.Lerp(bottom, top, fy);
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, Vector2> m_Offsets = new Dictionary<string, Vector2>();
		readonly Dictionary<string, Vector2> m_Scales = new Dictionary<string, Vector2>();
		readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();

		/// <summary>
		/// Unity has no parameterless Material constructor; there a material needs a shader or a
		/// source material to copy.
		/// </summary>
		public Material() { name = "Default-Material"; }
		public Material(Material source)
		{
			name = source.name;
			mainTexture = source.mainTexture;
			foreach (var p in source.m_Offsets) m_Offsets[p.Key] = p.Value;
			foreach (var p in source.m_Scales) m_Scales[p.Key] = p.Value;
			foreach (var p in source.m_Colors) m_Colors[p.Key] = p.Value;
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get; set; }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

		public Color GetColor(string propertyName) { return m_Colors.TryGetValue(propertyName, out Color c) ? c : Color.white; }
		public void SetColor(string propertyName, Color value) { m_Colors[propertyName] = value; }
		public Vector2 GetTextureOffset(string propertyName) { return m_Offsets.TryGetValue(propertyName, out Vector2 v) ? v : Vector2.zero; }
		public void SetTextureOffset(string propertyName, Vector2 offset) { m_Offsets[propertyName] = offset; }
		public Vector2 GetTextureScale(string propertyName) { return m_Scales.TryGetValue(propertyName, out Vector2 v) ? v : Vector2.one; }
		public void SetTextureScale(string propertyName, Vector2 scale) { m_Scales[propertyName] = scale; }
	}

	public class Renderer : Component
	{
		Material[] m_Materials = { new Material() };
		bool m_Instanced;
		internal bool m_Visible;

		public bool enabled { get; set; } = true;

		// Reading material(s) gives this renderer its own copies, as in Unity; sharedMaterial(s) are the common ones.
		public Material material
		{
			get { Instance(); return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set { m_Materials = new[] { value }; m_Instanced = true; }
		}
		public Material[] materials
		{
			get { Instance(); return (Material[])m_Materials.Clone(); }
			set { m_Materials = (Material[])value.Clone(); m_Instanced = true; }
		}
		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set { m_Materials = new[] { value }; m_Instanced = false; }
		}
		public Material[] sharedMaterials
		{
			get { return (Material[])m_Materials.Clone(); }
			set { m_Materials = (Material[])value.Clone(); m_Instanced = false; }
		}
		void Instance()
		{
			if (m_Instanced) return;
			m_Instanced = true;
			for (int i = 0; i < m_Materials.Length; i++)
				if (m_Materials[i] != null) m_Materials[i] = new Material(m_Materials[i]) { name = m_Materials[i].name + " (Instance)" };
		}

		// Visible while enabled, active and with its position inside the main camera's view.
		public bool isVisible { get { return Visible(Camera.main); } }
		/// <summary>
		/// Only the transform's position is tested, against the one camera passed in, with no
		/// bounds, far clip plane or occlusion; Unity's isVisible counts any camera, the Scene view
		/// included, and uses the renderer's bounds.
		/// </summary>
		internal bool Visible(Camera cam)
		{
			if (!enabled || m_Destroyed || !gameObject.activeInHierarchy || cam == null) return false;
			Vector3 v = cam.WorldToViewportPoint(transform.position);
			return v.z > 0f && v.x >= 0f && v.x <= 1f && v.y >= 0f && v.y <= 1f;
		}

		internal override void CopyFrom(Component source, Func<object, object> remap)
		{
			base.CopyFrom(source, remap);
			m_Instanced = false;
			m_Visible = false;
		}

		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void Register() { Engine.s_OnAfterLateUpdate += SendVisibility; }

		// OnBecameVisible / OnBecameInvisible when a renderer's visibility changes (inactive objects change silently).
		static void SendVisibility()
		{
			Camera cam = Camera.main;
			foreach (GameObject go in Engine.s_Objects.ToArray())
			{
				if (go.m_Destroyed) continue;
				foreach (Component c in go.m_Components.ToArray())
				{
					if (!(c is Renderer r) || r.m_Destroyed) continue;
					bool now = r.Visible(cam);
					if (now == r.m_Visible) continue;
					r.m_Visible = now;
					if (go.activeInHierarchy) Engine.Deliver(go, now ? "OnBecameVisible" : "OnBecameInvisible", null, false);
				}
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class Camera : Behaviour
	{
		float m_Aspect = -1f;

		public float fieldOfView { get; set; } = 60f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public float depth { get; set; }
		public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public Rect pixelRect
		{
			get { Rect r = rect; return new Rect(r.x * Screen.width, r.y * Screen.height, r.width * Screen.width, r.height * Screen.height); }
			set { rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); }
		}
		public float aspect
		{
			get { Rect p = pixelRect; return m_Aspect > 0f ? m_Aspect : (p.height > 0f ? p.width / p.height : 1f); }
			set { m_Aspect = value; }
		}
		public void ResetAspect() { m_Aspect = -1f; }

		// The first enabled camera tagged MainCamera, else the first enabled camera.
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (GameObject go in Engine.s_Objects)
				{
					if (go.m_Destroyed || !go.activeInHierarchy) continue;
					foreach (Component c in go.m_Components)
					{
						if (!(c is Camera cam) || cam.m_Destroyed || !cam.enabled) continue;
						if (go.CompareTag("MainCamera")) return cam;
						if (first == null) first = cam;
					}
				}
				// When no enabled camera is tagged MainCamera, an untagged one is returned here,
				// whereas Unity's Camera.main gives null.
				return first;
			}
		}

		float HalfHeight(float z) { return orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * z; }

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float h = HalfHeight(local.z);
			return new Vector3(local.x / (2f * h * aspect) + 0.5f, local.y / (2f * h) + 0.5f, local.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float h = HalfHeight(position.z);
			var local = new Vector3((position.x - 0.5f) * 2f * h * aspect, (position.y - 0.5f) * 2f * h, position.z);
			return transform.position + transform.rotation * local;
		}
		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			Rect p = pixelRect;
			return new Vector3(p.x + position.x * p.width, p.y + position.y * p.height, position.z);
		}
		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect p = pixelRect;
			return new Vector3((position.x - p.x) / p.width, (position.y - p.y) / p.height, position.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }
		public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			return new Ray(origin, orthographic ? transform.forward : origin - transform.position);
		}
	}

	public class Light : Behaviour
	{
		public Color color { get; set; } = Color.white;
		public float intensity { get; set; } = 1f;
		public float range { get; set; } = 10f;
	}

	public class GUITexture : Behaviour
	{
		public Texture texture { get; set; }
		public Color color { get; set; } = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset { get; set; }
	}

	public class GUIText : Behaviour
	{
		Material m_Material;
		public string text { get; set; } = "";
		public Material material { get { return m_Material ?? (m_Material = new Material()); } set { m_Material = value; } }
		public Color color { get { return material.color; } set { material.color = value; } }
		public Vector2 pixelOffset { get; set; }
		public int fontSize { get; set; }

		internal override void CopyFrom(Component source, Func<object, object> remap)
		{
			base.CopyFrom(source, remap);
			if (m_Material != null) m_Material = new Material(m_Material);
		}
	}

	public class TextMesh : Component
	{
		public string text { get; set; } = "";
		public float characterSize { get; set; } = 1f;
		public int fontSize { get; set; }
		public Color color { get; set; } = Color.white;
	}

	// Legacy particles: the values only, no particles are simulated.
	public class ParticleEmitter : Component
	{
		public bool enabled { get; set; } = true;
		public bool emit { get; set; } = true;
		public float minEmission { get; set; } = 50f;
		public float maxEmission { get; set; } = 50f;
		public void Emit() { }
		public void Emit(int count) { }
		public void ClearParticles() { }
	}
}
