// Stands in for Unity's rendering types, all inert (values kept, nothing drawn): Renderer, SpriteRenderer,
// MeshRenderer, MeshFilter, Mesh, Material, Texture, Texture2D, Sprite, Font and CharacterInfo, TextMesh,
// Light, and ParticleSystem (no particles are simulated, so particleCount is 0).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object
	{
		internal Texture() { }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { }
	}

	public sealed class Sprite : Object
	{
		internal Rect m_Rect;

		Sprite() { }

		public Rect rect { get { return m_Rect; } }

		/// <summary>A sprite showing that part of the texture (for the host's placeholders).</summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			Sprite s = new Sprite();
			s.m_Rect = rect;
			return s;
		}
	}

	public class Material : Object
	{
		[NonSerialized] Dictionary<string, float> m_Floats = new Dictionary<string, float>();
		[NonSerialized] Dictionary<string, Vector4> m_Vectors = new Dictionary<string, Vector4>();

		internal Material() { }

		public void SetFloat(string name, float value) { m_Floats[name] = value; }

		public void SetVector(string name, Vector4 vector) { m_Vectors[name] = vector; }
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;

		Material m_Material;

		/// <summary>The renderer's own material (made on first read, as Unity instantiates one).</summary>
		public Material material
		{
			get
			{
				if ((object)m_Material == null)
					m_Material = new Material();
				return m_Material;
			}
			set { m_Material = value; }
		}

		public int sortingLayerID { get; set; }

		public string sortingLayerName
		{
			get { return m_SortingLayerName; }
			set
			{
				m_SortingLayerName = value;
				sortingLayerID = SortingLayer.NameToID(value);
			}
		}

		string m_SortingLayerName = "Default";

		public int sortingOrder { get; set; }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }

		public Color color { get; set; } = Color.white;
	}

	public class MeshRenderer : Renderer
	{
	}

	public sealed class Mesh : Object
	{
		public Mesh() { }

		public Vector3[] vertices { get; set; } = new Vector3[0];

		public int[] triangles { get; set; } = new int[0];

		public Vector2[] uv { get; set; } = new Vector2[0];
	}

	public sealed class MeshFilter : Component
	{
		public Mesh mesh { get; set; }
	}

	/// <summary>A glyph's box and texture coordinates in a font's atlas.</summary>
	public struct CharacterInfo
	{
		public int advance { get; set; }
		public int minX { get; set; }
		public int maxX { get; set; }
		public int minY { get; set; }
		public int maxY { get; set; }
		public Vector2 uvBottomLeft { get; set; }
		public Vector2 uvBottomRight { get; set; }
		public Vector2 uvTopLeft { get; set; }
		public Vector2 uvTopRight { get; set; }
	}

	/// <summary>A dynamic font with plain fixed-width metrics: every glyph is 0.6 x size wide, rising 0.8 x
	/// size above the baseline and 0.2 x size below it. The atlas is never rebuilt, so textureRebuilt never
	/// fires.</summary>
	public sealed class Font : Object
	{
		[NonSerialized] int m_Size = 16;
		[NonSerialized] HashSet<char> m_Requested = new HashSet<char>();
		[NonSerialized] Material m_Material = new Material();

		Font() { }

		public static event Action<Font> textureRebuilt;

		public static Font CreateDynamicFontFromOSFont(string fontname, int size)
		{
			Font f = new Font();
			f.name = fontname;
			f.m_Size = size;
			return f;
		}

		public Material material { get { return m_Material; } }

		public void RequestCharactersInTexture(string characters)
		{
			foreach (char c in characters)
				m_Requested.Add(c);
		}

		/// <summary>False for a character not requested first, as in Unity.</summary>
		public bool GetCharacterInfo(char ch, out CharacterInfo info)
		{
			info = new CharacterInfo();
			if (!m_Requested.Contains(ch))
				return false;
			int w = (int)Math.Round(m_Size * 0.6);
			info.advance = w;
			info.minX = 0;
			info.maxX = w;
			info.minY = -(int)Math.Round(m_Size * 0.2);
			info.maxY = (int)Math.Round(m_Size * 0.8);
			return true;
		}
	}

	public sealed class TextMesh : Component
	{
		public string text { get; set; } = "";

		public Color color { get; set; } = Color.white;

		public FontStyle fontStyle { get; set; }
	}

	public sealed class Light : Behaviour
	{
		public Color color { get; set; } = Color.white;

		public float intensity { get; set; } = 1f;
	}

	public sealed class ParticleSystem : Component
	{
		float m_Rate = 10f;

		public Color startColor { get; set; } = Color.white;

		public float startLifetime { get; set; } = 5f;

		public float startRotation { get; set; }

		public float startSize { get; set; } = 1f;

		[NonSerialized] bool m_Playing;

		/// <summary>Always 0: no particles are simulated.</summary>
		public int particleCount { get { return 0; } }

		public EmissionModule emission { get { return new EmissionModule(this); } }

		public void Play() { m_Playing = true; }

		public void Stop() { m_Playing = false; }

		public void Clear() { }

		/// <summary>A view on the system's emission settings, as in Unity.</summary>
		public struct EmissionModule
		{
			readonly ParticleSystem m_System;

			internal EmissionModule(ParticleSystem system) { m_System = system; }

			public MinMaxCurve rate { get { return new MinMaxCurve(m_System.m_Rate); } set { m_System.m_Rate = value.m_Constant; } }
		}

		public struct MinMaxCurve
		{
			internal float m_Constant;

			public MinMaxCurve(float constant) { m_Constant = constant; }

			public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
		}
	}
}
