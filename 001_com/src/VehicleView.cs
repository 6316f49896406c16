using com.torvinex.utils;
using UnityEngine;

/// <summary>
/// Shows a race vehicle: its object (from the template's prefab, pooled) sits at the vehicle's place
/// on the road, scaled so the sprite is worldSize tall, and is shown only while the vehicle is active
/// (the player's is not while it is transformed). Its VehicleCollisionEvent children turn the
/// triggers they touch into the vehicle's collisions and dodges. Any vehicle but the player's carries a
/// health bar that follows it (a boss's own kind); a dead one explodes and an enemy leaves its points
/// where it died.
/// </summary>
public class VehicleView : MonoBehaviour, ITickable, IPoolableGameObject
{
	public const string HealthBarPrefab = "UIPrefabs/HealthBarPrefab";
	public const string HealthBarBossPrefab = "UIPrefabs/HealthBarPrefabBoss";
	public const string ScorePrefab = "UIPrefabs/ScorePrefab";

	private uint modelInstanceId;
	private WorldTrackingUI healthBar;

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
		gameObject.SetActive(Model.IsActive);
		// Made on the first tick: by then the spawner has said whether the vehicle is a boss.
		if (healthBar == null && !Model.IsPlayer)
		{
			healthBar = MakeTracker(Model == Model.GameSession.BossVehicle ? HealthBarBossPrefab : HealthBarPrefab);
			var bar = healthBar.GetComponent<ValueBar>();
			var health = Model.Health;
			if (bar != null)
			{
				bar.SetValueGetter(() => health.MaxHealth > 0 ? health.CurrentHealth / health.MaxHealth : 0f);
				bar.SetGradientSetter(() => 0);
			}
		}
	}

	/// <summary>A marker that follows this vehicle, from the pool.</summary>
	private WorldTrackingUI MakeTracker(string prefab)
	{
		var tracker = Pool.TryGet(ResourceCache.Load<GameObject>(prefab), transform.parent).GetComponent<WorldTrackingUI>();
		tracker.TrackingTransform = transform;
		tracker.UpdateTracking();
		return tracker;
	}

	/// <summary>The template's explosion where the vehicle was, and its sound.</summary>
	public void Explode()
	{
		App.Instance.Sound.Play(Model.Template.explosionSfx);
		Pool.SpawnAt(Model.Template.explosionPrefab, transform.position, transform.parent);
		if (Model.Team == Teams.Enemy && Model.Template.pointsValue > 0)
		{
			var points = MakeTracker(ScorePrefab).GetComponent<UnityEngine.UI.Text>();
			points.text = "+" + Lang.Tran("number-points", "Number", Model.Template.pointsValue.ToString(), "[Number]pts");
		}
	}

	public void OnPoolAwake()
	{
	}

	/// <summary>The markers stay where the vehicle was and fade away.</summary>
	public void OnPoolSleep()
	{
		Model = null;
		modelInstanceId = 0;
		if (healthBar != null)
		{
			healthBar.LoseTracking();
			healthBar = null;
		}
	}

	GameObject IPoolableGameObject.gameObject
	{
		get { return gameObject; }
	}
}
