using System;
using System.Linq;
using TorviNex.Logger;

/// <summary>
/// Base for all Signal arities; the static debug hooks are shared by every signal of every type.
/// </summary>
public abstract class BaseSignal
{
	/// <summary>
	/// Operates on each created Signal instance and can be used to debug the creation of Signals.
	/// </summary>
	public static Action<BaseSignal> DebugInstanceCreated;

	/// <summary>
	/// Operates before each Add and can be used to debug callback the Add operations of Signals.
	/// </summary>
	public static Action<BaseSignal, Delegate> DebugPreAdd;

	/// <summary>
	/// Operates before each Dispatch and can be used to debug callback all the Dispatch operations of Signals.
	/// </summary>
	public static Action<BaseSignal> DebugPreDispatch;

	public abstract Delegate[] GetInvocationList();

	/// <summary>
	/// DebugInstanceCreated fires from the base constructor, before the subclass field initializers
	/// have been observed by callers, and only for signals created after the hook is set.
	/// </summary>
	public BaseSignal()
	{
		if (DebugInstanceCreated != null)
		{
			DebugInstanceCreated.Invoke(this);
		}
	}

	public virtual bool Contains(Delegate callback)
	{
		return GetInvocationList().Contains(callback);
	}

	protected virtual void OnPreAdd(Delegate callback)
	{
		if (DebugPreAdd != null)
		{
			DebugPreAdd.Invoke(this, callback);
		}
	}

	protected virtual void OnPreDispatched()
	{
		if (DebugPreDispatch != null)
		{
			DebugPreDispatch.Invoke(this);
		}
	}

	/// <summary>
	/// Logs on each Dispatch if it encounter any of the delegates are invalid and cause memory leaks since they might stop
	/// Unity from destroying the target. Destroyed delegates usually means that the target object might have been already
	/// destroyed but yet still registered by unless Remove was called by the owner. This can happen when OnDestroy was
	/// overriden but now called by a any subclass, resulting to leaking by not unregistering the signals.
	/// 
	/// Simple DebugPreDispatch callback can be enabled by calling:
	/// `BaseSignal.EnableLeakValidationLogging();`
	/// 
	/// Log can be found using the error code: 20003
	/// 
	/// Custom callbacks using LogValidationFailures for each Dispatch. Prefer using one of the debug functions
	/// so you don't need to add them on every signal manually.
	/// </summary>
	public void LogValidationFailures()
	{
		Validate(OnValidationFail);
	}

	protected virtual void OnValidationFail(Delegate failedDelegate)
	{
		// Error code 20003 is shared with the multi-add log below, so the message text is what
		// tells them apart.
		Logger.Error(SharedErrorCodes.SIGNAL, "Signal validation failed for callback '" + failedDelegate.Method.Name
		                                       + "' by '" + failedDelegate.Method.DeclaringType.FullName
		                                       + "'. Maybe the object got destroyed without calling Signal.Remove().");
	}

	/// <summary>
	/// Reports every callback whose target is not null yet compares equal to null, as an object
	/// with an overloaded equality operator reports after it is destroyed; static callbacks have a
	/// null Target and are skipped.
	/// </summary>
	public void Validate(Action<Delegate> failedDelegate)
	{
		Delegate[] invocationList = GetInvocationList();
		for (int i = 0, count = invocationList.Length; i < count; i++)
		{
			Delegate invocation = invocationList[i];
			if (invocation.Target != null && invocation.Target.Equals(null))
			{
				failedDelegate.Invoke(invocation);
			}
		}
	}

	/// <summary>
	/// Call this method before any Signasl has been initialized or used to enable logging for each Dispatch. This will lead
	/// to logging all the validation errors on every Dispatch. It is the same as if adding `LogValidationFailures()` to
	/// each Signal.
	/// </summary>
	public static void EnableLeakValidationLogging()
	{
		// Assignment replaces any DebugPreDispatch hook already set, and signals that exist before
		// this call are also covered since the hook is read at each Dispatch.
		BaseSignal.DebugPreDispatch = OnDebugPreDispatch;
	}

	private static void OnDebugPreDispatch(BaseSignal signal)
	{
		signal.LogValidationFailures();
	}

	/// <summary>
	/// Call this method before any Signasl has been initialized or used to enable logging of each Add. This will lead
	/// to log errors if a delegate has been added multiple times. OnPreAdd is called before each Add operation.
	/// 
	/// Log can be found using the error code: 20003
	/// </summary>
	public static void EnableMultiAddValidationLogging()
	{
		// Assignment replaces any DebugPreAdd hook already set.
		BaseSignal.DebugPreAdd = OnDebugPreAdd;
	}

	private static void OnDebugPreAdd(BaseSignal signal, Delegate callback)
	{
		// Runs before the callback is appended, so a hit means the same delegate is already
		// registered.
		if (signal.Contains(callback))
		{
			Logger.Error(SharedErrorCodes.SIGNAL, "Signal callback '" + callback.Method.Name
			                                       + "' of '" + callback.Method.DeclaringType.FullName
			                                       + "' was added multiple times. Use AddUnique if you want to lazy add once.");
		}
	}
}

/// <summary>
/// Each Signal arity keeps an empty lambda in its invocation list so Dispatch never needs a null
/// check; GetInvocationList and Validate therefore always see that extra entry.
/// </summary>
public class Signal : BaseSignal
{
	private event Action callbacks = () => { };

	public Signal()
	{
	}

	public void Add(Action callback)
	{
		OnPreAdd(callback);
		callbacks += callback;
	}

	/// <summary>
	/// AddUnique skips OnPreAdd, so it never triggers the multi-add log.
	/// </summary>
	public void AddUnique(Action callback)
	{
		if (!Contains(callback))
		{
			callbacks += callback;
		}
	}

