/*
 * Checks the menu side of the game. At start, settings come from saved preferences or defaults,
 * and changed settings are saved again. It also covers returning from a match to the menu, pausing
 * with the previous time scale restored, achievement reporting and its once-only rules, and battle
 * tips that pause play. A saved stereo mode swaps the menu gunship's shaders and cameras until it
 * is switched off. Most tests begin from a fresh seeded scene; the start and stereo tests clear
 * preferences and build one directly.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Scene;

// The menu, settings, pause menu, achievements, tips and saved stereo mode.
public class MenuTests
{
	[Theory]
	[InlineData(false, 1f, 3)]
	[InlineData(true, 0.5f, 2)]
	public void MenuStart_FreezesTimeAndAppliesSavedSettingsOrDefaults(bool saved, float volume, int quality)
	{
		// With no saved keys the menu uses volume 1 and quality level 3. Dropdown index 1 for both
		// gives volume 0.5 and quality level 2.
		PlayerPrefs.DeleteAll();
		if (saved)
		{
			PlayerPrefs.SetInt("audioDropdown", 1);
			PlayerPrefs.SetInt("qualityDropdown", 1);
		}
		// Both values are first set to 7, so the asserted values can only come from the menu's
		// start.
		AudioListener.volume = 7;
		QualitySettings.SetQualityLevel(7);
		GameScene.Build();
		GameScene.Frames(1);
		Assert.Equal(0, Time.timeScale);
		Assert.Equal(volume, AudioListener.volume);
		Assert.Equal(quality, QualitySettings.GetQualityLevel());
	}

	[Fact]
	public void Settings_AreSavedForTheNextStart()
	{
		GameScene scene = Menu();
		// After a rebuild, audio index 2 gives volume 0 and quality index 3 gives level 0. The
		// tips toggle is stored as 1 under tips_active.
		scene.Settings.SetAudio(2);
		scene.Settings.SetQuality(3);
		scene.Settings.SetTips(true);
		Assert.Equal(1, PlayerPrefs.GetInt("tips_active"));
		GameScene.Build();
		GameScene.Frames(1);
		Assert.Equal(0, AudioListener.volume);
		Assert.Equal(0, QualitySettings.GetQualityLevel());
	}

	[Fact]
	public void BackToMenu_RemovesGameAndMapAndShowsHighscore()
	{
		GameScene scene = Menu(1, 1);
		GameManager game = Play(scene);
		Gunship(game).points = 200;
		// Team 1 reaching max points ends the match. The gunship's 200 points appear as a
		// highscore of 50 after returning to the menu.
		game.Team1Points = game.maxPoints;
		GameScene.Frames(1);
		game.DestroyGame();
		GameScene.Frames(1);
		// Unity's overloaded equality treats a destroyed object as null, which Assert.Null on the
		// reference would not see.
		Assert.True(game == null);
		Assert.Null(GameObject.FindWithTag("Map_Obj"));
		Assert.Empty(GameObject.FindGameObjectsWithTag("Player"));
		AppManager app = scene.App;
		Assert.True(app.PlayBtn.activeSelf && app.AchivementsBtn.activeSelf && app.MainContainer.activeSelf && app.MenuModels.activeSelf);
		Assert.False(app.PauseBtn.activeSelf || app.Backbtn.activeSelf || app.MenuBtn.activeSelf);
		Assert.Equal("50", scene.HighscoreText.text);
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void PauseMenu_HidesGameAndRestoresTheTimeScaleItFound()
	{
		GameScene scene = Menu();
		GameManager game = Play(scene);
		// A non-default scale of 0.5 shows that closing the menu restores the scale it found
		// rather than a fixed 1.
		Time.timeScale = 0.5f;
		scene.App.SetMenu(true);
		GameScene.Frames(1);
		Assert.Equal(0, Time.timeScale);
		Assert.False(game.gameObject.activeSelf);
		Assert.True(scene.App.Backbtn.activeSelf);
		Assert.False(scene.App.MenuBtn.activeSelf);
		scene.App.SetMenu(false);
		GameScene.Frames(1);
		Assert.Equal(0.5f, Time.timeScale);
		Assert.True(game.gameObject.activeSelf && scene.App.MenuBtn.activeSelf);
	}

	[Fact]
	public void Achievements_SignInAndAllThreeGunsAreReportedOnce()
	{
		AchievementManager achievements = Menu().Achievements;
		// Building the menu signs in, reports ID_1 alone and makes the achievements button
		// interactable.
		Assert.Equal(new[] { "YOUR_ACHIEVEMENT_ID_1" }, Reported);
		Assert.True(achievements.AchievementsBtn.interactable);
		achievements.Howitzer_Kill();
		achievements.Boforce_Kill();
		Assert.DoesNotContain("YOUR_ACHIEVEMENT_ID_7", Reported);
		// ID_7 appears only once all three guns have a kill. Repeating the set after NewGame
		// reports nothing more, and PlayerPrefs keeps ID_7 at 1.
		achievements.Gatling_Kill();
		achievements.NewGame();
		achievements.Howitzer_Kill();
		achievements.Boforce_Kill();
		achievements.Gatling_Kill();
		Assert.Equal(new[] { "YOUR_ACHIEVEMENT_ID_1", "YOUR_ACHIEVEMENT_ID_2", "YOUR_ACHIEVEMENT_ID_7" }, Reported);
		Assert.Equal(1, PlayerPrefs.GetInt("YOUR_ACHIEVEMENT_ID_7"));
	}

	[Fact]
	public void Achievements_GameEndAndWeaponRules()
	{
		GameScene scene = Menu(1, 1, 100);
		AchievementManager achievements = scene.Achievements;
		GameManager game = Play(scene);
		// A soldier kill, a Gatling shot, a Boforce shot and eleven weapon changes report nothing
		// beyond ID_1.
		Soldier(game, 2).GetDamage(100, Soldier(game, 1).playerID);
		achievements.Gatling_Shot();
		achievements.Boforce_Shot();
		for (int i = 0; i < 11; i++)
			achievements.ChangedWeapon();
		Assert.Equal(new[] { "YOUR_ACHIEVEMENT_ID_1" }, Reported);
		// A Howitzer shot, a twelfth weapon change and a Gatling kill, then the clock running out,
		// report ID_6, ID_8, ID_2 and ID_9 in that order.
		achievements.Howitzer_Shot();
		achievements.ChangedWeapon();
		achievements.Gatling_Kill();
		game.TimeLeft = 0.06f;
		GameScene.Frames(1);
		Assert.Equal(new[] { "YOUR_ACHIEVEMENT_ID_1", "YOUR_ACHIEVEMENT_ID_6", "YOUR_ACHIEVEMENT_ID_8", "YOUR_ACHIEVEMENT_ID_2", "YOUR_ACHIEVEMENT_ID_9" }, Reported);
		game.DestroyGame();
		GameScene.Frames(1);
		// A second match played from the same scene and ended by time adds ID_10.
		Play(scene).TimeLeft = 0.06f;
		GameScene.Frames(1);
		Assert.Contains("YOUR_ACHIEVEMENT_ID_10", Reported);
	}

	[Fact]
	public void Achievements_SixtySecondsWithoutFlares()
	{
		Game();
		AchievementManager achievements = Get<AchievementManager>("AchievementManager");
		// A flare at 50 s restarts the count. Fifty seconds later ID_5 is still absent, and at
		// 60.1 s without a flare it is reported.
		Seconds(50);
		achievements.Flares_shot();
		Seconds(50);
		Assert.DoesNotContain("YOUR_ACHIEVEMENT_ID_5", Reported);
		Seconds(10.1f);
		Assert.Contains("YOUR_ACHIEVEMENT_ID_5", Reported);
	}

	[Fact]
	public void BattleTips_ShowOnceOnlyWithTipsOnAndPause()
	{
		GameScene scene = Menu();
		scene.Settings.SetTips(true);
		Play(scene);
		var tips = Get<BattleTipManager>("BattleTipps");
		// With tips on, tip 0 opens as soon as play starts and stops time.
		Assert.True(tips.tips[0].activeSelf);
		Assert.Equal(0, Time.timeScale);
		tips.ResumeGame();
		tips.tips[0].SetActive(false);
		// Tip 0 shows only once: sending ShowTip 0 again after resuming leaves it hidden and time
		// running.
		tips.gameObject.SendMessage("ShowTip", 0);
		Assert.False(tips.tips[0].activeSelf);
		Assert.Equal(1, Time.timeScale);
		// With tips off, tip 1 stays hidden. Turning tips back on lets it show and pause the game.
		scene.Settings.SetTips(false);
		tips.gameObject.SendMessage("ShowTip", 1);
		Assert.False(tips.tips[1].activeSelf);
		scene.Settings.SetTips(true);
		tips.gameObject.SendMessage("ShowTip", 1);
		Assert.True(tips.tips[1].activeSelf);
		Assert.Equal(0, Time.timeScale);
	}

	[Theory]
	[InlineData(1, "Cyan", "Red")]
	[InlineData(2, "Green", "Magenta")]
	public void SavedStereoMode_AppliesItsColoursAndSwitchesBackToNormal(int mode, string original, string clone)
	{
		PlayerPrefs.DeleteAll();
		PlayerPrefs.SetInt("stereoMode", mode);
		GameScene.Build();
		GameScene.Frames(1);
		GameObject model = GameObject.Find("Gunship0");
		var manager = Object.FindObjectsOfType(typeof(StereoManagerJS)).Cast<StereoManagerJS>().Single();
		// Mode 1 uses Cyan on the model and Red on its clone, and mode 2 uses Green and Magenta.
		// The Center camera's mask is 0 while stereo is on.
		Assert.Equal(original, model.GetComponent<Renderer>().material.shader.name);
		Assert.Equal(clone, model.GetComponent<StereoObjectJS>().clone.GetComponent<Renderer>().material.shader.name);
		Assert.Equal(0, manager.Center.cullingMask);
		manager.StereoMode = false;
		GameScene.Frames(1);
		Assert.Equal("Standard", model.GetComponent<Renderer>().material.shader.name);
		Assert.Equal(0, PlayerPrefs.GetInt("stereoMode"));
		// Switching off restores Standard, saves mode 0 and disables the Left camera. The Center
		// mask becomes -513, which is ~(1 << 9), so every layer except 9 is rendered.
		Assert.Equal(-513, manager.Center.cullingMask);
		Assert.False(manager.Left.enabled);
	}
}
