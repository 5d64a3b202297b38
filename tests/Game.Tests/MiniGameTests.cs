// The mini-game, placed from Game/Scenes/MiniGame.prefab (no code of the game loads it): falling rows that speed up, coins,
// a crash that saves the high score and the gold, then the restart or a booked end.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class MiniGameTests : SessionTests
	{
		GameObject game, ship;

		void Load()
		{
			MiniGamePref.SaveHighScore(0);
			MiniGamePref.SaveGold(0);
			Application.LoadLevel("MiniGame");
			game = GameObject.Find("MiniGame");
			ship = GameObject.Find("MiniGame/Ship");
		}

		static string Label(string name)
		{
			return GameObject.Find("MiniGame/" + name).GetComponent<SpriteText>().Text;
		}

		static int Number(string name)
		{
			return int.Parse(Label(name).TrimEnd('m'));
		}

		// What comes down to the ship within reach above it, or is level with it.
		Collider[] Coming(float reach)
		{
			float y = ship.transform.position.y;
			return game.GetComponentsInChildren<Collider>().Where(c => c.gameObject != ship
				&& c.transform.position.y - y > -125f && c.transform.position.y - y < reach).ToArray();
		}

		static bool Near(Collider[] coming, float lane, string name, float width)
		{
			return coming.Any(c => c.gameObject.name == name && Mathf.Abs(c.transform.position.x - lane) < width);
		}

		// A player's dodge: a drag into a lane clear of the enemies about to reach the ship, one clear of those coming
		// and with a coin first, the nearest then.
		void Dodge()
		{
			Collider[] soon = Coming(140f), later = Coming(400f);
			float x = ship.transform.position.x;
			float[] lanes = new[] { -149f, 0f, 149f }.Where(l => !Near(soon, l, "Enermy", 120f))
				.OrderBy(l => Near(later, l, "Enermy", 120f)).ThenBy(l => !Near(later, l, "Gold", 5f)).ThenBy(l => Mathf.Abs(l - x)).ToArray();
			if (lanes.Length > 0)
				UICamera.Drag(GameObject.Find("MiniGame/Panel"), new Vector3(lanes[0] - x, 0f, 0f));
		}

		// Taps toward the nearest lane with an enemy coming.
		void Seek()
		{
			Collider[] later = Coming(400f);
			float x = ship.transform.position.x;
			float lane = new[] { -150f, 0f, 150f }.Where(l => Near(later, l, "Enermy", 120f)).OrderBy(l => Mathf.Abs(l - x)).DefaultIfEmpty(x).First();
			if (Mathf.Abs(lane - x) > 5f)
				UICamera.Click(GameObject.Find(lane < x ? "MiniGame/Left" : "MiniGame/Right"));
		}

		// The score's gain and the highest row group's fall over one frame of play.
		Vector2 Frame(bool dodge)
		{
			Transform group = game.transform.Cast<Transform>().Where(t => t.name == "New Game Object").OrderBy(t => -t.position.y).First();
			float y = group.position.y;
			int score = Number("ScoreLabel");
			if (dodge)
				Dodge();
			else
				Seek();
			PlayerLoop.Frame();
			return new Vector2(Number("ScoreLabel") - score, y - group.position.y);
		}

		int Explosions()
		{
			return game.transform.Cast<Transform>().Count(t => t.name == "Explosion(Clone)");
		}

		void CrashIntoARow()
		{
			for (float end = Time.time + 60f; ship.activeSelf && Time.time < end; )
				Frame(false);
			Assert.False(ship.activeSelf);
		}

		[Fact]
		public void RowsSpeedUpCoinsPayTwoAndACrashSavesAndRestarts()
		{
			session.Login();
			Load();
			Assert.True(UICamera.Click(GameObject.Find("MiniGame/Start")));
			PlayerLoop.Run(0.6f);
			Vector2 first = Frame(true), last = first;
			int coins = 0;
			// Plays on until the speed doubles the score's gain; a boss across two lanes can leave no way out, and after a
			// crash the game restarts.
			for (float end = Time.time + 250f; last.x < 2f && Time.time < end; )
			{
				if (!ship.activeSelf)
				{
					PlayerLoop.RunUntil(() => ship.activeSelf, 3f);
					PlayerLoop.Run(0.6f);
				}
				int gold = Number("GoldLabel");
				last = Frame(true);
				if (Number("GoldLabel") != gold)
				{
					Assert.Equal(gold + 2, Number("GoldLabel"));
					coins++;
				}
			}
			Assert.Equal(new Vector2(1f, 6f), first);
			Assert.Equal(2f, last.x);
			Assert.True(last.y > 11f);
			Assert.True(coins > 0);
			Assert.Equal(Label("ScoreLabel"), Label("HighScoreLabel"));

			int explosions = Explosions();
			CrashIntoARow();
			float crashed = Time.time;
			Assert.Equal(explosions + 1, Explosions());
			int highScore = Number("HighScoreLabel");
			Assert.Equal(highScore, MiniGamePref.GetHighScore());
			Assert.Equal(Number("GoldLabel"), MiniGamePref.GetGold());

			Assert.True(PlayerLoop.RunUntil(() => ship.activeSelf, 3f));
			Assert.Equal(2.5f, Time.time - crashed, 1);
			Assert.Equal("0", Label("ScoreLabel"));
			PlayerLoop.Run(1f);
			Assert.True(Number("ScoreLabel") > 0);
			Assert.Equal(highScore, Number("HighScoreLabel"));

			// The town pays the saved gold out.
			Player stored = session.Server.StoredPlayer(Session.Captain);
			int saved = MiniGamePref.GetGold(), gp = stored.GP;
			Application.LoadLevel("MainForNGUI");
			PlayerLoop.Run(3f);
			Assert.Equal(gp + saved, stored.GP);
			Assert.Equal(0, MiniGamePref.GetGold());
		}

		[Fact]
		public void DragsStayInsideTheLanesAndABookedEndReplacesTheRestart()
		{
			Load();
			GameObject panel = GameObject.Find("MiniGame/Panel");
			Program.Run("drag MiniGame/Panel 100 40");
			Assert.Equal(new Vector3(100f, 0f, 0f), ship.transform.localPosition);
			UICamera.Drag(panel, new Vector3(50f, 0f, 0f));
			Assert.Equal(100f, ship.transform.localPosition.x);
			UICamera.Drag(panel, new Vector3(-100f, 0f, 0f));

			int ended = 0;
			game.GetComponent<MiniGameController>().ReservationEndGame(() => ended++);
			UICamera.Click(GameObject.Find("MiniGame/Start"));
			PlayerLoop.Run(0.6f);
			CrashIntoARow();
			string score = Label("ScoreLabel");
			PlayerLoop.Run(3f);
			Assert.Equal(1, ended);
			Assert.False(ship.activeSelf);
			Assert.Equal(score, Label("ScoreLabel"));
		}

		// Game.exe's commands in a scene with no camera above the panel and no NGUI camera: the score shows as text,
		// and a tap or an NGUI drag there says it can't be done instead of ending the program.
		[Fact]
		public void TypedCommandsThatCantBeCarriedOutSaySo()
		{
			Load();
			TextWriter console = Console.Out;
			StringWriter output = new StringWriter();
			Console.SetOut(output);
			try
			{
				Program.Run("screen MiniGame/ScoreLabel");
				Program.Run("tap MiniGame/Panel");
				Program.Run("drag MiniGame/Panel MiniGame/Ship");
				Program.Run("key Jump");
			}
			finally
			{
				Console.SetOut(console);
			}
			string[] lines = output.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.None);
			Assert.All(new[] { "  ScoreLabel: " + Label("ScoreLabel"), "nothing to tap at MiniGame/Panel", "nothing to drag at MiniGame/Panel MiniGame/Ship", "no key Jump" },
				line => Assert.Contains(line, lines));
		}
	}
}
