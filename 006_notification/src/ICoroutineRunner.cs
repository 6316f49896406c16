using System.Collections;
using UnityEngine;

/// <summary>Runs coroutines (the game's host behaviour runs them each frame).</summary>
public interface ICoroutineRunner
{
    Coroutine StartCoroutine(IEnumerator routine);
}
