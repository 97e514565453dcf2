// The engine's part: builds what Unity would load, the menu scene and the prefabs (game with its map,
// soldier, rocket, explosion, score rows), with the names, tags and field values the scripts look up.
// Art is blank: meshes, clips, sounds and shaders are placeholders with names. It holds no game logic.
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Keeps handles on the objects Build made, so a driver can reach the menu, the game prefab and the
/// soldier and rocket prefabs after the scene is built.
/// </summary>
public class GameScene
{
	/// <summary>
	/// Thirteen callsigns that randNames cycles through, adding a round number once all thirteen
	/// are used.
	/// </summary>
	static readonly string[] Callsigns = { "Alpha", "Bravo", "Charlie", "Delta", "Echo", "Foxtrot", "Golf", "Hotel", "India", "Juliett", "Kilo", "Lima", "Mike" };

	public AppManager App;
	public GameSetter Setter;
	public AchievementManager Achievements;
	public Text HighscoreText;
	public SettingsManager Settings;
	public GameObject GamePrefab, SoldierPrefab, RocketPrefab;

	/// <summary>The running game's manager, once Play made it.</summary>
	public GameManager Game => Object.FindObjectsOfType(typeof(GameManager)).Cast<GameManager>().FirstOrDefault();

	/// <summary>
	/// Runs the engine loop count times; a count of zero or less runs no frame.
	/// </summary>
	public static void Frames(int count)
	{
		for (int i = 0; i < count; i++)
			Engine.RunFrame();
	}

	/// <summary>The Play button's wiring.</summary>
	public void Play()
	{
		// CreateGame runs before the menu is hidden; hiding MainContainer also turns off
		// MenuCamera and its two eye cameras, which are its children.
		App.CreateGame();
		App.MainContainer.SetActive(false);
		App.MenuModels.SetActive(false);
	}

