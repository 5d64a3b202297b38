/*
 * Static wrapper over the Jalsato calls the game uses for login and logout, payments, friend and
 * ignored-user loading, invites and requests. Login picks one of two flows from the Title object's
 * target store. Both flows end in JalsatoLoginSucceed, which stores the user and raises
 * OnValueChanged, or loop back into Login through RetryLogin. Payment methods build a PaymentItem
 * list, open the wallet and report through caller callbacks with a leading status string. Friend
 * loading shares the static friends list across recursive page requests, so LoadFriends must start
 * each load to reset it.
 */
using UnityEngine;
using System.Collections;
using Jalsato;
using System.Collections.Generic;

public class MyJalsato {
	
	/// <summary>
	/// Set by BuyTest and BuyReal to the payment ID the wallet returns on success.
	/// </summary>
	public static string lastPaymentID;
	/// <summary>
	/// Assigned only in JalsatoLoginSucceed, so it stays null until a login succeeds.
	/// </summary>
	public static Jalsato.User user;
	
	/// <summary>
	/// Starts as an empty delegate so JalsatoLoginSucceed can invoke it without a null check; other
	/// code can assign or add handlers to observe the "Login" event.
	/// </summary>
	public static ValueChangedDelegate OnValueChanged = new ValueChangedDelegate( delegate(string key, object value) {});
	
	public static void ShowTitleBar() 
	{
		// Login shows this widget when the terms are not confirmed; DismissTitleBar and Initialize
		// hide it again.
		Widget.Show(WidgetPosition.BottomCenter, false, false);
	}

	public static void DismissTitleBar()
	{
		Widget.Dismiss();
	}
	
