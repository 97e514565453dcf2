using UnityEngine;

public class GameSetter : MonoBehaviour {

	//points that end the match, handed to GameManager.SetPoints by AppManager.CreateGame
	public int points = 900;
}
