/*
 * Draws one pickup from a pooled prefab and forwards trigger hits with vehicles to the pickup's
 * controller. MakeView chooses the normal or boosted prefab from the player's buffs, takes an
 * instance from the pool and binds it to the model. Each Tick copies the model's rotation and road
 * coordinates into the transform, scaled to the definition's world size. The stored instance id
 * lets the view ignore collisions after the model has been reused.
 */
using UnityEngine;
using com.torvinex.utils;

public class PickupView : MonoBehaviour, ITickable, IPoolableGameObject
{
    /// <summary>
    /// A snapshot of the model's InstanceId taken at bind time. It is compared on every trigger.
    /// </summary>
    private uint modelInstanceId = 0;

    public PickupModel Model { get; private set; }
    public GameObjectPool Pool { get; private set; }
    public PooledGameObject PooledObject { get; private set; }
    public SpriteRenderer Sprite { get; private set; }

    public static PickupView MakeView(PickupModel model, GameObject parent, GameObjectPool pool, GameSessionModel gameSessionModel)
    {              
        var prefabName = model.Definition.prefab;
        var vehicle = gameSessionModel.PlayerVehicle;
        // The boosted prefab is used only when the player vehicle exists and a boosted prefab is
        // configured. An XP boost above 1 on an XP pickup qualifies, and so does an active
        // powerup-time buff on a time-modifiable pickup.
        if (vehicle != null && false == string.IsNullOrEmpty(model.Definition.boostedPrefab))
        {        
            if (vehicle.Buffs.XPModifier > 1 && model.IsXpPickup())
            {
                prefabName = model.Definition.boostedPrefab;
            }
            else if (vehicle.Buffs.PowerupTimeModifier && model.IsTimeModifiable())
            {
                prefabName = model.Definition.boostedPrefab;
            }
        }
       
        var prefab = ResourceCache.Load<GameObject>(prefabName);
        // A missing prefab is only logged; the pool is still asked for it.
        if (prefab == null)
        {
            Debug.LogError("FAILED to load " + prefabName);
        }
        var pooledGameObject = pool.TryGet(prefab, null);
        // The false argument keeps the prefab's local transform, not its world position, under the
        // new parent.
        pooledGameObject.transform.SetParent(parent.transform, false);
        PickupView view = pooledGameObject.gameObject.GetComponent<PickupView>();
        view.Init(model, pool);
        return view;
    }

    void Start()
    {
        Sprite = GetComponent<SpriteRenderer>();
    }

    void Init(PickupModel model, GameObjectPool pool)
    {
        Model = model;
        modelInstanceId = model.InstanceId;
        Pool = pool;
    }

    public void Tick(float deltaTime)
    {
        // Skips drawing until Start has cached the renderer and a model with a definition and a
        // sprite is bound.
        if (!Sprite || Model == null || Model.Definition == null  || Sprite.sprite == null)
        {
            return;
        }

        // The scale is derived from the definition's world size and the sprite's height. Position
        // maps the lateral road position to x and the distance along the road to y.
        float scale = ViewManager.CalculateWorldScale(Model.Definition.worldSize, Sprite.sprite.bounds.size.y);
        transform.rotation = Quaternion.Euler(0, 0, Model.Rotation);
        transform.localScale = new Vector3(scale, scale, 1f);
        transform.position = new Vector3(Model.Runner.Position, Model.Runner.Distance, 0);
    }

    protected void OnTriggerEnter2D(Collider2D other)
    {
        if (Model.InstanceId != modelInstanceId)
        {
            // view has outlived model ignore
            return;
        }

        var collider = other.transform.GetComponent<VehicleCollisionEvent>();
        if (collider == null)
        {
            return;
        }

        // The contact point is taken halfway between the two transforms.
        Vector3 point = Vector3.Lerp(other.transform.position, transform.position, 0.5f);
        Model.Controller.CollisionEventFromView(collider.ParentVehicle.Model, point);
    }

    #region Unity Callbacks

    public void OnPoolAwake()
    {
        // The PooledGameObject lookup runs only on the first wake; later wakes reuse it.
        if (PooledObject == null) {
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

    #endregion
}
