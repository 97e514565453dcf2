// Starts the game: GameScene builds the scene, then this plays the engine's and the player's part:
// menu frames, the Play click, the gunship's gun, frames until the scoreboard, Back to menu.
// Arguments: soldiers per team (4) and match points (900).
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// int.Parse throws on an argument that isn't a number; both teams get the same size.
int perTeam = args.Length > 0 ? int.Parse(args[0]) : 4;
int points = args.Length > 1 ? int.Parse(args[1]) : 900;
GameScene scene = GameScene.Build(perTeam, perTeam, points);
// Menu frames let every menu component wake and start before its settings are printed.
GameScene.Frames(5);
Console.WriteLine($"Menu: timeScale {Time.timeScale}, volume {AudioListener.volume}, quality level {QualitySettings.GetQualityLevel()}, highscore {scene.HighscoreText.text}");

scene.Play();
GameManager game = scene.Game;
// One frame after Play lets the game's components start before maxPoints and the clock are read.
Engine.RunFrame();
Console.WriteLine($"Play: match to {game.maxPoints} points, {game.TimeLeftUI.text} on the clock");
foreach (Player p in game.Players)
	Console.WriteLine($"  team {p.teamID}: {p.name}" + (p.instance == null ? "" : " at " + p.instance.transform.position));

string Text(string name) => GameObject.Find(name).GetComponent<Text>().text;
bool Shoot(int damage)
{
	// Picks the first team-2 player whose soldier isn't dead; with none left it returns false, so
	// the caller tries again on the next frame.
	Player target = game.Players.FirstOrDefault(p => p.teamID == 2 && !p.instance.GetComponent<AIPlayer>().killed);
	if (target == null)
		return false;
	target.instance.GetComponent<AIPlayer>().GetDamage(damage, -1);
	Console.WriteLine($"{Time.time,6:F1}s the gunship's gun hits {target.name} for {damage}" + (target.instance.GetComponent<AIPlayer>().killed ? ": killed" : ""));
	return true;
}

PlayerHealth gunship = GameObject.Find("Gameplay").GetComponent<PlayerHealth>();
float lastHealth = gunship.health, nextReport = 30;
int rockets = 0, kills = 0;
bool hit = false, killed = false;
// At most 20,000 frames (50 times 400); the loop ends as soon as the scoreboard shows.
for (int frame = 0; frame < 50 * 400 && !game.ScoreboardCanvas.activeSelf; frame++)
{
	Engine.RunFrame();
	int flying = GameObject.FindGameObjectsWithTag("AIWarhead").Length;
	// A rise in the number of AIWarhead-tagged objects counts as a new rocket launched.
	if (flying > rockets)
		Console.WriteLine($"{Time.time,6:F1}s a Stinger flies at the gunship");
	rockets = flying;
	// Only drops of more than 1 health in a frame are reported.
	if (gunship.health < lastHealth - 1)
		Console.WriteLine($"{Time.time,6:F1}s the gunship is hit, health {gunship.health:F0}");
	lastHealth = gunship.health;
	int killsNow = game.Players.Sum(p => p.kills);
	if (killsNow > kills)
	{
		kills = killsNow;
		Player best = game.Players.OrderByDescending(p => p.kills).First();
		Console.WriteLine($"{Time.time,6:F1}s a soldier falls; {kills} kills so far, most by {best.name} ({best.kills})");
	}
	// The gunship's gun: one hit after 5 s, one kill after 8 s, each on a live team-2 soldier.
	if (!hit && Time.time >= 5)
		hit = Shoot(40);
	// The kill is tried only after the first hit landed.
	if (hit && !killed && Time.time >= 8)
		killed = Shoot(100);
	// Prints a status line every 30 seconds of game time.
	if (Time.time >= nextReport)
	{
		nextReport += 30;
		Console.WriteLine($"{Time.time,6:F1}s time left {Text("TimeLeft")}, team 1 {Text("Team1Points")}, team 2 {Text("Team2Points")}");
	}
}

Console.WriteLine($"Match over at {Time.time:F1}s: team 1 {Text("FinalTeam1Points")}, team 2 {Text("FinalTeam2Points")}");
foreach (string team in new[] { "Team1Scores", "Team2Scores" })
{
	Transform rows = GameObject.Find(team).transform;
	Console.WriteLine($"{team}: Rang Name Score Kills Deaths");
	for (int i = 0; i < rows.childCount; i++)
	{
		Transform row = rows.GetChild(i);
		string line = string.Join(" ", new[] { "Rang", "Name", "Score", "Kills", "Deaths" }.Select(c => row.Find(c).GetComponent<Text>().text));
		// Marks a row as the gunship's when its Name label is drawn with alpha below 1.
		Console.WriteLine("  " + line + (row.Find("Name").GetComponent<Text>().color.a < 1 ? "  <- gunship" : ""));
	}
}

// The frame after DestroyGame carries out the Destroy calls that were queued.
game.DestroyGame();
GameScene.Frames(1);
Console.WriteLine($"Back to menu: timeScale {Time.timeScale}, highscore {scene.HighscoreText.text}");
scene.Achievements.OpenAchievements();
