/// <summary>Moves a drone with its vehicle and runs its weapons and charge; ends a drone whose time is up.</summary>
public class DroneController : IController, IPoolableModel, ITickable
{
	public GameSessionModel GameSession;
	public DroneModel Model;

	public uint InstanceId { get; set; }

	public void Init(GameSessionModel gameSession, DroneModel drone)
	{
		GameSession = gameSession;
		Model = drone;
	}

	public void CleanUp()
	{
	}

	public void PoolReset()
	{
		GameSession = null;
		Model = null;
	}

	public void Tick(float deltaTime)
	{
		if (Model == null || !Model.IsActive)
		{
			return;
		}
		Model.Follow();
		Model.TickComponents(deltaTime);
		if (!Model.Template.permanent && Model.Template.duration > 0)
		{
			Model.Duration -= deltaTime;
			if (Model.Duration <= 0)
			{
				GameSession.DestroyDroneModel(Model);
			}
		}
	}
}
