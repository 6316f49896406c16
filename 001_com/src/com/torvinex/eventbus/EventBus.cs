/*
 * Listeners are keyed by the compile-time event type, so firing a derived event as its base type
 * reaches only the base type's listeners. Fire drops listeners whose owner is destroyed, then
 * calls a copy of the rest, so callbacks may add or remove listeners mid-delivery.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.torvinex.eventbus
{
    /// <summary>
    /// Delivers events by their type to the listeners added for that type, in the order they were
    /// added. A listener added with an owner game object is dropped once that object is destroyed.
    /// </summary>
    public class EventBus
    {
        private class Listener
        {
            public Delegate Callback;
            public GameObject Owner;
            /// <summary>
            /// Unity's == treats a destroyed object as null, so HasOwner with an Owner that
            /// compares null means destroyed, not unowned.
            /// </summary>
            public bool HasOwner;
        }

        private readonly Dictionary<Type, List<Listener>> listeners = new Dictionary<Type, List<Listener>>();

        public void AddListener<T>(Action<T> callback, GameObject owner = null)
        {
            List<Listener> list;
            if (!listeners.TryGetValue(typeof(T), out list))
            {
                list = new List<Listener>();
                listeners[typeof(T)] = list;
            }
            // A callback already added for this type is ignored, even with another owner;
            // delegates compare by target and method.
            if (list.Exists(l => l.Callback.Equals(callback)))
            {
                return;
            }
            list.Add(new Listener { Callback = callback, Owner = owner, HasOwner = !ReferenceEquals(owner, null) });
        }

        public void RemoveListener<T>(Action<T> callback)
        {
            List<Listener> list;
            if (listeners.TryGetValue(typeof(T), out list))
            {
                list.RemoveAll(l => l.Callback.Equals(callback));
            }
        }

        public void Fire<T>(T e)
        {
            List<Listener> list;
            if (!listeners.TryGetValue(typeof(T), out list))
            {
                return;
            }
            list.RemoveAll(l => l.HasOwner && l.Owner == null);
            foreach (var listener in list.ToArray())
            {
                // An earlier callback in this same delivery may have destroyed this owner.
                if (listener.HasOwner && listener.Owner == null)
                {
                    continue;
                }
                ((Action<T>)listener.Callback)(e);
            }
        }
    }
}
