/*
 * Shows a terms-of-use consent screen in a web view until agreement has been recorded, then
 * reports to the caller. CheckUserAgreement returns early if a saved agreement value exists.
 * Otherwise it creates the web view, writes terms.html and its images from Resources into
 * persistentDataPath, loads that file, and downloads the two remote documents. Each successful
 * download regenerates and reloads the page, but the texts are inserted only once both have
 * arrived. The page sends key=value messages that set two consent flags; when both are true, the
 * time is saved, the view is torn down and onSuccess(true) fires.
 */
using UnityEngine;
using System;
using System.IO;

namespace Jalsato {
	public class GKRTerms : MonoBehaviour {
		/// <summary>
		/// Static state shared by CheckUserAgreement, the download callbacks and the web view
		/// message handler, so a second call replaces the first call's view and callbacks.
		/// </summary>
		private static WebViewObject webViewObject;
		private static GKRTermsHTTP termsHttp;
		/// <summary>
		/// Failure callback, cleared after its first use so that two failed downloads report only
		/// once.
		/// </summary>
		private static Action<string> termsFailure;
		/// <summary>
		/// Stay null until the matching download succeeds; InitResources fills the template only
		/// when both texts are set.
		/// </summary>
		private static string userAgreementText;
		private static string perInfoPolicyText;
		/// <summary>
		/// Consent flags set from page messages; agreement is saved only when both are true.
		/// </summary>
		private static bool userAgreement = false;
		private static bool perInfoPolicy = false;

		// 共用規約
		private static string defaultUserAgreementUrl = "http://terms.example/?action=misc_tos_announce&page=T_terms_and_pp&app_id=YOUR_APP_ID";
		// 個人情報保護方針
		private static string defaultPerInfoPolicyUrl = "http://terms.example/?action=misc_tos_generic&page=T_privacy_policy&app_id=YOUR_APP_ID";

		public static void CheckUserAgreement(Action<bool> onSuccess, Action<string> onFailure)
		{
			CheckUserAgreement(onSuccess, onFailure, defaultUserAgreementUrl, defaultPerInfoPolicyUrl);
		}

		public static void CheckUserAgreement(Action<bool> onSuccess, Action<string> onFailure, String userAgreementUrl, String perInfoPolicyUrl)
		{
			// 既に同意済みの場合は何もせずに戻る
			if (!GetAgreedVersion().Equals(String.Empty)) {
				onSuccess(false);
				return;
			}

			// Webview初期化
			webViewObject = new GameObject("WebViewObject").AddComponent<WebViewObject>();
			webViewObject.Init(msg => 
				{
					// Splitting on '=' turns 'userAgreement=yes' into ["userAgreement", "yes"];
					// any value other than 'yes' sets the flag to false.
					var data = msg.Split('=');
					if (data[0].Equals("userAgreement")) {
                        userAgreement = (data[1].Equals("yes") ? true : false);
						CheckUserAgreementAndPerInfoPolicy(onSuccess);
					} else if (data[0].Equals("perInfoPolicy")) {
						perInfoPolicy = (data[1].Equals("yes") ? true : false);
						CheckUserAgreementAndPerInfoPolicy(onSuccess);
					} else if (data[0].Equals("shutdown")) {
						if (data[1].Equals("yes")) { Application.Quit(); }
					}
					Debug.Log(string.Format("Message From JS: {0}", msg));
				});
			if (webViewObject == null) { 
				onFailure("Webview initialization is failed");
			} 
			webViewObject.SetMargins(0, 0, 0, 0);

			FixJavascriptForUnity();
			StartTermsWebView();
			SetVisible();

			termsFailure = onFailure;
			// Stored before the requests start so that OnHttpFailure can reach the caller.
			GetRemoteHtml(userAgreementUrl, perInfoPolicyUrl);
		}

		// 画面表示
		private static void StartTermsWebView()
		{
			InitResources();
			// Spaces in the persistent data path become %20 so that the file URL stays well
			// formed.
			webViewObject.LoadURL(("file://" + Application.persistentDataPath + "/terms.html").Replace(" ", "%20"));
		}

