/*
 * Drives a VehicleModel during a game session. Init stores the session and the model and
 * subscribes to buff and death events. Tick advances the model's components and counts down a
 * timed vehicle's lifetime, destroying it through the session when it runs out. HandleCollision
 * applies damage from other vehicles, projectiles and laser shots, pushes vehicles apart and
 * updates player stats. OnDeath deals delayed area damage when the template has explode settings.
 * CollectPickup applies a pickup's effects at the profile's upgrade level: transformations, buffs,
 * resources, drones, sound and stats.
 */
using System;
using DG.Tweening;
using com.torvinex.pangolin.config;
using UnityEngine;

public class BaseVehicleController : IVehicleController
{
	/// <summary>
	/// Limits the push-apart tween to once per 0.35 seconds; collision damage is still applied on
	/// every hit.
	/// </summary>
	private Timer CollisonTimer = new Timer();

	public GameSessionModel GameSession;
	public VehicleModel Model;

	private readonly Action<BuffTemplate> _onBuffActivated;
	private readonly Action<BuffTemplate> _onBuffDeactivated;
	private readonly Action<DamageSource> _onDeath;

	/// <summary>
	/// Builds each handler delegate once, so Init and CleanUp hand the same instances to
	/// AddListener and RemoveListener.
	/// </summary>
	public BaseVehicleController()
	{
		_onBuffActivated = OnBuffActivated;
		_onBuffDeactivated = OnBuffDeactivated;
		_onDeath = OnDeath;
	}

	/// <summary>
	/// Buffs and Health are null while no model is set; Init dereferences them, so the vehicle
	/// passed in must not be null.
	/// </summary>
	public Buffable Buffs => Model?.Buffs;
	public Health Health => Model?.Health;
	public float FinalMoveSpeed => Model.FinalMoveSpeed;

	public virtual void Init(GameSessionModel gameSession, VehicleModel vehicle)
	{
		GameSession = gameSession;
		Model = vehicle;

		Buffs.OnBuffActivatedEvent.AddListener(_onBuffActivated);
		Buffs.OnBuffDeactivatedEvent.AddListener(_onBuffDeactivated);
		Health.OnDeath.AddListener(_onDeath);
	}

	public virtual void CleanUp()
	{
		Buffs.OnBuffActivatedEvent.RemoveListener(_onBuffActivated);
		Buffs.OnBuffDeactivatedEvent.RemoveListener(_onBuffDeactivated);
	}

	public virtual void Tick(float deltaTime)
	{
		if (!Model.IsActive)
			return;

		Model.TickComponents(deltaTime);

		// Counts down only for non-permanent templates with a positive duration, and only while
		// time remains. For example, with 0.1 left and a delta of 0.15, Duration becomes -0.05 and
		// the vehicle is destroyed; later ticks skip the block, so it is destroyed once.
		if (!Model.Template.permanent && Model.Template.duration > 0 && Model.Duration > 0)
		{
			Model.Duration -= deltaTime;
			if (Model.Duration <= 0)
			{
				GameSession.DestroyVehicleModel(Model);
			}
		}
	}

	public virtual void CollisionEventFromView(VehicleModel otherVehicle, Vector3 point)
	{
		GameSession.CollisionVehicleHitsVehicle(Model, otherVehicle, point);
	}

	public virtual void HandleDodge(IDodgeable other, Vector3 position)
	{
	}

