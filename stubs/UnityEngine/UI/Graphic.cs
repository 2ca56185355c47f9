// Stand-in for Unity's UnityEngine.UI graphics: Graphic, Image, RawImage, Text (state only, nothing is drawn).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		[SerializeField] private Color m_Color = Color.white;
		[SerializeField] private Material m_Material;

		public virtual Color color { get { return m_Color; } set { m_Color = value; } }
		/// <summary>
		/// With no material assigned this returns null, unlike Unity, which returns the default UI
		/// material.
		/// </summary>
		public virtual Material material { get { return m_Material; } set { m_Material = value; } }
	}

	public class Image : Graphic
	{
		public enum Type { Simple, Sliced, Tiled, Filled }

		[SerializeField] private Sprite m_Sprite;
		[SerializeField] private Type m_Type;
		[System.NonSerialized] private Sprite m_OverrideSprite;

		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }

		/// <summary>Shown instead of sprite while set.</summary>
		public Sprite overrideSprite { get { return m_OverrideSprite != null ? m_OverrideSprite : m_Sprite; } set { m_OverrideSprite = value; } }

		public Type type { get { return m_Type; } set { m_Type = value; } }
	}

	public class RawImage : Graphic
	{
		[SerializeField] private Texture m_Texture;

		public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
	}

	public class Text : Graphic
	{
		[SerializeField] private string m_Text = string.Empty;
		[SerializeField] private Font m_Font;
		[SerializeField] private int m_FontSize = 14;
		[SerializeField] private TextAnchor m_Alignment;

		public virtual string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }
		public Font font { get { return m_Font; } set { m_Font = value; } }
		public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
		public TextAnchor alignment { get { return m_Alignment; } set { m_Alignment = value; } }

		/// <summary>
		/// A plain estimate: the longest line's visible characters (rich-text tags left out) at half the font size each.
		/// </summary>
		public float preferredWidth
		{
			get
			{
				int longest = 0;
				foreach (string line in System.Text.RegularExpressions.Regex.Replace(m_Text, "<[^>]*>", string.Empty).Split('\n'))
				{
					if (line.Length > longest) longest = line.Length;
				}
				// For "<b>Hi</b>\nWorld" at size 14 this gives 5 × 14 × 0.5 = 35, whereas Unity
				// measures the font's glyphs.
				return longest * m_FontSize * 0.5f;
			}
		}
	}
}
