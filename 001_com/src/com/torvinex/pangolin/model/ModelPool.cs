/*
 * Recycles model instances. The constructor prebuilds initialPoolSize of them, GetOrCreate pops
 * one or builds a new one when the stack is empty, and Release resets an instance and pushes it
 * back. Each handed-out instance gets a fresh id from the generator, and a released one carries 0.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
namespace com.torvinex.pangolin.model
{
	public class ModelPool<T> where T : IPoolableModel, new()
	{
		private readonly Stack<T> Sleeping;
		private Func<uint> idGenerator;
		public ModelPool(int initialPoolSize, Func<uint> InstanceIdGenerator)
		{
			this.idGenerator = InstanceIdGenerator;
			this.Sleeping = new Stack<T>(initialPoolSize);
			for (int i = 0; i < initialPoolSize; i++)
			{
				this.Sleeping.Push(new T());
			}
		}
		public T GetOrCreate()
		{
			T instance;
			if (this.Sleeping.Count > 0)
			{
				instance = this.Sleeping.Pop();
			}
			else
			{
				instance = new T();
			}
			instance.InstanceId = this.idGenerator();
			return instance;
		}
		public void Release(T item)
		{
			item.PoolReset();
			item.InstanceId = 0u;
			this.Sleeping.Push(item);
		}
		/// <summary>
		/// Calls to this method are kept only when MODEL_POOL_LOGGING is defined.
		/// </summary>
		[Conditional("MODEL_POOL_LOGGING")]
		private static void DebugCh(string channel, int o1 = 0, string o2 = "", string o3 = "", string o4 = "", uint o5 = 0u, string o6 = "", int o7 = 0)
		{
		}
	}
}
