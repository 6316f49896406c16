/*
 * The constructor starts one endless coroutine on the host. On each pass it takes the front of the
 * inserted list while that list has entries, otherwise the front of the queued list, and waits for
 * that sequence to finish before it picks again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays sequences (coroutines such as pop-ups) one after another. QueueAppend adds one at the end;
/// InsertAppend adds one before the queued ones, behind those inserted before it.
/// </summary>
public class SequenceRunner
{
    private readonly List<Func<IEnumerator>> inserted = new List<Func<IEnumerator>>();
    private readonly List<Func<IEnumerator>> queued = new List<Func<IEnumerator>>();
    private bool running;

    public SequenceRunner(MonoBehaviour host)
    {
        host.StartCoroutine(Run());
    }

    public bool HasAnythingToDo()
    {
        // running covers a sequence that has already been removed from its list but is still
        // playing, so this stays true until that sequence's last step.
        return running || inserted.Count > 0 || queued.Count > 0;
    }

    private IEnumerator Run()
    {
        while (true)
        {
            // The inserted list is checked again after every sequence, so one inserted while a
            // queued sequence plays runs next, but it never interrupts the sequence already
            // running.
            var list = inserted.Count > 0 ? inserted : queued;
            if (list.Count == 0)
            {
                yield return null;
                continue;
            }
            var next = list[0];
            list.RemoveAt(0);
            running = true;
            yield return next();
            running = false;
        }
    }

    public void QueueAppend(Func<IEnumerator> sequence)
    {
        queued.Add(sequence);
    }

    public void QueueAppend<T>(Func<T, IEnumerator> sequence, T a)
    {
        // The lambda captures the arguments now and calls sequence only when its turn comes, so
        // the coroutine itself is created late.
        queued.Add(() => sequence(a));
    }

    public void QueueAppend<T1, T2>(Func<T1, T2, IEnumerator> sequence, T1 a, T2 b)
    {
        queued.Add(() => sequence(a, b));
    }

    public void QueueAppend<T1, T2, T3>(Func<T1, T2, T3, IEnumerator> sequence, T1 a, T2 b, T3 c)
    {
        queued.Add(() => sequence(a, b, c));
    }

    public void InsertAppend<T1, T2, T3>(Func<T1, T2, T3, IEnumerator> sequence, T1 a, T2 b, T3 c)
    {
        inserted.Add(() => sequence(a, b, c));
    }

    public void InsertAppend<T1, T2, T3, T4>(Func<T1, T2, T3, T4, IEnumerator> sequence, T1 a, T2 b, T3 c, T4 d)
    {
        inserted.Add(() => sequence(a, b, c, d));
    }
}
