using System.Collections.Generic;
using UnityEngine;

/// <summary>The prefabs loaded by name (such as an environment's map sprites), kept until removed.</summary>
public class PrefabDatabase : Singleton<PrefabDatabase>
{
	private Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

	public GameObject GetPrefab(string prefabName)
	{
		GameObject prefab;
		if (!prefabs.TryGetValue(prefabName, out prefab))
		{
			prefab = Resources.Load<GameObject>(prefabName);
			prefabs[prefabName] = prefab;
		}
		return prefab;
	}

	public void RemovePrefab(string prefabName)
	{
		prefabs.Remove(prefabName);
	}
}
