/*
 * Shows a drone: MakeView loads its template prefab, takes a pooled copy under the parent and
 * ticks it once. Tick sizes it and places it at the runner's position and distance. Destroy spawns
 * the explosion, then releases the view, whose sleep hook clears Model.
 */
using com.torvinex.utils;
using UnityEngine;

/// <summary>Shows a drone beside its vehicle, worldSize tall; when the drone goes it explodes and is pooled again.</summary>
public class DroneView : MonoBehaviour, ITickable, IPoolableGameObject
{
	public DroneModel Model { get; private set; }
	public GameObjectPool Pool { get; private set; }

	public static DroneView MakeView(DroneModel model, GameObject parent, GameObjectPool pool)
	{
		var prefab = ResourceCache.Load<DroneView>(model.Template.prefab);
		if (prefab == null)
		{
			Debug.LogError("FAILED to load " + model.Template.prefab);
			return null;
		}
		var view = pool.TryGet(prefab.gameObject, parent.transform).GetComponent<DroneView>();
		view.Model = model;
		view.Pool = pool;
		// Places and sizes the view at once, so it never shows at its prefab's place.
		view.Tick(0);
		return view;
	}

	public void Tick(float deltaTime)
	{
		if (Model == null || Model.Definition == null)
		{
			return;
		}
		float scale = ViewManager.CalculateWorldScale(Model.Template.worldSize, 1f);
		transform.localScale = new Vector3(scale, scale, 1f);
		transform.position = new Vector3(Model.Runner.Position, Model.Runner.Distance, 0f);
	}

	public void Destroy()
	{
		if (Model != null && Model.Definition != null)
		{
			// Spawned before Release, because Release clears Model through OnPoolSleep.
			Pool.SpawnAt(Model.Template.explosionPrefab, transform.position, transform.parent);
		}
		GameObjectPool.Release(this);
	}

	public void OnPoolAwake()
	{
	}

	public void OnPoolSleep()
	{
		Model = null;
	}

	GameObject IPoolableGameObject.gameObject
	{
		get { return gameObject; }
	}
}
