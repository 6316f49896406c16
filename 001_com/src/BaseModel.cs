/*
 * A generic poolable model that pairs a definition with a controller and a list of components.
 * TickComponents passes delta time, in list order, to those components that implement ITickable.
 * PoolReset clears components, cleans up and detaches the controller, and clears the definition so
 * a reused instance starts empty; it leaves InstanceId unchanged.
 */
using System.Collections.Generic;
using raksha;

public abstract class BaseModel<D, C> : IPoolableModel
	where D : ProtoItem
	where C : class, IController
{
	public D Definition { get; set; }
	public C Controller { get; set; }
	public uint InstanceId { get; set; }

	public readonly List<IModelComponent> Components = new List<IModelComponent>();

	public void TickComponents(float deltaTime)
	{
		for (int i = 0; i < Components.Count; i++)
		{
			ITickable tickable = Components[i] as ITickable;
			tickable?.Tick(deltaTime);
		}
	}

	/// <summary>
	/// Sets only the definition and the controller; Components and InstanceId are not touched.
	/// </summary>
	public void InitModel(D definition, C controller)
	{
		Definition = definition;
		Controller = controller;
	}

	public virtual void PoolReset()
	{
		Components.Clear();
		if (Controller != null)
		{
			Controller.CleanUp();
			Controller = null;
		}
		Definition = default(D);
	}
}
