using System.Collections.Generic;
using UnityEngine;
using VelvoMex;

/// <summary>
/// Hands out copies of the prefabs under Resources and keeps the returned ones for reuse. A
/// returned object is deactivated and moved under this manager, so it leaves its old parent and
/// outlives scene changes.
/// </summary>
public class ObjectPoolManager : MonobehaviourSingleton<ObjectPoolManager>
{
	readonly Dictionary<string, List<GameObject>> pools = new Dictionary<string, List<GameObject>>();
	readonly Dictionary<GameObject, string> origins = new Dictionary<GameObject, string>();

	/// <summary>
	/// A kept copy of the prefab if there is one, otherwise a new one; active either way.
	/// </summary>
	public T GetObjectComponent<T>(string prefabPath) where T : Component
	{
		List<GameObject> pool;
		if (pools.TryGetValue(prefabPath, out pool))
		{
			while (pool.Count > 0)
			{
				GameObject go = pool[pool.Count - 1];
				pool.RemoveAt(pool.Count - 1);
				// A kept copy may have been destroyed with a parent it was given meanwhile.
				if (go == null)
					continue;
				go.SetActive(true);
				return go.GetComponent<T>();
			}
		}
		return GetNewObjectComponent<T>(prefabPath);
	}

	public T GetNewObjectComponent<T>(string prefabPath) where T : Component
	{
		T obj = Instantiate(Resources.Load<T>(prefabPath));
		obj.transform.SetParent(transform, false);
		origins[obj.gameObject] = prefabPath;
		obj.gameObject.SetActive(true);
		return obj;
	}

	public void Return<T>(T obj) where T : Component
	{
		Return(obj.gameObject);
	}

	/// <summary>
	/// Objects that did not come from here are only deactivated and moved; they are not handed
	/// out again.
	/// </summary>
	public void Return(GameObject go)
	{
		go.SetActive(false);
		go.transform.SetParent(transform, false);

		string path;
		if (!origins.TryGetValue(go, out path))
			return;
		List<GameObject> pool;
		if (!pools.TryGetValue(path, out pool))
			pools.Add(path, pool = new List<GameObject>());
		if (!pool.Contains(go))
			pool.Add(go);
	}
}
