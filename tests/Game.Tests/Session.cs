// A player of the stand-in game server, logged in as LoginTests do; the scenes the game loads are placed as Game.exe
// places them.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;

namespace Game.Tests
{
	public class Session : IDisposable
	{
		public const string Captain = "captain@players.example";
		public readonly GameServer.Server Server;
		public readonly string Url;

		public Session(TargetStoreTypes store = TargetStoreTypes.APPSTORE, bool serve = true)
		{
			PlayerLoop.Reset();
			LoginManager.Logout();
			Application.persistentDataPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GameData");
			// A battle or a mini-game's gold saved by an earlier test is not this one's to recover or be paid.
			File.Delete(Path.Combine(Application.persistentDataPath, "battle"));
			MiniGamePref.SaveGold(0);
			TcpListener free = new TcpListener(IPAddress.Loopback, 0);
			free.Start();
			Url = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
			free.Stop();
			Intro.Load(Url + "gateway.php", store);
			// The title turns the first-time hints on; a test that shows them turns them on again.
			GameData.SkipFTE = true;
			// A request left pending by an earlier test must not hold up this one's.
			NetworkManager.DisposeConnection();
			Scenes.Register();
			Server = new GameServer.Server(Url);
			if (serve)
				Server.Start();
		}

		public void Dispose()
		{
			Server.Stop();
		}

		// Logs in from the title and runs until the town is loaded and has started.
		public void Login(string id = Captain)
		{
			PlayerLoop.Frame();
			GUI.Type(id);
			GUI.Press("Login");
			if (!PlayerLoop.RunUntil(() => Application.loadedLevelName == "MainForNGUI", 10f))
				throw new TimeoutException("no login");
			PlayerLoop.Run(1f);
		}
	}

	// A test class whose every test has a session of its own.
	public abstract class SessionTests : IDisposable
	{
		protected readonly Session session = new Session();

		public virtual void Dispose()
		{
			session.Dispose();
		}

		protected static string Label(string path)
		{
			return GameObject.Find(path).GetComponent<UILabel>().text;
		}
	}
}