	public void Remove(Action callback)
	{
		// Removing a callback that was added twice removes only its last occurrence.
		callbacks -= callback;
	}

	public void RemoveAll()
	{
		// Restores the empty placeholder instead of null, keeping Dispatch safe after clearing.
		callbacks = () => { };
	}

	public void Dispatch()
	{
		OnPreDispatched();
		// An exception in one callback stops the remaining callbacks in the list.
		callbacks();
	}

	public override Delegate[] GetInvocationList()
	{
		return callbacks.GetInvocationList();
	}

	public static Signal operator +(Signal signal, Action callback)
	{
		signal.Add(callback);
		return signal;
	}

	public static Signal operator -(Signal signal, Action callback)
	{
		signal.Remove(callback);
		return signal;
	}
}

public class Signal<T1> : BaseSignal
{
	private event Action<T1> callbacks = (a) => { };

	public Signal()
	{
	}

	public void Add(Action<T1> callback)
	{
		OnPreAdd(callback);
		callbacks += callback;
	}

	public void AddUnique(Action<T1> callback)
	{
		if (!Contains(callback))
		{
			callbacks += callback;
		}
    }

	public void Remove(Action<T1> callback)
	{
		callbacks -= callback;
	}

	public void RemoveAll()
	{
		callbacks = (a) => { };
	}

	public void Dispatch(T1 a)
	{
		OnPreDispatched();
		callbacks(a);
	}

	public override Delegate[] GetInvocationList()
	{
		return callbacks.GetInvocationList();
	}

	public static Signal<T1> operator +(Signal<T1> signal, Action<T1> callback)
	{
		signal.Add(callback);
		return signal;
	}

	public static Signal<T1> operator -(Signal<T1> signal, Action<T1> callback)
	{
		signal.Remove(callback);
		return signal;
	}
}

public class Signal<T1, T2> : BaseSignal
{
	private event Action<T1, T2> callbacks = (a, b) => { };

	public Signal()
	{
	}

	public void Add(Action<T1, T2> callback)
	{
		OnPreAdd(callback);
		callbacks += callback;
	}

	public void AddUnique(Action<T1, T2> callback)
	{
		if (!Contains(callback))
		{
			callbacks += callback;
		}
	}

	public void Remove(Action<T1, T2> callback)
	{
		callbacks -= callback;
	}

	public void RemoveAll()
	{
		callbacks = (a, b) => { };
	}

	public void Dispatch(T1 a, T2 b)
	{
		OnPreDispatched();
		callbacks(a, b);
	}


	public override Delegate[] GetInvocationList()
	{
		return callbacks.GetInvocationList();
	}

	public static Signal<T1, T2> operator +(Signal<T1, T2> signal, Action<T1, T2> callback)
	{
		signal.Add(callback);
		return signal;
	}

	public static Signal<T1, T2> operator -(Signal<T1, T2> signal, Action<T1, T2> callback)
	{
		signal.Remove(callback);
		return signal;
	}
}

public class Signal<T1, T2, T3> : BaseSignal
{
	private event Action<T1, T2, T3> callbacks = (a, b, c) => { };

	public Signal()
	{
	}

	public void Add(Action<T1, T2, T3> callback)
	{
		OnPreAdd(callback);
		callbacks += callback;
	}

	public void AddUnique(Action<T1, T2, T3> callback)
	{
		if (!Contains(callback))
		{
			callbacks += callback;
		}
	}

	public void Remove(Action<T1, T2, T3> callback)
	{
		callbacks -= callback;
	}

	public void RemoveAll()
	{
		callbacks = (a, b, c) => { };
	}

	public void Dispatch(T1 a, T2 b, T3 c)
	{
		OnPreDispatched();
		callbacks(a, b, c);
	}


	public override Delegate[] GetInvocationList()
	{
		return callbacks.GetInvocationList();
	}

	public static Signal<T1, T2, T3> operator +(Signal<T1, T2, T3> signal, Action<T1, T2, T3> callback)
	{
		signal.Add(callback);
		return signal;
	}

	public static Signal<T1, T2, T3> operator -(Signal<T1, T2, T3> signal, Action<T1, T2, T3> callback)
	{
		signal.Remove(callback);
		return signal;
	}
}

public class Signal<T1, T2, T3, T4> : BaseSignal
{
	private event Action<T1, T2, T3, T4> callbacks = (a, b, c, d) => { };

	public Signal()
	{
	}

	public void Add(Action<T1, T2, T3, T4> callback)
	{
		OnPreAdd(callback);
		callbacks += callback;
	}

	public void AddUnique(Action<T1, T2, T3, T4> callback)
	{
		if (!Contains(callback))
		{
			callbacks += callback;
		}
	}

	public void Remove(Action<T1, T2, T3, T4> callback)
	{
		callbacks -= callback;
	}

	public void RemoveAll()
	{
		callbacks = (a, b, c, d) => { };
	}

	public void Dispatch(T1 a, T2 b, T3 c, T4 d)
	{
		OnPreDispatched();
		callbacks(a, b, c, d);
	}


	public override Delegate[] GetInvocationList()
	{
		return callbacks.GetInvocationList();
	}

	public static Signal<T1, T2, T3, T4> operator +(Signal<T1, T2, T3, T4> signal, Action<T1, T2, T3, T4> callback)
	{
		signal.Add(callback);
		return signal;
	}

	public static Signal<T1, T2, T3, T4> operator -(Signal<T1, T2, T3, T4> signal, Action<T1, T2, T3, T4> callback)
	{
		signal.Remove(callback);
		return signal;
	}
}
