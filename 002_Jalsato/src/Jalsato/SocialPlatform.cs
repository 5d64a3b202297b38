using UnityEngine;
using System;
using System.Collections;
using UnityEngine.SocialPlatforms;

namespace Jalsato
{
	/// <summary>
	/// JALSATO implementation of Social Platform API.
	/// </summary>
	public class SocialPlatform : ISocialPlatform
	{		
		/// <summary>
		/// The static field below builds this on first use of the class, so touching SocialPlatform
		/// replaces Social.Active.
		/// </summary>
		private SocialPlatform(){
			// regist SocialPlatform instance
			Social.Active = this;
		}

		#region ISocialPlatform implementation

		public ILocalUser localUser {
			get { return Platform.GetLocalUser(); }
		}
		
		/// <summary>
		/// Gets the JALSATO implementation of Social Platform API.
		/// </summary>
		/// <returns>The instance.</returns>
		private static SocialPlatform _socialPlatform = new SocialPlatform();
		public static SocialPlatform GetInstance()
		{
			return _socialPlatform;
		}

		/// <summary>
		/// Authenticate the specified onSuccess and onFailed.
		/// </summary>
		/// <param name="onSuccess">On success.</param>
		/// <param name="onFailure">On failed.</param>
		public void Authenticate(Action<User> onSuccess, Action<string> onFailure)
		{
			Authorizer.Login(onSuccess, onFailure);
		}

		/// <summary>
		/// Not supported.
		/// </summary>
		[System.Obsolete]
		public void Authenticate(ILocalUser user, Action<bool> callback)
		{
		}

		/// <summary>
		/// Not supported.
		/// </summary>
		[System.Obsolete]
		public void LoadUsers(string[] userIds, Action<IUserProfile[]> callback)
		{
		}
		
		/// <summary>
		/// Loads the users.
		/// </summary>
		/// <param name='userId'>User id.</param>
		/// <param name="onSuccess">On success.</param>
		/// <param name="onFailure">On failed.</param>
		public void LoadUser(string userId, Action<User> onSuccess, Action<string> onFailure)
		{
			User.LoadUser(userId, onSuccess, onFailure);
		}

		/// <summary>
		/// Loads the friends.
		/// </summary>
		/// <param name="user">Local user.</param>
		/// <param name="callback">Callback.</param>
		public void LoadFriends(ILocalUser user, Action<bool> callback)
		{
			// Any ILocalUser that is not a User throws InvalidCastException. Only null takes the
			// callback(false) path.
			User u = (User)user;
			if (u != null) {
				u.LoadFriends(callback);
			}
			else if (callback != null) {
				callback(false);
			}
		}

		/// <summary>
		/// Reports the progress.
		/// </summary>
		/// <param name="achievementId">Achievement identifier.</param>
		/// <param name="progress">Progress.</param>
		/// <param name="callback">Callback.</param>
		public void ReportProgress(string achievementId, double progress, Action<bool> callback)
		{
			// All achievements are loaded to find the id. Only the first match is reported, and no
			// match gives callback(false).
			Achievement.LoadAchievements(
				(IAchievement[] achievements) =>
				{
					foreach (Achievement achievement in achievements) {
						if (achievement.id == achievementId) {
							// Progress is set on the loaded object before it is reported.
							achievement.percentCompleted = progress;
							achievement.ReportProgress(callback);
							return;
						}
					}
					if (callback != null) {
						callback(false);
					}
				}
			);
		}

		/// <summary>
		/// Reports the score.
		/// </summary>
		/// <param name="score">Score.</param>
		/// <param name="leaderboardId">Leaderboard identifier.</param>
		/// <param name="callback">Callback.</param>
		public void ReportScore(long score, string leaderboardId, Action<bool> callback)
		{
			//Note: Score.value as Long
			Score s = new Score();
			s.leaderboardID = leaderboardId;
			s.value = score;
			s.ReportScore(callback);
		}

		/// <summary>
		/// Loads the scores.
		/// </summary>
		/// <param name="leaderboardId">Leaderboard identifier.</param>
		/// <param name="callback">Callback.</param>
		public void LoadScores(string leaderboardId, Action<IScore[]> callback)
		{
			Leaderboard.LoadScores(
				leaderboardId,
				UserScope.Global,
				TimeScope.AllTime,
				-1,
				65535,
				(IScore[] gscores) =>
				{
					var scores = gscores;
					// A null callback is only logged, so the results are dropped.
					if (callback != null) {
						callback(scores);
					}
					else {
						Debug.LogWarning("Callback method is null.");
					}
				}
			);
		}

		/// <summary>
		/// Loads the scores.
		/// </summary>
		/// <param name="leaderboard">Leaderboard.</param>
		/// <param name="callback">Callback.</param>
		public void LoadScores(ILeaderboard leaderboard, Action<bool> callback)
		{
			if (leaderboard != null) {
				// With a null leaderboard the callback gets false. If the callback is also null,
				// only an empty warning is logged.
				leaderboard.LoadScores(callback);
			}
			else if (callback != null) {
				callback(false);
			}
			else {
				Debug.LogWarning("");
			}
		}

		/// <summary>
		/// Not supported.
		/// </summary>
		[System.Obsolete]
		public IAchievement CreateAchievement()
		{
			return null;
		}

		/// <summary>
		/// Not supported.
		/// </summary>
		[System.Obsolete]
		public ILeaderboard CreateLeaderboard()
		{
			return null;
		}

		/// <summary>
		/// Loads the achievements.
		/// </summary>
		/// <param name="callback">Callback.</param>
		public void LoadAchievements(Action<IAchievement[]> callback)
		{
			Achievement.LoadAchievements(
				(IAchievement[] achievements) =>
				{
					var achvs = achievements;
					if (callback != null) {
						callback(achvs);
					}
					else {
						Debug.LogWarning("Callback method is null.");
					}
				}
			);
		}

		/// <summary>
		/// Loads the achievement descriptions.
		/// </summary>
		/// <param name="callback">Callback.</param>
		public void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback)
		{
			AchievementDescription.LoadAchievementDescriptions(
				(IAchievementDescription[] descriptions) =>
				{
					var descs = descriptions;
					if (callback != null) {
						callback(descs);
					}
					else {
						Debug.LogWarning("Callback method is null.");
					}
				}
			);
		}

		/// <summary>
		/// Shows the achievements in the dashboard.
		/// </summary>
		public void ShowAchievementsUI()
		{
			Hashtable param = new Hashtable();
			// KeyMode is passed as a string. ShowLeaderboardUI uses a different value for its
			// screen.
			param.Add("KeyMode", "4");
			Dashboard.Launch(param);
		}

		/// <summary>
		/// Shows the leaderboard in the dashboard.
		/// </summary>
		public void ShowLeaderboardUI()
		{
			Hashtable param = new Hashtable();
			param.Add("KeyMode", "2");
			Dashboard.Launch(param);
		}

		/// <summary>
		/// Gets the loading.
		/// </summary>
		/// <returns><c>true</c>, if loading was gotten, <c>false</c> otherwise.</returns>
		/// <param name="leaderboard">Leaderboard.</param>
		public bool GetLoading(ILeaderboard leaderboard)
		{
			// A null leaderboard reads as not loading.
			if (leaderboard != null) {
				return leaderboard.loading;
			}
			return false;
		}

		#endregion
	}
}