	/// <summary>
	/// Collects profiles across CallFriend pages. LoadFriends replaces it with a new list, and
	/// CallFriend reads it without a null check, so LoadFriends must run first.
	/// </summary>
	private static List<UnityEngine.SocialPlatforms.IUserProfile> friends = null;
	
	
    public static void Login()
    {
		// Defaults to true, so a missing Title object or Title3DController still uses the
		// terms-check flow; only a targetStore other than TSTORE switches to the direct flow.
		bool tsavToggle = true; // tsav 설치되어 있는지 여부 검사
		GameObject titleObject = GameObject.Find("Title");
		if(titleObject)
		{
			Title3DController titleController = titleObject.GetComponent<Title3DController>();
			if(titleController)
			{
				if(titleController.targetStore!=TargetStoreTypes.TSTORE)
				{
					tsavToggle = false;
				}
			}
		}
		
		// display small tsav widget (no jalsato credits condition is required)
		if(tsavToggle)
		{
			// The terms check runs first, and its callback proceeds to login whether or not the
			// user confirmed. The title bar and title music start only when confirm is false.
			GKRTerms.CheckUserAgreement(delegate(bool confirm)
			{
				if(confirm == false)
				{
					MyJalsato.ShowTitleBar();
					SoundManager.PlayBgm("A_Title");
				}
		        Jalsato.Authorizer.DirectLogin( delegate(Jalsato.User user)
		        {
					// A null user counts as a broken session: it is logged out, the game state is
					// reset to LOGIN and Login starts over.
					if(user == null)
					{
						UnityEngine.Debug.Log("JALSATO Direct Login : User Null!!!!!");
						
						Jalsato.Authorizer.DirectLogout(delegate( bool tf) {
					    if( tf ) {
							UnityEngine.Debug.Log("C# Logout");
							
							GameData.state = GameState.LOGIN;
							
							MyJalsato.RetryLogin(true);
							
					    } else {
							UnityEngine.Debug.Log("fail Logout");
					    }
					    ServerLoading.Hide();
					}, (string onFailure) => { 
					    ServerLoading.Hide();
					    UnityEngine.Debug.LogError(onFailure);

					});
					}else{
		        		UnityEngine.Debug.Log("JALSATO Direct Login Success");
						
						JalsatoLoginSucceed(user);
					}
		        },
		        (string onFailure) => { 
				
				// A cancelled login shows an OK popup whose callback restarts Login. Any other
				// error first raises a native APPLICATION_QUIT alert and then shows the same
				// popup. Both paths hide the loading indicator.
				if(onFailure.Contains("cancelled by user"))
				{
					UnityEngine.GameObject uiCamera = GameObject.FindGameObjectWithTag("UICamera");
					NotifyPopup.Show(uiCamera, "LbLoginCancelMessage", NotifyPopup.eDialogStyle.NOTIFY_OK, MyJalsato.RetryLogin);	
				}
				else{
		            NativeCodeCommunicator.Instance.ShowAlert(NativeCodeCommunicator.AlertDialogType.APPLICATION_QUIT, "Jalsato Login Error!!!", onFailure, "OK", "");
					UnityEngine.GameObject uiCamera = GameObject.FindGameObjectWithTag("UICamera");
					NotifyPopup.Show(uiCamera, "LbLoginCancelMessage", NotifyPopup.eDialogStyle.NOTIFY_OK, MyJalsato.RetryLogin);	
				}
		            
		            ServerLoading.Hide();
		            UnityEngine.Debug.LogError(onFailure);
		        }
		        ,Jalsato.User.UserGrade.ALL);
		    },
		    // TSAV only login src, do NOT modify
		    // failure
		    (string failure) => {
		        NativeCodeCommunicator.Instance.ShowAlert(NativeCodeCommunicator.AlertDialogType.APPLICATION_QUIT, "GGP Terms Error!!!", failure, "OK", "");				
			    UnityEngine.Debug.Log("GGP Terms - onFailure: " + failure);
		    }
		    // EULA URI
		    , "http://id.jalsato.net/?action=misc_tos_announce&page=terms_and_pp&app_id="+GameConfig.JALSATO_APP_ID
		    // Terms and Privacy policy URI
		    , "http://id.jalsato.net/?action=misc_tos_generic&page=privacy_policy&app_id="+GameConfig.JALSATO_APP_ID
		    );
		}
		
		// without tsav
		else{
	        // Unlike the terms flow, this path does nothing when already authorized, so neither
	        // JalsatoLoginSucceed nor OnValueChanged runs in that case.
	        if(!Jalsato.Authorizer.IsAuthorized())
	        {
	        Jalsato.Authorizer.DirectLogin (delegate(Jalsato.User user)
	        {
				
					if(user == null)
					{
						UnityEngine.Debug.Log("JALSATO Direct Login : User Null!!!!!");
						
						Jalsato.Authorizer.DirectLogout(delegate( bool tf) {
					    if( tf ) {
							UnityEngine.Debug.Log("C# Logout");
							
						GameData.state = GameState.LOGIN;
							
					        
							MyJalsato.RetryLogin(true);
							
					    } else {
							UnityEngine.Debug.Log("fail Logout");
					    }
					    ServerLoading.Hide();
					}, (string onFailure) => { 
					    ServerLoading.Hide();
					    UnityEngine.Debug.LogError(onFailure);
					});
					}else{
		        		UnityEngine.Debug.Log("JALSATO Direct Login Success");
						
						JalsatoLoginSucceed(user);
					}
				
	        },
	        (string onFailure) => {
				
				if(onFailure.Contains("cancelled by user"))
				{
					UnityEngine.GameObject uiCamera = GameObject.FindGameObjectWithTag("UICamera");
					NotifyPopup.Show(uiCamera, "LbLoginCancelMessage", NotifyPopup.eDialogStyle.NOTIFY_OK, MyJalsato.RetryLogin);	
				}
				else{
		            NativeCodeCommunicator.Instance.ShowAlert(NativeCodeCommunicator.AlertDialogType.APPLICATION_QUIT, "Jalsato Login Error!!!", onFailure, "OK", "");
					UnityEngine.GameObject uiCamera = GameObject.FindGameObjectWithTag("UICamera");
					NotifyPopup.Show(uiCamera, "LbLoginCancelMessage", NotifyPopup.eDialogStyle.NOTIFY_OK, MyJalsato.RetryLogin);	
				}

	            ServerLoading.Hide();
	            UnityEngine.Debug.LogError(onFailure);
	        }
	        ,Jalsato.User.UserGrade.ALL);
	        }
		}
    }
	
	/// <summary>
	/// Takes a bool to match the popup and logout callbacks that call it; the value is ignored and
	/// Login always restarts.
	/// </summary>
	private static void RetryLogin(bool tf)
	{
        MyJalsato.Login();
	}


