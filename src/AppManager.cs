/*
 * Drives the menu and pause state. It applies saved audio and quality settings at start, creates
 * and destroys the gameplay prefab, and switches buttons and time scale. SetMenu only sets IsMenu,
 * and Update applies the change on the next frame.
 */
using UnityEngine;

public class AppManager : MonoBehaviour {

	//contains init info about game
	public GameObject GameManagerPrefab;

	//buttons
	public GameObject PlayBtn;
	public GameObject PauseBtn;
	public GameObject AchivementsBtn;
	public GameObject Backbtn;
	public GameObject MenuBtn;

	//ui objects for switch
	public GameObject MainContainer;
	public GameObject MenuModels;

	public GameSetter gameSetter;
	 
	//instance of game for destroy
	private GameObject GameplayeContainer;

	//help for paus menu (on and off)
	public bool IsMenu;
	private bool oldIsMenu;
	private float oldTimeScale = 1f;

	void Start(){
		Time.timeScale = 0f;
		if(PlayerPrefs.HasKey("audioDropdown")){
			// Dropdown index 0, 1 and 2 maps to volume 1, 0.5 and 0.
			AudioListener.volume = (2 - PlayerPrefs.GetInt("audioDropdown")) / 2f;
		} else {
			AudioListener.volume = 1;
		}
		if(PlayerPrefs.HasKey("qualityDropdown")){
			// The index is reversed: 0 selects quality level 3 and 3 selects level 0.
			QualitySettings.SetQualityLevel(3 - PlayerPrefs.GetInt("qualityDropdown"));
		} else {
			QualitySettings.SetQualityLevel(3);
		}
	}

	void Update (){
		// Acts only when IsMenu changes. Entering the menu saves the current timeScale and freezes
		// time, and leaving restores it.
		if(IsMenu != oldIsMenu){
			if(!oldIsMenu){
				oldTimeScale = Time.timeScale;
				Time.timeScale = 0f;
			}else{
				Time.timeScale = oldTimeScale;
			}
			oldIsMenu = IsMenu;
			if(GameplayeContainer!=null){
				GameplayeContainer.SetActive(!IsMenu);
				PlayBtn.SetActive(false);
				PauseBtn.SetActive(true);
				AchivementsBtn.SetActive(false);
				Backbtn.SetActive(true);
				MenuBtn.SetActive(!IsMenu);
			}else{
				PlayBtn.SetActive(true);
				PauseBtn.SetActive(false);
				AchivementsBtn.SetActive(true);
				Backbtn.SetActive(false);
				MenuBtn.SetActive(false);
			}
			
		}
	}

	public void CreateGame(){
		GameplayeContainer = Instantiate(GameManagerPrefab);
		// Sends the chosen points to the new instance's SetPoints handler, then unpauses the time
		// that Start froze.
		GameplayeContainer.transform.SendMessage("SetPoints", gameSetter.points);
		Time.timeScale =1f;
	}

	public void DestroyGame(){
		Destroy(GameplayeContainer);
		// Only the first object tagged Map_Obj is destroyed, and at least one must exist or the
		// indexing throws.
		Destroy(GameObject.FindGameObjectsWithTag("Map_Obj")[0]);
		foreach(GameObject obj in GameObject.FindGameObjectsWithTag("Player")) {
		     Destroy(obj);
		}
		
		Time.timeScale = 1;

		PlayBtn.SetActive(true);
		PauseBtn.SetActive(false);
		AchivementsBtn.SetActive(true);
		Backbtn.SetActive(false);
		MenuBtn.SetActive(false);
		MainContainer.SetActive(true);
		MenuModels.SetActive(true);
		// Requires an active object named Highscore, which is asked to refresh its score.
		GameObject.Find("Highscore").transform.SendMessage("UpdateScore");
	}

	public void SetMenu(bool flag){
		IsMenu = flag;
	}
}
