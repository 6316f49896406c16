using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A race model's health. Damage goes to the shields first, then to health; an invulnerable model
/// takes none. Piercing damage passes both. Negative damage heals, up to MaxHealth. Damage given a
/// delay lands that many ticks later. OnDeath fires once, when health first reaches 0.
/// </summary>
public class Health : IModelComponent, ITickable
{
	private class DelayedDamage
	{
		public float Amount;
		public DamageSource Source;
		public bool Piercing;
		public int Ticks;
	}

	public readonly Command<DamageSource> OnDeath = new Command<DamageSource>();

	private readonly List<DelayedDamage> delayedDamage = new List<DelayedDamage>();
	private int invulnerableCount;

	public float CurrentHealth { get; set; }
	public float MaxHealth { get; set; }

	/// <summary>Damage the shields still absorb; it drains at BalanceConstants.ShieldDepleteRate a second.</summary>
	public float Shields { get; private set; }

	public bool IsAlive
	{
		get { return CurrentHealth > 0; }
	}

	/// <summary>Each invulnerable buff adds one; the model is invulnerable while any is left.</summary>
	public bool IsInvulnerable
	{
		get { return invulnerableCount > 0; }
	}

	public void Init()
	{
		invulnerableCount = 0;
		Shields = 0;
		delayedDamage.Clear();
	}

	public void PoolReset()
	{
		Init();
		CurrentHealth = 0;
		MaxHealth = 0;
		OnDeath.ClearListeners();
	}

	public void AddInvulnerable()
	{
		invulnerableCount++;
	}

	public void RemoveInvulnerable()
	{
		invulnerableCount = Mathf.Max(0, invulnerableCount - 1);
	}

	public void AddShields(int shields)
	{
		Shields += shields;
	}

	/// <summary>Returns the health lost (negative for a heal).</summary>
	public float TakeDamage(float damage, DamageSource source, bool piercing)
	{
		if (!IsAlive)
		{
			return 0;
		}
		if (damage < 0)
		{
			var healed = Mathf.Min(-damage, MaxHealth - CurrentHealth);
			CurrentHealth += healed;
			return -healed;
		}
		if (!piercing)
		{
			if (IsInvulnerable)
			{
				return 0;
			}
			var absorbed = Mathf.Min(damage, Shields);
			Shields -= absorbed;
			damage -= absorbed;
		}
		var taken = Mathf.Min(damage, CurrentHealth);
		CurrentHealth -= taken;
		if (!IsAlive)
		{
			OnDeath.Fire(source);
		}
		return taken;
	}

	/// <summary>With a delay, the damage lands that many ticks later and 0 is returned now.</summary>
	public float TakeDamage(float damage, DamageSource source, bool piercing, int delay)
	{
		if (delay <= 0)
		{
			return TakeDamage(damage, source, piercing);
		}
		delayedDamage.Add(new DelayedDamage { Amount = damage, Source = source, Piercing = piercing, Ticks = delay });
		return 0;
	}

	/// <summary>Takes all the health left, unless the model is invulnerable and the kill does not pierce.</summary>
	public void Kill(DamageSource source, bool piercing)
	{
		if (IsAlive && (piercing || !IsInvulnerable))
		{
			CurrentHealth = 0;
			OnDeath.Fire(source);
		}
	}

	public void Tick(float deltaTime)
	{
		if (Shields > 0)
		{
			Shields = Mathf.Max(0, Shields - GameConfigHandler.Instance.BalanceConstants.ShieldDepleteRate * deltaTime);
		}
		for (int i = 0; i < delayedDamage.Count; i++)
		{
			var delayed = delayedDamage[i];
			if (--delayed.Ticks <= 0)
			{
				delayedDamage.RemoveAt(i--);
				TakeDamage(delayed.Amount, delayed.Source, delayed.Piercing);
			}
		}
	}
}
