// Stand-in for Unity's runtime services: Time, Screen, Input and Touch, Application, Debug,
// WaitForSeconds, Canvas and the on-screen keyboard. The host sets the input of each frame.
namespace UnityEngine
{
	public static class Time
	{
		public static int frameCount;
		public static float time { get { return (float)(frameCount * (double)Player.deltaTime); } }
	}

	public static class Screen
	{
		public static int width = 800;
		public static int height = 480;
	}

	public enum TouchPhase { Began, Moved }

	public struct Touch
	{
		public TouchPhase phase;
		public Vector2 deltaPosition;
	}

	public enum KeyCode { None, Escape, S }

	public static class Input
	{
		public static Touch[] touches = new Touch[0];
		public static KeyCode keyDown;
		public static bool mouseDown;

		public static int touchCount { get { return touches.Length; } }
		public static bool GetKeyDown(KeyCode key) { return key != KeyCode.None && key == keyDown; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
	}

	public enum RuntimePlatform { WindowsEditor, Android }

	public static class Application
	{
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

		// The new level replaces the scene at the end of the frame.
		public static void LoadLevel(int level) { Player.pendingLevel = level; }

		public static void Quit() { Player.Out.WriteLine("quit"); Player.quitRequested = true; }

		public static void OpenURL(string url) { Player.Out.WriteLine("open " + url); }
	}

	public static class Debug
	{
		public static void Log(object message) { Player.Out.WriteLine("log: " + message); }
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class Canvas
	{
		// There is no layout to redraw.
		public static void ForceUpdateCanvases() { }
	}

	public enum HorizontalWrapMode { Overflow, Wrap }

	public enum TouchScreenKeyboardType { Default }

	// The on-screen keyboard: active until the user is done typing (the host's type command).
	public class TouchScreenKeyboard
	{
		public static TouchScreenKeyboard lastOpened;
		public string text;
		public bool active;

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType type, bool autocorrection, bool multiline, bool secure, bool alert, string textPlaceholder)
		{
			Player.Out.WriteLine("keyboard: " + textPlaceholder + " [" + text + "]");
			lastOpened = new TouchScreenKeyboard { text = text, active = true };
			return lastOpened;
		}
	}
}
