/*
 * Shows health as the bar width, the opacity of a cracked-glass overlay and the volume of looping
 * audio, and regains health over time while alive. addDamage subtracts damage, plays the hit clip
 * and starts the die coroutine once health reaches zero.
 */
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerHealth : MonoBehaviour {
    public Image healthProgressBar;
    public Image brockenGlass;
    public AudioClip gunshipHit;
    public Light worldLight;
    public Text offlineLabel;

    public float health = 100;

    void Start () {
        offlineLabel.gameObject.SetActive(false);
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (health <= 100 && health > 0) {
            // Overlay alpha rises as health falls: at 40 health it is (1-0.4)*0.5 = 0.3, and at
            // 100 it is 0.
            brockenGlass.color = new Color(255,255,255, (1-((health)/100))*0.5f);  
            // The bar is 235 wide at full health, so 40 health gives 94.
            healthProgressBar.transform.GetComponent<RectTransform>().sizeDelta = new Vector2((health)/100*235, 4);   
            GetComponent<AudioSource>().volume = (100-health)/100*0.25f;     
            // Regains one point per second of scaled time. Health can pass 100 slightly, which
            // drops into the last branch, and regeneration stops there.
            health += Time.deltaTime;    
        }
        else if (health <= 0) {
            healthProgressBar.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 4);   
            GetComponent<AudioSource>().volume = 0.25f;
        }
        else {
            brockenGlass.color = new Color(255,255,255,0); 
            healthProgressBar.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(235, 4);
        }
	}

    public void addDamage (float damage) {
        health -= damage;
        GetComponent<AudioSource>().PlayOneShot(gunshipHit, 0.7f);
        // Death starts once health reaches zero.
        if (health <= 0) {
            StartCoroutine("die");
        }
    }

    IEnumerator die () {
        worldLight.gameObject.SetActive(false);
        // Time is frozen here, so the waits below measure real time instead of Time.deltaTime.
        Time.timeScale = 0;
        // Three cycles of 0.5 s hidden and then 0.5 s shown take about three real seconds before
        // EndStats is sent.
        for (int i = 0; i < 3; i++) {
            float start = Time.realtimeSinceStartup;
            while(Time.realtimeSinceStartup < start + 0.5f)
            {   
                yield return null;
            }
            offlineLabel.gameObject.SetActive(true);
            start = Time.realtimeSinceStartup;
            while(Time.realtimeSinceStartup < start + 0.5f)
            {   
                yield return null;
            }
            offlineLabel.gameObject.SetActive(false);
        }
        transform.parent.SendMessage("EndStats", true);
    }
}
