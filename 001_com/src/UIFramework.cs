using System.Collections;
using UnityEngine;

/// <summary>Runs coroutines; the name says what runs, for the log.</summary>
public interface IPangolinCoroutineRunner
{
    Coroutine StartProfiledCoroutine(string name, IEnumerator routine);
}

/// <summary>Something advanced by the game every frame by the frame's time.</summary>
public interface ITickable
{
    void Tick(float deltaTime);
}

/// <summary>A MonoBehaviour whose Start, OnEnable and OnDestroy subclasses extend.</summary>
public class IMonoBehaviour : MonoBehaviour
{
    protected virtual void Start()
    {
    }

    protected virtual void OnEnable()
    {
    }

    protected virtual void OnDestroy()
    {
    }
}

/// <summary>Keeps copies of prefabs ready to be shown, under its own object.</summary>
public class GameObjectPool : MonoBehaviour
{
}
