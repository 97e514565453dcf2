/*
 * Drives whole matches through the Scene helpers and checks what a player sees: soldiers spawned
 * with drawn names, the per-frame clock, points and fading overlays, the two ways a match ends,
 * the ranked scoreboard and its saved highscore, the gunship's regeneration and death sequence,
 * and the feedback for the gunship's kills. Each test starts from a fresh seeded menu scene with
 * preferences cleared, and time is advanced in frames, fifty of them per second.
 */
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;
using static Scene;

// Play, the match loop, the scoreboard, the gunship's health and its hit feedback.
public class MatchTests
{
	[Fact]
	public void Play_SpawnsEachTeamWithUniqueNamesAndTheGunship()
	{
		// Three team-1 and five team-2 soldiers are spawned. The gunship is a further team-1 entry
		// with no instance, so only eight Player-tagged objects exist and the eight names go to
		// soldiers alone.
		GameScene scene = Menu(3, 5);
		scene.Setter.points = 500;
		string[] names = Enumerable.Range(0, 8).Select(i => "Name" + i).ToArray();
		scene.GamePrefab.GetComponent<GameManager>().randNames = names;
		GameManager game = Play(scene);
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(500, game.maxPoints);
		Assert.Equal(3, game.Players.Count(p => p.teamID == 1 && p.instance != null));
		Assert.Equal(5, game.Players.Count(p => p.teamID == 2 && p.instance.GetComponent<AIPlayer>().teamID == 2));
		Assert.Equal(8, GameObject.FindGameObjectsWithTag("Player").Length);
		// Sorting both sides shows that each of the eight names went to exactly one soldier.
		Assert.Equal(names, game.Players.Where(p => p.instance != null).Select(p => p.name).OrderBy(n => n));
		Player gunship = Gunship(game);
		Assert.Equal(("Gunship", 1), (gunship.name, gunship.teamID));
		Assert.Equal(game.Players[1].name, game.Players[1].instance.GetComponent<AIPlayer>().nameTag.text);
	}

	[Fact]
	public async Task Play_DrawsTheNamesAgainOnceAllAreTaken()
	{
		GameScene scene = Menu(2, 2);
		scene.GamePrefab.GetComponent<GameManager>().randNames = new[] { "A", "B", "C" };
		// Drawing a fourth name from three never ended, so the frame runs on its own thread.
		Task play = Task.Run(() => Play(scene));
		Assert.Same(play, await Task.WhenAny(play, Task.Delay(10000)));
		Assert.Equal(4, GameObject.FindGameObjectsWithTag("Player").Length);
		// With four soldiers and three names, the entries at indexes 1 to 3 must still carry
		// distinct names, so a name repeats only once every name has been used.
		Assert.Equal(3, scene.Game.Players.Skip(1).Take(3).Select(p => p.name).Distinct().Count());
	}

