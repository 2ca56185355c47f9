// Stand-in for Unity's Texture, Texture2D, RenderTexture, Sprite, Font, ImageConversion and their enums: sizes and pixels kept, nothing drawn.
namespace UnityEngine
{
	public enum FilterMode
	{
		Point = 0,
		Bilinear = 1,
		Trilinear = 2,
	}

	public enum TextureWrapMode
	{
		Repeat = 0,
		Clamp = 1,
	}

	public enum RenderTextureFormat
	{
		ARGB32 = 0,
		Depth = 1,
		Default = 7,
	}

	public enum RenderTextureReadWrite
	{
		Default = 0,
		Linear = 1,
		sRGB = 2,
	}

	public enum SpriteMeshType
	{
		FullRect = 0,
		Tight = 1,
	}

	public class Texture : Object
	{
		internal int m_Width;
		internal int m_Height;
		private FilterMode m_FilterMode = FilterMode.Bilinear;
		private TextureWrapMode m_WrapMode = TextureWrapMode.Repeat;

		public int width => m_Width;
		public int height => m_Height;
		public FilterMode filterMode { get => m_FilterMode; set => m_FilterMode = value; }
		public TextureWrapMode wrapMode { get => m_WrapMode; set => m_WrapMode = value; }
	}

	/// <summary>A texture whose pixels are kept in memory (all clear at first).</summary>
	public class Texture2D : Texture
	{
		private Color[] _pixels;

		/// <summary>A blank 1 x 1 texture (an asset placeholder).</summary>
		internal Texture2D() : this(1, 1) { }

		public Texture2D(int width, int height)
		{
			m_Width = width;
			m_Height = height;
			_pixels = new Color[width * height];
		}

		/// <summary>Pixel x, y from the bottom left; outside the texture nothing is set.</summary>
		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < width && y < height) _pixels[y * width + x] = color;
		}

		/// <summary>Pixel x, y from the bottom left, clamped to the edges.</summary>
		public Color GetPixel(int x, int y)
		{
			if (_pixels.Length == 0) return Color.clear;
			return _pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
		}

		/// <summary>Uploads the pixels to the GPU in Unity; there is no GPU here.</summary>
		public void Apply() { }
	}

	public static class ImageConversion
	{
		/// <summary>
		/// Unity decodes PNG/JPG data into the texture here. Image data is not decoded by this stand-in, so the texture
		/// stays as it is and the call reports failure.
		/// </summary>
		public static bool LoadImage(this Texture2D tex, byte[] data, bool markNonReadable = false) => false;
	}

	/// <summary>A render target's settings; nothing is rendered into it.</summary>
	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth)
			: this(width, height, depth, RenderTextureFormat.Default, RenderTextureReadWrite.Default) { }

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite)
		{
			m_Width = width;
			m_Height = height;
			this.depth = depth;
			this.format = format;
		}

		/// <summary>The target that drawing goes to (null = the screen).</summary>
		public static RenderTexture active { get; set; }

		public int depth { get; set; }
		public RenderTextureFormat format { get; set; }
		public bool useMipMap { get; set; }
		public bool generateMips { get; set; } = true;
		public bool IsCreated() => _created;

		private bool _created;

		public bool Create() => _created = true;
		public void Release() => _created = false;
	}

	/// <summary>A rectangle of a texture with a pivot and borders.</summary>
	public class Sprite : Object
	{
		/// <summary>A blank sprite (an asset placeholder).</summary>
		internal Sprite() { }

		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }

		/// <summary>The pivot in pixels from the rect's bottom left.</summary>
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; } = 100f;

		/// <summary>Left, bottom, right, top borders in pixels.</summary>
		public Vector4 border { get; private set; }

		/// <summary>A sprite of rect in texture; pivot is relative to the rect (0-1).</summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f, uint extrude = 0, SpriteMeshType meshType = SpriteMeshType.Tight, Vector4 border = default)
		{
			return new Sprite
			{
				texture = texture,
				rect = rect,
				pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
				pixelsPerUnit = pixelsPerUnit,
				border = border,
			};
		}
	}

	/// <summary>A font asset; no glyphs.</summary>
	public class Font : Object
	{
		public Font() { }

		public Font(string name)
		{
			this.name = name;
		}
	}
}
