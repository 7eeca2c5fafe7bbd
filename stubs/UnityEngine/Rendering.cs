// Stand-in for Unity's UnityEngine API: rendering as plain data (Renderer, Material, Shader, Texture2D, Mesh, Camera, GUI, Gizmos)
using System;

namespace UnityEngine
{
	public class Renderer : Component
	{
		Material m_shared;
		bool m_ownsMaterial;
		bool m_enabled = true;

		public bool enabled
		{
			get { return m_enabled; }
			set { m_enabled = value; }
		}

		// like Unity, the first use of .material gives this renderer its own copy of the shared material
		public Material material
		{
			get
			{
				if (!m_ownsMaterial)
				{
					m_shared = (object)m_shared == null ? new Material((Shader)null) : new Material(m_shared);
					m_ownsMaterial = true;
				}
				return m_shared;
			}
			set
			{
				m_shared = value;
				m_ownsMaterial = false;
			}
		}

		public Material sharedMaterial
		{
			get { return m_shared; }
			set { m_shared = value; m_ownsMaterial = false; }
		}

		public Material[] sharedMaterials
		{
			get { return (object)m_shared == null ? new Material[0] : new Material[] { m_shared }; }
			// Only the first material of the array is kept, unlike Unity, which keeps every
			// material given.
			set { sharedMaterial = value != null && value.Length > 0 ? value[0] : null; }
		}

		internal override void AfterClone() { m_ownsMaterial = false; }
	}

	public class MeshRenderer : Renderer
	{
	}

	public class Material : Object
	{
		public Material(Shader shader)
		{
			this.shader = shader;
			color = Color.white;
			mainTextureScale = Vector2.one;
		}

		public Material(Material source)
		{
			m_name = source.m_name;
			shader = source.shader;
			color = source.color;
			mainTexture = source.mainTexture;
			mainTextureOffset = source.mainTextureOffset;
			mainTextureScale = source.mainTextureScale;
		}

		Material() : this((Shader)null) { }

		internal Shader shader;
		public Color color { get; set; }
		public Texture mainTexture { get; set; }
		public Vector2 mainTextureOffset { get; set; }
		public Vector2 mainTextureScale { get; set; }

		public void SetTexture(string propertyName, Texture texture)
		{
			// Any other property name is ignored, whereas Unity stores a texture under any name
			// the shader has.
			if (propertyName == "_MainTex") mainTexture = texture;
		}
	}

	public sealed class Shader : Object
	{
		Shader() { }

		public static int globalMaximumLOD { get; set; } = 0;

		public static void WarmupAllShaders() { }
	}

	public enum TextureFormat
	{
		ARGB32 = 5
	}

	public enum TextureWrapMode
	{
		Repeat = 0,
		Clamp = 1
	}

	public class Texture : Object
	{
		internal int m_width, m_height;

		public int width { get { return m_width; } }
		public int height { get { return m_height; } }
		public TextureWrapMode wrapMode { get; set; }
	}

	public sealed class Texture2D : Texture
	{
		Color[] m_pixels;

		Texture2D() { }

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			// The format and mipmap arguments are ignored; no pixel storage is made until
			// SetPixel.
			m_width = width;
			m_height = height;
		}

		public void SetPixel(int x, int y, Color color)
		{
			// Out-of-range coordinates are dropped here, where Unity clamps or repeats them by the
			// wrap mode.
			if (x < 0 || y < 0 || x >= m_width || y >= m_height) return;
			if (m_pixels == null) m_pixels = new Color[m_width * m_height];
			m_pixels[y * m_width + x] = color;
		}

		public void Apply() { }

		// image bytes (PNG) give the texture their size; the pixels stay blank
		public bool LoadImage(byte[] data)
		{
			m_pixels = null;
			if (data != null && data.Length >= 24 && data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G')
			{
				m_width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
				m_height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
				return true;
			}
			// Unity shows a 8x8 question-mark texture for data it cannot decode
			m_width = 8;
			m_height = 8;
			return false;
		}
	}

	public sealed class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public int[] triangles { get; set; } = new int[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Color[] colors { get; set; } = new Color[0];

		public void Clear()
		{
			vertices = new Vector3[0];
			triangles = new int[0];
			uv = new Vector2[0];
			colors = new Color[0];
		}

		/// <summary>
		/// Both do nothing here; Unity computes the bounds and normals from the vertices.
		/// </summary>
		public void RecalculateBounds() { }
		public void RecalculateNormals() { }

		internal Mesh Copy()
		{
			Mesh m = new Mesh();
			m.m_name = m_name;
			m.vertices = (Vector3[])vertices.Clone();
			m.triangles = (int[])triangles.Clone();
			m.uv = (Vector2[])uv.Clone();
			m.colors = (Color[])colors.Clone();
			return m;
		}
	}

	public sealed class MeshFilter : Component
	{
		Mesh m_shared;
		bool m_ownsMesh;

		// like Unity, the first use of .mesh gives this filter its own copy of the shared mesh
		public Mesh mesh
		{
			get
			{
				if (!m_ownsMesh)
				{
					m_shared = (object)m_shared == null ? new Mesh() : m_shared.Copy();
					m_ownsMesh = true;
				}
				return m_shared;
			}
			set { m_shared = value; m_ownsMesh = false; }
		}

		public Mesh sharedMesh
		{
			get { return m_shared; }
			set { m_shared = value; m_ownsMesh = false; }
		}

		internal override void AfterClone() { m_ownsMesh = false; }
	}

	// Orthographic camera looking along +z; the screen (Screen.width x Screen.height pixels, origin
	// bottom-left) maps onto a view 2*orthographicSize high centred on the camera's position.
	public sealed class Camera : Behaviour
	{
		public float orthographicSize { get; set; } = 5f;

		public static Camera main
		{
			get
			{
				foreach (Object o in Engine.FindObjects(typeof(Camera)))
				{
					Camera cam = (Camera)o;
					if (cam.enabled && cam.tag == "MainCamera") return cam;
				}
				return null;
			}
		}

		float aspect { get { return (float)Screen.width / Screen.height; } }

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 c = transform.position;
			float h = orthographicSize * 2f, w = h * aspect;
			return new Vector3(c.x + (position.x / Screen.width - 0.5f) * w, c.y + (position.y / Screen.height - 0.5f) * h, c.z + position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 c = transform.position;
			float h = orthographicSize * 2f, w = h * aspect;
			return new Vector3(((position.x - c.x) / w + 0.5f) * Screen.width, ((position.y - c.y) / h + 0.5f) * Screen.height, position.z - c.z);
		}
	}

	// immediate-mode GUI and gizmos draw nothing in a headless run
	public class GUI
	{
		public static Color color { get; set; } = Color.white;
		public static Color contentColor { get; set; } = Color.white;
		public static Matrix4x4 matrix { get; set; }

		public static void DrawTexture(Rect position, Texture image) { }
	}

	public class GUIUtility
	{
		public static void RotateAroundPivot(float angle, Vector2 pivotPoint) { }
		public static void ScaleAroundPivot(Vector2 scale, Vector2 pivotPoint) { }
	}

	public sealed class Gizmos
	{
		public static Color color { get; set; } = Color.white;

		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}
}
