/*
 * Plays and blinks a missile warning while any object tagged AIWarhead exists and none tagged
 * Flares does. Otherwise the warning audio is muted and the sprite is hidden.
 */
using UnityEngine;

public class MissileAlert: MonoBehaviour
{
    public GameObject missleAlertSprite;
    float lastSpriteChange;
    bool SpriteOn = true;


    void Update() {
        if (GameObject.FindWithTag("AIWarhead") != null && GameObject.FindWithTag("Flares") == null) {
            GetComponent<AudioSource>().volume = 0.45f;
            lastSpriteChange += Time.deltaTime;
            // The sprite flips after each half second of accumulated time, so it is shown for 0.5
            // s and then hidden for 0.5 s.
            if (lastSpriteChange > 0.5f) {
                SpriteOn = !SpriteOn;
                lastSpriteChange = 0f;
                missleAlertSprite.SetActive(SpriteOn);
            }
        } else {
            GetComponent<AudioSource>().volume = 0f;
            missleAlertSprite.SetActive(false);
        }
    }
}
