/*
 * A pooled UI marker that follows a world transform and remembers its last position. When the
 * transform is lost, the marker stays pinned there and then goes away. With a Graphic, it fades
 * out over DestroyDelay and releases on completion; without one, a countdown in LateUpdate
 * releases it. The graphic's starting colour is restored on enable and on pool wake, so reused
 * markers are not left faded.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using com.torvinex.unityui;
using com.torvinex.utils;

public class WorldTrackingUI : SAUIWorldTracker, IPoolableGameObject {

	private PooledGameObject pooledObject;
	public Graphic Graphic;
	private Vector3 LastPosition;
	private Color StartColor;
	public float DestroyDelay;
	private float timeToDestroy;

	public PooledGameObject PooledObject
    {
        get { return pooledObject; }
    }

    protected override void Awake() {
        base.Awake ();
		pooledObject = gameObject.AddMissingComponent<PooledGameObject>();

		if (Graphic != null) {
			StartColor = Graphic.color;
		}
	}

	// Tracking
	// -------------------------------------------------------

	public override void UpdateTracking() {
		base.UpdateTracking ();

		if (TrackingTransform) {
			// The position is saved on every update so OnTrackingTransformLost can pin the marker
			// where the transform was last seen.
			LastPosition = TrackingTransform.position;
		}
	}

	// Pooling
	// ---------------------------------------------

	void IPoolableGameObject.OnPoolAwake() {
		if (Graphic != null) {
			Graphic.color = StartColor;
		}
		UpdateTracking ();
	}

	void IPoolableGameObject.OnPoolSleep() {}

	// Base Class Methods
	// -----------------

	protected override void OnEnable() {
		base.OnEnable ();

		if (Graphic != null) {
			Graphic.color = StartColor;
		}
	}

	protected override void LateUpdate() {
		base.LateUpdate ();

		// A positive timeToDestroy means a countdown is running, and the marker releases on the
		// frame it reaches zero or below.
		if(timeToDestroy > 0) {
			timeToDestroy -= Time.deltaTime;
			if(timeToDestroy <= 0) {
				Release ();
			}
		}
	}

	protected override void OnTrackingTransformLost() {
		if (Graphic != null) {
			// The fade waits the first quarter of DestroyDelay and fades over the remaining three
			// quarters. Example: DestroyDelay 2 waits 0.5 and fades over 1.5.
			Graphic.DOFade (0, 0.75f * DestroyDelay).SetDelay (0.25f * DestroyDelay).OnComplete (
                () => { pooledObject.Release(); } );
		}
		else if(pooledObject) {
			timeToDestroy = DestroyDelay;
		}
		TrackingWorldPosition = LastPosition;
	}

	// Public Methods
	// --------------

	public void LoseTracking() {
		TrackingTransform = null;
	}

    public void Release()
    {
        if (pooledObject)
        {
            pooledObject.Release();
		}
		else {
			// Without a pool component, the object is destroyed instead of being returned.
			Destroy (gameObject);
		}
    }

    GameObject IPoolableGameObject.gameObject
    {
        get { return gameObject; }
    }
}
