using com.torvinex.pangolin.config;
using com.torvinex.pangolin.model;

/// <summary>
/// A drone flying beside a vehicle in a slot of it, with its own weapons. Its charge system grants
/// buffs and pickups to the vehicle; its buff system gives the vehicle the buff of the drone's
/// upgrade level while the drone is there. A drone that is not permanent lasts its template's duration.
/// </summary>
public class DroneModel : BaseModel<DroneProfileTO, DroneController>, IRoadRunner
{
	private readonly RoadRunner runner = new RoadRunner();
	private DroneTemplate template;
	private BuffTemplate parentBuff;

	public readonly WeaponSystem Weapons = new WeaponSystem();
	public readonly ChargeSystem Charge = new ChargeSystem();
	public readonly Command OnDestroyed = new Command();

	public GameSessionModel GameSession { get; private set; }
	public VehicleModel Parent { get; private set; }
	public int Slot { get; private set; }
	public bool IsActive { get; set; }
	public float Duration { get; set; }

	public RoadRunner Runner
	{
		get { return runner; }
	}

	public DroneTemplate Template
	{
		get
		{
			if (template == null)
			{
				template = GameConfigHandler.Instance.GetDroneById(Definition.Template);
			}
			return template;
		}
	}

	/// <summary>The drone's level of the upgrade; -1 while it has none.</summary>
	public int GetUpgradeLevel(UpgradeType type)
	{
		var upgrades = Definition == null ? null : Definition.Upgrades;
		for (int i = 0; upgrades != null && i < upgrades.Length; i++)
		{
			if (upgrades[i] != null && upgrades[i].upgradeType == type)
			{
				return upgrades[i].level;
			}
		}
		return -1;
	}

	public void Init(GameSessionModel gameSession, VehicleModel parent, int slot)
	{
		GameSession = gameSession;
		Parent = parent;
		Slot = slot;
		IsActive = parent.IsActive;
		Duration = Template.duration;
		parent.AddDrone(this, slot);
		Follow();

		Weapons.Init(gameSession, parent, Template.weaponHardpoints, runner, GetUpgradeLevel);
		var chargeSystem = Template.droneChargeSystem;
		Charge.Init(gameSession, chargeSystem == null ? 0 : GetUpgradeLevel(chargeSystem.upgradeType), chargeSystem, parent);
		Components.Add(runner);
		Components.Add(Weapons);
		Components.Add(Charge);

		var buffSystem = Template.droneBuffSystem;
		if (buffSystem != null && buffSystem.chargeBuff.Length > 0)
		{
			parentBuff = buffSystem.chargeBuff[UnityEngine.Mathf.Clamp(GetUpgradeLevel(buffSystem.upgradeType), 0, buffSystem.chargeBuff.Length - 1)];
			parent.Buffs.AddBuff(parentBuff);
		}
	}

	/// <summary>Beside the parent: the first slot on its left, the others to its right.</summary>
	public void Follow()
	{
		runner.Position = Parent.Runner.Position + (Slot == 0 ? -1 : Slot) * Template.horizontalOffset;
		runner.Distance = Parent.Runner.Distance + Template.verticalOffset;
	}

	public override void PoolReset()
	{
		if (Parent != null)
		{
			if (parentBuff != null && Parent.Buffs != null)
			{
				Parent.Buffs.RemoveBuff(parentBuff);
			}
			if (Parent.Drones != null)
			{
				Parent.RemoveDrone(this);
			}
		}
		base.PoolReset();
		runner.PoolReset();
		Weapons.PoolReset();
		Charge.PoolReset();
		OnDestroyed.ClearListeners();
		GameSession = null;
		Parent = null;
		parentBuff = null;
		template = null;
		Slot = 0;
		IsActive = false;
		Duration = 0;
	}
}
