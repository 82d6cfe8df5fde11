// Stand-in for the Unity engine: the immediate-mode GUI used by the debug overlays (OnGUI). Nothing is drawn and no
// control is ever pressed or focused; text fields give back the text they were given.
namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class GUIStyleState
	{
		public Color textColor { get; set; } = Color.black;
	}

	public class GUIStyle
	{
		public GUIStyle() { }
		public GUIStyle(string styleName) { name = styleName; }

		public string name { get; set; } = "";
		public int fontSize { get; set; }
		public TextAnchor alignment { get; set; }
		public GUIStyleState normal { get; set; } = new GUIStyleState();
	}

	public enum EventType { MouseDown = 0, MouseUp = 1, KeyDown = 4, KeyUp = 5, Repaint = 7, Layout = 8 }

	public class Event
	{
		public static Event current { get; } = new Event();

		public EventType type { get; set; } = EventType.Layout;
		public KeyCode keyCode { get; set; }
	}

	public static class GUI
	{
		public static void BeginGroup(Rect position) { }
		public static void EndGroup() { }
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) { return scrollPosition; }
		public static void EndScrollView() { }
		public static void Label(Rect position, string text) { }
		public static void Label(Rect position, string text, GUIStyle style) { }
		public static bool Button(Rect position, string text) { return false; }
		public static string TextField(Rect position, string text, int maxLength) { return text; }
		public static string TextArea(Rect position, string text) { return text; }
		public static void SetNextControlName(string name) { }
		public static string GetNameOfFocusedControl() { return ""; }
	}
}
