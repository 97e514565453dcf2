using UnityEngine;

public class AutoRotate : MonoBehaviour {
	/// <summary>
	/// Rotates the sun a full turn every 2 minutes.
	/// </summary>
	void Update () {
		// 360/120 is 3 degrees per second of scaled time, so the sun stops while Time.timeScale is
		// 0.
		transform.localEulerAngles -= new Vector3(0f, Time.deltaTime*360f/120f, 0f);
	}
}
