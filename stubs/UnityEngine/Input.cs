// Stand-in for the Unity engine: Input and its value types. There is no touch panel or keyboard here (the start calls
// handlers directly), so Input reports a still portrait phone with no touches and no keys.
namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }

	public enum KeyCode { None = 0, Return = 13, Escape = 27 }

	public struct Touch
	{
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public struct AccelerationEvent
	{
	}

	public static class Input
	{
		static readonly Touch[] s_Touches = new Touch[0];

		public static int touchCount { get { return s_Touches.Length; } }
		public static Touch GetTouch(int index) { return s_Touches[index]; }
		public static Vector3 mousePosition { get { return Vector3.zero; } }
		public static bool multiTouchEnabled { get; set; } = true;
		public static bool compensateSensors { get; set; } = true;
		public static string inputString { get { return ""; } }
		public static bool anyKey { get { return false; } }
		public static bool anyKeyDown { get { return false; } }
		public static DeviceOrientation deviceOrientation { get { return DeviceOrientation.Portrait; } }
		// 縦持ちで静止: 重力が -y
		public static Vector3 acceleration { get { return new Vector3(0f, -1f, 0f); } }
		public static int accelerationEventCount { get { return 0; } }
		public static AccelerationEvent[] accelerationEvents { get { return new AccelerationEvent[0]; } }
	}

	public enum TouchScreenKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }

	// 画面のキーボード: 開いた時の文字列を保つ (入力は start の type コマンドが UIInput に直接入れる)
	public class TouchScreenKeyboard
	{
		public string text { get; set; }
		public bool active { get; set; }
		public bool done { get; set; }
		public bool wasCanceled { get; set; }

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType)
		{
			return new TouchScreenKeyboard { text = text, active = true };
		}
	}
}