	public virtual void HandleCollision(ICollidable other)
	{
		if (other is VehicleModel)
		{
			VehicleModel otherVehicle = other as VehicleModel;
			// Damage is the other vehicle's collisionDamage times its own DamageModifier, with
			// piercing taken from its buffs.
			Health.TakeDamage(otherVehicle.Template.collisionDamage * otherVehicle.Buffs.DamageModifier, otherVehicle.GetDamageSource(), otherVehicle.Buffs.Piercing);

			if (CollisonTimer.Finished)
			{
				float pos = Model.Runner.Position;
				float otherPos = otherVehicle.Runner.Position;

				// Moves this vehicle half the gap away from the other over 0.15 seconds. With pos
				// 10 and otherPos 14, change is -4 and the target is 8.
				float change = pos - otherPos;

				DOTween.To(() => Model.Runner.Position, s => Model.Runner.Position = s, Model.Runner.Position + change * 0.5f, 0.15f).SetEase(Ease.InOutQuad).SetRecyclable(true);
				CollisonTimer.Start(0.35f);
			}

			if (Model.IsPlayer)
			{
				GameSession.Player.Stats.Add(StatType.VehiclesCollided, 1);
			}
		}
		else if (other is ProjectileModel)
		{
			if (Model.Runner.Distance > 1600f)
			{
				// Shots are visible a long way off so make them more strict on hit detection
				return;
			}

			ProjectileModel proj = other as ProjectileModel;

			// Missing buffs mean no bonus, a modifier of 1 and no piercing. For example, damage 5
			// plus weapon base 10 plus bonus 2 gives 17, and a modifier of 1.5 makes 25.5.
			int bonusDamage = proj.Buffs == null ? 0 : proj.Buffs.DamageBonus;
			float modifier = proj.Buffs == null ? 1.0f : proj.Buffs.DamageModifier;
			bool canPass = (proj.Buffs != null && proj.Buffs.Piercing);
			float baseDamage = (proj.Definition.damage + proj.Weapon.baseDamage + bonusDamage) * modifier;

			float dmgTaken = Health.TakeDamage(baseDamage, proj.GetDamageSource(), canPass);
			// The on-hit buff is added even when TakeDamage reports no damage taken.
			Buffs.AddBuff(proj.Definition.onHitBuff);

			// ShotsHit counts only hits that did damage to an enemy vehicle.
			if (dmgTaken > 0 && Model.Team == Teams.Enemy)
			{
				GameSession.Player.Stats.Add(StatType.ShotsHit, 1);
			}
		}
		else if (other is WeaponSystem.LaserBeamShot)
		{
			WeaponSystem.LaserBeamShot shot = other as WeaponSystem.LaserBeamShot;

			int bonusDamage = shot.WeaponBuffs == null ? 0 : shot.WeaponBuffs.DamageBonus;
			float modifier = shot.WeaponBuffs == null ? 1.0f : shot.WeaponBuffs.DamageModifier;
			bool canPass = (shot.WeaponBuffs != null && shot.WeaponBuffs.Piercing);
			// Same formula as a projectile, except it has no projectile definition damage and adds
			// no on-hit buff.
			float baseDamage = (shot.WeaponTemplate.baseDamage + bonusDamage) * modifier;

			float dmgTaken = Health.TakeDamage(baseDamage, shot.GetDamageSource(), canPass);

			if (dmgTaken > 0 && Model.Team == Teams.Enemy)
			{
				GameSession.Player.Stats.Add(StatType.ShotsHit, 1);
			}
		}
	}

	protected virtual void OnBuffActivated(BuffTemplate buff)
	{
	}

	protected virtual void OnBuffDeactivated(BuffTemplate buff)
	{
	}

	/// <summary>
	/// Damages every other non-player vehicle within Range, measuring between points raised by half
	/// of each vehicle's worldSize. The delay rises linearly from MinDelayDamage to MaxDelayDamage
	/// with the larger axis offset over Range. With Min 0, Max 10, Range 5 and an offset of (3,1),
	/// the delay is 3*10/5 = 6.
	/// </summary>
	private void OnDeath(DamageSource damageSource)
	{
		ExplodeSettings explodeSettings = Model.Template.explodeSettings;
		if (explodeSettings != null)
		{
			// Comparing squared lengths avoids a square root. Inside the range, the larger axis
			// offset is never more than Range, so the delay stays within Max.
			float rangeSqr = explodeSettings.Range * explodeSettings.Range;
			Vector2 pos1 = Model.Runner.Location;
			pos1.y += Model.Template.worldSize * 0.5f;
			foreach (VehicleModel vehicle in GameSession.Vehicles)
			{
				if (vehicle != Model && !vehicle.IsPlayer)
				{
					Vector2 pos2 = vehicle.Runner.Location;
					pos2.y += vehicle.Template.worldSize * 0.5f;

					Vector2 delta = pos1 - pos2;
					float dSqr = delta.sqrMagnitude;
					if (dSqr <= rangeSqr)
					{
						int depthRange = explodeSettings.MaxDelayDamage - explodeSettings.MinDelayDamage;
						int delay = explodeSettings.MinDelayDamage +
						            (Mathf.RoundToInt(Mathf.Max(Mathf.Abs(delta.x), Mathf.Abs(delta.y)) * depthRange / explodeSettings.Range));
						// Piercing comes from the dying vehicle's own buffs, and the damage source
						// is a new default DamageSource.
						vehicle.Health.TakeDamage(explodeSettings.Damage, new DamageSource(), Buffs.Piercing, delay);
					}
				}
			}
		}
	}

	/// <summary>
	/// Does nothing for null. Otherwise it applies the effects first, then fires the spawn
	/// strategy's collected event with this vehicle's model.
	/// </summary>
	public void CollectPickup(PickupModel pickup)
	{
		if (pickup == null)
			return;

		CollectPickup(pickup.Definition);
		GameSession.PickupSpawnStrategy.OnPickupCollected.Fire(pickup, Model);
	}

