// Stand-in for Unity's engine (UnityEngine): Input (set by the host per frame), Screen, KeyCode, Touch, and the legacy
// immediate GUI (GUI, GUIStyle, FontStyle).
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Input
	{
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		static bool mouseDown, mouseUp;
		static Touch[] _touches = new Touch[0];

		public static Vector3 mousePosition { get; private set; }
		public static Touch[] touches { get { return _touches; } }
		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }

		// Host hooks: the state holds for the next frame.
		public static void PressKey(KeyCode k) { keys.Add(k); }
		public static void MouseDown(Vector3 screenPos) { mousePosition = screenPos; mouseDown = true; }
		public static void MouseUp(Vector3 screenPos) { mousePosition = screenPos; mouseUp = true; }
		public static void MouseMove(Vector3 screenPos) { mousePosition = screenPos; }
		public static void SetTouches(params Touch[] t) { _touches = t; }

		internal static void EndFrame() { keys.Clear(); mouseDown = false; mouseUp = false; _touches = new Touch[0]; }
		internal static void Clear() { EndFrame(); mousePosition = Vector3.zero; }
	}

	public enum TouchPhase { Began, Moved, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public sealed class Screen
	{
		public static int width = 1280;
		public static int height = 720;
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		Menu = 319, Mouse0 = 323, Mouse1, Mouse2
	}

	public enum FontStyle { Normal, Bold }

	public sealed class GUIStyle
	{
		public int fontSize { get; set; }
		public FontStyle fontStyle { get; set; }
	}

	// OnGUI runs once a frame; a Button is true when this frame's mouse-up point (GUI's y goes down from the top) lies in
	// its rect. What was drawn this frame is listed in Drawn (for the host's show).
	public class GUI
	{
		public static readonly List<string> Drawn = new List<string>();

		static bool Clicked(Rect r)
		{
			Vector3 m = Input.mousePosition;
			return Input.GetMouseButtonUp(0) && r.Contains(new Vector2(m.x, Screen.height - m.y));
		}

		public static void Label(Rect position, string text) { Drawn.Add(text); }
		public static bool Button(Rect position, string text) { Drawn.Add("[" + text + "]"); return Clicked(position); }
		public static bool Button(Rect position, Texture image, GUIStyle style) { Drawn.Add("[" + (image == null ? "" : image.name) + "]"); return Clicked(position); }

		public static int SelectionGrid(Rect position, int selected, Texture[] images, int xCount, GUIStyle style)
		{
			int n = images == null ? 0 : images.Length;
			Drawn.Add("grid(" + n + ")");
			if (n == 0 || xCount <= 0 || !Clicked(position)) return selected;
			int rows = (n + xCount - 1) / xCount;
			Vector3 m = Input.mousePosition;
			int col = (int)((m.x - position.x) / (position.width / xCount));
			int row = (int)((Screen.height - m.y - position.y) / (position.height / rows));
			int i = row * xCount + col;
			return i < n ? i : selected;
		}
	}
}
