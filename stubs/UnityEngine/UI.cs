// Stand-in for Unity's UI (UnityEngine.UI) and navigation (UnityEngine.AI): the members the game's
// scripts use. The agent really moves; nothing is drawn. Not Unity's code.
namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
	}

	public class Image : Graphic { }

	public class Text : Graphic
	{
		public string text = string.Empty;
	}

	public class Button : Behaviour
	{
		public bool interactable = true;
	}
}

namespace UnityEngine.AI
{
	/// <summary>While enabled and given a destination, moves its object straight there at speed per
	/// scaled second without overshooting, facing where it goes.</summary>
	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f;
		Vector3 target;
		bool moving;

		public Vector3 destination
		{
			get => moving ? target : transform.position;
			set { target = value; moving = true; }
		}

		internal void Move()
		{
			if (!moving)
				return;
			Vector3 way = target - transform.position;
			float step = speed * Time.deltaTime;
			if (way.magnitude <= step)
			{
				transform.position = target;
				moving = false;
			}
			else
				transform.position += way.normalized * step;
			var flat = new Vector3(way.x, 0, way.z);
			if (flat != Vector3.zero)
				transform.LookAt(transform.position + flat);
		}
	}

	public enum NavMeshBuildSourceShape { Mesh, Terrain }

	public struct NavMeshBuildSource
	{
		public NavMeshBuildSourceShape shape;
		public Object sourceObject;
		public Matrix4x4 transform;
		public int area;
	}
}
