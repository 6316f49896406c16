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

public static class ProfiledCoroutines
{
    /// <summary>Runs a coroutine on the behaviour; the name says what runs, for the log.</summary>
    public static Coroutine StartProfiledCoroutine(this MonoBehaviour behaviour, string name, IEnumerator routine)
    {
        Logger.DebugCh("UI", "Starting", name);
        return behaviour.StartCoroutine(routine);
    }
}
