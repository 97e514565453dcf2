/*
 * Tracks per-game combat events and unlocks Google Play Games achievements when their conditions
 * are met. Gameplay code calls the public event methods for kills, shots, weapon changes, flares,
 * opponent points and game end. Those methods update counters and send unlocks through
 * UnlockAchievement. NewGame resets the counters for each match, while unlocks persist across
 * games in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;

public class AchievementManager : MonoBehaviour {

	private int Kills_Howitzer;
	private int Kills_Boforce;
	private int Kills_Gatling;

	private int Shots_Howitzer;
	private int Shots_Boforce;
	private int Shots_Gatling;

	private int WeaponChanges;

	private float timenoflares;

	private int other_player_points;
	private int other_player_since_kill;

	public Button AchievementsBtn;

	// Use this for initialization
	void Start () {
		GooglePlayGames.PlayGamesPlatform.Activate();
		// Authenticates once at startup, and the first achievement is granted as soon as sign-in
		// succeeds.
		if(!Social.localUser.authenticated){
			Social.localUser.Authenticate(success => {
				if (success)
				{
					UnlockAchievement("YOUR_ACHIEVEMENT_ID_1");
				}
			});
		}
	}

	public void OpenAchievements(){
		if(Social.localUser.authenticated){
			Social.ShowAchievementsUI();
		}
	}

	void UnlockAchievement(string achId){
		// The PlayerPrefs key marks an achievement as reported on this device, so it is sent at
		// most once. When not signed in nothing is stored, so a later call can still report it.
		if(!PlayerPrefs.HasKey(achId)){
			if(Social.localUser.authenticated){
				PlayerPrefs.SetInt(achId, 1);
				Social.ReportProgress(achId, 100.0f, success => {

				});
			}
		}
	}

	public void Update(){
		AchievementsBtn.interactable = Social.localUser.authenticated;
		if(Social.localUser.authenticated){
			AchievementsBtn.gameObject.transform.GetChild(0).GetComponent<Image>().color = new Color(200f/255f, 200f/255f, 136f/255f, 1f);
		}else{
			AchievementsBtn.gameObject.transform.GetChild(0).GetComponent<Image>().color = new Color(200f/255f, 200f/255f, 136f/255f, 0.3f);
		}

		// Time.deltaTime is scaled, so paused time (timeScale 0) does not count toward the 60
		// seconds without flares. Flares_shot and NewGame restart the count.
		timenoflares += Time.deltaTime;
		if(timenoflares>=60f){
			UnlockAchievement("YOUR_ACHIEVEMENT_ID_5");
		}
	}


	/*Logic for all achelments*/
	public void NewGame(){
		Kills_Howitzer = 0;
		Kills_Boforce = 0;
		Kills_Gatling = 0;

		Shots_Howitzer = 0;
		Shots_Boforce = 0;
		Shots_Gatling = 0;
		
		WeaponChanges = 0;

		timenoflares = 0f;

		other_player_points = 0;
	}

	public void ChangedWeapon(){
		WeaponChanges++;
		if(WeaponChanges >= 12){
			UnlockAchievement("YOUR_ACHIEVEMENT_ID_8");
		}
	}

	
	
	public void Howitzer_Kill(){
		Kills_Howitzer++;
		UnlockAchievement("YOUR_ACHIEVEMENT_ID_2");
		Kill();
	}

	public void Boforce_Kill(){
		Kills_Boforce++;
		UnlockAchievement("YOUR_ACHIEVEMENT_ID_2");
		Kill();
	}

	public void Gatling_Kill(){
		Kills_Gatling++;
		UnlockAchievement("YOUR_ACHIEVEMENT_ID_2");
		Kill();
	}

	private void Kill(){
		// Unlocks once the current game has at least one kill with each of the three weapons.
		if(Kills_Gatling >=1 && Kills_Boforce >= 1 && Kills_Howitzer >= 1){
			UnlockAchievement("YOUR_ACHIEVEMENT_ID_7");
		}
		// Counts opponent points since the player's latest kill. OtherPlayerPoint increments it
		// and GameFinit checks it for zero.
		other_player_since_kill = 0;
	}

	public void Double_Kill(){
		UnlockAchievement("YOUR_ACHIEVEMENT_ID_3");
	}

	public void Tripple_Kill(){
		UnlockAchievement("YOUR_ACHIEVEMENT_ID_4");
	}



	public void Howitzer_Shot(){
		Shots_Howitzer++;
		Shot();
	}

	public void Boforce_Shot(){
		Shots_Boforce++;
		Shot();
	}

	public void Gatling_Shot(){
		Shots_Gatling++;
		Shot();
	}

	private void Shot(){
		if(Shots_Gatling >= 1 && Shots_Boforce >= 1 && Shots_Howitzer >= 1){
			UnlockAchievement("YOUR_ACHIEVEMENT_ID_6");
		}
	}

	public void Flares_shot(){
		timenoflares = 0f;
	}

	public void Last_Point(){
		UnlockAchievement("YOUR_ACHIEVEMENT_ID_9");
	}

	/// <summary>
	/// At game end, zero opponent points grants one achievement, and no opponent point since the
	/// last kill grants the Last_Point achievement.
	/// </summary>
	public void GameFinit(){
		if(other_player_points == 0){
			UnlockAchievement("YOUR_ACHIEVEMENT_ID_10");
		}
		if(other_player_since_kill == 0){
			Last_Point();
		}
	}

	public void OtherPlayerPoint(){
		other_player_points++;
		other_player_since_kill++;
	}

	
}
