using UnityEngine;

/// <summary>A set of prefabs to have ready in a pool before a race: Count sleeping copies of each.</summary>
public class PoolPrewarmer : MonoBehaviour
{
	public GameObject[] Prefabs;
	public int Count = 5;

	public void Prewarm(GameObjectPool pool)
	{
		foreach (var prefab in Prefabs)
		{
			pool.PrePool(prefab, Count);
		}
	}
}
