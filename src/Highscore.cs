using UnityEngine;
using UnityEngine.UI;

public class Highscore : MonoBehaviour {

	public Text highscoreText;

	void Start(){
		UpdateScore();
	}

	// AppManager.DestroyGame sends this when the game returns to the menu.
	public void UpdateScore(){
		highscoreText.text = PlayerPrefs.GetInt("game_highscore") + string.Empty;
	}
}