	public static void LogOut()
	{
		// On success it resets the state, clears LoginManager and loads the Intro scene; a failure
		// only logs. Every callback hides the loading indicator that OptionPopup shows before
		// calling this.
		Jalsato.Authorizer.DirectLogout(delegate( bool tf) {
	    if( tf ) {
			UnityEngine.Debug.Log("C# Logout");
			
			GameData.state = GameState.LOGIN;
			
	        LoginManager.Logout();
			
	        LoadingManager.LoadScene(LoadingManager.LoadType.UI, "Intro");
	    } else {
			UnityEngine.Debug.Log("fail Logout");
	    }
	    ServerLoading.Hide();
	}, (string onFailure) => { 
	    ServerLoading.Hide();
	    UnityEngine.Debug.LogError(onFailure);
	});
	}
	
	/// <summary>
	/// The user is stored before OnValueChanged fires, so handlers can already read MyJalsato.user.
	/// </summary>
	private static void JalsatoLoginSucceed(Jalsato.User user)
	{
		UnityEngine.Debug.Log("ID : " +user.userName);
		UnityEngine.Debug.Log("Login OK");
		
		MyJalsato.user = user;
		OnValueChanged( "Login", user );
	}
	
	/**
	 * 친구 초대
	 */
	public static void Invite(string gid)  
	{
		// Like Deposit, LoadFriends and IgnoreFriends, this acts only on iPhone and Android
		// players and otherwise returns without doing anything.
		if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
		{
			Hashtable hashtable = new Hashtable();
			hashtable.Add("body", L.T("friend.invite"));
			hashtable.Add("to_user_id", gid);
			
			InviteDialog.Show(hashtable,
				(string msg) => {
					UnityEngine.Debug.Log("Opend:" + msg);
				},
				(string msg) => {
					UnityEngine.Debug.Log("Closed:" + msg);
				}
			);
		}
		
	}
	
	
	public static void Initialize() 
	{
		Widget.Dismiss();
	}
    
    public static string GetOAuthAccessToken()
    {
        return Jalsato.Authorizer.GetOAuthAccessToken();
    }

    public static string GetOAuthAccessTokenSecret()
    {
        return Jalsato.Authorizer.GetOAuthAccessTokenSecret();
    }
	
	/// <summary>
	/// Empty handler passed by BuyRevive and BuyMC in the wallet callback slot where BuyTest and
	/// BuyReal log "Opened".
	/// </summary>
	private static void Nothing()
    {

    }

	/// <summary>
	/// Requests one "revive" item priced by GameData.GetReviveMC(). The optional callbacks receive
	/// ("success", paymentID), ("failure", error) or ("closed", empty string); nothing is credited
	/// here.
	/// </summary>
	public static void BuyRevive(System.Action< string, string> onSuccess, System.Action<string, string> onFailure = null, System.Action<string, string> onClosed = null)
	{
        List<PaymentItem> itemList = new List<PaymentItem>();
		itemList.Add(new PaymentItem("revive", "Revive", GameData.GetReviveMC(), 1));
		
		Wallet.RequestPayment(itemList, "Wallet Message", GameData.GetPaymentCallbackURL(),
			(string paymentID) => {
				
				if(onSuccess != null)
					onSuccess("success", paymentID);
				return;
			},
			(string error) => {
				if(onFailure != null)
					onFailure("failure", error);
			},
			MyJalsato.Nothing, 
			() => {
				if(onClosed != null)
					onClosed("closed", string.Empty);				
			}
		);
	}
	
	/// <summary>
	/// Offers five items with ids "1" to "5", each priced at its own number. Results are reported
	/// as in BuyRevive, and nothing is credited here.
	/// </summary>
	public static void BuyMC( System.Action< string, string> onSuccess, System.Action<string, string> onFailure = null, System.Action<string, string> onClosed = null)
    {
		List<PaymentItem> itemList = new List<PaymentItem>();
		itemList.Add(new PaymentItem("1", "1 GalreviaStar", 1, 1));
		itemList.Add(new PaymentItem("2", "2 GalreviaStar", 2, 2));
		itemList.Add(new PaymentItem("3", "3 GalreviaStar", 3, 3));
		itemList.Add(new PaymentItem("4", "4 GalreviaStar", 4, 4));
		itemList.Add(new PaymentItem("5", "5 GalreviaStar", 5, 5));
		
		Wallet.RequestPayment(itemList, "Wallet Message", GameData.GetPaymentCallbackURL(),
			(string paymentID) => {
				if(onSuccess != null)
					onSuccess("success", paymentID);
				return;
			},
			(string error) => {
				if(onFailure != null)
					onFailure("failure", error);
			},
			MyJalsato.Nothing, 
			() => {
				if(onClosed != null)
					onClosed("closed", string.Empty);				
			}
		);
	}
	
