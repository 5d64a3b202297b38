// The town's options popup (help and support pages, music, logout) and the first-time hints.
using System;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Drives the town's options popup and the first-time hints through UI clicks on a logged-in
	/// session. The first test opens the popup, checks that it slid in to x 0, and opens the help
	/// and support pages under the session's URL. It then turns the music off and on by whether the
	/// A_Town object exists, and logs out through JalsatoID and YES to the title before logging in
	/// again. The second test turns hints on, dismisses the world map hint with a mouse hold,
	/// checks that the server stores it as seen, and checks that it stays gone after the town
	/// reloads.
	/// </summary>
	public class OptionTests : SessionTests
	{
		static void Click(string button)
		{
			UICamera.Click(GameObject.Find("Town/OptionPopup(Clone)/" + button));
			// Each press is followed by 1.5 seconds of play so its page, sound change or popup is
			// in place before the next press or assertion.
			PlayerLoop.Run(1.5f);
		}

		[Fact]
		public void OptionsOpenTheServersPagesTurnTheMusicAndLogOut()
		{
			session.Login();
			// Cleared so the list holds just the two pages this test opens, in the order they are
			// asserted.
			Application.openedURLs.Clear();
			UICamera.Click(GameObject.Find("UI Camera/BottomToolBar/BtnOption"));
			PlayerLoop.Run(0.5f);
			Assert.Equal(0f, GameObject.Find("Town/OptionPopup(Clone)").transform.localPosition.x);

			Click("Help");
			Click("GameInfo");
			Assert.Equal(new[] { session.Url + "help", session.Url + "support/jp" }, Application.openedURLs);

			Click("OFF");
			Assert.Null(GameObject.Find("A_Town"));
			Click("ON");
			Assert.NotNull(GameObject.Find("A_Town"));

			Click("JalsatoID");
			UICamera.Click(GameObject.Find("UI Camera/NotifyPopup/YES"));
			Assert.True(PlayerLoop.RunUntil(() => Application.loadedLevelName == "Intro" && GameObject.Find("Title"), 5f));
			session.Login();
			Assert.Equal("MainForNGUI", Application.loadedLevelName);
		}

		[Fact]
		public void AHintShowsOnceUntilItIsTapped()
		{
			// Session turns hints off for every test; this one needs them, and the finally block
			// turns them off again for the tests after it.
			GameData.SkipFTE = false;
			try
			{
				session.Login();
				GameObject hint = GameObject.Find("UI Camera/FTEManager(Clone)/Dialog");
				Assert.NotNull(hint);
				Assert.Equal(L.T("FTEWorldmap"), hint.transform.Find("LbContents").GetComponent<UILabel>().text);

				Input.mousePosition = Vector3.zero;
				Input.SetMouseButton(0, true);
				PlayerLoop.Run(1f);
				Input.SetMouseButton(0, false);
				Assert.False(hint.activeSelf);
				Assert.Equal("true", session.Server.StoredPlayer(Session.Captain).GetFTE("Worldmap"));

				LoadingManager.LoadScene(LoadingManager.LoadType.UI, "MainForNGUI");
				PlayerLoop.Run(3f);
				Assert.False(GameObject.Find("UI Camera/FTEManager(Clone)/Dialog"));
			}
			finally
			{
				GameData.SkipFTE = true;
			}
		}
	}
}
