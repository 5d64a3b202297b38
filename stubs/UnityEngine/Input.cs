// Stand-in for Unity's Input and immediate-mode GUI, fed from outside (the start or a test) instead of a device.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum KeyCode
	{
		Escape = 27,
		A = 97,
		D = 100,
		S = 115,
		W = 119,
	}

	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
	}

	public struct Touch
	{
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		static readonly HashSet<int> buttons = new HashSet<int>();
		static readonly HashSet<int> buttonsDown = new HashSet<int>();
		static readonly HashSet<int> buttonsUp = new HashSet<int>();
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		public static Vector3 mousePosition { get; set; }

		// The touches of this frame; after each frame ended ones go away and the others become stationary.
		public static Touch[] touches { get; set; } = new Touch[0];

		public static int touchCount { get { return touches.Length; } }

		public static Touch GetTouch(int index)
		{
			return touches[index];
		}

		public static bool GetMouseButton(int button) { return buttons.Contains(button); }
		public static bool GetMouseButtonDown(int button) { return buttonsDown.Contains(button); }
		public static bool GetMouseButtonUp(int button) { return buttonsUp.Contains(button); }
		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }

		public static float GetAxis(string axisName)
		{
			// Unity throws an ArgumentException for an axis name not set up in its Input Manager,
			// and smooths keyboard axes over frames. Here an axis never given to SetAxis reads 0,
			// and any other axis reads exactly the last value set.
			float value;
			return axes.TryGetValue(axisName, out value) ? value : 0f;
		}

		public static void SetMouseButton(int button, bool down)
		{
			if (down ? buttons.Add(button) : buttons.Remove(button))
				(down ? buttonsDown : buttonsUp).Add(button);
		}

		public static void SetKey(KeyCode key, bool down)
		{
			if (down ? keys.Add(key) : keys.Remove(key))
				(down ? keysDown : keysUp).Add(key);
		}

		// The value stays until set again.
		public static void SetAxis(string axisName, float value)
		{
			axes[axisName] = value;
		}

		internal static void NextFrame()
		{
			buttonsDown.Clear();
			buttonsUp.Clear();
			keysDown.Clear();
			keysUp.Clear();
			touches = touches.Where(t => t.phase != TouchPhase.Ended)
				.Select(t => new Touch { position = t.position, phase = TouchPhase.Stationary }).ToArray();
		}
	}

	public static class GUI
	{
		static string typed;
		static readonly List<string> pressed = new List<string>();

		// The next TextField shows this text.
		public static void Type(string text)
		{
			typed = text;
		}

		// The next Button with this label is pressed once.
		public static void Press(string label)
		{
			pressed.Add(label);
		}

		public static string TextField(Rect position, string text)
		{
			if (typed == null)
				return text;
			string result = typed;
			typed = null;
			return result;
		}

		public static bool Button(Rect position, string text)
		{
			return pressed.Remove(text);
		}
	}

	public class GUIElement : Behaviour
	{
	}

	public class GUIText : GUIElement
	{
		public string text { get; set; }
	}
}
