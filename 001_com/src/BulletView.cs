/*
 * Draws a pooled projectile by copying its model's position, angle and world-scaled size on every
 * Tick. It also reports trigger contacts with vehicles to the projectile's controller. MakeView
 * loads the prefab, takes an instance from the pool, parents it without keeping world position,
 * and calls Init to record the model and its InstanceId. On contact, the view ignores models whose
 * id has changed and picks an impact point between the two sprites. It spawns an impact effect for
 * opposing teams and then forwards the collision.
 */
using UnityEngine;
using com.torvinex.utils;

public class BulletView : MonoBehaviour, ITickable, IPoolableGameObject
{
	public const string BulletImpactPrefab = "Sprites/Impacts/Impact";

	public ProjectileModel Model { get; private set; }
	public GameObjectPool Pool { get; private set; }
	public PooledGameObject PooledObject { get; private set; }

	public SpriteRenderer Sprite { get; private set; }

	/// <summary>
	/// Id captured in Init and compared with the model's current id on each trigger contact.
	/// </summary>
	private uint modelInstanceId;

	public static BulletView MakeView(ProjectileModel model, GameObject parent, GameObjectPool pool)
	{
		GameObject go = ResourceCache.Load<GameObject>(model.Definition.prefab);
		if(go == null)
		{
			Debug.LogError("FAILED to load " + model.Definition.prefab);
		}

		PooledGameObject pooledGO = pool.TryGet(go, null);

		pooledGO.transform.SetParent(parent.transform, false);

		BulletView view = pooledGO.gameObject.GetComponent<BulletView>();
		view.Init(model, pool, pooledGO);

		return view;
	}

	protected void Start()
	{
		Sprite = GetComponent<SpriteRenderer>();
	}

	public void Init(ProjectileModel model, GameObjectPool pool, PooledGameObject pooledGO)
	{
		Model = model;
		modelInstanceId = model.InstanceId;
		Pool = pool;
	}

	public void Tick(float deltaTime)
	{
		// Sprite is assigned in Start, so any Tick before Start does nothing.
		if(!Sprite)
		{
			return;
		}

		float s = ViewManager.CalculateWorldScale(Model.Definition.worldSize, Sprite.sprite.bounds.size.y);
		transform.localScale = new Vector3(s, s, 1);
		// Runner.Position drives x and Runner.Distance drives y.
		transform.position = new Vector3(Model.Runner.Position, Model.Runner.Distance, 0);
		transform.rotation = Quaternion.Euler(0, 0, Model.Angle);
	}

	protected void OnTriggerEnter2D(Collider2D other)
	{
		// This model may have already been destroyed but the view not updated
		if(Model.InstanceId != modelInstanceId)
		{
			return;
		}

        VehicleCollisionEvent vce = other.transform.GetComponent<VehicleCollisionEvent>();

        // Contacts with no VehicleCollisionEvent, or with one marked dodge-only, produce no impact
        // and no collision report.
        if (vce == null || vce.OnlySendDodgeEvent)
        {
            return;
        }

        Vector3 center = transform.position;
        Vector3 other_center = vce.ParentVehicle.Sprite.bounds.center;
        // pick a point between the two stock-ish hit points for impact graphics and HSL animations
        Vector3 hit_point = Vector3.Lerp(other_center, center, Random.Range(0.45f, 0.55f));
        SpawnImpact(vce.ParentVehicle, hit_point);
        Model.Controller.CollisionEventFromView(vce.ParentVehicle.Model, hit_point);
    }

	private void SpawnImpact(VehicleView otherVehicle, Vector3 point)
	{
        if (otherVehicle == null || otherVehicle.Model == null || this.Model == null)
        {
            return;
        }
		// Same-team contacts spawn no effect here, but OnTriggerEnter2D still forwards them to the
		// controller.
		bool hit = otherVehicle.Model.Team != this.Model.Team;

		if(hit)
		{
			GameObject go = ResourceCache.Load<GameObject>(BulletImpactPrefab);
			if (go != null)
			{
				PooledGameObject pooledGO = Pool.TryGet(go, null);
				if(pooledGO != null)
				{
					pooledGO.transform.position = point;
					pooledGO.transform.rotation = this.transform.rotation;
				}
			}
		}
	}

	public void OnPoolAwake()
	{
		if(PooledObject == null)
		{
			PooledObject = GetComponent<PooledGameObject>();
		}
	}

	public void OnPoolSleep()
	{
	}

    GameObject IPoolableGameObject.gameObject
    {
        get { return gameObject; }
    }
}
