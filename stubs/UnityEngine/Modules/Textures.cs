// Stand-in for Unity's Texture, Texture2D, RenderTexture, Sprite, Font, ImageConversion and their enums: sizes kept, nothing drawn.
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

	/// <summary>A texture; nothing reads its pixels back, so none are kept.</summary>
	public class Texture2D : Texture
	{
		/// <summary>A blank 1 x 1 texture (an asset placeholder).</summary>
		internal Texture2D() : this(1, 1) { }

		public Texture2D(int width, int height)
		{
			m_Width = width;
			m_Height = height;
		}

		/// <summary>Nothing is drawn and nothing reads pixels back, so the pixel is not kept.</summary>
		public void SetPixel(int x, int y, Color color) { }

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
		/// <summary>There is no GPU memory to make or free.</summary>
		public bool Create() => true;
		public void Release() { }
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
