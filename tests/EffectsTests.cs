using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;
using static Scene;

// Sounds, missile alert, camera aim and shake, sun, timed removal, ragdoll, NavMesh
// sources and the red/cyan view.
public class EffectsTests
{
	[Fact]
	public void GunSounds_PlayEachGunButTheSilentOneAndTheReload()
	{
		Game();
		GameObject gunship = Camera.main.gameObject;
		var sounds = gunship.GetComponent<AudioManager>();
		// Gun 2 adds no clip, so the expected list holds only fire[1] and then the reload clip, in
		// call order.
		gunship.SendMessage("fireSound", 1);
		gunship.SendMessage("fireSound", 2);
		gunship.SendMessage("reloadedSound", 0);
		Assert.Equal(new[] { sounds.fire[1], sounds.reloaded }, gunship.GetComponent<AudioSource>().playedClips);
	}

	[Fact]
	public void MissileAlert_BlinksAndSoundsWhileAWarheadFliesWithoutFlares()
	{
		Game();
		var alert = Get<MissileAlert>("MissileAlert");
		var sound = alert.GetComponent<AudioSource>();
		new GameObject("Warhead") { tag = "AIWarhead" };
		GameScene.Frames(1);
		Assert.Equal(0.45f, sound.volume);
		// After one frame the warning sound is already at 0.45, but the sprite is still hidden; it
		// only shows within the following 1.05 s.
		Assert.False(alert.missleAlertSprite.activeSelf);
		Seconds(1.05f);
		Assert.True(alert.missleAlertSprite.activeSelf);
		// A live object tagged Flares silences the sound and hides the sprite, even though the
		// warhead still exists.
		new GameObject("Flare") { tag = "Flares" };
		GameScene.Frames(1);
		Assert.Equal(0f, sound.volume);
		Assert.False(alert.missleAlertSprite.activeSelf);
	}

	[Fact]
	public void CameraAim_FollowsInputWithinTenDegrees()
	{
		Game();
		Transform camera = Camera.main.transform;
		CrossPlatformInputManager.SetAxis("Horizontal", 100);
		CrossPlatformInputManager.SetAxis("Vertical", 100);
		GameScene.Frames(1);
		// With both axes at 100, the first frame turns 6 degrees each way: yaw 6 and pitch -6,
		// which eulerAngles reports in 0..360 as 354.
		Assert.Equal(new Vector3(354, 6, 0), camera.localEulerAngles);
		GameScene.Frames(1);
		// A second 6-degree step would reach 12, so 10 shows the clamp; 350 is -10 in 0..360 form.
		Assert.Equal(new Vector3(350, 10, 0), camera.localEulerAngles);
		CrossPlatformInputManager.SetAxis("Horizontal", -100);
		CrossPlatformInputManager.SetAxis("Vertical", -100);
		// Going from pitch -10 and yaw 10 to pitch 10 and yaw -10 is 20 degrees: three frames give
		// 18, and the fourth stops at the clamp.
		GameScene.Frames(4);
		Assert.Equal(new Vector3(10, 350, 0), camera.localEulerAngles);
	}

	[Fact]
	public void CameraShake_OffsetsThenReturnsToRest()
	{
		Game();
		var shake = Camera.main.GetComponent<CameraShake>();
		Vector3 rest = shake.transform.localPosition;
		shake.shakeDuration = 0.5f;
		GameScene.Frames(1);
		Assert.NotEqual(rest, shake.transform.localPosition);
		Assert.InRange(Vector3.Distance(rest, shake.transform.localPosition), 0, 0.7f);
		// With the first frame this makes 0.54 s, past the 0.5 s duration, so the shake has ended
		// and the camera is back at rest.
		Seconds(0.52f);
		Assert.Equal(rest, shake.transform.localPosition);
		Assert.Equal(0, shake.shakeDuration);
	}

	[Fact]
	public void Sun_TurnsThreeDegreesPerScaledSecond()
	{
		Game();
		Transform sun = GameObject.Find("Sun").transform;
		float before = sun.localEulerAngles.y;
		Seconds(1);
		Assert.Equal(before - 3, sun.localEulerAngles.y, 2);
		// BeginFrame sets deltaTime to 0.02 times timeScale, so at 0 a second of frames leaves the
		// sun's angle unchanged.
		Time.timeScale = 0;
		Seconds(1);
		Assert.Equal(before - 3, sun.localEulerAngles.y, 2);
	}

	[Fact]
	public void TimedRemoval_DestroysAfterItsLifetime()
	{
		Engine.Reset();
		var decal = new GameObject("Decal");
		decal.AddComponent<DecalDestroyer>().lifeTime = 1;
		var explosion = new GameObject("Explosion");
		explosion.AddComponent<DeleteAfter>();
		Seconds(0.7f);
		// These comparisons use Object's overloaded ==, so a destroyed object compares equal to
		// null.
		Assert.True(decal != null && explosion != null);
		// The explosion goes between 0.7 and 0.8 s on DeleteAfter's own default, while the decal's
		// lifeTime of 1 keeps it past 0.8 s.
		Seconds(0.1f);
		Assert.True(decal != null && explosion == null);
		// By 1.1 s in all, the decal's 1 s lifetime has run out.
		Seconds(0.3f);
		Assert.True(decal == null);
	}