	/// <summary>
	/// Receives the server's MC total after WalletService.addMC and only logs when it differs from
	/// the client's Player MC; the client value is left as it is.
	/// </summary>
	private static void OnWalletDone(int remainedMoney)
    {
        int ret = remainedMoney;
        if(ret != Player.GetPlayer().MC)
        {
            UnityEngine.Debug.Log("Client and Server's MC are different");
        }
    }

	/// <summary>
	/// On success it adds 500 MC to the local player first, then calls WalletService.addMC so
	/// OnWalletDone can compare the totals. purchaseResult receives ("ok", 500) or ("err", error).
	/// </summary>
	public static void BuyTest(System.Action<string, object> purchaseResult) 
	{
		List<PaymentItem> itemList = new List<PaymentItem>();
		itemList.Add(new PaymentItem("500", "500 GalreviaStar", 500, 1));		
		
		Jalsato.Wallet.RequestPayment(itemList, "Wallet Message", GameData.GetPaymentCallbackURL(),
			(string paymentID) => {
				
				MyJalsato.lastPaymentID = paymentID;
				Player.GetPlayer().AddMC(500);
				NetworkManager.Call<int>(OnWalletDone, "WalletService.addMC", 500);
				if(purchaseResult != null)
					 purchaseResult("ok", 500);
			},
			(string error) => {
				UnityEngine.Debug.Log ("Purchase Error : " + error);
				
				if(purchaseResult != null)
					purchaseResult("err", error);
			},
			() => {
				UnityEngine.Debug.Log ("Opened");
			}, 
			() => {
				UnityEngine.Debug.Log ("Closeed");
			}
		);
	}
	
	public static void BuyReal(System.Action<string, object> purchaseResult,int mc, float bonus, string id) 
	{
        List<PaymentItem> itemList = new List<PaymentItem>();
		// The label shows the amount with the bonus included, while the price is mc. Example: mc
		// 100 and bonus 0.1 give 100 + 10 = 110. The int cast truncates, so bonus 0.15 on 10 adds
		// only 1.
		itemList.Add(new PaymentItem(id, mc + (int)((float)mc*bonus) + " GalreviaStar", mc, 1, GameData.GetPaymentIconURL(), string.Empty));
		
		Jalsato.Wallet.RequestPayment(itemList, L.T("msg.wallet"), GameData.GetPaymentCallbackURL(),
			(string paymentID) => {
				
				
			// The bonus is recomputed the same way, so the credited total equals the label. The
			// total is added locally, sent to the server with a loading indicator and passed on as
			// ("ok", total).
			int mcBonus = (int)((float)mc*bonus);	
			int total = mc + mcBonus;
				
				MyJalsato.lastPaymentID = paymentID;
				Player.GetPlayer().AddMC(total);
				NetworkManager.CallWithLoadingProgress<int>(OnWalletDone, "WalletService.addMC", total);
				if(purchaseResult != null)
					 purchaseResult("ok", total);
			},
			(string error) => {
				UnityEngine.Debug.Log ("Purchase Error : " + error);
				
				if(purchaseResult != null)
					purchaseResult("err", error);
			},
			() => {
				UnityEngine.Debug.Log ("Opened");
			}, 
			() => {
				UnityEngine.Debug.Log ("Closeed");
			}
		);
	}
	
	
	/// <summary>
	/// Calls BuyTest on mobile players, so the fixed 500 MC item is bought. On other platforms
	/// purchaseResult is never called.
	/// </summary>
	public static void Deposit(System.Action<string, object> purchaseResult = null)
    {
		if(Application.platform == RuntimePlatform.IPhonePlayer   ||Application.platform == RuntimePlatform.Android)
		{
			BuyTest(purchaseResult);
			
		}
	}
	
