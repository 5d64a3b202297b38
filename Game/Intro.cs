// The engine's part for the first scene, Intro: the objects of the scene that the game's code looks up, with
// their inspector values.
using UnityEngine;

namespace Game
{
	public static class Intro
	{
		public const string Version = "1.0";

		// Places the scene, and again whenever the game loads "Intro", as Unity reloads the scene; store is the
		// title's inspector value, the store the build is made for.
		public static void Load(string serverURL, TargetStoreTypes store = TargetStoreTypes.APPSTORE)
		{
			Application.scenes["Intro"] = () => Load(serverURL, store);
			GameObject camera = new GameObject("UI Camera");
			camera.tag = "UICamera";
			Camera view = camera.AddComponent<Camera>();
			view.orthographic = true;
			view.orthographicSize = Screen.height / 2;
			camera.AddComponent<UICamera>();
			new GameObject("Localization").AddComponent<Localization>().startingLanguage = "jp";
			new GameObject("NetworkManager").AddComponent<NetworkManager>();

			GameObject notice = new GameObject("GameNotice");
			notice.transform.parent = camera.transform;
			GameObject textList = new GameObject("TextList");
			textList.transform.parent = notice.transform;
			new GameObject("Text").AddComponent<UILabel>().transform.parent = textList.transform;
			GameObject ok = new GameObject("BtnOK");
			ok.transform.parent = notice.transform;
			ok.AddComponent<UIEventListener>();
			ok.AddComponent<BoxCollider>();
			// Off the screen to the right until the notice slides in.
			notice.transform.localPosition = new Vector3(Screen.width, 0f, 0f);

			GameObject version = new GameObject("Version");
			version.AddComponent<UILabel>();
			version.transform.parent = camera.transform;

			// Inspector values are in place before Awake, as Unity loads them with the scene.
			GameObject title = new GameObject("Title");
			title.SetActive(false);
			Title3DController controller = title.AddComponent<Title3DController>();
			controller.serverURL = serverURL;
			controller.version = Version;
			controller.targetStore = store;
			controller.VersionObject = version;
			// As a released title has it: the first-time hints show.
			controller.skipFTE = false;
			title.SetActive(true);
			Application.loadedLevelName = "Intro";
		}
	}
}