	[Fact]
	public void Ragdoll_TakesOverOnceTheAnimationEnds()
	{
		Engine.Reset();
		var body = new GameObject("Body");
		var animation = body.AddComponent<Animation>();
		animation.AddClip(new AnimationClip { name = "Die", length = 0.5f }, "Die");
		animation.Play("Die");
		for (int i = 0; i < 2; i++)
		{
			var bone = new GameObject("Bone" + i);
			bone.transform.parent = body.transform;
			bone.AddComponent<Rigidbody>();
			bone.AddComponent<BoxCollider>();
		}
		var dead = body.AddComponent<BeDead>();
		// The bones are gathered before the first frame, so both asserts below read the same two
		// Rigidbody components.
		Rigidbody[] bones = body.GetComponentsInChildren<Rigidbody>();
		GameScene.Frames(1);
		Assert.True(bones.All(b => b.isKinematic && !b.GetComponent<Collider>().enabled));
		// The Die clip lasts 0.5 s: at about 0.42 s in all the body is not yet dead, and at about
		// 0.62 s it is, with physics and colliders back on.
		Seconds(0.4f);
		Assert.False(dead.alreadyDead);
		Seconds(0.2f);
		Assert.True(dead.alreadyDead);
		Assert.True(bones.All(b => !b.isKinematic && b.GetComponent<Collider>().enabled));
	}

	[Fact]
	public void NavMeshSources_AreTheMapMeshesWhileTheMapExists()
	{
		NavMeshSourceTag.m_Meshes.Clear();
		GameManager game = Game();
		GameObject map = GameObject.FindWithTag("Map_Obj");
		Assert.All(map.GetComponentsInChildren<Transform>(), t => Assert.NotNull(t.GetComponent<NavMeshSourceTag>()));
		MeshFilter[] filters = map.GetComponentsInChildren<MeshFilter>();
		// The list starts with one default entry, so the exact sequence match below shows that
		// Collect replaces the list rather than appending to it.
		var sources = new List<NavMeshBuildSource> { new NavMeshBuildSource() };
		NavMeshSourceTag.Collect(ref sources);
		Assert.Equal(filters.Select(f => f.sharedMesh), sources.Select(s => s.sourceObject));
		Assert.All(sources, s => Assert.Equal(NavMeshBuildSourceShape.Mesh, s.shape));
		Vector3 ground = filters[0].transform.position;
		// The fourth column of the source matrix holds the mesh's world position, since
		// Matrix4x4.TRS writes the position there.
		Assert.Equal(ground, new Vector3(sources[0].transform[0, 3], sources[0].transform[1, 3], sources[0].transform[2, 3]));
		game.DestroyGame();
		GameScene.Frames(1);
		NavMeshSourceTag.Collect(ref sources);
		Assert.Empty(sources);
	}

	[Fact]
	public void RedCyanView_GivesTheMapCyanOriginalsAndRedClonesAndTurnsOnTheEyes()
	{
		Menu().Play();
		// A stereo object with no clone, switched first, and a map mesh with no collider.
		Shader standard = Shader.Find("Standard");
		// This mesh has a StereoObject but no clone, and it is switched in the same frame as the
		// map.
		GameScene.Mesh("Lone", null, Vector3.zero, standard, false).AddComponent<StereoObject>().Cyan = Shader.Find("Cyan");
		GameScene.Mesh("Bare", GameObject.FindWithTag("Map_Obj"), Vector3.zero, standard, false);
		GameScene.Frames(1);
		// The map mesh gets the cyan shader even without a collider.
		Assert.Equal("Anaglyph/DontUseThisShaders/cyanTransAlpha", GameObject.Find("Bare").GetComponent<Renderer>().material.shader.name);
		GameObject ground = GameObject.Find("Ground");
		GameObject clone = ground.transform.Find("Ground (Stereo Clone)").gameObject;
		Assert.Equal("Anaglyph/DontUseThisShaders/cyanTransAlpha", ground.GetComponent<Renderer>().material.shader.name);
		Assert.Equal("Anaglyph/DontUseThisShaders/redTransAlpha", clone.GetComponent<Renderer>().material.shader.name);
		// The red clone is a child of the ground named with the "(Stereo Clone)" suffix, and it
		// sits at the ground's world position.
		Assert.Equal(ground.transform.position, clone.transform.position);
		var stereo = Camera.main.GetComponent<StereoManager>();
		Assert.True(stereo.Left.enabled && stereo.Right.enabled);
		Assert.Equal(new Vector3(0.02f, 0, 0), stereo.Right.transform.localPosition);
		// ~(1 << 9) has every bit set except bit 9, so the centre camera draws every layer but
		// layer 9.
		Assert.Equal(~(1 << 9), stereo.Center.cullingMask);
	}
}
