/*
 * Removes its own GameObject lifeTime seconds after Start begins.
 */
using UnityEngine;
using System.Collections;

public class DecalDestroyer : MonoBehaviour {
	public float lifeTime = 5.0f;
	
	IEnumerator Start () {
		yield return new WaitForSeconds(lifeTime);
		Destroy(gameObject);
	}
}
