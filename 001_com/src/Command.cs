/*
 * Three listener lists, for two, one and no arguments, that call each registered Action in order
 * when Fire runs. Fire first copies the listeners into a reusable second list, so handlers that
 * add or remove listeners change only later fires. A listener removed during a fire still runs
 * once in that call. Adding a delegate already present, or removing one that is absent, only logs
 * a warning.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Command<T1, T2>
{
    readonly List<Action<T1, T2>> triggersFiring = new List<Action<T1, T2>>();
    readonly List<Action<T1, T2>> triggers = new List<Action<T1, T2>>();

    public void Fire(T1 obj1, T2 obj2)
    {
        for (int i = 0; i < triggers.Count; i++)
        {
            this.triggersFiring.Add(this.triggers[i]);
        }

        for (int i = 0; i < this.triggersFiring.Count; i++)
        {
            Action<T1, T2> trigger = this.triggersFiring[i];
            trigger(obj1, obj2);
        }

        this.triggersFiring.Clear(); // allow next time to be faster.
    }

    /// <summary>
    /// Delegate equality compares target and method, so a new delegate for the same instance method
    /// counts as already added.
    /// </summary>
    public bool HasTrigger(Action<T1, T2> trigger)
    {
        return this.triggers.Contains(trigger);
    }

    public void AddListener(Action<T1, T2> trigger)
    {
        if (HasTrigger(trigger))
        {
            Debug.LogWarning("CommandError: Listener added twice.");
            return;
        }

        this.triggers.Add(trigger);
    }

    public void RemoveListener(Action<T1, T2> trigger)
    {
        if (!this.triggers.Remove(trigger))
        {
            Debug.LogWarning("CommandError: Listener not added.");
        }
    }

    /// <summary>
    /// Clears only the registered list; a Fire in progress still calls the listeners it already
    /// copied.
    /// </summary>
    public void ClearListeners()
    {
        this.triggers.Clear();
    }
}

public class Command<T>
{
    readonly List<Action<T>> triggersFiring = new List<Action<T>>();
    readonly List<Action<T>> triggers = new List<Action<T>>();

    public void Fire(T obj)
    {
        // Same copy-then-call order as the two-argument version.
        for (int i = 0; i < triggers.Count; i++)
        {
            this.triggersFiring.Add(this.triggers[i]);
        }

        for (int i = 0; i < this.triggersFiring.Count; i++)
        {
            Action<T> trigger = this.triggersFiring[i];
            trigger(obj);
        }

        this.triggersFiring.Clear(); // allow next time to be faster.
    }

    public bool HasTrigger(Action<T> trigger)
    {
        return this.triggers.Contains(trigger);
    }

    public void AddListener(Action<T> trigger)
    {
        if (HasTrigger(trigger))
        {
            Debug.LogWarning("CommandError: Listener added twice.");
            return;
        }

        this.triggers.Add(trigger);
    }

    public void RemoveListener(Action<T> trigger)
    {
        if (!this.triggers.Remove(trigger))
        {
            Debug.LogWarning("CommandError: Listener not added.");
        }
    }

    public void ClearListeners()
    {
        this.triggers.Clear();
    }
}

public class Command
{
    readonly List<Action> triggersFiring = new List<Action>();
    readonly List<Action> triggers = new List<Action>();

    public void Fire()
    {
        // Same copy-then-call order as the two-argument version, with no arguments passed.
        for (int i = 0; i < triggers.Count; i++)
        {
            this.triggersFiring.Add(this.triggers[i]);
        }

        for (int i = 0; i < this.triggersFiring.Count; i++)
        {
            Action trigger = this.triggersFiring[i];
            trigger();
        }

        this.triggersFiring.Clear(); // allow next time to be faster.
    }

    public bool HasTrigger(Action trigger)
    {
        return this.triggers.Contains(trigger);
    }

    public void AddListener(Action trigger)
    {
        if (HasTrigger(trigger))
        {
            Debug.LogWarning("CommandError: Listener added twice.");
            return;
        }

        this.triggers.Add(trigger);
    }

    public void RemoveListener(Action trigger)
    {
        if (!this.triggers.Remove(trigger))
        {
            Debug.LogWarning("CommandError: Listener not added.");
        }
    }

    public void ClearListeners()
    {
        this.triggers.Clear();
    }
}
