/*
 * Grants a buff or pickup to the owner each time a global player stat grows by a level-dependent
 * amount. Init records the stat's current value as the start and picks the threshold from
 * chargeValues. Tick reads the stat again, and once it reaches start plus threshold, it sets the
 * start to the current value, dropping any excess, and grants the rewards.
 */
using UnityEngine;

public class ChargeSystem : IModelComponent, ITickable
{
	private GameSessionModel GameSession;

	private com.torvinex.pangolin.config.DroneChargeSystem ChargeTemplate;
	private VehicleModel OwnerModel;
	private PlayerVehicleController OwnerController;

	private long ChargeStart;
	private long ChargeAmount;
	private long CurrentAmount;

	/// <summary>
	/// Fraction of the current charge filled: with ChargeStart 100, ChargeAmount 50 and
	/// CurrentAmount 125, it is 0.5.
	/// </summary>
	public float Progress { get { return (float)(CurrentAmount - ChargeStart) / (float)ChargeAmount; } }

	public void PoolReset()
	{
		GameSession = null;
		ChargeTemplate = null;
		OwnerModel = null;
		OwnerController = null;

		ChargeStart = 0;
		ChargeAmount = 0;
		CurrentAmount = 0;
	}

	public void Init(GameSessionModel gameSession, int level, com.torvinex.pangolin.config.DroneChargeSystem chargeTemplate, VehicleModel ownerModel)
	{
		GameSession = gameSession;

		ChargeTemplate = chargeTemplate;
		OwnerModel = ownerModel;

		if(OwnerModel != null)
		{
			OwnerController = OwnerModel.Controller as PlayerVehicleController;
		}

		if(ChargeTemplate == null || ChargeTemplate.chargeType == com.torvinex.pangolin.config.StatType.None)
		{
			return;
		}

		// Levels outside the array are clamped, so level 7 with three values uses the last one and
		// a negative level uses the first.
		ChargeAmount = ChargeTemplate.chargeValues[Mathf.Clamp(level, 0, ChargeTemplate.chargeValues.Length - 1)];
		ChargeStart = GameSession.Player.Stats.Get(ChargeTemplate.chargeType, com.torvinex.pangolin.config.StatScopeType.Global);
	}

	public void Tick(float deltaTime)
	{
		if(ChargeTemplate == null || ChargeTemplate.chargeType == com.torvinex.pangolin.config.StatType.None)
		{
			return;
		}

		CurrentAmount = GameSession.Player.Stats.Get(ChargeTemplate.chargeType, com.torvinex.pangolin.config.StatScopeType.Global);

		if(CurrentAmount >= ChargeStart + ChargeAmount)
		{
			ChargeStart = CurrentAmount;
			
			if(OwnerModel != null)
			{
				if(ChargeTemplate.chargeBuff != null)
				{
					OwnerModel.Buffs.AddBuff(ChargeTemplate.chargeBuff);
				}
				if(ChargeTemplate.chargePickup != null)
				{
					OwnerController.CollectPickup(ChargeTemplate.chargePickup);
				}
			}
		}
	}
}
