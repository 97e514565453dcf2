// Stand-in for the Unity engine's built-in components and assets (UnityEngine): cameras, lights, sound,
// rendering, colliders and raycasts, rigidbodies, animation. Art is blank: assets are names and lengths.
// Not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public int cullingMask = -1;

		/// <summary>The first enabled camera on an active object tagged MainCamera.</summary>
		public static Camera main => Engine.Live().Where(g => g.tag == "MainCamera")
			.Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => !(c is null) && c.enabled);
	}

	public class Light : Behaviour { }

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public float volume = 1;
		/// <summary>What PlayOneShot played, in order.</summary>
		public List<AudioClip> playedClips = new List<AudioClip>();

		public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);
		/// <summary>
		/// The clip is only recorded and volumeScale is ignored in this stub; Unity plays the
		/// sound.
		/// </summary>
		public void PlayOneShot(AudioClip clip, float volumeScale) => playedClips.Add(clip);
		internal override void Copied() => playedClips = new List<AudioClip>();
	}

	public static class AudioListener
	{
		public static float volume = 1;
	}

	public class Shader : Object
	{
		/// <summary>
		/// Any name gives a new shader in this stub, unlike Unity, whose Shader.Find returns null
		/// for a shader it cannot find.
		/// </summary>
		public static Shader Find(string name) => new Shader { name = name };
	}

	public class Material : Object
	{
		public Shader shader;
		public Color color = Color.white;

		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { shader = source.shader; color = source.color; name = source.name; }
	}

	public class Mesh : Object { }

	public class Renderer : Component
	{
		Material[] shared = new Material[0];
		bool own;

		public Material sharedMaterial { get => shared.FirstOrDefault(); set => shared = new[] { value }; }

		// The first read makes this renderer's own copy and returns it from then on.
		public Material material
		{
			get { MakeOwn(); return shared.FirstOrDefault(); }
			set { shared = new[] { value }; own = true; }
		}

		public Material[] materials
		{
			get { MakeOwn(); return (Material[])shared.Clone(); }
			set { shared = (Material[])value.Clone(); own = true; }
		}

		void MakeOwn()
		{
			if (!own)
				shared = shared.Select(m => m is null ? null : new Material(m)).ToArray();
			own = true;
		}

		internal override void Copied() => own = false;
	}

	public class MeshRenderer : Renderer { }

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		public Mesh mesh { get => sharedMesh; set => sharedMesh = value; }
	}

	public class Collider : Component
	{
		public bool enabled = true;

		// Any collider but a box is a unit box at its object.
		internal virtual void Box(out Vector3 center, out Vector3 half)
		{
			center = transform.position;
			half = Vector3.one * 0.5f;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal override void Box(out Vector3 middle, out Vector3 half)
		{
			// Rotation is ignored: the box stays aligned with the world axes in this stub, unlike
			// Unity, where a box collider turns with its object.
			Vector3 scale = transform.lossyScale;
			middle = transform.position + Vector3.Scale(scale, center);
			Vector3 s = Vector3.Scale(scale, size) * 0.5f;
			half = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
		}
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;
		public Transform transform => collider.transform;
	}

	public static class Physics
	{
		/// <summary>The nearest enabled collider the ray crosses within maxDistance, skipping any
		/// whose box holds the ray's origin.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default;
			Vector3 d = direction.normalized;
			if (d == Vector3.zero)
				return false;
			float best = float.PositiveInfinity;
			foreach (Collider c in Engine.colliders)
			{
				if (!c.enabled || !Engine.Alive(c))
					continue;
				c.Box(out Vector3 center, out Vector3 half);
				float near = 0, far = float.PositiveInfinity;
				bool inside = true, miss = false;
				for (int axis = 0; axis < 3 && !miss; axis++)
				{
					float o = Axis(origin, axis), v = Axis(d, axis), lo = Axis(center, axis) - Axis(half, axis), hi = Axis(center, axis) + Axis(half, axis);
					inside &= o >= lo && o <= hi;
					if (Math.Abs(v) < 1e-9f)
					{
						miss = o < lo || o > hi;
						continue;
					}
					float t1 = (lo - o) / v, t2 = (hi - o) / v;
					near = Math.Max(near, Math.Min(t1, t2));
					far = Math.Min(far, Math.Max(t1, t2));
					miss = near > far;
				}
				if (miss || inside || near > maxDistance || near >= best)
					continue;
				best = near;
				hitInfo = new RaycastHit { point = origin + d * near, distance = near, collider = c };
			}
			return !float.IsPositiveInfinity(best);
		}

		static float Axis(Vector3 v, int axis) => axis == 0 ? v.x : axis == 1 ? v.y : v.z;
	}

	public enum RigidbodyConstraints { None = 0 }

	public class Rigidbody : Component
	{
		public bool isKinematic;
		/// <summary>
		/// Nothing moves these bodies in this stub: velocity and gravity are never applied, unlike
		/// Unity's physics.
		/// </summary>
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public RigidbodyConstraints constraints;
	}

	public class AnimationClip : Object
	{
		public float length;
	}

	public class Animation : Behaviour
	{
		Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
		public AnimationClip clip;
		string playing;
		double end;

		public void AddClip(AnimationClip clip, string newName) => clips[newName] = clip;

		public bool Play() => clip != null && Begin(clip.name, clip);
		public bool Play(string animation) => clips.TryGetValue(animation, out AnimationClip c) && Begin(animation, c);
		/// <summary>
		/// The clip starts at once and fadeLength is ignored in this stub; Unity blends between the
		/// clips over that time.
		/// </summary>
		public void CrossFade(string animation, float fadeLength) => Play(animation);

		// A clip plays until its length has passed in scaled time.
		public bool isPlaying => playing != null && Time.clock < end;
		public bool IsPlaying(string name) => playing == name && isPlaying;

		bool Begin(string name, AnimationClip c)
		{
			playing = name;
			end = Time.clock + c.length;
			return true;
		}

		internal override void Copied() => clips = new Dictionary<string, AnimationClip>(clips);
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying;
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
	}

	public class TextMesh : Component
	{
		public string text;
	}

	public class TerrainData : Object { }

	public class Terrain : Behaviour
	{
		public TerrainData terrainData;
	}
}
