// Game.exe: loads the Intro scene against the gateway URL given on the command line, then reads commands from
// standard input, one a line (the help line lists them). GAME_PLATFORM and GAME_STORE start it as on a device.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace Game
{
	public static class Program
	{
		const string Commands = "commands: type TEXT, press LABEL, click PATH, tap PATH, swipe PATH DX DY, drag PATH TARGET, drag PATH DX DY, key KEY, send OBJECT METHOD [ARG], load SCENE, screen [PATH], wait SECONDS, quit";

		static int Main(string[] args)
		{
			if (args.Length != 1)
			{
				Console.Error.WriteLine("usage: Game.exe GATEWAY_URL   (for example http://127.0.0.1:8080/gateway.php)");
				return 2;
			}
			string platform = Environment.GetEnvironmentVariable("GAME_PLATFORM"), store = Environment.GetEnvironmentVariable("GAME_STORE");
			if (platform != null)
				Application.platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), platform);
			Scenes.Register();
			Intro.Load(args[0], store == null ? TargetStoreTypes.APPSTORE : (TargetStoreTypes)Enum.Parse(typeof(TargetStoreTypes), store));
			PlayerLoop.Frame();
			string line;
			while (!Application.quitRequested && (line = Console.ReadLine()) != null && line.Trim() != "quit")
				Run(line);
			return 0;
		}

		// Carries out one command line, then runs a frame; a command that can't be carried out says so.
		public static void Run(string line)
		{
			string[] command = line.Trim().Split(new[] { ' ' }, 2);
			string argument = command.Length > 1 ? command[1] : "";
			GameObject target = Find(argument);
			switch (command[0])
			{
				case "type":
					GUI.Type(argument);
					break;
				case "press":
					GUI.Press(argument);
					break;
				case "click":
					if (target == null || !UICamera.Click(target))
						Console.WriteLine("nothing to click at " + argument);
					break;
				case "tap":
					if (target == null || !Tap(target))
						Console.WriteLine("nothing to tap at " + argument);
					break;
				case "swipe":
					Vector3 delta;
					string path = Offset(argument, out delta);
					GameObject swiped = path != null ? Find(path) : null;
					if (swiped == null || !Swipe(swiped, delta))
						Console.WriteLine("nothing to swipe at " + argument);
					break;
				case "drag":
					if (!Drag(argument))
						Console.WriteLine("nothing to drag at " + argument);
					break;
				case "key":
					KeyCode key;
					if (!Enum.TryParse(argument, out key))
						Console.WriteLine("no key " + argument);
					else
					{
						Input.SetKey(key, true);
						PlayerLoop.Frame();
						Input.SetKey(key, false);
					}
					break;
				case "send":
					if (!Send(argument))
						Console.WriteLine("nothing to send to: " + argument);
					break;
				case "load":
					Application.LoadLevel(argument);
					break;
				case "screen":
					if (argument.Length > 0 && target == null)
						Console.WriteLine("nothing to show at " + argument);
					else
						Screen(target);
					break;
				case "wait":
					float seconds;
					if (float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
						PlayerLoop.Run(seconds);
					else
						Console.WriteLine("no number of seconds: " + argument);
					break;
				case "":
					break;
				default:
					Console.WriteLine(Commands);
					break;
			}
			PlayerLoop.Frame();
		}

		// A path as GameObject.Find takes it, where a segment NAME#N names the N-th active object of that name among
		// its siblings (from 1, in the order screen prints them; #N alone, of those with no name), from a root object of
		// the scene.
		public static GameObject Find(string path)
		{
			if (!path.Contains("#"))
				return GameObject.Find(path);
			IEnumerable<Transform> level = PlayerLoop.Scene().Where(go => go.transform.parent == null).Select(go => go.transform);
			Transform found = null;
			foreach (string segment in path.Split('/'))
			{
				int mark = segment.LastIndexOf('#'), n;
				string name = segment;
				if (mark >= 0 && int.TryParse(segment.Substring(mark + 1), out n))
					name = segment.Substring(0, mark);
				else
					n = 1;
				found = level.Where(t => (t.name ?? "") == name && t.gameObject.activeSelf).ElementAtOrDefault(n - 1);
				if (found == null)
					return null;
				level = found.Cast<Transform>();
			}
			return found.gameObject;
		}

		// A finger's touch where the camera that shows the object (UICamera.CameraOf) shows it, so the game's own raycast
		// finds it. Returns whether a camera shows it.
		public static bool Tap(GameObject target)
		{
			return Swipe(target, Vector3.zero, 0);
		}

		// A finger pressed where a tap presses, moved by delta (screen pixels) over some frames with the button held,
		// then released: a pull of the gacha's cylinder or cannon.
		public static bool Swipe(GameObject target, Vector3 delta, int frames = 4)
		{
			Camera camera = UICamera.CameraOf(target);
			if (camera == null)
				return false;
			Vector3 start = camera.WorldToScreenPoint(target.transform.position);
			Input.mousePosition = start;
			Input.SetMouseButton(0, true);
			PlayerLoop.Frame();
			for (int frame = 1; frame <= frames; frame++)
			{
				Input.mousePosition = start + delta * frame / frames;
				PlayerLoop.Frame();
			}
			Input.SetMouseButton(0, false);
			PlayerLoop.Frame();
			return true;
		}

		// The path before a trailing pixel offset "DX DY", or null when there is none.
		static string Offset(string argument, out Vector3 delta)
		{
			string[] words = argument.Split(' ');
			float x = 0f, y = 0f;
			delta = Vector3.zero;
			if (words.Length < 3 || !float.TryParse(words[words.Length - 2], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
				|| !float.TryParse(words[words.Length - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
				return null;
			delta = new Vector3(x, y, 0f);
			return string.Join(" ", words, 0, words.Length - 2);
		}

		// drag PATH DX DY: a finger drawn by the pixel offset (an EZGUI control's drag, or NGUI's). drag PATH TARGET:
		// NGUI's drag and drop; paths may hold spaces, so the two are split at the first space where both name an object.
		static bool Drag(string argument)
		{
			Vector3 delta;
			string path = Offset(argument, out delta);
			if (path != null && UICamera.Drag(Find(path), delta))
				return true;
			for (int space = argument.IndexOf(' '); space > 0; space = argument.IndexOf(' ', space + 1))
			{
				GameObject source = Find(argument.Substring(0, space)), target = Find(argument.Substring(space + 1));
				if (source != null && target != null)
					return UICamera.Drag(source, target);
			}
			return false;
		}

		// send OBJECT METHOD [ARG]: a message from the device's native side, as UnitySendMessage delivers it (the
		// argument a string, empty when none is given).
		static bool Send(string argument)
		{
			for (int space = argument.IndexOf(' '); space > 0; space = argument.IndexOf(' ', space + 1))
			{
				GameObject target = Find(argument.Substring(0, space));
				if (target != null)
				{
					string[] message = argument.Substring(space + 1).Split(new[] { ' ' }, 2);
					target.SendMessage(message[0], message.Length > 1 ? message[1] : "");
					return true;
				}
			}
			return false;
		}

		// The renderer's stand-in: the active objects of the scene, or of one object, with their labels' texts.
		static void Screen(GameObject root)
		{
			Console.WriteLine("scene " + Application.loadedLevelName);
			if (root != null)
				Print(root.transform, 1);
			else
				foreach (GameObject go in PlayerLoop.Scene().Where(go => go.transform.parent == null))
					Print(go.transform, 1);
		}

		static void Print(Transform t, int depth)
		{
			if (!t.gameObject.activeSelf)
				return;
			UILabel label = t.GetComponent<UILabel>();
			SpriteText sprite = t.GetComponent<SpriteText>();
			string text = label != null ? label.text : sprite != null ? sprite.text : null;
			Console.WriteLine(new string(' ', depth * 2) + t.name + (text != null ? ": " + text : ""));
			foreach (Transform child in t)
				Print(child, depth + 1);
		}
	}
}
