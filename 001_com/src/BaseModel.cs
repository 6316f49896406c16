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

	/// <summary>
	/// Only components that implement ITickable are ticked, in list order.
	/// </summary>
	public void TickComponents(float deltaTime)
	{
		BaseModel<D, C> model = this;
		for (int i = 0; i < model.Components.Count; i++)
		{
			ITickable tickable = model.Components[i] as ITickable;
			tickable?.Tick(deltaTime);
		}
	}

	public void InitModel(D definition, C controller)
	{
		Definition = definition;
		Controller = controller;
	}

	/// <summary>
	/// Drops the components and cleans up the controller so a pooled instance keeps no references.
	/// InstanceId is kept.
	/// </summary>
	public virtual void PoolReset()
	{
		BaseModel<D, C> model = this;
		model.Components.Clear();
		if (model.Controller != null)
		{
			model.Controller.CleanUp();
			model.Controller = null;
		}
		model.Definition = default(D);
	}
}