	[Fact]
	public void MatchLoop_ShowsClockPointsAndBarsAndFadesOverlays()
	{
		GameManager game = Game();
		game.Team1Points = 450;
		game.HitImg.color = new Color(1, 1, 1, 1);
		game.KillImg.color = new Color(1, 1, 1, 1);
		// Seconds(1) runs 50 frames. 450 of the default 900 max points is half, and the team-1 bar
		// is expected at 34 wide. In that second the hit overlay fades from 1 to about 0, while
		// the kill overlay only reaches 0.1.
		Seconds(1);
		Assert.Equal("4:58", game.TimeLeftUI.text);
		Assert.Equal("450", game.Team1PointsUI.text);
		Assert.Equal(34f, ((RectTransform)game.Team1ProgUI.transform).sizeDelta.x, 3);
		// The hit alpha may overshoot slightly below zero, which is why a range is used.
		Assert.InRange(game.HitImg.color.a, -0.021f, 0.001f);
		Assert.Equal(0.1f, game.KillImg.color.a, 3);
		Assert.False(game.ScoreboardCanvas.activeSelf);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void Match_EndsAtPointsOrTime(bool byPoints)
	{
		// With max points 100 and no soldiers, either team 2 reaching 100 or the clock running out
		// must show the scoreboard, remove GamePlayCanvas and freeze time within one frame.
		GameManager game = Game(0, 0, 100);
		if (byPoints)
			game.Team2Points = 100;
		else
			game.TimeLeft = 0.06f;
		GameScene.Frames(1);
		Assert.True(game.ScoreboardCanvas.activeSelf);
		Assert.Null(GameObject.Find("GamePlayCanvas"));
		Assert.Equal(0, Time.timeScale);
	}

	[Theory]
	[InlineData(10, 100)]
	[InlineData(500, 500)]
	public void Scoreboard_SortsRowsByPointsPerTeamAndMarksTheGunship(int saved, int highscore)
	{
		// Points of 400, 300, 200, 100 and 0 are shown divided by four and ranked across both
		// teams. The gunship's 400 is rank 1 showing 100, the 300 soldier rank 2 showing 75, team
		// 2's 200 rank 3 showing 50, the 100 soldier rank 4 showing 25, and the untouched soldier
		// rank 5 showing 0.
		GameManager game = Game(2, 2);
		// A saved highscore of 10 is replaced by the gunship's shown score of 100, while a saved
		// 500 is kept.
		PlayerPrefs.SetInt("game_highscore", saved);
		Gunship(game).points = 400;
		Entry(game, Soldier(game, 1, 0)).points = 100;
		Entry(game, Soldier(game, 1, 1)).points = 300;
		Entry(game, Soldier(game, 2, 0)).points = 200;
		game.EndStats(false);
		// Reads each row of a team list as its rank and score text, in child order.
		string[] Rows(string team) => Enumerable.Range(0, GameObject.Find(team).transform.childCount)
			.Select(i => GameObject.Find(team).transform.GetChild(i))
			.Select(r => r.Find("Rang").GetComponent<Text>().text + " " + r.Find("Score").GetComponent<Text>().text).ToArray();
		Assert.Equal(new[] { "1 100", "2 75", "4 25" }, Rows("Team1Scores"));
		Assert.Equal(new[] { "3 50", "5 0" }, Rows("Team2Scores"));
		Transform first = GameObject.Find("Team1Scores").transform.GetChild(0), second = GameObject.Find("Team1Scores").transform.GetChild(1);
		Assert.Equal("Gunship", first.Find("Name").GetComponent<Text>().text);
		// The gunship row's name is drawn at alpha 0.7 and other names at full alpha. The second
		// row sits at y -35.
		Assert.Equal(0.7f, first.Find("Name").GetComponent<Text>().color.a);
		Assert.Equal(1f, second.Find("Name").GetComponent<Text>().color.a);
		Assert.Equal(-35f, second.GetComponent<RectTransform>().anchoredPosition.y);
		Assert.Equal(highscore, PlayerPrefs.GetInt("game_highscore"));
	}

	[Fact]
	public void GunshipHealth_RegeneratesAndDeathEndsTheMatch()
	{
		Game();
		var health = Get<PlayerHealth>("Gameplay");
		health.addDamage(50);
		GameScene.Frames(1);
		// One frame after 50 damage, the broken-glass alpha is 0.25 and the health bar is 117.5
		// wide.
		Assert.Equal(0.25f, health.brockenGlass.color.a, 3);
		Assert.Equal(117.5f, health.healthProgressBar.GetComponent<RectTransform>().sizeDelta.x, 0);
		Seconds(1);
		// One second later health is just above 51, so it regenerates at about one point per
		// second.
		Assert.InRange(health.health, 51f, 51.1f);
		health.addDamage(60);
		// Damage past zero freezes time and switches off the world light at once. The rest still
		// runs on frames while timeScale is 0: the offline label by 0.6 s, and the scoreboard only
		// between 2.8 and 3.1 s after death.
		Assert.Equal(0, Time.timeScale);
		Assert.False(health.worldLight.gameObject.activeSelf);
		Seconds(0.6f);
		Assert.True(health.offlineLabel.gameObject.activeSelf);
		Seconds(2.2f);
		Assert.Null(GameObject.Find("ScoreboardCanvas"));
		Seconds(0.3f);
		Assert.NotNull(GameObject.Find("ScoreboardCanvas"));
		Assert.Equal(0, Time.timeScale);
	}

	[Fact]
	public void GunshipKills_ShowOverlaysPointsAndVoiceAndReportDoubleAndTripleKills()
	{
		GameManager game = Game(0, 3);
		AIPlayer first = Soldier(game, 2, 0);
		first.GetDamage(40, -1);
		// Damage from playerID -1, the gunship, sets the hit overlay to full. A kill sets the kill
		// overlay and shows +25.
		Assert.Equal(1f, game.HitImg.color.a);
		first.GetDamage(100, -1);
		Assert.Equal(1f, game.KillImg.color.a);
		Assert.Equal("+25", game.pointDisplay.pointTxt.text);
		// The kill sound and the voice line share the game's AudioSource.
		Assert.Equal(game.EnemyHitSound, game.TotalAudio.playedClips[0]);
		Assert.Contains(game.TotalAudio.playedClips[1], game.voiceMan.killVoices);
		// The gunship's points are the damage it dealt, 40 plus 100, giving 140.
		Assert.Equal((1, 140), (Gunship(game).kills, Gunship(game).points));
		Soldier(game, 2, 1).GetDamage(100, -1);
		// A second kill shows +50 and reports ID_3 but not ID_4. A third kill reports ID_4.
		Assert.Equal("+50", game.pointDisplay.pointTxt.text);
		Assert.Contains("YOUR_ACHIEVEMENT_ID_3", Reported);
		Assert.DoesNotContain("YOUR_ACHIEVEMENT_ID_4", Reported);
		Soldier(game, 2, 2).GetDamage(100, -1);
		Assert.Contains("YOUR_ACHIEVEMENT_ID_4", Reported);
	}
}