		// URLから規約を取得するためにHTTP GETを投げる
		private static void GetRemoteHtml(String userAgreementUrl, String perInfoPolicyUrl)
		{
			if (termsHttp == null) { 
				termsHttp = new GameObject("GKRTermsHTTP").AddComponent<GKRTermsHTTP>();
			}

			termsHttp.HttpGet(
				onSuccess => 
				{
					var content = onSuccess.text;
					// Keeps the text between the end of the first </header> (9 characters, hence
					// the +9) and the last </body>; e.g. </header> at index 100 gives offset 109.
					var offset = content.IndexOf("</header>")+9;
					var counter = content.LastIndexOf("</body>");
					content = content.Substring(offset, counter - offset);
					userAgreementText = content.Trim();
					// Each call rewrites terms.html, so whichever download finishes second
					// produces the page containing both texts.
					StartTermsWebView();
				},
				OnHttpFailure,
				userAgreementUrl
				);

			termsHttp.HttpGet(
				onSuccess => 
				{
					var content = onSuccess.text;
					var offset = content.IndexOf("</header>")+9;
					var counter = content.LastIndexOf("</body>");
					content = content.Substring(offset, counter - offset);
					perInfoPolicyText = content.Trim();
					StartTermsWebView();
				},
				OnHttpFailure,
				perInfoPolicyUrl
				);
		}

		// Either document failing to load is handed on once to the caller's failure callback.
		private static void OnHttpFailure(WWW www)
		{
			Debug.Log("HTTP onFailure: " + www.error);
			if (termsFailure != null) { termsFailure(www.error); termsFailure = null; }
		}

		// アセットとして管理しているリソースからHTMLとViewで表示する画像を作成する
		private static void InitResources()
		{
			// HTML
			var assetTerms = Resources.Load("JALSATO/terms") as TextAsset;
			var contents = assetTerms.text;
			// Until both texts have arrived, the template is written unchanged and the page shows
			// its loading state.
			if (userAgreementText != null && perInfoPolicyText != null) {
                contents = contents.Replace("Loading...", String.Empty);
				// Flips the page's own script flag so that the page treats its content as loaded.
				contents = contents.Replace("var isLoaded = false;", "var isLoaded = true;");
				contents = contents.Replace("<!-- USER_AGREEMENT_TEXT -->", userAgreementText);
				contents = contents.Replace("<!-- PERSONAL_INFO_POLICY_TEXT -->", perInfoPolicyText);
			}
			var writerTerms = new StreamWriter(Application.persistentDataPath + "/terms.html");
			writerTerms.WriteLine(contents);
			writerTerms.Flush();
			writerTerms.Close();

			// 画像
			var resImages = new String[] { "btn_bg_left_off.png", "btn_bg_left_on.png", "top_bg.png" };
			foreach (var image in resImages) {
				// The PNG name without its extension is the Resources asset name; each texture is
				// re-encoded and written next to terms.html in persistentDataPath.
				var assetTexture = Resources.Load("JALSATO/" + Path.GetFileNameWithoutExtension(image)) as Texture2D;
				var filePng = new FileStream(Application.persistentDataPath + "/" + image, FileMode.Create);
				var binaryWriter = new BinaryWriter(filePng);
				binaryWriter.Write(assetTexture.EncodeToPNG());
				binaryWriter.Flush();
				binaryWriter.Close();
			}
		}

		// 規約の同意状況を確認してアプリの起動可否を判定する
		private static void CheckUserAgreementAndPerInfoPolicy(Action<bool> onSuccess)
		{
			if (userAgreement == true && perInfoPolicy == true) {
				// The stored value is the current local time as text; the early check only tests
				// whether it is non-empty.
				SetAgreedVersion(DateTime.Now.ToString());
				Shutdown();
				onSuccess(true);
			}
		}

		// JavascriptからUnityへメッセージを送れるようにする
		private static void FixJavascriptForUnity()
		{
			switch(Application.platform) {
			case RuntimePlatform.IPhonePlayer:
			case RuntimePlatform.Android:
			case RuntimePlatform.OSXPlayer:
				// Injects a window.Unity.call helper that briefly adds an iframe pointing at a
				// unity: URL, giving the page a way to send messages; this runs only on the three
				// listed platforms.
				webViewObject.EvaluateJS(@"
						window.addEventListener('load', function() {
							window.Unity = {
								call:function(msg) {
									var iframe = document.createElement('IFRAME');
									iframe.setAttribute('src', 'unity:' + msg);
									document.documentElement.appendChild(iframe);
									iframe.parentNode.removeChild(iframe);
									iframe = null;
								}
							}
						}, false);");
				break;
			}
		}

		private static void SetVisible()
		{
			webViewObject.SetVisibility(true);
		}

		private static void Shutdown()
		{
			// A blank page is loaded before the web view and HTTP components are destroyed.
			webViewObject.LoadURL("about:blank");
			Destroy(webViewObject);
			Destroy(termsHttp);
		}

		private static void SetAgreedVersion(string version)
		{
			PlayerPrefs.SetString("__SavedAgreedVersion", version);
		}

		private static string GetAgreedVersion()
		{
			return PlayerPrefs.GetString("__SavedAgreedVersion", string.Empty);
		}
	}
}
