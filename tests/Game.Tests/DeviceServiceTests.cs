// The device services the game asks for through the Android bridge: the return notifications booked at the title and
// the native quit alert of the back key, the review bonus asked after a first clear; and the SDK's social platform
// wrapper.
using System;
using System.Linq;
using Jalsato;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

namespace Game.Tests
{
	public class DeviceServiceTests : IDisposable
	{
		readonly Session session;

		public DeviceServiceTests()
		{
			// AndroidJavaObject.calls is static and shared by every test, so it is emptied before
			// the session is built; the assertions then see only the bridge calls made since this
			// test began.
			AndroidJavaObject.calls.Clear();
			session = new Session();
		}

		public void Dispose()
		{
			session.Dispose();
			// Application.quitRequested is static, so it is reset after each test; otherwise the
			// quit in the back-key test would carry into the next test.
			Application.quitRequested = false;
		}

		[Fact]
		public void TheTitleBooksFiveReturnAlarms()
		{
			// Five seconds of frames give the title time to book all five alarms before the
			// recorded calls are read.
			PlayerLoop.Run(5f);
			var alarms = AndroidJavaObject.calls.Where(c => c.methodName == "setOneTimeAlarm").ToList();
			Assert.All(alarms, c => Assert.Equal("com.jalsato.NativeCodeCommunicator.Alarm", c.className));
			// Each assertion compares whole sequences, so the alarms must be booked in order, with
			// ids 1 to 5.
			Assert.Equal(new object[] { 1, 2, 3, 4, 5 }, alarms.Select(c => c.args[0]));
			// The five alarms cycle through the three texts: 1, 2, 3, then 1 and 2 again.
			Assert.Equal(new[] { L.GetReturnToUserText1(), L.GetReturnToUserText2(), L.GetReturnToUserText3(), L.GetReturnToUserText1(), L.GetReturnToUserText2() },
				alarms.Select(c => c.args[1]));
			Assert.Equal(new object[] { 2880, 4320, 7200, 10080, 20160 }, alarms.Select(c => c.args[2]));
		}

		[Fact]
		public void TheBackKeyAsksToQuitAndTheAnswerThreeQuits()
		{
			// One frame first, so the scene's objects exist before the key is sent.
			PlayerLoop.Frame();
			Program.Run("key Escape");
			// Single fails if the key opened no alert or more than one.
			var alert = AndroidJavaObject.calls.Single(c => c.methodName == "showAlert");
			Assert.Equal((int)NativeCodeCommunicator.AlertDialogType.APPLICATION_QUIT, alert.args[0]);
			Assert.Equal(L.GetApplicationQuitMessage(), alert.args[2]);
			// Showing the alert does not quit; only the answer sent back from the alert does.
			Assert.False(Application.quitRequested);

			// The answer arrives as the message the native alert sends back, with 3 as its
			// argument; only this answer is checked to quit.
			Program.Run("send NativeCodeCommunicator Callback_AlertWindow 3");
			Assert.True(Application.quitRequested);
		}

		[Fact]
		public void AFirstClearAsksForAReviewWhoseBonusIsPaidOnce()
		{
			// The notice has the form kind;text;url, as in the login tests; here it only carries
			// the review url that the accepted answer opens.
			session.Server.Notice = "pass;" + session.Url + "review";
			// The server's record is taken before login, so the bonus can later be read off its
			// MC.
			Player stored = session.Server.StoredPlayer(Session.Captain);
			session.Login();
			Player player = Player.GetPlayer();
			int stars = player.MC;
			// A crystal on the last stage is the first clear that the world map follows with its
			// review question.
			player.SetStageCrystal(player.GetLastStageID(), 1);
			UICamera.Click(GameObject.Find("UI Camera/BottomToolBar/BtnWorldMap"));
			Assert.True(PlayerLoop.RunUntil(() => Application.loadedLevelName == "WorldMap", 3f));
			PlayerLoop.Run(2f);
			var alert = AndroidJavaObject.calls.Single(c => c.methodName == "showAlert");
			Assert.Equal((int)NativeCodeCommunicator.AlertDialogType.REVIEW_QUESTION, alert.args[0]);

			// Emptied so the assertion sees only the url opened by this answer.
			Application.openedURLs.Clear();
			GameObject communicator = GameObject.Find("NativeCodeCommunicator");
			communicator.SendMessage("Callback_AlertWindow", "1");
			PlayerLoop.Run(1f);
			// The bonus is derived from the server's record: with 100 stars before and 150 stored
			// afterwards, the bonus is 50 and the local MC must also be 150.
			int bonus = stored.MC - stars;
			Assert.True(bonus > 0);
			Assert.Equal(stars + bonus, player.MC);
			// The reviewbonus flag set to done is what keeps the bonus from being paid again.
			Assert.Equal("done", player.GetFTE("reviewbonus"));
			Assert.Equal(new[] { session.Url + "review" }, Application.openedURLs);

			// A second accepted answer changes neither the local nor the stored MC, so the bonus
			// is paid once.
			communicator.SendMessage("Callback_AlertWindow", "1");
			PlayerLoop.Run(1f);
			Assert.Equal(stars + bonus, player.MC);
			Assert.Equal(stars + bonus, stored.MC);
		}

		[Fact]
		public void TheSocialPlatformSignsInAndLoadsWhatTheSdkHolds()
		{
			Jalsato.User local = Platform.GetLocalUser();
			Jalsato.User sailor = new Jalsato.User("sailor", "Sailor");
			// The local user outlives the test, so its platform friends are set here and cleared
			// again at the end.
			local.platformFriends.Clear();
			local.platformFriends.Add(sailor);
			SocialPlatform platform = SocialPlatform.GetInstance();
			// Getting the instance also makes it Social.Active.
			Assert.Same(platform, UnityEngine.Social.Active);

			Jalsato.User signedIn = null;
			// Authentication completes over frames, so the callback's user is checked only after
			// the loop has run.
			platform.Authenticate(u => signedIn = u, null);
			PlayerLoop.Run(0.1f);
			Assert.Same(local, signedIn);
			Assert.Same(local, platform.localUser);
			platform.LoadFriends(platform.localUser, null);
			PlayerLoop.Run(0.1f);
			// LoadFriends fills friends from the platform friends of the SDK's local user.
			Assert.Equal(new[] { sailor }, local.friends);
			Jalsato.User loaded = null;
			platform.LoadUser("sailor", u => loaded = u, null);
			// LoadUser answers at once: no frames run before its result is checked.
			Assert.Same(sailor, loaded);

			platform.ReportScore(120, "voyage", null);
			platform.ReportScore(300, "voyage", null);
			IScore[] scores = null;
			platform.LoadScores("voyage", s => scores = s);
			// Scores come back highest first, even though 120 was reported before 300.
			Assert.Equal(new long[] { 300, 120 }, scores.Cast<Score>().Select(s => s.value));
			local.platformFriends.Clear();
		}
	}
}
