using com.torvinex.utils;
using UnityEngine;

/// <summary>
/// Shows an obstacle from its template's prefab, pooled, worldSize tall at its place; a trigger it
/// touches on a vehicle's collision object is the obstacle hitting that vehicle. A killed obstacle explodes.
/// </summary>
public class ObstacleView : MonoBehaviour, ITickable, IPoolableGameObject
{
	public const string ExplosionPrefab = "Sprites/Impacts/Impact";

	private uint modelInstanceId;

	public ObstacleModel Model { get; private set; }
	public GameObjectPool Pool { get; private set; }

	/// <summary>Null when the template names no prefab.</summary>
	public static ObstacleView MakeView(ObstacleModel model, GameObject parent, GameObjectPool pool)
	{
		var prefab = ResourceCache.Load<ObstacleView>(model.Definition.prefab);
		if (prefab == null)
		{
			return null;
		}
		var view = pool.TryGet(prefab.gameObject, parent.transform).GetComponent<ObstacleView>();
		view.Model = model;
		view.modelInstanceId = model.InstanceId;
		view.Pool = pool;
		view.Tick(0);
		return view;
	}

	public void Tick(float deltaTime)
	{
		if (Model == null || Model.InstanceId != modelInstanceId)
		{
			return;
		}
		float scale = ViewManager.CalculateWorldScale(Model.Definition.worldSize, 1f);
		transform.localScale = new Vector3(scale, scale, 1f);
		transform.position = new Vector3(Model.Runner.Position, Model.Runner.Distance, 0f);
	}

	protected void OnTriggerEnter2D(Collider2D other)
	{
		var vehicle = other.GetComponent<VehicleCollisionEvent>();
		if (Model == null || Model.InstanceId != modelInstanceId || vehicle == null || vehicle.OnlySendDodgeEvent || !vehicle.ParentVehicle.ModelValid)
		{
			return;
		}
		Model.Controller.CollisionEventFromView(vehicle.ParentVehicle.Model, Vector3.Lerp(other.transform.position, transform.position, 0.5f));
	}

	public void Explode()
	{
		Pool.SpawnAt(ExplosionPrefab, transform.position, transform.parent);
	}

	public void OnPoolAwake()
	{
	}

	public void OnPoolSleep()
	{
		Model = null;
		modelInstanceId = 0;
	}

	GameObject IPoolableGameObject.gameObject
	{
		get { return gameObject; }
	}
}
