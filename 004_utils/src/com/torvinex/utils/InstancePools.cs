/*
 * Keeps reusable objects in one queue per exact runtime type, and Shared offers a single instance
 * for the whole program. GetOrCreate takes a queued object of T when one is waiting and calls
 * OnPoolAwake on IInstancePoolable objects; otherwise it builds a fresh one with new T(). Return
 * queues objects up to MaxInstances per type and calls OnPoolSleep on IInstancePoolable objects.
 */
using System;
using System.Collections.Generic;

namespace com.torvinex.utils
{
    public class InstancePools
    {
        public static readonly InstancePools Shared = new InstancePools();

        /// <summary>
        /// Only 100 instances of a specific type in one pool.
        /// </summary>
        public int MaxInstances = 100;

        private Dictionary<Type, Queue<Object>> poolsByType = new Dictionary<Type, Queue<object>>();

        public InstancePools()
        {
        }

        public T GetOrCreate<T>() where T : new()
        {
            Type type = typeof (T);
            if (poolsByType.ContainsKey(type))
            {
                Queue<Object> pool = poolsByType[type];
                if (pool.Count > 0)
                {
                    T obj = (T) pool.Dequeue();
                    if (obj is IInstancePoolable)
                    {
                        ((IInstancePoolable) obj).OnPoolAwake();
                    }
                    return obj;
                }
            }

            return new T();
        }

        public void Return(Object obj)
        {
            if (obj == null)
            {
                return;
            }

            // The key is the runtime type, so a subclass instance goes to its own queue and
            // GetOrCreate for the base type won't find it.
            Type type = obj.GetType();
            
            Queue<Object> pool;
            poolsByType.TryGetValue(type, out pool);
            if (pool == null)
            {
                pool = new Queue<object>();
                poolsByType[type] = pool;
            }
            
            // Once a queue holds MaxInstances objects, further returns are dropped but still
            // receive OnPoolSleep below.
            if (pool.Count < MaxInstances)
            {
                pool.Enqueue(obj);
            }

            if (obj is IInstancePoolable)
            {
                ((IInstancePoolable)obj).OnPoolSleep();
            }
        }
    }
}
