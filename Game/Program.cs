// Game.exe: loads the Intro scene against the gateway URL given on the command line, then reads commands from
// standard input, one a line (the help line lists them). GAME_PLATFORM and GAME_STORE start it as on a device.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace Game
{
	public static class Program
	{
		const string Commands = "commands: type TEXT, press LABEL, click PATH, tap PATH, drag PATH TARGET, key KEY, load SCENE, screen [PATH], wait SECONDS, quit";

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
			while (!Application.quitRequested && (line = Console.ReadLine()) != null)
			{
				string[] command = line.Trim().Split(new[] { ' ' }, 2);
				string argument = command.Length > 1 ? command[1] : "";
				GameObject target = GameObject.Find(argument);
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
						if (target == null)
							Console.WriteLine("nothing to tap at " + argument);
						else
							Tap(target);
						break;
					case "drag":
						if (!Drag(argument))
							Console.WriteLine("nothing to drag at " + argument);
						break;
					case "key":
						KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), argument);
						Input.SetKey(key, true);
						PlayerLoop.Frame();
						Input.SetKey(key, false);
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
						PlayerLoop.Run(float.Parse(argument, CultureInfo.InvariantCulture));
						break;
					case "quit":
						return 0;
					case "":
						break;
					default:
						Console.WriteLine(Commands);
						break;
				}
				PlayerLoop.Frame();
			}
			return 0;
		}

		// A finger's touch where the camera above the object in the hierarchy (else the main camera) shows it, so the
		// game's own raycast finds it.
		public static void Tap(GameObject target)
		{
			Camera camera = null;
			for (Transform t = target.transform; camera == null && t != null; t = t.parent)
				camera = t.GetComponent<Camera>();
			if (camera == null)
				camera = Camera.main;
			Input.mousePosition = camera.WorldToScreenPoint(target.transform.position);
			Input.SetMouseButton(0, true);
			PlayerLoop.Frame();
			Input.SetMouseButton(0, false);
			PlayerLoop.Frame();
		}

		// Paths may hold spaces: the two paths are split at the first space where both name an object.
		static bool Drag(string paths)
		{
			for (int space = paths.IndexOf(' '); space > 0; space = paths.IndexOf(' ', space + 1))
			{
				GameObject source = GameObject.Find(paths.Substring(0, space)), target = GameObject.Find(paths.Substring(space + 1));
				if (source != null && target != null)
					return UICamera.Drag(source, target);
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
			Console.WriteLine(new string(' ', depth * 2) + t.name + (label != null ? ": " + label.text : ""));
			foreach (Transform child in t)
				Print(child, depth + 1);
		}
	}
}
