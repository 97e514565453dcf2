using UnityEngine;
using UnityEngine.AI;
using System.Collections.Generic;

/// <summary>
/// Runs before other scripts, so sources register in OnEnable before anything collects them.
/// </summary>
[DefaultExecutionOrder(-200)]
// Tag NavMeshSurface to be collected
public class NavMeshSourceTag : MonoBehaviour
{
	// Global containers for gathering geometry sources
	// Using statics avoids per surface allocations and volatile lists
	public static List<MeshFilter> m_Meshes = new List<MeshFilter>();
	public static List<Terrain> m_Terrains = new List<Terrain>();

	/// <summary>
	/// Registration follows the enabled state, so disabled objects drop out of the next collection.
	/// </summary>
	void OnEnable()
	{
		MeshFilter filter = GetComponent<MeshFilter>();
		if (filter != null)
			m_Meshes.Add(filter);

		Terrain terrain = GetComponent<Terrain>();
		if (terrain != null)
			m_Terrains.Add(terrain);
	}

	void OnDisable()
	{
		MeshFilter filter = GetComponent<MeshFilter>();
		if (filter != null)
			m_Meshes.Remove(filter);

		Terrain terrain = GetComponent<Terrain>();
		if (terrain != null)
			m_Terrains.Remove(terrain);
	}

	// Collect all sources
	public static void Collect(ref List<NavMeshBuildSource> sources)
	{
		// The list is cleared and refilled on every call, so callers get only the currently
		// registered sources.
		sources.Clear();

		for (int i = 0; i < m_Meshes.Count; ++i)
		{
			MeshFilter filter = m_Meshes[i];
			// Destroyed components compare equal to null in Unity, so stale entries are skipped
			// rather than used.
			if (filter == null)
				continue;

			Mesh mesh = filter.sharedMesh;
			if (mesh == null)
				continue;

			var src = new NavMeshBuildSource();
			src.shape = NavMeshBuildSourceShape.Mesh;
			src.sourceObject = mesh;
			src.transform = filter.transform.localToWorldMatrix;
			// Every source is given area 0, the default walkable area.
			src.area = 0;
			sources.Add(src);
		}

		for (int i = 0; i < m_Terrains.Count; ++i)
		{
			Terrain terrain = m_Terrains[i];
			if (terrain == null)
				continue;

			var src = new NavMeshBuildSource();
			src.shape = NavMeshBuildSourceShape.Terrain;
			src.sourceObject = terrain.terrainData;

			// Terrain system only supports translation - so we pass translation only to back-end
			src.transform = Matrix4x4.TRS(terrain.transform.position, Quaternion.identity, Vector3.one);
			src.area = 0;
			sources.Add(src);
		}
	}
}
