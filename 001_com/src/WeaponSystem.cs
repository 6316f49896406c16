using System;
using com.torvinex.pangolin.config;
using UnityEngine;

/// <summary>
/// The weapons a vehicle or drone carries in a race, one per hardpoint of its template. While the
/// race is being played each hardpoint fires a volley every 1 / (rateOfFire × FireRateModifier)
/// seconds, its first after launchDelay: numShots × ShotCountModifier + ExtraShots shots side by
/// side, shotSpacing apart, aimed aimAngle degrees off straight ahead (up the road for the player's
/// team, down it for the enemy). The weapon is the hardpoint's progression entry for the owner's
/// level of the hardpoint's upgrade (the first entry while that upgrade is not bought; past the end
/// the last). Shots belong to the owner's team.
/// </summary>
public class WeaponSystem : IModelComponent, ITickable
{
	/// <summary>A hit from a beam weapon: the weapon and the buffs it fires with.</summary>
	public class LaserBeamShot : ICollidable
	{
		public uint InstanceId { get; set; }
		public Buffable WeaponBuffs;
		public WeaponTemplate WeaponTemplate;

		public DamageSource GetDamageSource()
		{
			return new DamageSource { type = "laser", id = WeaponTemplate == null ? null : WeaponTemplate.id };
		}
	}

	private GameSessionModel GameSession;
	private VehicleModel Owner;
	private WeaponHardpointItem[] Hardpoints;
	private RoadRunner Runner;
	private Func<UpgradeType, int> UpgradeLevel;
	private float[] NextVolley = new float[0];
	private float Clock;

	/// <summary>The owner's team, read when asked: the player's vehicle gets its team after it is made.</summary>
	public Teams Team
	{
		get { return Owner == null ? Teams.Friendly : Owner.Team; }
	}

	/// <summary>
	/// hardpoints may be null (no weapons). upgradeLevel gives the level of an upgrade; a drone passes
	/// its own, else the owner's is used.
	/// </summary>
	public void Init(GameSessionModel gameSession, VehicleModel owner, WeaponHardpointItem[] hardpoints, RoadRunner runner, Func<UpgradeType, int> upgradeLevel = null)
	{
		GameSession = gameSession;
		Owner = owner;
		Hardpoints = hardpoints ?? new WeaponHardpointItem[0];
		Runner = runner;
		UpgradeLevel = upgradeLevel ?? owner.GetUpgradeLevel;
		Clock = 0;
		NextVolley = new float[Hardpoints.Length];
		for (int i = 0; i < Hardpoints.Length; i++)
		{
			NextVolley[i] = Hardpoints[i].launchDelay;
		}
	}

	public void PoolReset()
	{
		GameSession = null;
		Owner = null;
		Hardpoints = null;
		Runner = null;
		UpgradeLevel = null;
		NextVolley = new float[0];
		Clock = 0;
	}

	public WeaponTemplate GetWeapon(int hardpoint, int level)
	{
		if (Hardpoints == null || hardpoint < 0 || hardpoint >= Hardpoints.Length || Hardpoints[hardpoint].weaponProgression == null)
		{
			return null;
		}
		var levels = Hardpoints[hardpoint].weaponProgression.weaponLevels;
		if (levels.Length == 0)
		{
			return null;
		}
		return levels[Mathf.Clamp(level, 0, levels.Length - 1)].weapon;
	}

	public void Tick(float deltaTime)
	{
		if (GameSession == null || GameSession.State != GameSessionModel.GameState.Playing)
		{
			return;
		}
		Clock += deltaTime;
		for (int i = 0; i < Hardpoints.Length; i++)
		{
			var hardpoint = Hardpoints[i];
			var weapon = GetWeapon(i, UpgradeLevel(hardpoint.upgradeRef));
			if (weapon == null || weapon.projectile == null || weapon.rateOfFire <= 0 || Clock < NextVolley[i])
			{
				continue;
			}
			var buffs = hardpoint.affectedByBuffs ? Owner.Buffs : null;
			NextVolley[i] = Clock + 1f / (weapon.rateOfFire * Owner.Buffs.FireRateModifier);
			Fire(hardpoint, weapon, buffs);
		}
	}

	private void Fire(WeaponHardpointItem hardpoint, WeaponTemplate weapon, Buffable buffs)
	{
		int shots = Mathf.RoundToInt(weapon.numShots * Owner.Buffs.ShotCountModifier) + Owner.Buffs.ExtraShots;
		float forward = Team == Teams.Friendly ? 1f : -1f;
		float angle = hardpoint.aimAngle * Mathf.Deg2Rad;
		var direction = new Vector2(Mathf.Sin(angle) * forward, (float)Math.Cos(angle) * forward);
		for (int shot = 0; shot < shots; shot++)
		{
			float spread = (shot - (shots - 1) * 0.5f) * weapon.shotSpacing;
			GameSession.CreateProjectileModel(this, weapon, buffs,
				Runner.Position + hardpoint.positionOffset + spread,
				Runner.Distance + hardpoint.distanceOffset * forward,
				direction, UnityEngine.Random.Range(-1f, 1f), hardpoint.targetType);
		}
		if (shots > 0)
		{
			App.Instance.Sound.Play(weapon.SFXEvent);
		}
	}
}
