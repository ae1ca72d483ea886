using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pool of copies for the objects the board makes and drops all the time (minerals, burn clouds).
/// A copy given back is hidden and kept; the next request for the same prefab reuses it instead
/// of instantiating a new one. Copies destroyed with their scene are skipped.
/// </summary>
public static class GameObjectPoolManager
{
	// Hidden copies ready for reuse, by prefab.
	private static Dictionary<GameObject, Stack<GameObject>> pool = new Dictionary<GameObject, Stack<GameObject>>();
	// Prefab of every copy made here.
	private static Dictionary<GameObject, GameObject> prefabOfCopy = new Dictionary<GameObject, GameObject>();

	/// <summary>
	/// Returns an active copy of pPrefab, with no parent, at the prefab's scale and rotation.
	/// </summary>
	public static GameObject getObject(GameObject pPrefab)
	{
		GameObject copy = null;
		Stack<GameObject> freeCopies;
		if (pool.TryGetValue(pPrefab, out freeCopies))
		{
			while (copy == null && freeCopies.Count > 0)
			{
				copy = freeCopies.Pop();
			}
		}

		if (copy == null)
		{
			copy = Object.Instantiate(pPrefab);
			prefabOfCopy[copy] = pPrefab;
		}
		else
		{
			copy.transform.localScale = pPrefab.transform.localScale;
			copy.transform.rotation = pPrefab.transform.rotation;
			copy.SetActive(true);
		}
		return copy;
	}

	public static CloudGFX getCloud(CloudGFX pPrefab)
	{
		return getObject(pPrefab.gameObject).GetComponent<CloudGFX>();
	}

	public static void DestroyCloud(CloudGFX pCloud)
	{
		Destroy(pCloud.gameObject);
	}

	/// <summary>
	/// Gives a copy back to the pool: its tweens stop, the physics a dropped element got is
	/// removed, and it is hidden. An object that did not come from the pool is destroyed.
	/// </summary>
	public static void Destroy(GameObject pObject)
	{
		if (pObject == null)
		{
			return;
		}
		GameObject prefab;
		if (!prefabOfCopy.TryGetValue(pObject, out prefab) || prefab == null)
		{
			prefabOfCopy.Remove(pObject);
			Object.Destroy(pObject);
			return;
		}

		iTween.Stop(pObject);
		Object.Destroy(pObject.GetComponent<Rigidbody2D>());
		pObject.transform.parent = null;
		pObject.SetActive(false);

		Stack<GameObject> freeCopies;
		if (!pool.TryGetValue(prefab, out freeCopies))
		{
			freeCopies = new Stack<GameObject>();
			pool[prefab] = freeCopies;
		}
		if (!freeCopies.Contains(pObject))
		{
			freeCopies.Push(pObject);
		}
	}
}