	/**
	 * 요청
	 */
	
	public static void Request(string title, string body, string imgUrl, string userId)
	{
		
		// to_user_id is given an array, so the single userId is wrapped in a one-element array.
		string[] ids = {userId};
		
		Hashtable parameters = new Hashtable();
		parameters.Add("list_type", "specified");
		parameters.Add("title", title);
		parameters.Add("body", body);
		parameters.Add("to_user_id", ids);
		parameters.Add("expire_time", string.Empty);
		
		
		bool up;
		
		RequestDialog dialog = new RequestDialog();
		dialog.parameters = parameters;
		dialog.Show(
			(string msg) => {
			  UnityEngine.Debug.Log("Opened: " + msg);
			},
			(string msg) => {
			  UnityEngine.Debug.Log("Closed: " + msg);
			}
		);
		
	}
	private static string OnFailure(string errorMessage)
	{
		return errorMessage;
	}
	
	/**
	 * 친구 요청
	 */
	public static void LoadFriends(System.Action<List<UnityEngine.SocialPlatforms.IUserProfile>> onComplete)
	{
		if(Application.platform == RuntimePlatform.IPhonePlayer   ||Application.platform == RuntimePlatform.Android)
		{
			Jalsato.User localUser = Platform.GetLocalUser();
			
			// Replaces the shared list, then pages through a fixed total of 30 friends, 10 at a
			// time, starting at 1. onComplete is called only on mobile players.
			friends = new List<UnityEngine.SocialPlatforms.IUserProfile>();
            Debug.Log("LoadFriend : " + friends.Count);
			
            int totalFriendNum = 30;
            Debug.Log("LoadFriend totalFriendNum : " + totalFriendNum);
            
            int pageSize = 10;
			
			CallFriend(1, pageSize, totalFriendNum, onComplete);
		}
	}
	
	
	/// <summary>
	/// Each page asks the SDK for pageSize friends from start, then copies the non-null entries of
	/// localUser.friends from index start - 1 to the end of the array. It recurses while start +
	/// pageSize is below total. Example with total 30 and size 10: calls use start 1, 11 and 21; at
	/// 21, 31 is not below 30, so onComplete receives the list.
	/// </summary>
	public static void CallFriend(int start, int pageSize, int total, System.Action<List<UnityEngine.SocialPlatforms.IUserProfile>> onComplete)
	{
		Debug.Log("CallFriend start : "  + start + " PageSize : "  +pageSize + " total : "  +total);
        Debug.Log("CallFriend friend count : "  + friends.Count);
		
		Jalsato.User localUser = Platform.GetLocalUser();
		
		localUser.LoadFriendsGalrevia(new System.Action<bool>((bool success) =>{
			
            for(int i=start-1; i<localUser.friends.Length; i++)
			{
				if(localUser.friends[i] == null)
				    continue;
				
				friends.Add(localUser.friends[i]);
			}
			
			if(start + pageSize < total)
			{
				CallFriend(start + pageSize, pageSize, total, onComplete);
			}
			else{
				onComplete(friends);
			}
		}), start, pageSize);
		
	}
	
	/**
	 * 무시된친구 로딩
	 */
	public static bool IgnoreFriends(System.Action<List<string>> onComplete)
    {
		
		// Returns true as soon as the request is sent, before any result arrives. onComplete
		// receives a copy of the ids only when the SDK passes a non-null array; a null array or a
		// failure never calls it.
		if(Application.platform == RuntimePlatform.IPhonePlayer   ||Application.platform == RuntimePlatform.Android)
		{	
			Jalsato.User localUser = Platform.GetLocalUser();
			
			Jalsato.User.LoadIgnoredUserIds(localUser.id, (string[] success) =>{
				
	            if(success != null)
	            {
					Debug.Log("IgnoreFriends : " + success.Length);
					
					int len = success.Length; 
					
					List<string> ignoreList = new List<string>();
					foreach(string temp in success)
					{
						ignoreList.Add(temp);	
					}
					
					onComplete(ignoreList);
	            }
	            else{
		
					Debug.Log("IgnoreFriends : ");
	            }
	            
	        },
	        (string fail) =>{
	            
	        });
			return true;
		}
		return false;
	}
}