	/// <summary>
	/// Builds everything as live objects and turns the soldier, rocket, explosion, game and score
	/// rows into prefabs only at the end, so all the field references set on the way point into
	/// finished hierarchies.
	/// </summary>
	public static GameScene Build(int team1 = 4, int team2 = 4, int points = 900)
	{
		// Clears any scene and clock left by an earlier Build, so Build can be called more than
		// once in the same process.
		Engine.Reset();
		var scene = new GameScene();
		// The stub's Shader.Find hands back a named shader for any name, so these are never null
		// here.
		Shader normal = Shader.Find("Standard"), red = Shader.Find("Red"), cyan = Shader.Find("Cyan");

		// Menu
		scene.App = Node("AppManager").AddComponent<AppManager>();
		AppManager app = scene.App;
		// Node's third argument makes a UI object with a RectTransform; the fourth, false, starts
		// PauseBtn, Backbtn and MenuBtn hidden.
		app.PlayBtn = Node("PlayBtn", null, true);
		app.PauseBtn = Node("PauseBtn", null, true, false);
		app.AchivementsBtn = Node("AchivementsBtn", null, true);
		app.Backbtn = Node("Backbtn", null, true, false);
		app.MenuBtn = Node("MenuBtn", null, true, false);
		app.MainContainer = Node("MainContainer");
		GameObject menuCamera = Node("MenuCamera", app.MainContainer);
		var stereoMenu = menuCamera.AddComponent<StereoManagerJS>();
		stereoMenu.Center = menuCamera.AddComponent<Camera>();
		stereoMenu.Left = Node("LeftEye", menuCamera).AddComponent<Camera>();
		stereoMenu.Right = Node("RightEye", menuCamera).AddComponent<Camera>();
		app.MenuModels = Node("MenuModels");
		for (int i = 0; i < 2; i++)
		{
			// The two gunship models stand side by side, at x 0 and 3, five units ahead.
			GameObject model = Mesh("Gunship" + i, app.MenuModels, new Vector3(i * 3, 0, 5), normal, false);
			var stereo = model.AddComponent<StereoObjectJS>();
			// The stereo clone is a child at zero offset, so it sits exactly on its model and
			// moves with it.
			stereo.clone = Mesh("Gunship" + i + " (Stereo Clone)", model, Vector3.zero, normal, false);
			stereo.Normal = normal;
			stereo.Red = red;
			stereo.Cyan = cyan;
			stereo.Magenta = Shader.Find("Magenta");
			stereo.Green = Shader.Find("Green");
		}
		// The scene and AppManager share one GameSetter; points is set after the component is
		// added, overwriting its default of 900.
		scene.Setter = app.gameSetter = Node("GameSetter").AddComponent<GameSetter>();
		app.gameSetter.points = points;
		GameObject achievements = Node("AchievementManager", null, true);
		scene.Achievements = achievements.AddComponent<AchievementManager>();
		// The Button sits on the same object as AchievementManager.
		scene.Achievements.AchievementsBtn = achievements.AddComponent<Button>();
		Node("Icon", achievements, true).AddComponent<Image>();
		scene.HighscoreText = Label("Highscore", null);
		scene.HighscoreText.gameObject.AddComponent<Highscore>().highscoreText = scene.HighscoreText;
		scene.Settings = Node("Settings").AddComponent<SettingsManager>();

		// Rocket and explosion
		GameObject explosion = Node("Explosion");
		explosion.AddComponent<DeleteAfter>();
		scene.RocketPrefab = Node("Rocket");
		// Program counts rockets in flight by this tag.
		scene.RocketPrefab.tag = "AIWarhead";
		// The explosion lies outside the rocket's hierarchy, so Instantiate leaves each copied
		// rocket pointing at the explosion prefab itself rather than at a copy.
		scene.RocketPrefab.AddComponent<AIWarhead>().explosion = explosion;

		// Soldier
		GameObject soldier = scene.SoldierPrefab = Node("Soldier");
		// The soldier prefab is tagged Player.
		soldier.tag = "Player";
		var ai = soldier.AddComponent<AIPlayer>();
		soldier.AddComponent<NavMeshAgent>();
		var box = soldier.AddComponent<BoxCollider>();
		// With center y 1 and size 2 the box spans heights 0 to 2 above the soldier's origin and
		// 0.5 to each side; a soldier standing at y 0 is hit by rays between y 0 and 2.
		box.center = new Vector3(0, 1, 0);
		box.size = new Vector3(1, 2, 1);
		GameObject body = Node("Model", soldier);
		var animation = body.AddComponent<Animation>();
		// Registers each placeholder clip under its own name in the soldier's Animation and
		// returns it, so AIPlayer's fields and Animation.Play(name) refer to the same clip.
		AnimationClip Clip(string name, float length)
		{
			var clip = new AnimationClip { name = name, length = length };
			animation.AddClip(clip, name);
			return clip;
		}
		ai.RunIdleAnim = Clip("RunIdle", 0.8f);
		ai.RunAimAnim = Clip("RunAim", 0.8f);
		ai.RunFireAnim = Clip("RunFire", 0.3f);
		ai.WalkIdleAnim = Clip("WalkIdle", 1.2f);
		ai.WalkAimAnim = Clip("WalkAim", 1.2f);
		ai.WalkFireAnim = Clip("WalkFire", 0.3f);
		ai.StandIdleAnim = Clip("StandIdle", 2f);
		ai.StandAimAnim = Clip("StandAim", 1f);
		ai.StandFireAnim = Clip("StandFire", 0.3f);
		ai.StandReloadAnim = Clip("StandReload", 1.5f);
		ai.AimUp = Clip("AimUp", 1f);
		// One Rigidbody each on Hips, Spine and Head under Model.
		foreach (string bone in new[] { "Hips", "Spine", "Head" })
			Node(bone, body).AddComponent<Rigidbody>();
		ai.nameTag = Node("NameTag", soldier).AddComponent<TextMesh>();
		// The name tag at 2.3 and the marker at 2.6 both sit above the 2-unit-tall collider.
		ai.nameTag.transform.localPosition = new Vector3(0, 2.3f, 0);
		ai.Marker = Node("Marker", soldier);
		ai.Marker.transform.localPosition = new Vector3(0, 2.6f, 0);
		ai.particleHolder = Node("Particles", soldier);
		Node("MuzzleFlash", ai.particleHolder).AddComponent<ParticleSystem>();
		// ShootLight and Stinger are plain objects that start inactive.
		ai.ShootLight = Node("ShootLight", soldier, false, false);
		ai.ShootLight.AddComponent<Light>();
		ai.Stinger = Node("Stinger", soldier, false, false);
		ai.Stinger.transform.localPosition = new Vector3(0.3f, 1.6f, 0);
		// The rocket prefab sits outside the soldier's hierarchy, so every copied soldier keeps
		// firing copies of that one prefab.
		ai.StingerRocket = scene.RocketPrefab;

		// Game
		GameObject game = scene.GamePrefab = app.GameManagerPrefab = Node("Game");
		var manager = game.AddComponent<GameManager>();
		manager.TotalAudio = game.AddComponent<AudioSource>();
		manager.voiceMan = game.AddComponent<VoiceManager>();
		manager.voiceMan.killVoices = new[] { Sound("GotHim"), Sound("TargetDown") };
		manager.EnemyHitSound = Sound("EnemyHit");
		// Makes team1 + team2 + 2 names: name i is Callsigns[i % 13], with i / 13 appended from i
		// = 13 on. With 4 + 4 that gives Alpha to Juliett; with 7 + 7 the sixteen names end
		// Alpha1, Bravo1, Charlie1.
		manager.randNames = Enumerable.Range(0, team1 + team2 + 2).Select(i => Callsigns[i % Callsigns.Length] + (i < Callsigns.Length ? "" : "" + i / Callsigns.Length)).ToArray();
		manager.Team1Numb = team1;
		manager.Team2Numb = team2;
		manager.AIPrefab = soldier;

		GameObject canvas = Node("GamePlayCanvas", game, true);
		// Hit and kill images start at alpha 0, invisible; the progress bars at 148 start fully
		// opaque.
		manager.HitImg = Picture("HitImg", canvas, 0);
		manager.KillImg = Picture("KillImg", canvas, 0);
		manager.Team1PointsUI = Label("Team1Points", canvas);
		manager.Team2PointsUI = Label("Team2Points", canvas);
		manager.TimeLeftUI = Label("TimeLeft", canvas);
		manager.Team1ProgUI = Picture("Team1Prog", canvas, 1);
		manager.Team2ProgUI = Picture("Team2Prog", canvas, 1);
		manager.pointDisplay = Node("PointDisplay", canvas, true).AddComponent<PointDisplay>();
		manager.pointDisplay.pointTxt = Label("PointText", manager.pointDisplay.gameObject);
		manager.pointDisplay.pointTxt.gameObject.AddComponent<Animation>();
		manager.pointDisplay.bubbleText = new AnimationClip { name = "BubbleText", length = 1f };
		GameObject alert = Node("MissileAlert", canvas, true);
		alert.AddComponent<AudioSource>();
		// The alert sprite starts inactive inside an active MissileAlert object.
		alert.AddComponent<MissileAlert>().missleAlertSprite = Node("MissileAlertSprite", alert, true, false);

		// The scoreboard and its children are built first and hidden last; Program runs frames
		// until it becomes active again.
		GameObject board = manager.ScoreboardCanvas = Node("ScoreboardCanvas", game, true);
		Label("FinalTeam1Points", board);
		Label("FinalTeam2Points", board);
		Node("Team1Scores", board, true);
		Node("Team2Scores", board, true);
		board.SetActive(false);
		// The score rows have no parent: they stay standalone and become prefabs at 218.
		manager.PlayerTeam1Score = ScoreRow("PlayerTeam1Score");
		manager.PlayerTeam2Score = ScoreRow("PlayerTeam2Score");

		GameObject sun = Node("Sun", game);
		sun.AddComponent<AutoRotate>();

		GameObject gameplay = Node("Gameplay", game);
		// The gunship view sits 60 up and 45 back, pitched 50 degrees down; its forward ray (0,
		// -0.77, 0.64) reaches height 0 after about 78 units, at z of about 5, near the middle of
		// the map.
		gameplay.transform.localPosition = new Vector3(0, 60, -45);
		gameplay.transform.localRotation = Quaternion.Euler(50, 0, 0);
		gameplay.AddComponent<AudioSource>();
		var health = gameplay.AddComponent<PlayerHealth>();
		health.healthProgressBar = Picture("HealthBar", canvas, 1);
		health.brockenGlass = Picture("BrokenGlass", canvas, 0);
		health.offlineLabel = Label("OfflineLabel", canvas);
		health.gunshipHit = Sound("GunshipHit");
		// The sun object carries both the rotator and the light whose reference PlayerHealth
		// holds.
		health.worldLight = sun.AddComponent<Light>();
		GameObject gunship = Node("GunshipCamera", gameplay);
		// Camera.main looks for this tag and returns the Center camera added on the next lines.
		gunship.tag = "MainCamera";
		var stereoGame = gunship.AddComponent<StereoManager>();
		stereoGame.Center = gunship.AddComponent<Camera>();
		stereoGame.Left = Node("LeftEye", gunship).AddComponent<Camera>();
		stereoGame.Right = Node("RightEye", gunship).AddComponent<Camera>();
		gunship.AddComponent<CameraRotator>();
		gunship.AddComponent<CameraShake>();
		gunship.AddComponent<AudioSource>();
		var guns = gunship.AddComponent<AudioManager>();
		guns.fire = new[] { Sound("Gatling"), Sound("Bofors"), Sound("Howitzer") };
		guns.reloaded = Sound("Reloaded");

		GameObject tips = Node("BattleTipps", game);
		// Three tips, each a UI child that starts inactive.
		tips.AddComponent<BattleTipManager>().tips = Enumerable.Range(0, 3).Select(i => Node("Tip" + i, tips, true, false)).ToArray();

		// The map: ground and cover, spawn points and waypoints.
		GameObject map = stereoGame.activeMap = Node("Map", game);
		map.tag = "Map_Obj";
		map.AddComponent<MapInition>();
		// Ground and cover get colliders; the stub's raycast treats a MeshCollider as a unit box
		// at its object, so the ground blocks rays between heights -1.5 and -0.5.
		Mesh("Ground", map, new Vector3(0, -1, 0), normal, true);
		foreach (Vector3 at in new[] { new Vector3(-5, 0, 2), new Vector3(5, 0, -2), new Vector3(0, 0, 6) })
			Mesh("Cover", map, at, normal, true);
		// Places one child of the map per position, each named and tagged with the tag so it can
		// be found by tag.
		void Points(string tag, params Vector3[] places)
		{
			foreach (Vector3 at in places)
			{
				GameObject point = Node(tag, map);
				point.tag = tag;
				point.transform.localPosition = at;
			}
		}
		// Four spawns per team, at x -9 to 9 in steps of 6, on opposite edges at z -22 and z 22.
		Points("Team1Spawns", new Vector3(-9, 0, -22), new Vector3(-3, 0, -22), new Vector3(3, 0, -22), new Vector3(9, 0, -22));
		Points("Team2Spawns", new Vector3(-9, 0, 22), new Vector3(-3, 0, 22), new Vector3(3, 0, 22), new Vector3(9, 0, 22));
		// Respawns draw from PlayerSpawns until one is 2 units clear of every other player: a ring with a point to spare for each.
		int ring = 2 * (team1 + team2) + 4;
		// Spreads ring points evenly on a circle of radius 18. With 4 + 4 soldiers, ring is 20, so
		// the points are 18 degrees apart; point 5 turns (0, 0, 18) by 90 degrees, to (18, 0, 0).
		Points("PlayerSpawns", Enumerable.Range(0, ring).Select(i => Quaternion.Euler(0, i * 360f / ring, 0) * new Vector3(0, 0, 18)).ToArray());
		// Six waypoints spread across the map.
		Points("Waypoints", new Vector3(-12, 0, 0), new Vector3(12, 0, 0), new Vector3(0, 0, -10), new Vector3(0, 0, 12), new Vector3(-8, 0, 14), new Vector3(8, 0, -14));

		// Done last, so everything else (menu, settings, highscore) stays in the scene while these
		// are taken out of it and used only as templates.
		foreach (GameObject prefab in new[] { explosion, scene.RocketPrefab, soldier, game, manager.PlayerTeam1Score, manager.PlayerTeam2Score })
			Engine.MakePrefab(prefab);
		return scene;
	}

