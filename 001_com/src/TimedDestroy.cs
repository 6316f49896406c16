/*
 * Returns its pooled game object to GameObjectPool once Duration seconds have passed since the
 * pool woke it. OnPoolAwake starts the timer; before that, a fresh Timer already counts as
 * finished, so Update would release the object on its first frame.
 */
using UnityEngine;
using com.torvinex.utils;

#pragma warning disable 618

public class TimedDestroy : MonoBehaviour, IPoolableGameObject {
    public float Duration = 1;

    public PooledGameObject PooledObject { get; private set; }
    GameObject IPoolableGameObject.gameObject {
        get { return gameObject; }
    }

	Timer DestroyTimer = new Timer();
	
	protected void Update() {
		if (DestroyTimer.Finished) {
			GameObjectPool.Release(gameObject);
		}
	}

    public void OnPoolAwake() {
        if (PooledObject == null) {
            PooledObject = GetComponent<PooledGameObject>();
        }
		DestroyTimer.Start(Duration);
    }

    public void OnPoolSleep() {
    }
}
