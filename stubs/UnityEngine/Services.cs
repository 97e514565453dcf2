// Stand-in for the Unity engine's services (UnityEngine): time, saved preferences, quality, logging,
// coroutine waits, attributes and the Social API. Not Unity's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	/// <summary>A frame is a fixed step of 1/50 s; nothing reads a wall clock.</summary>
	public static class Time
	{
		const float step = 0.02f;
		internal static double clock, realClock;
		public static float timeScale = 1;
		public static float deltaTime { get; private set; } = step;
		public static float time => (float)clock;
		public static float realtimeSinceStartup => (float)realClock;

		internal static void BeginFrame()
		{
			deltaTime = step * timeScale;
			clock += deltaTime;
			realClock += step;
		}

		internal static void Reset()
		{
			timeScale = 1;
			deltaTime = step;
			clock = realClock = 0;
		}
	}

	/// <summary>Kept in a plain text file: the path in UNITY_PLAYERPREFS, else PlayerPrefs.txt in the
	/// working directory.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, int> values;

		static string FilePath => Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS") ?? "PlayerPrefs.txt";

		static Dictionary<string, int> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, int>();
					if (File.Exists(FilePath))
						foreach (string line in File.ReadAllLines(FilePath))
						{
							int at = line.LastIndexOf('=');
							if (at > 0 && int.TryParse(line.Substring(at + 1), out int value))
								values[line.Substring(0, at)] = value;
						}
				}
				return values;
			}
		}

		static void Save() => File.WriteAllLines(FilePath, Values.Select(p => p.Key + "=" + p.Value));

		public static int GetInt(string key) => Values.TryGetValue(key, out int value) ? value : 0;
		public static bool HasKey(string key) => Values.ContainsKey(key);

		/// <summary>
		/// Writes the file on every call here; Unity keeps changes in memory until PlayerPrefs.Save
		/// or a normal quit.
		/// </summary>
		public static void SetInt(string key, int value)
		{
			Values[key] = value;
			Save();
		}

		public static void DeleteAll()
		{
			Values.Clear();
			Save();
		}
	}

	public static class QualitySettings
	{
		static int level;
		public static void SetQualityLevel(int index) => level = index;
		public static int GetQualityLevel() => level;
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogError(object message) => Console.Error.WriteLine(message);
		public static void LogException(Exception exception) =>
			Console.Error.WriteLine(exception.GetType().Name + ": " + exception.Message + " " + exception.StackTrace?.Split('\n')[0].Trim());
	}

	public static class Gizmos
	{
		// Nothing is drawn here.
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public class TooltipAttribute : Attribute
	{
		public TooltipAttribute(string tooltip) { }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class DefaultExecutionOrder : Attribute
	{
		public int order { get; }
		public DefaultExecutionOrder(int order) { this.order = order; }
	}

	public static class Social
	{
		/// <summary>
		/// Null until assigned, so localUser and the other calls throw before then, whereas Unity
		/// supplies a default platform.
		/// </summary>
		public static ISocialPlatform Active { get; set; }
		public static ILocalUser localUser => Active.localUser;
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) => Active.ReportProgress(achievementID, progress, callback);
		public static void ShowAchievementsUI() => Active.ShowAchievementsUI();
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void ShowAchievementsUI();
	}
}

namespace UnityEngine.SceneManagement
{
	// PlayerHealth names this namespace and calls nothing in it; there is one scene here.
	public static class SceneManager { }
}
