/*
 * Shakes the transform by random offsets while shakeDuration is positive, then snaps it back to
 * the position saved in OnEnable.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour
{
	private Transform camTransform;
	public float shakeAmount = .7f;
	public float shakeDuration;
	public float decreaseFactor = 1f;
	
	Vector3 originalPos;
	
	void Awake()  {
		if (camTransform == null)  {
			camTransform = GetComponent(typeof(Transform)) as Transform;
		}
	}
	
	void OnEnable(){
		originalPos = camTransform.localPosition;
	}
	
	void Update()  {
		if (shakeDuration > 0)  {
			camTransform.localPosition = originalPos + Random.insideUnitSphere * shakeAmount;
			// With decreaseFactor 1, a shakeDuration of 0.5 lasts half a second of scaled time.
			shakeDuration -= Time.deltaTime * decreaseFactor;
		} else {
			shakeDuration = 0f;
			camTransform.localPosition = originalPos;
		}
	}
}
