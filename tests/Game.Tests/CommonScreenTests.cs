// The game's common screens run on the stand-in engine and plug-ins: popups from their prefabs, the loading bar,
// scene loads, a coroutine-timed effect and an iTween callback.
using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// xUnit makes a new instance for each test, so each test gets its own bare UI camera, built by
	/// hand in the constructor, with no login or session.
	/// </summary>
	public class CommonScreenTests
	{
		readonly GameObject uiCamera;

		public CommonScreenTests()
		{
			PlayerLoop.Reset();
			// PlayerPrefs and any other file under persistentDataPath land in a GameData folder
			// beside the test binaries.
			Application.persistentDataPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GameData");
			uiCamera = new GameObject("UI Camera");
			// Tagged so that code finding the UI camera by its tag finds this one, as the option
			// popup's parenting in DeviceLoginTests does.
			uiCamera.tag = "UICamera";
			Camera camera = uiCamera.AddComponent<Camera>();
			camera.orthographic = true;
			// Half the screen height, 960 / 2 = 480 with the stub's default, so the orthographic
			// camera spans 960 world units and one unit is one pixel.
			camera.orthographicSize = Screen.height / 2;
			uiCamera.AddComponent<UICamera>();
		}

		[Fact]
		public void NotifyPopupYesReachesTheCallerOnce()
		{
			int answers = 0;
			bool answer = false;
			NotifyPopup.Show(uiCamera, "Retry?", NotifyPopup.eDialogStyle.NOTIFY_YESNO, yes => { answers++; answer = yes; });
			PlayerLoop.Run(0.3f);

			Transform popup = uiCamera.transform.Find("NotifyPopup(Clone)");
			Assert.Equal("Retry?", popup.Find("Contents").GetComponent<UILabel>().text);
			Assert.Equal(Vector3.one, popup.localScale);
			// YES answers, and the NO that follows is refused, so the caller hears exactly one
			// answer.
			Assert.True(UICamera.Click(popup.Find("YES").gameObject));
			Assert.False(UICamera.Click(popup.Find("NO").gameObject));
			PlayerLoop.Run(0.3f);

			Assert.Equal(1, answers);
			Assert.True(answer);
			// Once it has answered, the popup shrinks back to zero scale rather than being
			// destroyed, so the same Transform is still found.
			Assert.Equal(Vector3.zero, popup.localScale);
		}

		[Fact]
		public void ServerLoadingBlocksInputUntilHidden()
		{
			ServerLoading.Show();
			GameObject bar = GameObject.Find("UI Camera/ServerLoading");
			Assert.True(bar.activeSelf);
			Assert.False(uiCamera.GetComponent<UICamera>().enabled);

			ServerLoading.Hide();
			Assert.False(bar.activeSelf);
			Assert.True(uiCamera.GetComponent<UICamera>().enabled);
		}

		[Fact]
		public void LoadSceneFadesOutLoadsTheSceneAndFadesBackIn()
		{
			GameObject title = new GameObject("Title");
			LoadingManager.LoadScene(LoadingManager.LoadType.UI, "WorldMap");
			PlayerLoop.Run(0.2f);
			// After 0.2 s the scene has not changed yet, because the fade-out runs before the
			// load.
			Assert.Equal("", Application.loadedLevelName);

			Assert.True(PlayerLoop.RunUntil(() => Application.loadedLevelName == "WorldMap", 2f));
			// A destroyed GameObject tests as false, so this shows that the load removed the old
			// scene's objects.
			Assert.False(title);
			LoadingManager manager = GameObject.Find("SceneManager(Clone)").GetComponent<LoadingManager>();
			// Compared to two decimal places: right after the load the fade is fully opaque, and
			// within the next second it reaches 0.
			Assert.Equal(1f, manager.fadeBackground.alpha, 2);
			PlayerLoop.Run(1f);
			Assert.True(manager.fadeBackground.alpha <= 0f);
			Assert.Equal(1f, manager.dataLoadingController.sliderBar.sliderValue);
		}

		[Fact]
		public void LevelUpEffectEndsAfterItsTime()
		{
			string done = null;
			LevelUpEffect.OnValueChanged = (key, value) => done = key;
			LevelUpEffect.Play();

			PlayerLoop.Run(1f);
			Assert.Equal(Vector3.one, GameObject.Find("LevelUp(Clone)/Image").transform.localScale);
			Assert.True(LevelUpEffect.playing);
			// After 1 s the image is at full scale and the callback has not fired yet; the key
			// "done" arrives between 1 and 2 s.
			Assert.Null(done);

			PlayerLoop.Run(1f);
			Assert.Equal("done", done);
			Assert.False(LevelUpEffect.playing);
			Assert.Null(GameObject.Find("LevelUp(Clone)"));
		}

		[Fact]
		public void OptionPopupOkSlidesOutThenCallsBack()
		{
			OptionPopup options = ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.COMMON, "OptionPopup").GetComponent<OptionPopup>();
			bool closed = false;
			options.Show(() => closed = true);
			PlayerLoop.Run(0.4f);

			UICamera.Click(options.transform.Find("OK").gameObject);
			PlayerLoop.Run(0.2f);
			// At 0.2 s after OK the popup is still sliding and the callback has not run; by 0.4 s
			// it has.
			Assert.False(closed);
			PlayerLoop.Run(0.2f);
			Assert.True(closed);
			// The popup ends at x = 640, the width of the stub's screen.
			Assert.Equal(640f, options.transform.localPosition.x);
		}
	}
}
