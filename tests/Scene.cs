/*
 * Builds each test's starting point: a menu scene with preferences cleared, input axes zeroed and
 * Random seeded with 3 so draws repeat. Also provides lookups for soldiers, player entries, the
 * gunship and the achievement IDs reported to the active Play Games platform.
 */
using System;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
using Random = UnityEngine.Random;

// The engine stand-in keeps one scene per process.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Scenes that GameScene builds, with a fixed seed, no saved preferences and no input.</summary>
static class Scene
{
	/// <summary>
	/// Runs one frame after building, so start-up code has run before the scene is returned.
	/// </summary>
	public static GameScene Menu(int team1 = 0, int team2 = 0, int points = 900)
	{
		PlayerPrefs.DeleteAll();
		CrossPlatformInputManager.SetAxis("Horizontal", 0);
		CrossPlatformInputManager.SetAxis("Vertical", 0);
		Random.InitState(3);
		GameScene scene = GameScene.Build(team1, team2, points);
		GameScene.Frames(1);
		return scene;
	}

	public static GameManager Game(int team1 = 0, int team2 = 0, int points = 900) => Play(Menu(team1, team2, points));

	public static GameManager Play(GameScene scene)
	{
		scene.Play();
		GameScene.Frames(1);
		return scene.Game;
	}

	/// <summary>
	/// Converts at 50 frames per second with rounding, so 0.1 runs 5 frames and 10.1 runs 505.
	/// </summary>
	public static void Seconds(float seconds) => GameScene.Frames((int)Math.Round(seconds * 50));
	public static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();
	/// <summary>
	/// Skips entries without a spawned instance, so the index counts only soldiers of that team.
	/// </summary>
	public static AIPlayer Soldier(GameManager game, int team, int index = 0) =>
		game.Players.Where(p => p.teamID == team && p.instance != null).ElementAt(index).instance.GetComponent<AIPlayer>();
	public static Player Entry(GameManager game, AIPlayer soldier) => game.Players.Single(p => p.instance == soldier.gameObject);
	/// <summary>
	/// The gunship is the single entry with playerID -1. Single throws if there are none or
	/// several.
	/// </summary>
	public static Player Gunship(GameManager game) => game.Players.Single(p => p.playerID == -1);
	public static string[] Reported => ((PlayGamesPlatform)Social.Active).reported.Select(a => a.id).ToArray();
}
