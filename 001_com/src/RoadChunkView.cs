using com.torvinex.utils;
using UnityEngine;

/// <summary>
/// Shows a piece of road (or of overlay) from its template's prefab, pooled, at the piece's place.
/// The first piece of a new zone also shows, below it, the end piece of the road before it.
/// </summary>
public class RoadChunkView : MonoBehaviour, ITickable, IPoolableGameObject
{
	private PooledGameObject joinPiece;

	public RoadChunkModel Model { get; private set; }

	/// <summary>Null when the template names no prefab.</summary>
	public static RoadChunkView MakeView(RoadChunkModel model, GameObject parent, GameObjectPool pool)
	{
		var prefab = ResourceCache.Load<GameObject>(model.Template.prefab);
		var pooled = prefab == null ? null : pool.TryGet(prefab, parent.transform);
		if (pooled == null)
		{
			return null;
		}
		var view = pooled.gameObject.AddMissingComponent<RoadChunkView>();
		view.Model = model;
		var previous = model.PreviousTemplate;
		if (model.IsTransition && previous != null && previous != model.Template)
		{
			view.joinPiece = pool.TryGet(ResourceCache.Load<GameObject>(previous.prefab), view.transform);
		}
		view.Tick(0);
		return view;
	}

	public void Tick(float deltaTime)
	{
		if (Model != null)
		{
			transform.position = new Vector3(Model.Runner.Position, Model.Runner.Distance, 0f);
		}
	}

	public void OnPoolAwake()
	{
	}

	public void OnPoolSleep()
	{
		Model = null;
		if (joinPiece != null)
		{
			joinPiece.Release();
			joinPiece = null;
		}
	}

	GameObject IPoolableGameObject.gameObject
	{
		get { return gameObject; }
	}
}
