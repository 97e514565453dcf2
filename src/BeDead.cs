using UnityEngine;

public class BeDead : MonoBehaviour 
{
	//schaut nach, ob das Gameobjekt schon in den Physicsmodus gewechselt ist
	public bool alreadyDead;

	void Start () 
	{
		//Sucht alle Kindkinder nach rigidbodys
		Rigidbody[] allBodies = this.GetComponentsInChildren<Rigidbody>();
		foreach(Rigidbody body in allBodies)
		{
			//Deaktiviert Collider, stellt auf kinematisch im Bezug auf die rigidbodys
			body.GetComponent<Collider>().enabled = false;
			body.isKinematic = true;
		}
	}
	
	//bei jedem Frame einen Tod erwarten und einbauen
	void FixedUpdate () 
	{
		CheckDead();
	}
	
	void CheckDead()
	{
		//Solange die Animation läuft, nichts tun
		if(this.GetComponent<Animation>().isPlaying)
		{
			Debug.Log("IsPlaying");
			return;
		}
		//Wenn das GO schon im Physicsmodus ist, nichts tun
		if(alreadyDead)
		{
			return;
		}
		//Animation beendet: als tot markieren
		alreadyDead = true;
		//Sucht alle Kindkinder nach rigidbodys
		Rigidbody[] allBodies = this.GetComponentsInChildren<Rigidbody>();
		foreach(Rigidbody body in allBodies)
		{
			//Ragdoll-Physik aktivieren
			body.constraints = RigidbodyConstraints.None;
			body.GetComponent<Collider>().enabled = true;
			body.isKinematic = false;
		}
	}
}
