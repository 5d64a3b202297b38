// The login job: the Intro scene as Game.exe places it, a typed login, and the chain through the stand-in game server
// up to the loaded town scene; the notice branches, a retried request and the recovery of a local battle save.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class LoginTests : IDisposable
	{
		/// <summary>
		/// With serve false the server is not running at first: each test starts it after choosing
		/// the notice, and the retry test starts it late.
		/// </summary>
		readonly Session session = new Session(serve: false);

		public void Dispose()
		{
			session.Dispose();
		}

		/// <summary>
		/// The notice has the form kind;text;url, with pass, ok or cancel as its kind.
		/// </summary>
		void StartServer(string notice = "pass")
		{
			session.Server.Notice = notice;
			session.Server.Start();
		}

		static void Login()
		{
			// One frame lets the Intro GUI exist before the login is typed.
			PlayerLoop.Frame();
			GUI.Type("captain@players.example");
			GUI.Press("Login");
		}

		static string NoticeText()
		{
			return GameObject.Find("GameNotice/TextList").GetComponentInChildren<UILabel>().text;
		}

		static bool InTown()
		{
			return Application.loadedLevelName == "MainForNGUI";
		}

		[Fact]
		public void TypedLoginReachesTheTownWithThePlayerLoaded()
		{
			StartServer();
			UILabel version = GameObject.Find("Version").GetComponent<UILabel>();
			Login();
			// The version label gains its "Ver. " text once the server's version has arrived.
			Assert.True(PlayerLoop.RunUntil(() => version.text.StartsWith("Ver. "), 10f));
			Assert.Equal("Ver. " + Intro.Version + "." + GameData.GetServerVersion(), version.text);
			Assert.True(PlayerLoop.RunUntil(InTown, 5f));

			Player player = Player.GetPlayer();
			// A new player has 3000 gold; the battle-save test expects 3000 plus its 500 treasure.
			Assert.Equal(3000, player.GP);
			Assert.Equal(3, player.Fleet().FindAll(id => id != 0).Count);
			Assert.NotNull(Player.GetShip(player.Fleet()[0]));
			Assert.NotNull(GameData.GetStageData("w1s1_easy"));
			Assert.Equal(GameState.PLAY, GameData.state);
			// The title object is gone once the town has loaded.
			Assert.Null(GameObject.Find("/Title"));
		}

		[Fact]
		public void NoticeOkWaitsForItsButtonThenLogsIn()
		{
			// An ok notice holds the login until its button is pressed.
			StartServer("ok;Maintenance is over;http://127.0.0.1/review");
			Login();
			Assert.True(PlayerLoop.RunUntil(() => NoticeText() == "Maintenance is over", 5f));
			PlayerLoop.Run(1f);
			Assert.Equal("Intro", Application.loadedLevelName);

			UICamera.Click(GameObject.Find("GameNotice/BtnOK"));
			Assert.True(PlayerLoop.RunUntil(InTown, 10f));
		}

		[Fact]
		public void NoticeCancelStaysOnTheTitle()
		{
			StartServer("cancel;Closed for maintenance");
			Login();
			Assert.True(PlayerLoop.RunUntil(() => NoticeText() == "Closed for maintenance", 5f));

			// Once the notice has slid into view.
			Assert.True(PlayerLoop.RunUntil(() => UICamera.Click(GameObject.Find("GameNotice/BtnOK")), 1f));
			PlayerLoop.Run(2f);
			Assert.Equal("Intro", Application.loadedLevelName);
			Assert.NotNull(GameObject.Find("Title"));
		}

		[Fact]
		public void FailedRequestIsSentAgainFromTheRetryPopup()
		{
			// No server has been started yet, so the request fails and the retry popup appears.
			Login();
			Assert.True(PlayerLoop.RunUntil(() => GameObject.Find("UI Camera/NotifyPopup(Clone)") != null, 5f));
			PlayerLoop.Run(0.5f);

			// The server starts before YES is pressed, so the request sent again gets through.
			StartServer();
			UICamera.Click(GameObject.Find("UI Camera/NotifyPopup(Clone)/YES"));
			Assert.True(PlayerLoop.RunUntil(InTown, 10f));
		}

		[Fact]
		public void LocalBattleSaveIsSyncedAtLoginAndDeleted()
		{
			StartServer();
			// Saved in an earlier session, while its player was loaded.
			Player.SetPlayer(new Player());
			Battle battle = new Battle { stageID = "w1s1_easy" };
			// The 500 gold of treasure is added at login: 3000 + 500 = 3500.
			battle.GotTreasure(new List<string>(), 500);
			Battle.Save("battle", battle);
			string file = Path.Combine(Application.persistentDataPath, "battle");
			Assert.True(File.Exists(file));

			Login();
			Assert.True(PlayerLoop.RunUntil(InTown, 10f));
			// After the sync the save file is deleted, so it is not sent twice.
			Assert.False(File.Exists(file));
			Assert.Equal(3500, Player.GetPlayer().GP);
		}

		[Fact]
		public void SequenceErrorReturnsToTheTitleAndANewLoginWorks()
		{
			StartServer();
			Login();
			Assert.True(PlayerLoop.RunUntil(InTown, 10f));
			// An object named UI Camera, with the UICamera tag and a Camera; the NotifyPopup
			// waited for below is looked up beneath it.
			GameObject camera = new GameObject("UI Camera");
			camera.tag = "UICamera";
			camera.AddComponent<Camera>();

			// The same account logs in elsewhere: the server numbers the account's calls anew.
			object[] login = { null, 0, "captain@players.example", "captain", "", "", "", "" };
			// Sent straight to the gateway with an encoded login packet, as a second client would
			// send it.
			new WebClient().UploadData(session.Url + "gateway.php", NetworkManager.EncPacket("LoginService.login", login));
			// This client's next call carries its old numbering, which draws the sequence error.
			NetworkManager.Call<Player>(p => { }, "PlayerService.load");
			// The popup's scale reaches one once it is fully shown, and only then does YES take
			// the click.
			Assert.True(PlayerLoop.RunUntil(() => GameObject.Find("UI Camera/NotifyPopup").transform.localScale == Vector3.one, 5f));
			PlayerLoop.Run(0.5f);
			UICamera.Click(GameObject.Find("UI Camera/NotifyPopup/YES"));
			Assert.True(PlayerLoop.RunUntil(() => Application.loadedLevelName == "Intro" && GameObject.Find("Title"), 5f));

			Login();
			Assert.True(PlayerLoop.RunUntil(InTown, 10f));
			// The new login loads the player again from the server, with its 3000 gold.
			Assert.Equal(3000, Player.GetPlayer().GP);
		}
	}
}
