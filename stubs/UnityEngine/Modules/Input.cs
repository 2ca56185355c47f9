// Stand-in for Unity's Input, KeyCode, Touch, Cursor and CursorMode: a device state that the host program feeds.
using System.Collections.Generic;
using System.Text;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	/// <summary>
	/// Keys, mouse buttons and mouse position as set by the host (SetKey, SetMouseButton, SetMousePosition).
	/// A press or release is seen by GetKeyDown/GetKeyUp until the end of the frame.
	/// </summary>
	public static class Input
	{
		private static readonly HashSet<KeyCode> Held = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> Pressed = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> Released = new HashSet<KeyCode>();
		private static readonly StringBuilder Typed = new StringBuilder();

		[ModuleInitializer]
		internal static void Init()
		{
			PlayerLoop.FrameEnded += () =>
			{
				Pressed.Clear();
				Released.Clear();
				Typed.Clear();
			};
			PlayerLoop.Resetting += () =>
			{
				Held.Clear();
				Pressed.Clear();
				Released.Clear();
				Typed.Clear();
				mousePosition = Vector3.zero;
			};
		}

		public static Vector3 mousePosition { get; private set; }
		public static int touchCount => 0;
		public static Touch[] touches => new Touch[0];
		/// <summary>The characters typed this frame, in order ('\b' for Backspace, '\n' for Return).</summary>
		public static string inputString => Typed.ToString();

		public static bool GetKey(KeyCode key) => Held.Contains(key);
		public static bool GetKeyDown(KeyCode key) => Pressed.Contains(key);
		public static bool GetKeyUp(KeyCode key) => Released.Contains(key);

		public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);

		#region Host

		/// <summary>Presses (down) or releases a key; a change shows in GetKeyDown/GetKeyUp until the frame ends.</summary>
		public static void SetKey(KeyCode key, bool down)
		{
			if (down ? Held.Add(key) : Held.Remove(key))
			{
				(down ? Pressed : Released).Add(key);
				if (down) Type(key);
			}
		}

		/// <summary>The character a key press types: keys up to Delete are numbered by their ASCII character; letters
		/// are capitals while a Shift key is held.</summary>
		private static void Type(KeyCode key)
		{
			if (key == KeyCode.Backspace) Typed.Append('\b');
			else if (key == KeyCode.Return || key == KeyCode.KeypadEnter) Typed.Append('\n');
			else if (key >= KeyCode.A && key <= KeyCode.Z && (GetKey(KeyCode.LeftShift) || GetKey(KeyCode.RightShift))) Typed.Append(char.ToUpperInvariant((char)key));
			else if (key >= KeyCode.Space && key < KeyCode.Delete) Typed.Append((char)key);
			else if (key >= KeyCode.Keypad0 && key <= KeyCode.Keypad9) Typed.Append((char)('0' + (key - KeyCode.Keypad0)));
		}

		/// <summary>Presses or releases mouse button 0 (left), 1 (right) or 2 (middle).</summary>
		public static void SetMouseButton(int button, bool down) => SetKey(KeyCode.Mouse0 + button, down);

		/// <summary>Moves the mouse to a screen position in pixels from the bottom left.</summary>
		public static void SetMousePosition(Vector3 position) => mousePosition = position;

		#endregion
	}

	public struct Touch
	{
		public Vector2 deltaPosition;
	}

	public enum CursorMode
	{
		Auto = 0,
		ForceSoftware = 1,
	}

	/// <summary>The cursor's look; nothing is drawn.</summary>
	public static class Cursor
	{
		public static bool visible { get; set; } = true;

		public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { }
	}

	/// <summary>Unity's key codes (same numbers), the ones a game or its settings may name.</summary>
	public enum KeyCode
	{
		None = 0,
		Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Quote = 39, Comma = 44, Minus = 45, Period = 46, Slash = 47,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		Semicolon = 59, Equals = 61, LeftBracket = 91, Backslash = 92, RightBracket = 93, BackQuote = 96,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127,
		Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
		KeypadPeriod = 266, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
		Numlock = 300, CapsLock, ScrollLock, RightShift, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		RightCommand = 309, RightApple = 309, LeftCommand = 310, LeftApple = 310, LeftWindows = 311, RightWindows = 312,
		Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
	}
}
