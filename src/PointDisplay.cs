/*
 * Adds points to a running combo shown as "+value", which fades out in about 3.3 seconds (1 /
 * 0.3). The combo resets once it has fully faded, and exact totals of 25, 50 or 75 send
 * achievement messages.
 */
using UnityEngine.UI;
using UnityEngine;

public class PointDisplay : MonoBehaviour {
    public Text pointTxt;
    float opacity;

    int value;

    public AnimationClip bubbleText;

    void Start() {
        pointTxt.color = new Color(255,255,255,0);
    }

    void Update() {
        if (opacity > 0) {
            opacity -= Time.deltaTime*0.3f;
        }
        else {value = 0;}
        pointTxt.color = new Color(255,255,255,opacity);
    }

    public void NewPoints (int val) {
        value += val;
        opacity = 1;
        pointTxt.text = "+"+value;

        pointTxt.gameObject.GetComponent<Animation>().clip = bubbleText;
        pointTxt.gameObject.GetComponent<Animation>().Play();
        
        // Only exact totals match. Two 25-point awards before the fade give 50 and send
        // Double_Kill, but a total that jumps past 50 sends nothing.
        switch (value) {
            case 25:
                GameObject.Find("AchievementManager").SendMessage("Flares_shot");
                break;
            case 50:
                GameObject.Find("AchievementManager").SendMessage("Double_Kill");
                break;
            case 75:
                GameObject.Find("AchievementManager").SendMessage("Tripple_Kill");
                break;
        }
    }
}