	public void CollectPickup(PickupTemplate pickup)
	{
		// pickupLevels is indexed by the profile's upgrade level for the pickup, so that level
		// must lie within the array.
		int pickupLevel = App.Instance.Profile.GetUpgradeLevel(pickup.upgradeRef);

		if(FeatureFlags.Transformations && pickup.pickupLevels[pickupLevel].transformation != null)
		{
			GameSession.SpawnTransformation(pickup.pickupLevels[pickupLevel].transformation);
		}

		if (FeatureFlags.Transformations && pickup.pickupLevels[pickupLevel].randomOwnedTransformation)
		{
			VehicleTemplate[] transformations = GameConfigHandler.Instance.Data.TransformationVehicleDatabase;
			// Picks from the whole transformation database by weighting, keeping only entries the
			// player's garage owns.
			VehicleTemplate newTransform = GameSessionModel.SelectWeighted(
				transformations.Length, 
				(t) => { return transformations[t].weighting; }, 
				(t) => { return transformations[t]; },
				(t) => { return GameConfigHandler.Instance.GetVehicleIfOwned(GameSession.Player.Garage, t) != null; });
			GameSession.SpawnTransformation(newTransform);
		}

		if(pickup.pickupLevels[pickupLevel].buff != null)
		{
			GameSession.ActiveVehicle.Buffs.AddBuff(pickup.pickupLevels[pickupLevel].buff);
		}

		// Xp resources are not added to session resources here.
		if(pickup.pickupLevels[pickupLevel].resource != null && pickup.pickupLevels[pickupLevel].resource.type != ResourceType.Xp)
		{
			GameSession.SessionResources.Add(pickup.pickupLevels[pickupLevel].resource);
		}

		if(pickup.pickupLevels[pickupLevel].drone != null && GameSession.ActiveVehicle.CanAddDrone())
		{
			// Picks a drone uniformly from the full database. The player's owned profile is used
			// if there is one; otherwise a new profile is built with just the template id.
			DroneTemplate[] dronesOwnable = GameConfigHandler.Instance.Data.DroneDatabase;
			DroneTemplate drone = dronesOwnable[(UnityEngine.Random.Range(0, dronesOwnable.Length))];
			com.torvinex.pangolin.model.DroneProfileTO droneToAdd = GameConfigHandler.Instance.GetDroneIfOwned(GameSession.Player.Garage, drone);

			if (droneToAdd == null)
				droneToAdd = new com.torvinex.pangolin.model.DroneProfileTO {Template = drone.id};

			// The drone goes into the first empty slot on the active vehicle; if no slot is empty,
			// no drone is created.
			int availableSlot = -1;
			for (int i = 0; i < GameSession.ActiveVehicle.Drones.Length; i++)
			{
				if (GameSession.ActiveVehicle.Drones[i] == null)
				{
					availableSlot = i;
					break;
				}
			}

			if (availableSlot != - 1)
				GameSession.CreateDroneModel(droneToAdd, GameSession.ActiveVehicle, availableSlot);
		}

		if (pickup.pickupLevels[pickupLevel].randomOwnedDrone && GameSession.Player.Garage.Drones.Count > 0 && GameSession.ActiveVehicle.CanAddDrone())
		{
			var dronesOwned = GameSession.Player.Garage.Drones;
			// Every owned drone has equal weight, so the pick is uniform over the garage.
			var newDrone =  GameSessionModel.SelectWeighted(
				dronesOwned.Count,
				(i) => { return 1.0f; },
				(i) => { return dronesOwned[i]; });

			DroneTemplate template = GameConfigHandler.Instance.GetDroneById(newDrone.Template);

			int availableSlot = -1;
			for (int i = 0; i < GameSession.ActiveVehicle.Drones.Length; i++)
			{
				if (GameSession.ActiveVehicle.Drones[i] == null)
				{
					availableSlot = i;
					break;
				}
			}

			if (availableSlot != -1)
				GameSession.CreateDroneModel(newDrone, GameSession.ActiveVehicle, availableSlot);
		}

		if(!string.IsNullOrEmpty(pickup.collectSound))
		{
			App.Instance.Sound.Play(pickup.collectSound);
		}

		// PickupsCollected counts only pickups with no resource at this level; the pickup's own
		// stat is added separately below.
		if(pickup.pickupLevels[pickupLevel].resource == null)
		{
			GameSession.Player.Stats.Add(StatType.PickupsCollected, 1);
		}

		if (pickup.stat != StatType.None)
		{
			GameSession.Player.Stats.Add(pickup.stat, 1);
		}
	}
}
