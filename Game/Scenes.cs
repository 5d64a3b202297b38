// The engine's part for the later scenes: what each scene holds, from Game/Scenes/<scene>.prefab, placed whenever the
// game loads that scene.
using System;
using System.IO;
using UnityEngine;

namespace Game
{
	public static class Scenes
	{
		// Registers every scene of Game/Scenes, found beside the program or in a folder above it, as Resources/ is.
		public static void Register()
		{
			for (DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir != null; dir = dir.Parent)
			{
				string folder = Path.Combine(dir.FullName, "Game", "Scenes");
				if (!Directory.Exists(folder))
					continue;
				foreach (string file in Directory.GetFiles(folder, "*.prefab"))
					Application.scenes[Path.GetFileNameWithoutExtension(file)] = () => Resources.PlaceScene(file);
				return;
			}
		}
	}
}
