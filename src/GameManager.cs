/*
 * Runs a timed team match against AI players. Start calls SetUp, which resets the clock and
 * scores, gathers spawns and waypoints by tag, adds a gunship entry (playerID -1) on the chosen
 * team and spawns AI for both teams into the shared Players list. Each unpaused frame, Update
 * counts down, refreshes the HUD, fades the overlays, ticks the gunship timer, and calls EndStats
 * once a team reaches maxPoints or time is nearly out. Other components report kills and points by
 * playerID.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class GameManager:MonoBehaviour {
	[SerializeField]
	public Image HitImg, KillImg;
	[SerializeField]
	public AudioClip EnemyHitSound;
	public PointDisplay pointDisplay;
	public string[] randNames = {"YourEnemy", "SuperTrooper", "Player1"};
	public string usedNames = string.Empty;
	[SerializeField]
	public int maxPoints = 900;
	public int Team1Numb;
	public int Team2Numb;
	public int Team1Points;
	public int Team2Points;
	public float TimeLeft;
	public GameObject AIPrefab;
	public float minGunshipAttack = 15.0f;
	public float maxGunshipAttack = 25.0f;

	public List<Player> Players;
	private GameObject[] Team1Spawns;
	private GameObject[] Team2Spawns;
	private GameObject[] PlayerSpawns;
	public List<GameObject> Waypoints;
	public int myTeamID = 1;
	/// <summary>
	/// Seconds left until the gunship next picks a target; HandleGunshipAttack counts it down.
	/// </summary>
	public float lastGunshipAttack;
	public VoiceManager voiceMan;
	public AudioSource TotalAudio;

	public Text Team1PointsUI;
	public Image Team1ProgUI;
	public Text Team2PointsUI;
	public Image Team2ProgUI;
	public Text TimeLeftUI;
	public GameObject PlayerTeam1Score;
	public GameObject PlayerTeam2Score;
	public GameObject ScoreboardCanvas;


	void Start () {
		GameObject.Find("AchievementManager").SendMessage("NewGame");
		lastGunshipAttack = UnityEngine.Random.Range(minGunshipAttack, maxGunshipAttack);
		SetUp(1);
	}
	void Update() {
		// EndStats sets timeScale to 0, so this return also keeps a finished match from ending
		// again every frame.
		if(Time.timeScale == 0)
			return;
		TimeLeft -= Time.deltaTime;
		Team1PointsUI.text = Team1Points + string.Empty;
		Team2PointsUI.text = Team2Points + string.Empty;
		// Shows minutes and zero-padded seconds: for example, 125.7 gives 2 and 5, shown as
		// "2:05".
		TimeLeftUI.text = ((int)(TimeLeft / 60)) + ":" + ((int)(TimeLeft % 60)).ToString("D2");
		(Team1ProgUI.transform as RectTransform).sizeDelta = new Vector2((float)Team1Points / maxPoints * 68.0f, 6);		
		(Team2ProgUI.transform as RectTransform).sizeDelta = new Vector2((float)Team2Points / maxPoints * 68.0f, 6);

		if(Team1Points >= maxPoints || Team2Points >= maxPoints || TimeLeft <= 0.05) {
			EndStats(false);
		}

		// The overlays lose alpha at 1 per second (hit) or 0.9 per second (kill), and fading stops
		// once alpha falls below zero.
		if(HitImg != null)
			if(HitImg.color.a >= 0)
				HitImg.color = new Color(255, 255, 225, HitImg.color.a - Time.deltaTime);
		if(KillImg != null)
			if(KillImg.color.a >= 0)
				KillImg.color = new Color(255, 0, 0, KillImg.color.a - Time.deltaTime * 0.9f);
		HandleGunshipAttack();
	}


	/// <summary>
	/// Rebuilds Players from scratch, and the team spawns also count as waypoints. The gunship
	/// entry has no instance: GetSpawnPos skips null instances, and HandleGunshipAttack skips the
	/// gunship because it shares myTeamID.
	/// </summary>
	void SetUp(int teamID) {
		TimeLeft = 300.0f;
		myTeamID = teamID;
		Players = new List<Player>();
		Team1Points = 0;
		Team2Points = 0;
		usedNames = string.Empty;
        Waypoints = new List<GameObject>();
        PlayerSpawns = GameObject.FindGameObjectsWithTag("PlayerSpawns");
        Team1Spawns = GameObject.FindGameObjectsWithTag("Team1Spawns");
        Team2Spawns = GameObject.FindGameObjectsWithTag("Team2Spawns");
		Waypoints.AddRange(GameObject.FindGameObjectsWithTag("Waypoints"));
		Waypoints.AddRange(GameObject.FindGameObjectsWithTag("Team1Spawns"));
		Waypoints.AddRange(GameObject.FindGameObjectsWithTag("Team2Spawns"));
		Player gunship = new Player();
		gunship.playerID = -1;
		gunship.teamID = teamID;
		gunship.name = "Gunship";
		Players.Add(gunship);
		for (int i = 0; i < Team1Numb; i++){
			Player temp = new Player();
			temp.playerID = UnityEngine.Random.Range(10000, 99999);
			temp.teamID = 1;
			temp.name = GetRandName();
			// GetSpawnPos reads Players, so team 2 spawns avoid the team 1 AIs already placed.
			temp.instance = UnityEngine.Object.Instantiate(AIPrefab, GetSpawnPos(1), Quaternion.identity);
			if(teamID == 1)
				temp.instance.GetComponent<AIPlayer>().name = temp.name;
			temp.instance.transform.LookAt(new Vector3(0, 0, 0));
			temp.instance.GetComponent<AIPlayer>().gameManager = this;
			temp.instance.GetComponent<AIPlayer>().playerID = temp.playerID;
			temp.instance.GetComponent<AIPlayer>().teamID = 1;
			temp.instance.GetComponent<AIPlayer>().gameManager = this;
			Players.Add(temp);
		}
		for (int i = 0; i < Team2Numb; i++){
			Player temp = new Player();
			temp.playerID = UnityEngine.Random.Range(10000, 99999);
			temp.teamID = 2;
			temp.name = GetRandName();
			temp.instance = UnityEngine.Object.Instantiate(AIPrefab, GetSpawnPos(2), Quaternion.identity);
			if(teamID == 2)
				temp.instance.GetComponent<AIPlayer>().name = temp.name;
			temp.instance.transform.LookAt(new Vector3(0, 0, 0));
			temp.instance.GetComponent<AIPlayer>().gameManager = this;
			temp.instance.GetComponent<AIPlayer>().playerID = temp.playerID;
			temp.instance.GetComponent<AIPlayer>().teamID = 2;
			Players.Add(temp);
		}
	}

	/// <summary>
	/// When the timer runs out, the candidates are enemy AIs whose deadTime is exactly 10 and for
	/// which a ray cast along this object's up direction, from 2 units above them, hits nothing.
	/// One candidate is flagged at random and the timer restarts. With no candidates the timer
	/// stays negative, so the search repeats every frame.
	/// </summary>
	void HandleGunshipAttack() {
		lastGunshipAttack -= Time.deltaTime;
		if (lastGunshipAttack < 0)
		{
			List<Player> possibleTargets = new List<Player>();
			for (int i = 0; i < Players.Count; i++) {
				Player temp = Players [i];
				RaycastHit hit;
				if (temp.teamID != myTeamID && temp.instance.GetComponent<AIPlayer> ().deadTime == 10.0f) {
					if (!Physics.Raycast (temp.instance.transform.position + new Vector3 (0, 2.0f, 0), transform.up, out hit, Mathf.Infinity))
						possibleTargets.Add (temp);
				}
			}
			if (possibleTargets.Count != 0) {
				//kill random ai from enemy team
				possibleTargets [UnityEngine.Random.Range (0, possibleTargets.Count)].instance.GetComponent<AIPlayer> ().attackGunship = true;
				//New delay for next atack
				lastGunshipAttack = UnityEngine.Random.Range (minGunshipAttack, maxGunshipAttack);
			}
		}

	}

	private string GetRandName() {
		string rand = string.Empty;
		// Once every name is taken, the names are drawn again from the full list.
		if(Array.TrueForAll(randNames, n => usedNames.IndexOf(n + ",") > -1))
			usedNames = string.Empty;
		// Rerolls until a name is not in usedNames: for example, with "YourEnemy,SuperTrooper,"
		// taken, only Player1 passes. The reset above lets this loop end.
		while (rand == string.Empty) {
			rand = randNames[UnityEngine.Random.Range(0, randNames.Length)];
			if(usedNames.IndexOf(rand + ",") > -1) {
				rand = string.Empty;
				continue;
			} else {
				usedNames = usedNames + rand + ",";
			}
		}
		return rand;
	}

	/// <summary>
	/// Sets the hit overlay to full alpha, and Update then fades it out.
	/// </summary>
	public void doneAIDamage() {
		HitImg.color = new Color(255, 255, 225, 1);
	}
	public void doneAIKill() {
		KillImg.color = new Color(255, 0, 0, 1);
		pointDisplay.NewPoints(25);
		TotalAudio.PlayOneShot(EnemyHitSound, 0.7F);
			
	}

	/// <summary>
	/// Teams 1 and 2 use their own spawns, and any other ID uses PlayerSpawns. A pick is redrawn
	/// while a spawned player of another team is within 2 units. Vector3.zero marks a rejected
	/// pick, so a spawn placed exactly at the origin is never returned.
	/// </summary>
	public Vector3 GetSpawnPos(int teamID) {
		GameObject[] temp = PlayerSpawns;
		if(teamID == 1)
			temp = Team1Spawns;
		else if(teamID == 2)
			temp = Team2Spawns;
		Vector3 spawnPos = Vector3.zero;
		while(spawnPos == Vector3.zero) {
			spawnPos = temp[UnityEngine.Random.Range(0, temp.Length)].transform.position;
			for (int i = 0; i < Players.Count; i++) {
				if(Players[i].teamID == teamID || Players[i].instance == null)
					continue;
				if(Vector3.Distance(Players[i].instance.transform.position, spawnPos) < 2.0f) {
					spawnPos = Vector3.zero;
					break;
				}
			}
		}
		return spawnPos;
	}

	/// <summary>
	/// The killer gains a kill and the victim a death; because of the else, an ID that is both gets
	/// only the kill. Killer ID -1 is the gunship, which triggers the kill feedback and voice line.
	/// </summary>
	public void addKill(int killerID, int victimeID) {
		for (int i = 0; i < Players.Count; i++) {
			if(killerID == Players[i].playerID) {
				Players[i].kills += 1;
			} else if(victimeID == Players[i].playerID) {
				Players[i].deaths += 1;
			}
		}
		if(killerID == -1) {
			doneAIKill();
			voiceMan.GotAKill();
		} else {
			GameObject.Find("AchievementManager").SendMessage("OtherPlayerPoint");
		}
	}

	public void addPointsToPlayer(int playerID, int points) {
		for (int i = 0; i < Players.Count; i++) {
			if(playerID == Players[i].playerID) {
				// Only the first player with this ID is credited, and an unknown ID changes
				// nothing.
				Players[i].points += points;
				break;
			}
		}
	}

	public void addPoints(int team, int points) {
		// Any team value other than 1 credits team 2.
		if(team == 1)
			Team1Points += points;
		else 
			Team2Points += points;
	}

	/// <summary>
	/// Swaps gameplay for the scoreboard and freezes time, then lists Players in the order of
	/// Player's own comparison. Rank i runs across both teams, while each team's row counter starts
	/// at -1 so its rows sit at 0, -35, -70. Shown scores use integer division by 4, so 103 gives
	/// 25, and the gunship's score replaces the saved high score when larger.
	/// </summary>
	public void EndStats(bool GunshipIsDead) {
		GameObject.Find("GamePlayCanvas").SetActive(false);
		ScoreboardCanvas.SetActive(true);
		Time.timeScale = 0;
		KillImg.color = new Color(255, 0, 0, 0);
		GameObject.Find("FinalTeam1Points").GetComponent<Text>().text = Team1Points + string.Empty;
		GameObject.Find("FinalTeam2Points").GetComponent<Text>().text = Team2Points + string.Empty;
		Players.Sort();
		int i = 0;
		int team1Numb = -1;
		int team2Numb = -1;
		foreach (Player p in Players) {
			i += 1;
			if(p.playerID == -1 && PlayerPrefs.GetInt("game_highscore") < p.points / 4)
				PlayerPrefs.SetInt("game_highscore", p.points / 4);
			GameObject temp = null;
			if(p.teamID == 1) {
				team1Numb += 1;
				temp = UnityEngine.Object.Instantiate(PlayerTeam1Score, new Vector3(0, -35 * team1Numb, 0), transform.rotation);
			}
			else if(p.teamID == 2) {
				team2Numb += 1;
				temp = UnityEngine.Object.Instantiate(PlayerTeam2Score, new Vector3(0, -35 * team2Numb, 0), transform.rotation);
			}
			temp.transform.Find("Rang").GetComponent<Text>().text = i + string.Empty;
			temp.transform.Find("Name").GetComponent<Text>().text = p.name;
			temp.transform.Find("Score").GetComponent<Text>().text = p.points / 4 + string.Empty;
			temp.transform.Find("Kills").GetComponent<Text>().text = p.kills + string.Empty;
			temp.transform.Find("Deaths").GetComponent<Text>().text = p.deaths + string.Empty;
			if(p.teamID == 1) {
				temp.transform.parent = GameObject.Find("Team1Scores").transform;
				temp.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -35 * team1Numb);
			} else if (p.teamID == 2) {
				temp.transform.parent = GameObject.Find("Team2Scores").transform;
				temp.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -35 * team2Numb);
			}
			// Reparenting keeps world scale, so the local scale is reset to 1.
			temp.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
			if(p.name == "Gunship") {
				temp.transform.Find("Rang").GetComponent<Text>().color = new Color(255, 140, 0, 0.7f);
				temp.transform.Find("Name").GetComponent<Text>().color = new Color(255, 140, 0, 0.7f);
				temp.transform.Find("Score").GetComponent<Text>().color = new Color(255, 140, 0, 0.7f);
				temp.transform.Find("Kills").GetComponent<Text>().color = new Color(255, 140, 0, 0.7f);
				temp.transform.Find("Deaths").GetComponent<Text>().color = new Color(255, 140, 0, 0.7f);
			}
		}
		GameObject.Find("AchievementManager").SendMessage("GameFinit");
	}

	public void DestroyGame() {
		GameObject.Find("AppManager").SendMessage("DestroyGame");
	}

	public void SetPoints(int points) {
		// Sets the score at which Update ends the match.
		maxPoints = points;
	}
}
