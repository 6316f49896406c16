using System.Collections.Generic;
using com.torvinex.utils;
using UnityEngine;

/// <summary>
/// Keeps copies of prefabs ready to be shown, asleep (inactive) under its own object. TryGet wakes a
/// copy of the prefab (or makes one when none sleeps; in debug mode that is logged), Release puts it
/// back to sleep. The pooled object's IPoolableGameObject parts are told at each.
/// </summary>
public class GameObjectPool : MonoBehaviour
{
	private static bool isDebug;

	private readonly Dictionary<GameObject, Stack<PooledGameObject>> sleeping = new Dictionary<GameObject, Stack<PooledGameObject>>();

	public static void SetIsDebug(bool debug)
	{
		isDebug = debug;
	}

	/// <summary>Makes count sleeping copies of the prefab.</summary>
	public void PrePool(GameObject prefab, int count)
	{
		for (int i = 0; i < count; i++)
		{
			Sleep(Make(prefab));
		}
	}

	public PooledGameObject TryGet(GameObject prefab, Transform parent)
	{
		if (prefab == null)
		{
			return null;
		}
		Stack<PooledGameObject> stack;
		PooledGameObject pooled = null;
		while (pooled == null && sleeping.TryGetValue(prefab, out stack) && stack.Count > 0)
		{
			pooled = stack.Pop();
		}
		if (pooled == null)
		{
			if (isDebug)
			{
				Logger.DebugCh("Pool", "No sleeping", prefab.name, "- made one");
			}
			pooled = Make(prefab);
		}
		pooled.transform.SetParent(parent, false);
		pooled.gameObject.SetActive(true);
		foreach (var poolable in pooled.GetComponentsInChildren<IPoolableGameObject>(true))
		{
			poolable.OnPoolAwake();
		}
		return pooled;
	}

	/// <summary>Wakes a copy of the prefab at the path at the position (an explosion, an impact); nothing when the path names none.</summary>
	public void SpawnAt(string prefabPath, Vector3 position, Transform parent)
	{
		var pooled = TryGet(ResourceCache.Load<GameObject>(prefabPath), parent);
		if (pooled != null)
		{
			pooled.transform.position = position;
		}
	}

	private PooledGameObject Make(GameObject prefab)
	{
		var copy = Instantiate(prefab, transform, false);
		copy.SetActive(false);
		var pooled = copy.AddMissingComponent<PooledGameObject>();
		pooled.Pool = this;
		pooled.Prefab = prefab;
		return pooled;
	}

	private void Sleep(PooledGameObject pooled)
	{
		pooled.gameObject.SetActive(false);
		pooled.transform.SetParent(transform, false);
		Stack<PooledGameObject> stack;
		if (!sleeping.TryGetValue(pooled.Prefab, out stack))
		{
			stack = new Stack<PooledGameObject>();
			sleeping[pooled.Prefab] = stack;
		}
		stack.Push(pooled);
	}

	/// <summary>Puts a pooled object back to sleep; an object no pool made is destroyed.</summary>
	public static void Release(GameObject gameObject)
	{
		if (gameObject == null)
		{
			return;
		}
		var pooled = gameObject.GetComponent<PooledGameObject>();
		if (pooled == null || pooled.Pool == null)
		{
			Destroy(gameObject);
			return;
		}
		if (!gameObject.activeSelf)
		{
			return;
		}
		foreach (var poolable in gameObject.GetComponentsInChildren<IPoolableGameObject>(true))
		{
			poolable.OnPoolSleep();
		}
		pooled.Pool.Sleep(pooled);
	}

	public static void Release(IPoolableGameObject poolable)
	{
		if (poolable != null)
		{
			Release(poolable.gameObject);
		}
	}
}

/// <summary>The mark of an object a GameObjectPool made: its pool and prefab.</summary>
public class PooledGameObject : MonoBehaviour
{
	public GameObjectPool Pool;
	public GameObject Prefab;

	public void Release()
	{
		GameObjectPool.Release(gameObject);
	}
}
