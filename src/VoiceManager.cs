using UnityEngine;

public class VoiceManager : MonoBehaviour {

	//kill voice lines, one is played at random
	public AudioClip[] killVoices;

	// GameManager.addKill calls this when the gunship made the kill.
	public void GotAKill(){
		GetComponent<AudioSource>().PlayOneShot(killVoices[Random.Range(0, killVoices.Length)]);
	}
}
