using com.torvinex.utils;
using UnityEngine;

/// <summary>The warning of an obstacle that is coming: from the template's foreshadowPrefab, pooled, at the obstacle's foreshadow place.</summary>
public class ForeshadowView : MonoBehaviour, ITickable, IPoolableGameObject
{
	public ObstacleModel Model { get; private set; }

	/// <summary>Null when the template names no foreshadow prefab.</summary>
	public static ForeshadowView MakeView(ObstacleModel model, GameObject parent, GameObjectPool pool)
	{
		var prefab = ResourceCache.Load<ForeshadowView>(model.Definition.foreshadowPrefab);
		if (prefab == null)
		{
			return null;
		}
		var view = pool.TryGet(prefab.gameObject, parent.transform).GetComponent<ForeshadowView>();
		view.Model = model;
		view.Tick(0);
		return view;
	}

	protected virtual void Start()
	{
	}

	public virtual void Tick(float deltaTime)
	{
		if (Model != null && Model.Definition != null)
		{
			transform.position = new Vector3(Model.ForeshadowRunner.Position, Model.ForeshadowRunner.Distance, 0f);
		}
	}

	/// <summary>Sizes the warning to the obstacle it warns of.</summary>
	protected void UpdateSprite()
	{
		float scale = ViewManager.CalculateWorldScale(Model.Definition.worldSize, 1f);
		transform.localScale = new Vector3(scale, scale, 1f);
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
