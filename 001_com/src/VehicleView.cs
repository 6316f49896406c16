using com.torvinex.utils;
using UnityEngine;

/// <summary>
/// Shows a race vehicle: its object (from the template's prefab, pooled) sits at the vehicle's place
/// on the road, scaled so the sprite is worldSize tall. Its VehicleCollisionEvent children turn the
/// triggers they touch into the vehicle's collisions and dodges. A dead vehicle explodes.
/// </summary>
public class VehicleView : MonoBehaviour, ITickable, IPoolableGameObject
{
	private uint modelInstanceId;

	public VehicleModel Model { get; private set; }
	public GameObjectPool Pool { get; private set; }
	public SpriteRenderer Sprite { get; private set; }

	/// <summary>The vehicle this view was made for is still in play (its model was not pooled and reused).</summary>
	public bool ModelValid
	{
		get { return Model != null && Model.InstanceId != 0 && Model.InstanceId == modelInstanceId; }
	}

	public static VehicleView MakeView(VehicleModel model, GameObject parent, GameObjectPool pool)
	{
		var prefab = ResourceCache.Load<VehicleView>(model.Template.prefab);
		if (prefab == null)
		{
			Debug.LogError("FAILED to load " + model.Template.prefab);
			return null;
		}
		var view = pool.TryGet(prefab.gameObject, parent.transform).GetComponent<VehicleView>();
		view.Init(model, pool);
		view.Tick(0);
		return view;
	}

	public virtual void Init(VehicleModel model, GameObjectPool pool)
	{
		Model = model;
		modelInstanceId = model.InstanceId;
		Pool = pool;
		Sprite = GetComponent<SpriteRenderer>();
	}

	public void Tick(float deltaTime)
	{
		if (!ModelValid)
		{
			return;
		}
		float height = Sprite != null && Sprite.sprite != null ? Sprite.sprite.bounds.size.y : 1f;
		float scale = ViewManager.CalculateWorldScale(Model.Template.worldSize, height);
		transform.localScale = new Vector3(scale, scale, 1f);
		transform.position = new Vector3(Model.Runner.Position, Model.Runner.Distance, 0f);
	}

	/// <summary>The template's explosion where the vehicle was, and its sound.</summary>
	public void Explode()
	{
		App.Instance.Sound.Play(Model.Template.explosionSfx);
		Pool.SpawnAt(Model.Template.explosionPrefab, transform.position, transform.parent);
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
