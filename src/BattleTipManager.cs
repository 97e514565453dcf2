/*
 * Shows each tip at most once per instance and pauses the game until ResumeGame is called.
 */
using UnityEngine;

public class BattleTipManager : MonoBehaviour {

	public GameObject[] tips;
	
	private bool[] shown;

	// Use this for initialization
	public void Start () {
		shown = new bool[tips.Length];

		ShowTip(0);
	}

	public void ShowTip(int id){
		// A missing key reads as 0, so tips stay off unless tips_active was saved nonzero.
		if(PlayerPrefs.GetInt("tips_active") == 0){
			return;
		}

		if(shown[id]){
			return;
		}
		tips[id].SetActive(true);
		Time.timeScale = 0f;
		shown[id] = true;
	}

	public void ResumeGame(){
		Time.timeScale = 1f;
	}
}
