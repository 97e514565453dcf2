using UnityEngine;

//Tutorial: erzeugt wird die Rakete von AIPlayer
public class AIWarhead : MonoBehaviour 
{
	public GameObject explosion;

	void Update () 
    {
        //Zielrichtung wird von Kamera auf die Flares verlegt, wenn welche da sind
        Vector3 target = Camera.main.transform.position;
        if(GameObject.FindWithTag("Flares") != null)
        {
            target = GameObject.FindGameObjectsWithTag("Flares")[0].transform.position;
        }
        //Rakete richtet sich auf das Ziel aus und fliegt geradeaus darauf zu
        transform.LookAt(target);
        // Moves 50 units per scaled second, whatever the frame rate.
        transform.position += transform.forward * 50f * Time.deltaTime;
        //Explosion ausführen
        if (Vector3.Distance(target, transform.position) < 10f)
        {
            //Wenn keine Flares aktiv sind, dem Spieler Schaden zufügen
            if (GameObject.FindWithTag("Flares") == null)
            {
                GameObject.Find("Gameplay").GetComponent<PlayerHealth>().addDamage(35f);
            }
            Instantiate(explosion, transform.position, transform.rotation);
            Destroy(this.gameObject);
        }
    }
    
}
