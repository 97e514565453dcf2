using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AIPlayer : MonoBehaviour 
{

	public int playerID;
	public int teamID;
	public GameManager gameManager;
	public bool killed;
	public GameObject wayPoint;
	public GameObject enemyTarget;
	public float enemyAngle;
	public GameObject navAgentTarget;
	private UnityEngine.AI.NavMeshAgent navAgent;
	public float lastShot;
	public float lastLook;

	public string name;
	public TextMesh		nameTag;
	public GameObject 	Marker;
	public GameObject	particleHolder;
	public GameObject 	ShootLight;
	
	public float health = 100;
	public float runSpeed = 10;
	public float walkSpeed = 5;

	public float deadTime = 10;
	
	public Vector3 	oldPlace = new Vector3 (0,0,0); 
	
	//Animations
	public AnimationClip RunIdleAnim;
	public AnimationClip RunAimAnim;
	public AnimationClip RunFireAnim;

	public AnimationClip WalkIdleAnim;
	public AnimationClip WalkAimAnim;
	public AnimationClip WalkFireAnim;
	
	public AnimationClip StandIdleAnim;
	public AnimationClip StandAimAnim;
	public AnimationClip StandFireAnim;
	public AnimationClip StandReloadAnim;

	public AnimationClip AimUp;

	private Vector3 lastPosition;
	private float speed;
	public bool oldFire = false;

	private int		GunshipDamage = 0;
	public bool		attackGunship = false;
	private bool	oldattackGunship = false;
	public GameObject Stinger;
	public GameObject StingerRocket;
	
	public float StandingTimer = 0;
	public GameObject		AISoldierPrefab;

    //Tutorial: Hier wird der Soldat gestartet
    void Start ()
    {
        //NavAgent holen
        navAgent = GetComponent<UnityEngine.AI.NavMeshAgent>();
        //Namen setzen
        nameTag.text = name;
		setKinematic(true);
		health = 100;
        //Soldaten aus Team 1 bekommen keine Markierung
        if (teamID == 1)
        {
            Marker.SetActive(false);
        }
		
	}
	
	
    //Tutorial: Hier wird die KI angesteuert
    void Update ()
    {
        //Laufziel bei zu langer Stehzeit verwerfen und Stehzeit zurücksetzen
        if (StandingTimer > 5)
        {
            // StandingTimer counts frames, not seconds, so the agent drops its destination after
            // six frames without moving. The frame rate decides how long that is in real time.
            navAgentTarget = null;
            StandingTimer = 0;
        }
        //Stehzeit zurücksetzen, wenn sich die Position geändert hat
        if (oldPlace != transform.position)
        {
            oldPlace = transform.position;
            StandingTimer = 0;
        }
        //Timer zur Laufzielakt. raufsetzen
        StandingTimer += 1;
        //Bei Tod auf Respawn warten
        if(deadTime != 10)
        {
			// deadTime doubles as the life flag: exactly 10 means alive, any other value means
			// dead and counting down. GetDamage nudges it below 10 to start the countdown, and
			// Respawn resets it to exactly 10, so other code must never write a value near 10 that
			// is not 10.
			deadTime -= Time.deltaTime;
			//Respawn nach 10 Sekunden
			if(deadTime < 0)
			{
				Respawn();
			}
		}
        else //Andernfalls AI ausführen
        {
			Mover ();
			MarkerLookAtCam ();
		}
	}
	
    //Steuert die AI bewegung; Setzt die Spielerziele und übernimmt die Bewegung zu diesen
	void Mover(){
		
        //Bei Angriff auf Gunship Ziel leer machen und die KI für den Angriff programmieren
		if(attackGunship)
		{
			navAgentTarget = null;
			AttackGunship();
			return;
		}
        if (enemyTarget != null)
		{
			StillAlive();
			CanIStillSee ();
		}

        //Ziel von Spieler finden
        if (enemyTarget == null) 
		{
			enemyTarget = ChooseTarget();
		}

        //Bestimmt Wegpunkt als Ziel, wenn es noch keins besitzt
        if (wayPoint == null)
		{
			wayPoint = ChooseWaypoint();
		}
        //Bestimmt neuen Wegpunkt als aktuelles Ziel, wenn der aktuelle zu nah ist
        else if(Vector3.Distance(wayPoint.transform.position, transform.position) < 10 )
		{
			wayPoint = ChooseWaypoint();
		}

        //Zwischenspeicher für das nächste Laufziel
		GameObject newTarget = null;
		
		if(enemyTarget != null)
		{
            //ist das Spielerziel zu nah, wird ein neues Ziel bestimmt und als bestes Ziel zum zwischenspeichern gesetzt, sowie die maximale Geschwindigkeit gesetzt
            if (Vector3.Distance(enemyTarget.transform.position, transform.position) < 7)
			{
				wayPoint = ChooseWaypoint();
				newTarget = wayPoint;
				navAgent.speed = runSpeed;
			}
            //Ist das Ziel ausreichend weit entfernt, wird das Spielerziel als bestes Ziel zum zwischenspeichern gesetzt, sowie die normale Geschwindigkeit gesetzt
            else
			{			
				newTarget = enemyTarget;
				navAgent.speed = walkSpeed;
			}
		}
        //Wenn Ziel leer ist, wird der Wegpunkt als bestes Ziel zum zwischenspeichern gesetzt und die maximale Geschwindigkeit gesetzt
        else if(wayPoint != null)
		{
			newTarget = wayPoint;
			navAgent.speed = runSpeed;
		}

        //Bestes gemerktes Ziel setzen und als aktuelles Ziel merken
        if (newTarget != navAgentTarget)
		{
			// newTarget can be null here (no enemy and no waypoint) while navAgentTarget is set,
			// for example right after the standing timer cleared it. In that case this line
			// dereferences null.
			navAgent.destination = newTarget.transform.position;
			navAgentTarget = newTarget;
		}

        //Animieren und Particle an, wenn gerade geschossen wird, ansonsten aus
        HandleParticles(Animate());

	}

    //Tutorial: Bestimmt Routine für Angriff auf Gunship
    void AttackGunship()
    {
        //Beim Beginn des Angriffs Stinger anlegen und Zielanimation starten
        if (oldattackGunship != attackGunship)
        {
            HandleParticles(false);
            Stinger.SetActive(true);
            // The agent stays off while aiming so the soldier holds still. It is switched back on
            // after the rocket is launched.
            navAgent.enabled = false;
            transform.GetChild(0).GetComponent<Animation>().CrossFade(AimUp.name, 0.1f);
            oldattackGunship = attackGunship;
        }
        //Wenn die Animation beendet wurde wird eine Stingerrakete generiert zum Schuss der Rakete und erneut gestoppt
        else if (attackGunship && !transform.GetChild(0).GetComponent<Animation>().IsPlaying(AimUp.name))
        {
            attackGunship = false;
            oldattackGunship = false;
            Instantiate(StingerRocket, Stinger.transform.position, Stinger.transform.rotation);
            GameObject.Find("BattleTipps").SendMessage("ShowTip", 2);
            Stinger.SetActive(false);
            navAgent.enabled = true;
        }
    }


    void StillAlive ()
    {
        // Reads the target's deadTime instead of its killed flag, so a target counts as gone from
        // the first frame of its death countdown.
        if (enemyTarget.GetComponent<AIPlayer> ().deadTime != 10f) 
		{
			//Ziel loeschen
			enemyTarget = null;
		}
	}

	


    //Spielerziel noch sichtbar?
	void CanIStillSee ()
    {
		//Nur jede halbe Sekunde pruefen
		if (Time.time - lastLook < 0.5f || enemyTarget == null) {
			return;
		}
		lastLook = Time.time;

		RaycastHit rayHit;
        //Strahl von der AI-Position zum Spielerziel werfen
		if (Physics.Raycast (transform.position + new Vector3 (0, 1, 0), enemyTarget.transform.position - transform.position, out rayHit, Mathf.Infinity)) {
            //Trifft der Strahl das Spielerziel?
            if (rayHit.transform.gameObject == enemyTarget)
            {
                //Winkel zwischen dem Spielerziel und der Positionsrichtung des AI
                enemyAngle = Vector3.Angle(enemyTarget.transform.position - transform.position, transform.forward);
            }
            else
            {
                enemyTarget = null;
            }
		} else {
			//keine
			enemyTarget = null;
		}
	}

    //Wegpunkt auswählen
	GameObject ChooseWaypoint ()
    {
		// This is the GameManager's own list, not a copy, so the sort reorders the shared waypoint
		// list for every soldier.
		List<GameObject> wayPoints = gameManager.Waypoints;

        //Nach Entfernung sortieren, weiteste zuerst
        wayPoints.Sort(delegate (GameObject a, GameObject b) {
            return Vector3.Distance(transform.position, b.transform.position).CompareTo(
            Vector3.Distance(transform.position, a.transform.position));
        });

        //Punkt auswählen
        return wayPoints[UnityEngine.Random.Range(0, 2)];
	}

    //Spielerziel heraussuchen
	GameObject ChooseTarget ()
    {
		GameObject newTarget = null;

        //AIWinkel, mit dem für den besten Spieler nachgeschaut wird
        enemyAngle = 10000f;

        //Für alle Spieler
        for (int i=0; i<gameManager.Players.Count; i++)
        {
            //Spieler nicht ich und andere Frakion?
            if (playerID != gameManager.Players[i].playerID && teamID != gameManager.Players[i].teamID)
            {
                //Hat der zu nehmende Spieler eine AIPlayerInstanz?
                if (gameManager.Players[i].instance != null)
                {
                    //AI lebt noch?
                    if (gameManager.Players[i].instance.GetComponent<AIPlayer>().deadTime != 10)
                    {
                        continue;
                    }

                    //Winkel vom Spieler zum Enemy
                    float playerAngle = Vector3.Angle(gameManager.Players[i].instance.transform.position - transform.position, transform.forward);

                    //Spieler liegt in Sichtkreis und hat keinen größeren Winkel als der vorher gemerkte Spieler?
                    if (playerAngle <= 95f  && playerAngle <= enemyAngle)
                    {
                        RaycastHit rayHit;
						if (Physics.Raycast (transform.position + new Vector3 (0, 1, 0), gameManager.Players[i].instance.transform.position - transform.position, out rayHit, Mathf.Infinity) && (rayHit.transform.gameObject == gameManager.Players[i].instance)) {
                            //Winkel speichern
                            enemyAngle = playerAngle;
							
							//besten Spieler setzen
							newTarget = gameManager.Players[i].instance;
						}
                    }
                }
            }
        }
			
		
		
		return newTarget;
	}
	
	void OnDrawGizmos()
    {
		for(int i = 0; i < gameManager.Players.Count;i++)
		{
			//Bin ich selbst?
			if(playerID != gameManager.Players[i].playerID && teamID != gameManager.Players[i].teamID)
			{
				if(gameManager.Players[i].instance != null)
				{
					if(gameManager.Players[i].instance.GetComponent<AIPlayer>().deadTime != 10)
					{
						continue;
					}
					RaycastHit rayHit;
					if (Physics.Raycast (transform.position + new Vector3 (0, 1, 0), gameManager.Players[i].instance.transform.position - transform.position, out rayHit, Mathf.Infinity)) {					
		                Gizmos.DrawLine (transform.position, rayHit.point);	
					}
					
				}
			}	
		}
	}

	//Schuss auf das Ziel
	void Fire()
    {
        //Netto-Frequenz zu schießen
        if (Time.time - lastShot > 0.05f)
        {
			enemyTarget.GetComponent<AIPlayer> ().GetDamage (20, playerID);
			lastShot = Time.time;
		}
	}
	
    //Animationssystem
	bool Animate()
	{
        //Grobe Geschwindigkeit für den Zustand die KI
		speed = Mathf.Lerp(speed, (((transform.position - lastPosition) / Time.deltaTime).magnitude), .75f);
        //Position merken
        lastPosition = transform.position;

        //Wenn Respawning wird die Animation übersprungen
        if (deadTime != 10)
        {
            return false;
        }

        //AI steht (Schießen, Zielen oder Stehend)
        if (speed <= 0.05f)
        {
            if (enemyTarget != null)
            {
                //Wenn Winkel des Feindes kleiner als 10 Grad ist (vor dem Spieler)
                if (enemyAngle < 10f)
                {
                    Fire();

                    //Schuss-Animation einblenden, falls sie nicht schon läuft
                    if (transform.GetChild(0).GetComponent<Animation>().IsPlaying(StandFireAnim.name))
                    {
                        return true;
                    }
                    transform.GetChild(0).GetComponent<Animation>().CrossFade(StandFireAnim.name, 0.1f);
                    return true;
                }
                //Zielanimation einblenden, falls sie nicht schon läuft
                else
                {
                    if (transform.GetChild(0).GetComponent<Animation>().IsPlaying(StandAimAnim.name))
                    {
                        return false;
                    }
                    transform.GetChild(0).GetComponent<Animation>().CrossFade(StandAimAnim.name, 0.1f);
                    return false;
                }
            }
            //Stehanimation einblenden, falls sie nicht schon läuft
            if (transform.GetChild(0).GetComponent<Animation>().IsPlaying(StandIdleAnim.name))
            {
                return false;
            }
            transform.GetChild(0).GetComponent<Animation>().CrossFade(StandIdleAnim.name, 0.1f);            
		}
        //AI läuft normal (Schießen, Zielen oder Laufidle)
        else if (speed <= 5f)
        {
            if (enemyTarget != null)
            {
                //Wenn Winkel des Feindes kleiner als 10 Grad ist (vor dem Spieler)
                if (enemyAngle < 10f)
                {
                    Fire();

                    //Schuss-Animation einblenden, falls sie nicht schon läuft
                    if (transform.GetChild(0).GetComponent<Animation>().IsPlaying(WalkFireAnim.name))
                    {
                        return true;
                    }
                    transform.GetChild(0).GetComponent<Animation>().CrossFade(WalkFireAnim.name, 0.1f);
                    return true;
                }
                //Zielanimation einblenden, falls sie nicht schon läuft
                else
                {
                    if (transform.GetChild(0).GetComponent<Animation>().IsPlaying(WalkAimAnim.name))
                    {
                        return false;
                    }
                    transform.GetChild(0).GetComponent<Animation>().CrossFade(WalkAimAnim.name, 0.1f);
                    return false;
                }
            }
            //Laufidleanimation einblenden, falls sie nicht schon läuft
            if (transform.GetChild(0).GetComponent<Animation>().IsPlaying(WalkIdleAnim.name))
            {
                return false;
            }
            transform.GetChild(0).GetComponent<Animation>().CrossFade(WalkIdleAnim.name, 0.1f);
		}
        //AI läuft maximal (Schießen, Zielen oder Laufidle)
        else
        {
            if (enemyTarget != null)
            {
                //Wenn Winkel des Feindes kleiner als 10 Grad ist (vor dem Spieler)
                if (enemyAngle < 10f)
                {
                    Fire();

                    //Schuss-Animation einblenden, falls sie nicht schon läuft
                    if (transform.GetChild(0).GetComponent<Animation>().IsPlaying(RunFireAnim.name))
                    {
                        return true;
                    }
                    transform.GetChild(0).GetComponent<Animation>().CrossFade(RunFireAnim.name, 0.1f);
                    return true;
                }
                //Zielanimation einblenden, falls sie nicht schon läuft
                else
                {
                    if (transform.GetChild(0).GetComponent<Animation>().IsPlaying(RunAimAnim.name))
                    {
                        return false;
                    }
                    transform.GetChild(0).GetComponent<Animation>().CrossFade(RunAimAnim.name, 0.1f);
                    return false;
                }
            }
            //Laufidleanimation einblenden, falls sie nicht schon läuft
            if (transform.GetChild(0).GetComponent<Animation>().IsPlaying(RunIdleAnim.name))
            {
                return false;
            }
            transform.GetChild(0).GetComponent<Animation>().CrossFade(RunIdleAnim.name, 0.1f);
		}
       
		return false;
	}
	
    //Schaden nehmen und tot-Verarbeiten, wenn health 0
	public void GetDamage(int damage, int sender)
	{
        //Wenn die KI schon tot ist Schaden überspringen
        if (killed)
        {
            return;
        }
        health -= damage;
        //Bei 0 nun Tod verarbeiten
        if (health <= 0)
        {
            killed = true;
            // Death ends an attack on the gunship, so no rocket leaves at the respawn.
            attackGunship = false;
            oldattackGunship = false;
            Stinger.SetActive(false);

            Marker.SetActive(false);
            // Moves deadTime just below 10 so Update switches into the respawn countdown. Without
            // this step a killed soldier would keep running the AI.
            deadTime -= Time.deltaTime;
            setKinematic(false);
            gameManager.addKill(sender, playerID);
            // Awards team points to the opposing team. This only works for team IDs 1 and 2
            // (3-1=2, 3-2=1).
            gameManager.addPoints(3 - teamID, 25);
            gameManager.addPointsToPlayer(sender, 100);
            if (GunshipDamage != 0)
            {
                // Damage from the gunship (sender -1) that has built up so far is credited to
                // the gunship (ID -1) on the kill and then cleared.
                gameManager.addPointsToPlayer(-1, GunshipDamage);
                GunshipDamage = 0;
            }
        }
        //Sonst: Schaden vom Gunship (sender -1) speichern
        else if(sender == -1)
		{
			GunshipDamage += damage;
			gameManager.doneAIDamage();
		}
	}

    //Particles verarbeiten ein- auszuschalten
	void HandleParticles (bool active)
    {
		// Only acts when the state changes. Without this check the particles would restart every
		// frame and keep resetting their emission.
		if(oldFire == active)
        {
			return;
		}
		ShootLight.SetActive(active);
		ParticleSystem[] particleSystems = particleHolder.GetComponentsInChildren<ParticleSystem>();
		foreach(ParticleSystem system in particleSystems)
        {
			if(active)
            {
				system.Play();
			}
            else
            {
				system.Stop();
			}
		}
		oldFire = active;
	}

    //Namen und Markierung nach Kamera richten
    void MarkerLookAtCam ()
	{
		if (Camera.main != null)
		{
			// Points the text away from the camera: the target is the camera position reflected
			// through the tag, so TextMesh reads the right way round instead of mirrored.
			nameTag.gameObject.transform.LookAt (2 * nameTag.transform.position - Camera.main.transform.position);
			Marker.transform.LookAt(Camera.main.transform.position);
		} 
		else
		{
			Debug.Log ("Camera is null");
		}
	}
	
	//Physics zum Sterben anschalten
	void setKinematic(bool isKinematic)
	{
		if(isKinematic)
		{
			foreach(Rigidbody part in GetComponentsInChildren<Rigidbody>())
			{
				part.isKinematic = true;
			}
			GetComponent<Collider>().enabled = true;
			// Puts the ragdoll's visual root back in place after physics has moved it during
			// death.
			transform.GetChild(0).transform.localPosition = Vector3.zero;
			transform.GetChild(0).transform.localRotation = Quaternion.identity;
			transform.GetChild(0).GetComponent<Animation>().enabled = true;
			nameTag.gameObject.SetActive(true);
			navAgent.enabled = true;
		}
		else
		{
            GetComponent<Collider>().enabled = false;
            //Particles ausblenden
            HandleParticles(false);
            nameTag.gameObject.SetActive(false);
			navAgent.enabled = false;
			Debug.Log ("isKinematic: " + isKinematic);
			transform.GetChild(0).GetComponent<Animation>().enabled = false;
			Rigidbody[] parts = GetComponentsInChildren<Rigidbody>();
			foreach(Rigidbody part in parts)
			{
				part.velocity = Vector3.zero;
				part.angularVelocity = Vector3.zero;
                    part.isKinematic = false;
			}
            // After 1.5 s the ragdoll is frozen again so the bodies stop simulating. The collider
            // and agent stay off until Respawn.
            StartCoroutine(SetKinematic(true));
        }
	}
    //Coroutine für Physics
    IEnumerator SetKinematic (bool state)
    {
        // Takes a state argument but always sets kinematic to true.
        yield return new WaitForSeconds(1.5f);
        foreach (Rigidbody part in GetComponentsInChildren<Rigidbody>())
        {
            part.isKinematic = true;
        }
    }
	
	//Respawn
	void Respawn()
	{
		// The agent is switched off during the move and on again afterwards, so the new position
		// is taken as a placement rather than navigated toward.
		navAgent.enabled = false;
		transform.position = gameManager.GetSpawnPos(0);
		navAgent.enabled = true;
		health = 100;
		lastPosition = transform.position;
		deadTime = 10;
		killed = false;
		setKinematic(true);
		if (teamID == 2)
		{
			Marker.SetActive(true);
		}
	}

}
