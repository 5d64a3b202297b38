/*
 * Runs the login sequence as a chain of server callbacks. Login creates one shared instance and
 * fetches the system notice, whose result is raised through OnValueChanged. The caller then calls
 * LoadAsset, and once assets report "done" the chain loads game data, logs in, loads the user,
 * recovers the local battle sync, loads ships and the player, and finally raises "Done".
 * OnValueChanged is invoked without a null check, so a handler must be attached before Login.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 로그인 관련 매니저 
/// </summary>
public class LoginManager 
{

	#region Field
	/// <summary>
	/// login 상태가 변하면 이벤트 발생 
	/// </summary>
	public static ValueChangedDelegate OnValueChanged;

	/// <summary>
	/// Set only by the first Login and cleared by Logout; LoadAsset and every callback in the chain
	/// use it, so Login must come first.
	/// </summary>
	private static LoginManager instance;

	private string noticeAction;

	private string id;
	private string name;
	private string token;
	private string secret;
	private string version;
	#endregion
	
	#region Constructor

	public LoginManager(string id, string name, string token, string secret, string version)
	{
		this.id = id;
		this.name = name;
		this.token = token;
		this.secret = secret;
		this.version = version;

		// Development builds send a fixed version string to the notice service instead of the
		// given one.
		if(GameData.DevelopmentBuild)
		{
			this.version = "-0.0.0-";
		}
	}
	#endregion

	#region static method

	/// <summary>
	/// Login 
	/// </summary>
	/// <param name="id">Identifier.</param>
	/// <param name="name">Name.</param>
	/// <param name="token">Token.</param>
	/// <param name="secret">Secret.</param>
	/// <param name="version">Version.</param>
	public static void Login(string id, string name, string token, string secret, string version)
	{
		// Later calls reuse the first instance, keeping its credentials, but still reload the
		// notice.
		if(instance == null)
		{
			instance = new LoginManager(id, name, token, secret, version);
		}

		instance.LoadSystemNotice();
	}

	public static void Logout()
	{
		instance = null;
	}

	public static void LoadAsset()
	{
		instance.LoadAssets();
	}
	#endregion

	#region instance method
	private void LoadSystemNotice()
	{
		NetworkManager.CallWithLoadingProgress<string>(
			(text) => 
				{
					LoadNotice(text);
				}
			, "NoticeService.loadv2", version, GameData.TargetStore, L.GetLanguageCode());
	}

	private void LoadNotice(string text)
	{
		string param = string.Empty;

		// The notice reply is semicolon-separated: the first field picks the case, the second is a
		// message, and the third, where used, is a URL. For example, "url;msg;link" stores link as
		// updateUrl and raises "LoadNoticeURL" with "msg;link". A reply with any other first field
		// raises nothing.
		if(text.Contains(";"))
		{
			string[] message = text.Split(new char[]{';'});

			switch(message[0])
			{
				case "ok" :
					Debug.Log(message[1]);
					GameConfig.reviewUrl = message[2];
					OnValueChanged("LoadNoticeOK", message[1]);
					break;
				case "cancel" :
					OnValueChanged("LoadNoticeCancel", message[1]);
					break;
				case "url" :
					GameConfig.updateUrl = message[2];
					OnValueChanged("LoadNoticeURL", message[1] + ";" + message[2]);
					break;
				// Here the URL sits in the second field, not the third.
				case "pass" :
					GameConfig.reviewUrl = message[1];
					OnValueChanged("LoadNoticePass", string.Empty);
					break;
			}

			param = message[0];
		}
		else if(text.Equals("pass"))
		{
			// A bare "pass" with no separators raises the same event as the "pass" case but leaves
			// reviewUrl unchanged.
			OnValueChanged("LoadNoticePass", string.Empty);
		}

		Debug.Log("LoadNotice : " + param + " , Url : " + GameConfig.reviewUrl + " , GameConfig.updateUrl : " + GameConfig.updateUrl);
	}

	private void LoadAssets()
	{
		ResourceManager.InitAssets(AssetLoaded);
	}

	private void AssetLoaded(string type, string message)
	{
		if (type == "done")
		{
			instance.CallLogin();
		}
	}

	private void CallLogin()
	{
		NetworkManager.CallWithLoadingProgress<GameData>((data)=>{
			GameData.SetInstance(data);

			// Login starts only after GameData.SetInstance, so the session call runs with the game
			// data already set.
			NetworkManager.CallWithLoadingProgress<Session>(instance.OnLogin, "LoginService.login", id, name, token, secret, GameConfig.jalsatoConsumerKey, GameConfig.jalsatoConsumerSecret);

		}, "GameDataService.load", L.GetLanguageCode());
	}

	private void NoticeOK()
	{
		if(noticeAction != null && noticeAction.Length > 0)
		{
			if(noticeAction != "stop")
			{
				Application.OpenURL(noticeAction);
			}

			ServerLoading.Hide();
		}
		else
		{
			CallLogin();
		}
	}
	
	private void OnLogin(Session session)
	{
		NetworkManager.ResetSequence(4);
		NetworkManager.SetSessionKey(session.SessionKey);
		NetworkManager.CallWithLoadingProgress<User>(OnUserLoaded, "UserService.load");
	}

	private void OnUserLoaded(User user)
	{
		Debug.Log("User loaded : " + user.Name);

		// Ships are requested only after the local battle sync completes.
		Battle.RecoverLocalSync("battle", OnLocalSyncDone);
	}

	private void OnLocalSyncDone()
	{
		NetworkManager.CallWithLoadingProgress<List<ShipProperty>>(OnShipLoaded, "PlayerService.loadShips");
	}

	private void OnShipLoaded(List<ShipProperty> shipList)
	{
		Debug.Log("Ship loaded : " + shipList.Count);
		Player.SetShips(shipList);
		NetworkManager.CallWithLoadingProgress<Player>(OnPlayerLoaded, "PlayerService.load");
	}

	private void OnPlayerLoaded(Player player)
	{
		// A null player ends the chain without raising "Done".
		if(player != null)
		{
			Player.SetPlayer(player);
			OnValueChanged("Done",GameData.GetServerVersion());
		}
	}
	#endregion
}
