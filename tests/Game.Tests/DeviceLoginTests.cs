// The login on a device: the title signs in through the SDK stand-in, the TSTORE terms gate before it, a cancelled
// sign-in tried again, and the logout from the options back to the title.
using System;
using System.IO;
using Jalsato;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// xUnit calls Dispose after each test, so the Android platform set here and any failure left
	/// armed end with the test, and the next one starts from LinuxPlayer.
	/// </summary>
	public class DeviceLoginTests : IDisposable
	{
		public DeviceLoginTests()
		{
			Application.platform = RuntimePlatform.Android;
			// A device that has not signed in yet.
			Authorizer.DirectLogout(null, null);
		}

		public void Dispose()
		{
			Application.platform = RuntimePlatform.LinuxPlayer;
			// Clears a failure a test armed but never used, so it cannot make the next test's
			// sign-in fail.
			Authorizer.FailNextLogin = null;
		}

		static bool InTown()
		{
			return Application.loadedLevelName == "MainForNGUI";
		}

		static void AssertSignedIn()
		{
			Assert.True(PlayerLoop.RunUntil(InTown, 10f));
			// Signed in means the town has loaded within 10 s and the player's GID equals the
			// SDK's local user id.
			Assert.Equal(Platform.GetLocalUser().id, Player.GetPlayer().GetGID());
		}

		[Fact]
		public void TitleSignsInThroughTheSdkAndReachesTheTown()
		{
			// The session's title runs the whole sign-in by itself; the test only waits for the
			// town.
			using (new Session())
				AssertSignedIn();
		}

		[Fact]
		public void FailedSignInShowsThePopupAndItsOkTriesAgain()
		{
			Authorizer.FailNextLogin = "login cancelled by user";
			using (new Session())
			{
				Assert.True(PlayerLoop.RunUntil(() => GameObject.Find("UI Camera/NotifyPopup(Clone)") != null, 2f));
				PlayerLoop.Run(0.5f);
				Assert.Equal("Sign-in did not finish. Tap OK to try again.", GameObject.Find("UI Camera/NotifyPopup(Clone)/Contents").GetComponent<UILabel>().text);

				// Another error shows the same popup (and the native alert) again.
				Authorizer.FailNextLogin = "network unreachable";
				Assert.True(UICamera.Click(GameObject.Find("UI Camera/NotifyPopup(Clone)/YES")));
				PlayerLoop.Run(0.5f);
				Assert.Equal(Vector3.one, GameObject.Find("UI Camera/NotifyPopup(Clone)").transform.localScale);
				// The failed retry keeps the game on the title scene, Intro, instead of moving on.
				Assert.Equal("Intro", Application.loadedLevelName);

				// No failure is armed for this third attempt, so it signs in.
				Assert.True(UICamera.Click(GameObject.Find("UI Camera/NotifyPopup(Clone)/YES")));
				AssertSignedIn();
			}
		}

		[Fact]
		public void TStoreTermsAreAgreedOnceBeforeTheSignIn()
		{
			Application.persistentDataPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GameData");
			// An empty saved agreement version makes the first TSTORE session show the terms. The
			// second session finds them agreed and skips them.
			PlayerPrefs.SetString("__SavedAgreedVersion", "");
			using (new Session(TargetStoreTypes.TSTORE))
			{
				PlayerLoop.Run(0.5f);
				WebViewObject view = GameObject.Find("WebViewObject").GetComponent<WebViewObject>();
				Assert.True(view.visibility);
				Assert.Equal(("file://" + Application.persistentDataPath + "/terms.html").Replace(" ", "%20"), view.url);

				view.CallFromJS("userAgreement=yes");
				PlayerLoop.Run(1f);
				Assert.Equal("Intro", Application.loadedLevelName);
				// One answer is not enough: after the user agreement alone, the player is still
				// not authorized.
				Assert.False(Authorizer.IsAuthorized());

				view.CallFromJS("perInfoPolicy=yes");
				PlayerLoop.Frame();
				// The second answer destroys the web view within one frame, and the sign-in then
				// goes ahead.
				Assert.False(view);
				AssertSignedIn();
			}
			using (new Session(TargetStoreTypes.TSTORE))
			{
				PlayerLoop.Frame();
				Assert.Null(GameObject.Find("WebViewObject"));
				AssertSignedIn();
			}
		}

		[Fact]
		public void LogoutFromTheOptionsReturnsToTheTitleAndSignsInAgain()
		{
			using (new Session())
			{
				AssertSignedIn();
				// Kept so the test can check that signing in again gives a new token rather than
				// reusing this one.
				string token = MyJalsato.GetOAuthAccessToken();
				OptionPopup options = ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.COMMON, "OptionPopup").GetComponent<OptionPopup>();
				options.transform.parent = GameObject.FindWithTag("UICamera").transform;
				options.Show(() => { });
				PlayerLoop.Run(0.4f);

				Assert.True(UICamera.Click(options.transform.Find("JalsatoID").gameObject));
				PlayerLoop.Run(0.3f);
				Transform question = GameObject.Find("UI Camera/NotifyPopup").transform;
				// The logout question names the player's GID.
				Assert.Contains(Player.GetPlayer().GetGID(), question.Find("Contents").GetComponent<UILabel>().text);
				Assert.True(UICamera.Click(question.Find("YES").gameObject));
				// Waits for both the Intro scene and its Title object before it expects the
				// sign-in that follows.
				Assert.True(PlayerLoop.RunUntil(() => Application.loadedLevelName == "Intro" && GameObject.Find("Title"), 5f));

				AssertSignedIn();
				Assert.NotEqual(token, MyJalsato.GetOAuthAccessToken());
			}
		}
	}
}
