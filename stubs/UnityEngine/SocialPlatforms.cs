// Stand-in for Unity's Social API: the active platform and the UnityEngine.SocialPlatforms interfaces, as small as
// their users (Jalsato's SocialPlatform and the SDK's stand-ins) need.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class Social
	{
		public static ISocialPlatform Active { get; set; }
	}
}

namespace UnityEngine.SocialPlatforms
{
	public enum UserScope
	{
		Global = 0,
	}

	public enum TimeScope
	{
		AllTime = 2,
	}

	public interface IUserProfile
	{
		string userName { get; }
		string id { get; }
		Texture2D image { get; }
	}

	public interface ILocalUser : IUserProfile
	{
	}

	public interface IAchievement
	{
	}

	public interface IAchievementDescription
	{
	}

	public interface IScore
	{
	}

	/// <summary>
	/// Only loading and LoadScores are kept, unlike Unity's ILeaderboard, which also has the id,
	/// scope, range and loaded scores.
	/// </summary>
	public interface ILeaderboard
	{
		bool loading { get; }
		void LoadScores(Action<bool> callback);
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void Authenticate(ILocalUser user, Action<bool> callback);
		void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback);
		void LoadFriends(ILocalUser user, Action<bool> callback);
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void ReportScore(long score, string board, Action<bool> callback);
		void LoadScores(string leaderboardID, Action<IScore[]> callback);
		void LoadScores(ILeaderboard board, Action<bool> callback);
		IAchievement CreateAchievement();
		ILeaderboard CreateLeaderboard();
		void LoadAchievements(Action<IAchievement[]> callback);
		void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback);
		void ShowAchievementsUI();
		void ShowLeaderboardUI();
		bool GetLoading(ILeaderboard board);
	}
}