	/// <summary>
	/// Parented nodes get zero local position, identity rotation and unit scale so they sit exactly
	/// on their parent; activity is set last, after parenting.
	/// </summary>
	static GameObject Node(string name, GameObject parent = null, bool ui = false, bool active = true)
	{
		var node = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
		if (parent != null)
		{
			node.transform.parent = parent.transform;
			node.transform.localPosition = Vector3.zero;
			node.transform.localRotation = Quaternion.identity;
			node.transform.localScale = Vector3.one;
		}
		node.SetActive(active);
		return node;
	}

	static Text Label(string name, GameObject parent) => Node(name, parent, true).AddComponent<Text>();

	/// <summary>
	/// Alpha 0 hides an image while keeping it in place; 1 shows it fully.
	/// </summary>
	static Image Picture(string name, GameObject parent, float alpha)
	{
		var image = Node(name, parent, true).AddComponent<Image>();
		image.color = new Color(1, 1, 1, alpha);
		return image;
	}

	/// <summary>
	/// A clip with a name and nothing else.
	/// </summary>
	static AudioClip Sound(string name) => new AudioClip { name = name };

	/// <summary>
	/// One empty mesh, named like the node, serves both the filter and, when collider is true, the
	/// MeshCollider; the material carries the same name.
	/// </summary>
	public static GameObject Mesh(string name, GameObject parent, Vector3 position, Shader shader, bool collider)
	{
		GameObject node = Node(name, parent);
		node.transform.localPosition = position;
		var mesh = new Mesh { name = name };
		node.AddComponent<MeshFilter>().sharedMesh = mesh;
		node.AddComponent<MeshRenderer>().sharedMaterial = new Material(shader) { name = name };
		if (collider)
			node.AddComponent<MeshCollider>().sharedMesh = mesh;
		return node;
	}

	/// <summary>
	/// Builds a standalone UI row with five Text labels; Program reads each score line by these
	/// column names.
	/// </summary>
	static GameObject ScoreRow(string name)
	{
		GameObject row = Node(name, null, true);
		foreach (string column in new[] { "Rang", "Name", "Score", "Kills", "Deaths" })
			Label(column, row);
		return row;
	}
}
