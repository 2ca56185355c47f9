// Stand-in for Unity's immediate-mode GUI (GUI, GUILayout, GUIStyle, GUIStyleState, GUISkin, GUIContent, GUILayoutOption, TextAnchor): nothing drawn; the host clicks a button by its text.
namespace UnityEngine
{
	public enum TextAnchor
	{
		UpperLeft = 0,
		UpperCenter = 1,
		UpperRight = 2,
		MiddleLeft = 3,
		MiddleCenter = 4,
		MiddleRight = 5,
		LowerLeft = 6,
		LowerCenter = 7,
		LowerRight = 8,
	}

	public class GUIContent
	{
		public static GUIContent none => new GUIContent("");

		public GUIContent() : this("") { }

		public GUIContent(string text)
		{
			this.text = text;
		}

		public string text { get; set; }
	}

	public class GUIStyleState
	{
		public Color textColor { get; set; } = Color.black;
	}

	/// <summary>A text style. Text is measured plainly: each character is 0.6 of the font size wide, each line 1.5 high.</summary>
	public class GUIStyle
	{
		/// <summary>The size used when fontSize is 0.</summary>
		private const int DefaultFontSize = 13;

		public GUIStyle() { }

		public GUIStyle(GUIStyle other)
		{
			alignment = other.alignment;
			fontSize = other.fontSize;
			normal = new GUIStyleState { textColor = other.normal.textColor };
		}

		public TextAnchor alignment { get; set; }
		public int fontSize { get; set; }
		public GUIStyleState normal { get; set; } = new GUIStyleState();

		/// <summary>Width of the longest line and height of all lines of the content's text.</summary>
		public Vector2 CalcSize(GUIContent content)
		{
			int size = fontSize > 0 ? fontSize : DefaultFontSize;
			string[] lines = (content?.text ?? "").Split('\n');
			int longest = 0;
			foreach (string line in lines) longest = System.Math.Max(longest, line.Length);
			return new Vector2(longest * size * 0.6f, lines.Length * size * 1.5f);
		}
	}

	public class GUISkin : ScriptableObject
	{
		public GUIStyle box { get; set; } = new GUIStyle();
		public GUIStyle label { get; set; } = new GUIStyle();
		public GUIStyle button { get; set; } = new GUIStyle();
	}

	public sealed class GUILayoutOption
	{
		internal GUILayoutOption() { }
	}

	/// <summary>Immediate-mode controls: nothing is drawn; a button is clicked when the host asks for it (Click).</summary>
	public static class GUI
	{
		public delegate void WindowFunction(int id);

		private static GUISkin _skin;
		private static string _click;

		/// <summary>Host API: the next button (GUI or GUILayout) whose text begins with text returns true, once.</summary>
		public static void Click(string text) => _click = text;

		internal static bool Clicked(string text)
		{
			if (_click == null || !text.StartsWith(_click, System.StringComparison.Ordinal)) return false;
			_click = null;
			return true;
		}

		/// <summary>The skin in use; a default one until set.</summary>
		public static GUISkin skin
		{
			get => _skin != null ? _skin : (_skin = ScriptableObject.CreateInstance<GUISkin>());
			set => _skin = value;
		}

		public static void Box(Rect position, string text) { }
		public static void Box(Rect position, string text, GUIStyle style) { }
		public static void Box(Rect position, GUIContent content) { }

		public static bool Button(Rect position, string text) => Clicked(text);

		/// <summary>Runs the window's contents and returns its rect unmoved.</summary>
		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
		{
			func(id);
			return clientRect;
		}

		public static void DragWindow() { }
	}

	/// <summary>Automatic-layout controls: nothing is drawn; buttons are clicked as GUI's are.</summary>
	public static class GUILayout
	{
		public static void BeginArea(Rect screenRect) { }
		public static void BeginArea(Rect screenRect, GUIStyle style) { }
		public static void EndArea() { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void EndVertical() { }

		/// <summary>Returns the scroll position unchanged.</summary>
		public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle style) => scrollPosition;
		public static void EndScrollView() { }

		public static bool Button(string text, params GUILayoutOption[] options) => GUI.Clicked(text);
		public static void Label(string text, params GUILayoutOption[] options) { }
		public static void Space(float pixels) { }
	}
}
