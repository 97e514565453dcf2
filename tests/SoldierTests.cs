/*
 * Checks soldier behaviour in running matches: picking a visible enemy ahead and shooting it with
 * animation, light and particles; dying and respawning after ten seconds with kills and points
 * credited; and gunship damage credited at the kill. It also covers spawn points rejected near
 * enemies, gunship attacks given only to exposed enemy soldiers, the Stinger's aim and launch, and
 * a rocket homing on the camera or a flare. Positions and colliders are placed by hand, and frames
 * are stepped until a state changes, with loop caps so a failure ends the test.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using Xunit;
using static Scene;

// The soldiers' AI, death and respawn, the gunship attack, the Stinger and its rocket.
public class SoldierTests
{
	[Fact]
	public void Soldier_TargetsAndShootsAnEnemyWithFireAnimationParticlesAndTagsFacingTheCamera()
	{
		GameManager game = Game(1, 1);
		AIPlayer soldier = Soldier(game, 1), enemy = Soldier(game, 2);
		Assert.Contains(soldier.wayPoint, game.Waypoints);
		Assert.Equal(enemy.gameObject, soldier.enemyTarget);
		// Up to 100 frames are allowed for the soldier to kill its only enemy.
		for (int i = 0; i < 100 && !enemy.killed; i++)
			GameScene.Frames(1);
		Assert.True(enemy.killed);
		Animation animation = soldier.transform.GetChild(0).GetComponent<Animation>();
		Assert.Contains(new[] { soldier.StandFireAnim, soldier.WalkFireAnim, soldier.RunFireAnim }, c => animation.IsPlaying(c.name));
		Assert.True(soldier.ShootLight.activeSelf);
		Assert.True(soldier.particleHolder.GetComponentsInChildren<ParticleSystem>().All(p => p.isPlaying));
		Vector3 camera = Camera.main.transform.position;
		// The name tag's forward points from the camera towards the tag, and the marker's forward
		// points back at the camera.
		Assert.InRange(Vector3.Angle(soldier.nameTag.transform.forward, soldier.nameTag.transform.position - camera), 0, 0.1f);
		Assert.InRange(Vector3.Angle(soldier.Marker.transform.forward, camera - soldier.Marker.transform.position), 0, 0.1f);
		GameScene.Frames(1);
		// One frame after the kill, the dead enemy is dropped as target and the shoot light goes
		// off.
		Assert.Null(soldier.enemyTarget);
		Assert.False(soldier.ShootLight.activeSelf);
	}

	[Fact]
	public void Soldier_IgnoresEnemiesBehindItOrOutOfSight()
	{
		GameManager game = Game(1, 1);
		AIPlayer soldier = Soldier(game, 1), enemy = Soldier(game, 2);
		void Place(Vector3 enemyAt)
		{
			// The soldier stands at z -20 facing +z with no target, so each frame must choose
			// afresh.
			soldier.transform.position = new Vector3(0, 0, -20);
			soldier.transform.rotation = Quaternion.identity;
			enemy.transform.position = enemyAt;
			soldier.enemyTarget = null;
			GameScene.Frames(1);
		}
		// An enemy at z -30 is behind the soldier and is ignored.
		Place(new Vector3(0, 0, -30));
		Assert.Null(soldier.enemyTarget);
		var wall = new GameObject("Wall");
		// A 4x4x1 wall at z -15 stands between the soldier and an enemy at z -10, blocking sight.
		wall.transform.position = new Vector3(0, 0, -15);
		wall.AddComponent<BoxCollider>().size = new Vector3(4, 4, 1);
		Place(new Vector3(0, 0, -10));
		Assert.Null(soldier.enemyTarget);
		Object.Destroy(wall);
		// Object.Destroy takes effect after the frame, so one frame passes before the enemy can be
		// seen again.
		GameScene.Frames(1);
		Place(new Vector3(0, 0, -10));
		Assert.Equal(enemy.gameObject, soldier.enemyTarget);
	}

	[Fact]
	public void Death_CountsTheKillScoresTheOtherTeamAndRespawnsAfterTenSeconds()
	{
		GameManager game = Game(1, 1);
		AIPlayer killer = Soldier(game, 1), victim = Soldier(game, 2);
		victim.GetDamage(100, killer.playerID);
		// The second hit lands on a dead soldier and must not count again. Team 1 gets 25 once,
		// and the killer gets one kill and 100 points, the damage passed.
		victim.GetDamage(100, killer.playerID);
		Assert.True(victim.killed && victim.deadTime < 10);
		Assert.False(victim.GetComponent<Collider>().enabled || victim.GetComponent<NavMeshAgent>().enabled || victim.Marker.activeSelf);
		Assert.Equal((25, 0), (game.Team1Points, game.Team2Points));
		Assert.Equal((1, 0, 100), (Entry(game, killer).kills, Entry(game, killer).deaths, Entry(game, killer).points));
		Assert.Equal((0, 1), (Entry(game, victim).kills, Entry(game, victim).deaths));
		float died = Time.time;
		// Up to 600 frames, 12 s, are allowed. The respawn must come at 10 s, restoring health to
		// 100, deadTime to 10, the collider and the marker, at one of the PlayerSpawns points.
		for (int i = 0; i < 600 && victim.killed; i++)
			GameScene.Frames(1);
		Assert.InRange(Time.time - died, 9.9f, 10.1f);
		Assert.Equal(100, victim.health);
		Assert.True(victim.GetComponent<Collider>().enabled && victim.Marker.activeSelf && victim.deadTime == 10);
		Assert.Contains(GameObject.FindGameObjectsWithTag("PlayerSpawns"), s => Vector3.Distance(s.transform.position, victim.transform.position) < 0.5f);
	}

	[Fact]
	public void GunshipDamage_IsCreditedToTheGunshipAtAnyKill()
	{
		GameManager game = Game(1, 1);
		AIPlayer killer = Soldier(game, 1), victim = Soldier(game, 2);
		// Damage from -1, the gunship, earns nothing until the soldier dies. Then the gunship gets
		// its 40 points but no kill, and the killer gets 100.
		victim.GetDamage(40, -1);
		Assert.Equal(0, Gunship(game).points);
		victim.GetDamage(100, killer.playerID);
		Assert.Equal((40, 0), (Gunship(game).points, Gunship(game).kills));
		Assert.Equal(100, Entry(game, killer).points);
	}

	[Fact]
	public void SpawnDraws_AreRejectedNearAnEnemy()
	{
		GameManager game = Game(0, 1);
		GameObject[] spawns = GameObject.FindGameObjectsWithTag("Team1Spawns");
		// An enemy 1.5 units from the first team-1 spawn rules that spawn out, so all 40 draws
		// must land on the other spawns.
		Soldier(game, 2).transform.position = spawns[0].transform.position + new Vector3(1.5f, 0, 0);
		for (int i = 0; i < 40; i++)
		{
			Vector3 drawn = game.GetSpawnPos(1);
			Assert.Contains(spawns.Skip(1), s => s.transform.position == drawn);
		}
	}

	[Fact]
	public void GunshipAttack_PicksAnExposedEnemyAndWaitsWhileAllAreCovered()
	{
		GameManager game = Game(1, 1);
		var roof = new GameObject("Roof");
		roof.transform.position = new Vector3(0, 10, 0);
		// A 200x200 roof at height 10 covers every soldier from above.
		roof.AddComponent<BoxCollider>().size = new Vector3(200, 1, 200);
		// The timer is set just above zero so it runs out on the next frame. With every soldier
		// covered, none attacks and the timer stays below zero.
		game.lastGunshipAttack = 0.001f;
		GameScene.Frames(1);
		Assert.False(Soldier(game, 2).attackGunship);
		Assert.True(game.lastGunshipAttack < 0);
		Object.Destroy(roof);
		// Two frames pass: one for the deferred Destroy and one for the pick. Only the team-2
		// soldier attacks, not the one on the gunship's team, and the timer resets to between 14.9
		// and 25.
		GameScene.Frames(2);
		Assert.True(Soldier(game, 2).attackGunship);
		Assert.False(Soldier(game, 1).attackGunship);
		Assert.InRange(game.lastGunshipAttack, 14.9f, 25f);
	}

	[Fact]
	public void Stinger_AimsForTheClipThenLaunchesARocket()
	{
		GameManager game = Game(0, 1);
		AIPlayer soldier = Soldier(game, 2);
		soldier.attackGunship = true;
		GameScene.Frames(1);
		// Attacking shows the Stinger, disables the NavMeshAgent and plays AimUp.
		Assert.True(soldier.Stinger.activeSelf);
		Assert.False(soldier.GetComponent<NavMeshAgent>().enabled);
		Assert.True(soldier.transform.GetChild(0).GetComponent<Animation>().IsPlaying("AimUp"));
		float aimed = Time.time;
		for (int i = 0; i < 100 && GameObject.FindWithTag("AIWarhead") == null; i++)
			GameScene.Frames(1);
		// About one second after aiming begins, the AIWarhead appears at the Stinger. The Stinger
		// is then hidden, the attack flag cleared and the agent enabled again.
		Assert.InRange(Time.time - aimed, 0.98f, 1.03f);
		Assert.InRange(Vector3.Distance(soldier.Stinger.transform.position, GameObject.FindWithTag("AIWarhead").transform.position), 0, 0.5f);
		Assert.False(soldier.Stinger.activeSelf || soldier.attackGunship);
		Assert.True(soldier.GetComponent<NavMeshAgent>().enabled);
	}

	[Theory]
	[InlineData(false, 35f)]
	[InlineData(true, 0f)]
	public void Rocket_HomesOnTheCameraOrAFlareAndDamagesOnlyTheGunship(bool flare, float damage)
	{
		GameScene scene = Menu();
		Play(scene);
		var health = Get<PlayerHealth>("Gameplay");
		Vector3 target = Camera.main.transform.position;
		if (flare)
		{
			// The flare at (30, 40, 0) is 50 units from the rocket's start at the origin.
			target = new Vector3(30, 40, 0);
			new GameObject("Flare") { tag = "Flares" }.transform.position = target;
		}
		GameObject rocket = Object.Instantiate(scene.RocketPrefab, new Vector3(0, 0, 0), Quaternion.identity);
		float start = Vector3.Distance(rocket.transform.position, target);
		Seconds(0.1f);
		// In 0.1 s, five frames, the rocket closes 5 units on its target, a speed of 50 units per
		// second.
		Assert.Equal(start - 5, Vector3.Distance(rocket.transform.position, target), 2);
		for (int i = 0; i < 100 && rocket != null; i++)
			GameScene.Frames(1);
		Assert.True(rocket == null);
		Assert.NotNull(GameObject.Find("Explosion(Clone)"));
		// Hitting the camera costs the gunship between 32 and 35 health, while exploding on the
		// flare costs nothing.
		Assert.InRange(100 - health.health, damage - 3, damage);
	}
}
