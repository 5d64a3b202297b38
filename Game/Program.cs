// Game.exe: loads the Intro scene against the gateway URL given on the command line, then reads commands from
// standard input, one a line: type TEXT, press LABEL, click PATH, screen, wait SECONDS, quit.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace Game
{
	static class Program
	{
		static int Main(string[] args)
		{
			if (args.Length != 1)
			{
				Console.Error.WriteLine("usage: Game.exe GATEWAY_URL   (for example http://127.0.0.1:8080/gateway.php)");
				return 2;
			}
			Intro.Load(args[0]);
			PlayerLoop.Frame();
			string line;
			while (!Application.quitRequested && (line = Console.ReadLine()) != null)
			{
				string[] command = line.Trim().Split(new[] { ' ' }, 2);
				string argument = command.Length > 1 ? command[1] : "";
				switch (command[0])
				{
					case "type":
						GUI.Type(argument);
						break;
					case "press":
						GUI.Press(argument);
						break;
					case "click":
						GameObject target = GameObject.Find(argument);
						if (target == null || !UICamera.Click(target))
							Console.WriteLine("nothing to click at " + argument);
						break;
					case "screen":
						Screen();
						break;
					case "wait":
						PlayerLoop.Run(float.Parse(argument, CultureInfo.InvariantCulture));
						break;
					case "quit":
						return 0;
					case "":
						break;
					default:
						Console.WriteLine("commands: type TEXT, press LABEL, click PATH, screen, wait SECONDS, quit");
						break;
				}
				PlayerLoop.Frame();
			}
			return 0;
		}

		// The renderer's stand-in: the active objects of the scene, with their labels' texts.
		static void Screen()
		{
			Console.WriteLine("scene " + Application.loadedLevelName);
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
