/*
 * Plays weapon fire and reload sounds on this object's AudioSource, with fire clips indexed by gun
 * id.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour {

	public AudioClip[] fire;
	public AudioClip reloaded;
	private AudioSource this_audioSource;

	void Start () {
		this_audioSource = this.GetComponent<AudioSource>();
	}
	
	public void fireSound(int gunid) {
		// Gun id 2 has no fire sound, and other ids must be valid indexes into fire.
		if(gunid == 2){
			return;
		}		
		this_audioSource.PlayOneShot(fire[gunid], 1.0f);
	}
	
	public void reloadedSound(int gunid) {
		this_audioSource.PlayOneShot(reloaded, 1.0f);
	}
}
