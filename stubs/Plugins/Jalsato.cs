// Stand-in for the rest of the JALSATO Platform SDK: sign-in answers on a later frame with the device's local user,
// whose platform friends are the ids of the setting GAME_PLATFORM_FRIENDS (joined by ';') or those a test gives it,
// the wallet answers unpaid, the invite dialog keeps and prints whom it invited, reported scores and achievements are
// kept and loaded back, and the SDK's other dialogs, widget and dashboard are inert.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace Jalsato
{
	public class User : ILocalUser
	{
		public enum UserGrade
		{
			ALL,
		}

		public User(string id, string userName)
		{
			this.id = id;
			this.userName = userName;
			friends = new IUserProfile[0];
		}

		public string id { get; private set; }
		public string userName { get; private set; }
		public Texture2D image { get { return null; } }
		// The friends loaded so far.
		public IUserProfile[] friends { get; private set; }
		// The user's friends on the platform, as the setting or a test gives them.
		public readonly List<IUserProfile> platformFriends = new List<IUserProfile>();

		public void LoadFriends(Action<bool> callback)
		{
			LoadFriendsGalrevia(callback, 1, platformFriends.Count);
		}

		// Loads the page of count friends from startIndex (from 1) on a later frame, after those loaded before.
		public void LoadFriendsGalrevia(Action<bool> callback, int startIndex, int count)
		{
			JalsatoReceiver.Receiver.Answer(() =>
			{
				friends = platformFriends.Take(startIndex - 1 + count).ToArray();
				if (callback != null)
					callback(true);
			});
		}

		public static void LoadIgnoredUserIds(string userId, Action<string[]> onSuccess, Action<string> onFailure)
		{
			if (onSuccess != null)
				onSuccess(new string[0]);
		}

		public static void LoadUser(string userId, Action<User> onSuccess, Action<string> onFailure)
		{
			User local = Platform.GetLocalUser();
			User found = userId == local.id ? local : local.platformFriends.OfType<User>().FirstOrDefault(f => f.id == userId);
			if (found != null)
			{
				if (onSuccess != null)
					onSuccess(found);
			}
			else if (onFailure != null)
				onFailure("user not found: " + userId);
		}
	}

	public static class Platform
	{
		static User localUser;

		// The device's own user: an id made on first use and kept in PlayerPrefs, named after the system account.
		public static User GetLocalUser()
		{
			if (localUser == null)
			{
				string id = PlayerPrefs.GetString("Jalsato.LocalUserId", "");
				if (id == "")
				{
					id = Guid.NewGuid().ToString("N");
					PlayerPrefs.SetString("Jalsato.LocalUserId", id);
				}
				localUser = new User(id, Environment.UserName);
				string friends = Environment.GetEnvironmentVariable("GAME_PLATFORM_FRIENDS");
				if (!string.IsNullOrEmpty(friends))
					localUser.platformFriends.AddRange(friends.Split(';').Select(friend => new User(friend, friend)));
			}
			return localUser;
		}

		// Deliberately inert: there are no device notifications here.
		public static void SetNotificationEnabled(bool enabled)
		{
		}

		public static void SetLocalNotificationEnabled(bool enabled)
		{
		}
	}

	public static class Authorizer
	{
		static string accessToken;
		static string accessTokenSecret;

		public static bool IsAuthorized()
		{
			return accessToken != null;
		}

		// Set only by a test: the next sign-in fails with this error (as "... cancelled by user" when the player
		// closes the SDK's screen). Nothing in the start or the game sets it.
		public static string FailNextLogin;

		// The SDK's sign-in screen answers on a later frame, through the receiver, as the plug-in does.
		public static void Login(Action<User> onSuccess, Action<string> onFailure)
		{
			string failure = FailNextLogin;
			FailNextLogin = null;
			JalsatoReceiver.Receiver.Answer(() =>
			{
				if (failure != null)
				{
					if (onFailure != null)
						onFailure(failure);
					return;
				}
				accessToken = Guid.NewGuid().ToString("N");
				accessTokenSecret = Guid.NewGuid().ToString("N");
				if (onSuccess != null)
					onSuccess(Platform.GetLocalUser());
			});
		}

		public static void DirectLogin(Action<User> onSuccess, Action<string> onFailure, User.UserGrade grade)
		{
			Login(onSuccess, onFailure);
		}

		public static void DirectLogout(Action<bool> onSuccess, Action<string> onFailure)
		{
			accessToken = null;
			accessTokenSecret = null;
			if (onSuccess != null)
				onSuccess(true);
		}

		public static string GetOAuthAccessToken()
		{
			return accessToken;
		}

		public static string GetOAuthAccessTokenSecret()
		{
			return accessTokenSecret;
		}
	}

	public class PaymentItem
	{
		public readonly string itemId;
		public readonly string itemName;
		public readonly int unitPrice;
		public readonly int quantity;
		public readonly string imageUrl;
		public readonly string description;

		public PaymentItem(string itemId, string itemName, int unitPrice, int quantity)
			: this(itemId, itemName, unitPrice, quantity, null, null)
		{
		}

		public PaymentItem(string itemId, string itemName, int unitPrice, int quantity, string imageUrl, string description)
		{
			this.itemId = itemId;
			this.itemName = itemName;
			this.unitPrice = unitPrice;
			this.quantity = quantity;
			this.imageUrl = imageUrl;
			this.description = description;
		}
	}

	public static class Wallet
	{
		// Set only by a test: the next request is paid. Nothing in the start or the game sets it.
		public static bool PayNextPayment;

		static readonly HashSet<string> payments = new HashSet<string>();

		// Opens, then answers unpaid (cancelled) unless a test made it pay, then closes.
		public static void RequestPayment(List<PaymentItem> items, string message, string callbackUrl, Action<string> onSuccess, Action<string> onFailure, Action onOpened, Action onClosed)
		{
			if (onOpened != null)
				onOpened();
			bool paid = PayNextPayment;
			PayNextPayment = false;
			if (paid)
			{
				string paymentId = Guid.NewGuid().ToString("N");
				payments.Add(paymentId);
				if (onSuccess != null)
					onSuccess(paymentId);
			}
			else if (onFailure != null)
				onFailure("payment cancelled by user");
			if (onClosed != null)
				onClosed();
		}

		public static void VerifyPayment(string paymentId, Action<string> onSuccess, Action<string> onFailure)
		{
			if (paymentId != null && payments.Contains(paymentId))
			{
				if (onSuccess != null)
					onSuccess(paymentId);
			}
			else if (onFailure != null)
				onFailure("unknown payment: " + paymentId);
		}
	}

	public enum WidgetPosition
	{
		BottomCenter,
	}

	// Deliberately inert: the SDK's title bar widget is only drawn.
	public static class Widget
	{
		public static void Show(WidgetPosition position, bool expandable, bool expanded)
		{
		}

		public static void Dismiss()
		{
		}
	}

	// The invitations sent, by the invited user's id; the dialog is not drawn, so it neither opens nor closes.
	public static class InviteDialog
	{
		public static readonly List<string> Invited = new List<string>();

		public static void Show(Hashtable parameters, Action<string> onOpened, Action<string> onClosed)
		{
			Invited.Add((string)parameters["to_user_id"]);
			Debug.Log("InviteDialog to " + parameters["to_user_id"]);
		}
	}

	// Deliberately inert: the SDK's request dialog is never shown, so it neither opens nor closes.
	public class RequestDialog
	{
		public Hashtable parameters;

		public void Show(Action<string> onOpened, Action<string> onClosed)
		{
		}
	}

	public static class Dashboard
	{
		public static void Launch(Hashtable param)
		{
		}
	}

	// Achievements and scores the device reported, kept here in place of the SDK's server: a load answers them.
	public class Achievement : IAchievement
	{
		static readonly List<Achievement> reported = new List<Achievement>();

		public string id { get; set; }
		public double percentCompleted { get; set; }

		public static void LoadAchievements(Action<IAchievement[]> callback)
		{
			if (callback != null)
				callback(reported.ToArray());
		}

		public void ReportProgress(Action<bool> callback)
		{
			if (!reported.Contains(this))
				reported.Add(this);
			if (callback != null)
				callback(true);
		}
	}

	public class AchievementDescription : IAchievementDescription
	{
		public static void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback)
		{
		}
	}

	public class Score : IScore
	{
		internal static readonly List<Score> reported = new List<Score>();

		public string leaderboardID { get; set; }
		public long value { get; set; }

		public void ReportScore(Action<bool> callback)
		{
			reported.Add(this);
			if (callback != null)
				callback(true);
		}
	}

	public static class Leaderboard
	{
		// The reported scores of the board, highest first, count of them from startIndex (from 1).
		public static void LoadScores(string leaderboardId, UserScope userScope, TimeScope timeScope, int startIndex, int count, Action<IScore[]> callback)
		{
			if (callback != null)
				callback(Score.reported.Where(s => s.leaderboardID == leaderboardId).OrderByDescending(s => s.value)
					.Skip(startIndex - 1).Take(count).ToArray());
		}
	}

	// The object the Android plug-in answers to. There is no plug-in here: only the sign-in's and the friend
	// loads' answers come (Answer); other callbacks are not kept.
	public class JalsatoReceiver : MonoBehaviour
	{
		static JalsatoReceiver receiver;
		int lastKey;

		public static JalsatoReceiver Receiver
		{
			get
			{
				if (receiver == null)
				{
					GameObject go = new GameObject("JalsatoReceiver");
					DontDestroyOnLoad(go);
					receiver = go.AddComponent<JalsatoReceiver>();
				}
				return receiver;
			}
		}

		public string AddCallback(Action<string> onSuccess, Action<string> onFailure)
		{
			return (++lastKey).ToString();
		}

		internal void Answer(Action answer)
		{
			StartCoroutine(NextFrame(answer));
		}

		static IEnumerator NextFrame(Action answer)
		{
			yield return null;
			answer();
		}
	}
}
