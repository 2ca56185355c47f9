// Stand-in for Unity's rendering types (Renderer, MeshRenderer, SkinnedMeshRenderer, Material, MaterialPropertyBlock, Shader, Graphics, StaticBatchingUtility, GL, Gizmos, Light, ReflectionProbe, ParticleSystem): state kept, nothing drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>A shader found by name; it only carries the name. Property names map to stable ids.</summary>
	public class Shader : Object
	{
		private static readonly Dictionary<string, Shader> Found = new Dictionary<string, Shader>();
		private static readonly Dictionary<string, int> Ids = new Dictionary<string, int>();

		private Shader() { }

		/// <summary>The shader of that name (one object per name).</summary>
		public static Shader Find(string name)
		{
			if (!Found.TryGetValue(name, out Shader shader))
			{
				shader = new Shader { name = name };
				Found[name] = shader;
			}
			return shader;
		}

		/// <summary>A number for the property name, the same for the same name throughout the run.</summary>
		public static int PropertyToID(string name)
		{
			if (!Ids.TryGetValue(name, out int id))
			{
				id = Ids.Count + 1;
				Ids[name] = id;
			}
			return id;
		}
	}

	/// <summary>A shader and its property values by property id; nothing is drawn with it.</summary>
	public class Material : Object
	{
		private Dictionary<int, object> _properties = new Dictionary<int, object>();

		/// <summary>The renderer that made this material as its own copy (Renderer.material), if any.</summary>
		internal Renderer InstanceOwner;

		/// <summary>A blank material (an asset placeholder).</summary>
		internal Material() { }

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		/// <summary>A copy of source: its shader, name and property values.</summary>
		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			_properties = new Dictionary<int, object>(source._properties);
		}

		public Shader shader { get; set; }

		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }

		private T Get<T>(int id) => _properties.TryGetValue(id, out object value) && value is T t ? t : default;

		public void SetColor(string name, Color value) => SetColor(Shader.PropertyToID(name), value);
		public void SetColor(int nameID, Color value) => _properties[nameID] = value;
		public Color GetColor(string name) => GetColor(Shader.PropertyToID(name));
		public Color GetColor(int nameID) => Get<Color>(nameID);

		public void SetFloat(string name, float value) => SetFloat(Shader.PropertyToID(name), value);
		public void SetFloat(int nameID, float value) => _properties[nameID] = value;
		public float GetFloat(string name) => GetFloat(Shader.PropertyToID(name));
		public float GetFloat(int nameID) => Get<float>(nameID);

		public void SetInt(string name, int value) => SetFloat(name, value);
		public void SetInt(int nameID, int value) => SetFloat(nameID, value);
		public int GetInt(string name) => (int)GetFloat(name);
		public int GetInt(int nameID) => (int)GetFloat(nameID);

		public void SetTexture(string name, Texture value) => SetTexture(Shader.PropertyToID(name), value);
		public void SetTexture(int nameID, Texture value) => _properties[nameID] = value;
		public Texture GetTexture(string name) => GetTexture(Shader.PropertyToID(name));
		public Texture GetTexture(int nameID) => Get<Texture>(nameID);

		public void SetVector(string name, Vector4 value) => SetVector(Shader.PropertyToID(name), value);
		public void SetVector(int nameID, Vector4 value) => _properties[nameID] = value;

		/// <summary>Tags choose shader passes in Unity; nothing is drawn here.</summary>
		public void SetOverrideTag(string tag, string val) { }

		/// <summary>Nothing is drawn; the pass is always there.</summary>
		public bool SetPass(int pass) => true;
	}

	public class MaterialPropertyBlock
	{
	}

	/// <summary>
	/// A renderer's materials. Reading material/materials gives the renderer its own copies the first time,
	/// as Unity does; sharedMaterial(s) are the assigned ones. Nothing is drawn.
	/// </summary>
	public class Renderer : Component
	{
		private bool m_Enabled = true;
		private Material[] m_Materials = new Material[0];

		public bool enabled { get => m_Enabled; set => m_Enabled = value; }

		public Material[] sharedMaterials
		{
			get => (Material[])m_Materials.Clone();
			set => m_Materials = value == null ? new Material[0] : (Material[])value.Clone();
		}

		public Material sharedMaterial
		{
			get => m_Materials.Length > 0 ? m_Materials[0] : null;
			set
			{
				Material[] materials = m_Materials.Length > 0 ? (Material[])m_Materials.Clone() : new Material[1];
				materials[0] = value;
				m_Materials = materials;
			}
		}

		public Material material
		{
			get
			{
				Material shared = sharedMaterial;
				if (shared == null || shared.InstanceOwner == this) return shared;
				Material instance = Instance(shared);
				sharedMaterial = instance;
				return instance;
			}
			set => sharedMaterial = value;
		}

		public Material[] materials
		{
			get
			{
				Material[] result = (Material[])m_Materials.Clone();
				for (int i = 0; i < result.Length; i++)
				{
					if (result[i] != null && result[i].InstanceOwner != this) result[i] = Instance(result[i]);
				}
				m_Materials = result;
				return (Material[])result.Clone();
			}
			set => sharedMaterials = value;
		}

		private Material Instance(Material shared)
		{
			return new Material(shared) { name = shared.name + " (Instance)", InstanceOwner = this };
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}

	/// <summary>Nothing is drawn.</summary>
	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest) { }

		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1) { }
	}

	/// <summary>Combines static meshes for drawing; there is no drawing, so nothing changes.</summary>
	public static class StaticBatchingUtility
	{
		public static void Combine(GameObject staticBatchRoot) { }
	}

	/// <summary>Immediate-mode drawing; nothing is drawn.</summary>
	public static class GL
	{
		public const int QUADS = 7;

		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor, float depth = 1f) { }
		public static void PushMatrix() { }
		public static void PopMatrix() { }
		public static void LoadProjectionMatrix(Matrix4x4 mat) { }
		public static void Begin(int mode) { }
		public static void End() { }
		public static void TexCoord2(float x, float y) { }
		public static void Vertex(Vector3 v) { }
	}

	/// <summary>Editor gizmos; nothing is drawn.</summary>
	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;

		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}

	public enum LightType
	{
		Spot = 0,
		Directional = 1,
		Point = 2,
		Area = 3,
	}

	/// <summary>A light's settings; nothing is lit.</summary>
	public class Light : Behaviour
	{
		private LightType m_Type = LightType.Point;
		private Color m_Color = Color.white;
		private float m_Intensity = 1f;
		private float m_Range = 10f;
		private float m_SpotAngle = 30f;

		public LightType type { get => m_Type; set => m_Type = value; }
		public Color color { get => m_Color; set => m_Color = value; }
		public float intensity { get => m_Intensity; set => m_Intensity = value; }
		public float range { get => m_Range; set => m_Range = value; }
		public float spotAngle { get => m_SpotAngle; set => m_SpotAngle = value; }
	}

	/// <summary>A reflection probe's box; rendering it draws nothing.</summary>
	public class ReflectionProbe : Behaviour
	{
		private static int _renderId;

		private Vector3 m_BoxOffset;
		private Vector3 m_BoxSize = new Vector3(10f, 10f, 10f);

		/// <summary>The box's center relative to the probe's position.</summary>
		public Vector3 center { get => m_BoxOffset; set => m_BoxOffset = value; }
		public Vector3 size { get => m_BoxSize; set => m_BoxSize = value; }

		/// <summary>The box in world space.</summary>
		public Bounds bounds => new Bounds(transform.position + m_BoxOffset, m_BoxSize);

		/// <summary>Returns a new render id each call; nothing is rendered.</summary>
		public int RenderProbe(RenderTexture targetTexture = null) => ++_renderId;
	}

	/// <summary>A particle system's settings; no particles are simulated.</summary>
	public class ParticleSystem : Component
	{
		private float m_Duration = 5f;
		private float m_EmissionRate = 10f;
		private float m_Time;

		public float duration => m_Duration;
		public float emissionRate { get => m_EmissionRate; set => m_EmissionRate = value; }
		public float time { get => m_Time; set => m_Time = value; }
	}
}
