// Stand-in for the Play Games sign-in service (GooglePlayGames, GooglePlayGames.BasicApi): no account and
// no network. A local player signs in at once and reported achievements are kept in memory.
// Not the plugin's code.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform, ILocalUser
	{
		public readonly List<Achievement> reported = new List<Achievement>();
		bool signedIn;

		/// <summary>Makes this the Social platform.</summary>
		public static PlayGamesPlatform Activate()
		{
			if (!(Social.Active is PlayGamesPlatform platform))
				Social.Active = platform = new PlayGamesPlatform();
			return platform;
		}

		public ILocalUser localUser => this;
		public bool authenticated => signedIn;

		public void Authenticate(Action<bool> callback)
		{
			signedIn = true;
			callback(true);
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			reported.Add(new Achievement { id = achievementID, percentCompleted = progress });
			callback(true);
		}

		public void ShowAchievementsUI()
		{
			Console.WriteLine("Achievements (" + reported.Count + "):");
			foreach (Achievement a in reported)
				Console.WriteLine("  " + a.id + " " + a.percentCompleted + "%");
		}
	}
}

namespace GooglePlayGames.BasicApi
{
	public class Achievement
	{
		public string id;
		public double percentCompleted;
	}
}
