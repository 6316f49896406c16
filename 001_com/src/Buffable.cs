/*
 * Tracks buffs on a model and combines them into stats. AddBuff applies a single-use template
 * straight to Health, or else stores a BuffModel and raises a per-template stack count. Tick walks
 * half-second steps, dropping expired buffs and applying the summed damage, heal and shields at
 * each step. Additive stats are summed and modifiers are multiplied across active buffs, so an
 * empty list gives 0 or 1. Init must supply Health before any buff that touches Health arrives.
 * PoolReset empties everything for reuse.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One active stack of a template, timed on the owning Buffable's clock; MemberwiseClone is
/// shallow, so a clone shares the same Template object.
/// </summary>
public class BuffModel
{
    public com.torvinex.pangolin.config.BuffTemplate Template;
    public float StartTime;
    public float EndTime;
    public float NextTick;

    public BuffModel Clone()
    {
        return (BuffModel)this.MemberwiseClone();
    }
}

public class Buffable : IModelComponent, ITickable
{
    private Health Health;
    /// <summary>
    /// Time of the next half-second effect step; Tick moves it forward by 0.5 until it reaches the
    /// target time.
    /// </summary>
    private float NextTick;
    /// <summary>
    /// Buff clock advanced only by Tick, not read from Time.time; new and refreshed buffs take
    /// their StartTime from it.
    /// </summary>
    private float CurrentTime;

    private System.Action<com.torvinex.pangolin.config.BuffTemplate> _buffActivated;
    private System.Action<com.torvinex.pangolin.config.BuffTemplate> _buffDeactivated;

    public readonly Command<com.torvinex.pangolin.config.BuffTemplate> OnBuffActivatedEvent = new Command<com.torvinex.pangolin.config.BuffTemplate>();
    public readonly Command<com.torvinex.pangolin.config.BuffTemplate> OnBuffDeactivatedEvent = new Command<com.torvinex.pangolin.config.BuffTemplate>();

    /// <summary>
    /// Handlers are bound once here and reused by Init on every pool cycle.
    /// </summary>
    public Buffable()
    {
        _buffActivated = BuffActivated;
        _buffDeactivated = BuffDeactivated;
    }

    /// <summary>
    /// Hooks the sound handlers. PoolReset clears them, so Init must run again after each reset
    /// before activation sounds play.
    /// </summary>
    public void Init(Health health)
    {
        this.Health = health;

        OnBuffActivatedEvent.AddListener(_buffActivated);
        OnBuffDeactivatedEvent.AddListener(_buffDeactivated);
    }

    /// <summary>
    /// Drops listeners, buffs and stack counts without firing deactivation events or releasing
    /// invulnerability on Health, and restarts both clocks at zero.
    /// </summary>
    public void PoolReset()
    {
        OnBuffActivatedEvent.ClearListeners();
        OnBuffDeactivatedEvent.ClearListeners();

        ActiveStacks.Clear();
        ActiveBuffs.Clear();
        this.Health = null;

        NextTick = 0;
        CurrentTime = 0.0f;
    }

    /// <summary>
    /// Stops the template's sound event; templates with an empty sfxEvent are silent.
    /// </summary>
    private void BuffDeactivated(com.torvinex.pangolin.config.BuffTemplate buff)
    {
        if (!string.IsNullOrEmpty(buff.sfxEvent))
        {
            App.Instance.Sound.Stop(buff.sfxEvent);
        }
    }

    private void BuffActivated(com.torvinex.pangolin.config.BuffTemplate buff)
    {
        if (!string.IsNullOrEmpty(buff.sfxEvent))
        {
            App.Instance.Sound.Play(buff.sfxEvent);
        }
    }

    /// <summary>
    /// Active stacks per template, keyed by template reference; AddBuff compares this count with
    /// the template's stacks limit.
    /// </summary>
    Dictionary<com.torvinex.pangolin.config.BuffTemplate, int> ActiveStacks = new Dictionary<com.torvinex.pangolin.config.BuffTemplate, int>();
    /// <summary>
    /// Every stored buff, one entry per stack; each stat property below scans this list.
    /// </summary>
    List<BuffModel> ActiveBuffs = new List<BuffModel>();

    /// <summary>
    /// Summed over all stacks, so two stacks of a 3-damage template give 6; Tick applies it once
    /// per half-second step.
    /// </summary>
    public int Damage
    {
        get
        {
            int damage = 0;
            for (int i = 0; i < ActiveBuffs.Count; i++)
            {
                damage += ActiveBuffs[i].Template.damage;
            }
            return damage;
        }
    }

    public int Heal
    {
        get
        {
            int heal = 0;
            for (int i = 0; i < ActiveBuffs.Count; i++)
            {
                heal += ActiveBuffs[i].Template.heal;
            }
            return heal;
        }
    }

    public int Shields
    {
        get
        {
            int shields = 0;
            for (int i = 0; i < ActiveBuffs.Count; i++)
            {
                shields += ActiveBuffs[i].Template.shields;
            }
            return shields;
        }
    }

    public int DamageBonus
    {
        get
        {
            int damageBonus = 0;
            for (int i = 0; i < ActiveBuffs.Count; i++)
            {
                damageBonus += ActiveBuffs[i].Template.damageBonus;
            }
            return damageBonus;
        }
    }

    /// <summary>
    /// Multiplied across buffs: modifiers 1.5 and 2 give 3.0, and with no buffs the result is 1.
    /// </summary>
    public float DamageModifier
    {
        get
        {
            float modifier = 1.0f;
            for (int i = 0; i < ActiveBuffs.Count; i++)
            {
                modifier *= ActiveBuffs[i].Template.damageModifier;
            }
            return modifier;
        }
    }

    public float XPModifier
    {
        get
        {
            float modifier = 1.0f;
            for (int i = 0; i < ActiveBuffs.Count; i++)
            {
                modifier *= ActiveBuffs[i].Template.xpModifier;
            }
            return modifier;
        }
    }

    public float CashModifier
    {
        get
        {
            float modifier = 1.0f;
            for (int i = 0; i < ActiveBuffs.Count; i++)
            {
                modifier *= ActiveBuffs[i].Template.cashModifier;
            }
            return modifier;
        }
    }

    public float SpeedBonus
    {
        get
        {
            float bonus = 0;
            for (int i = 0; i < ActiveBuffs.Count; i++)
            {
                bonus += ActiveBuffs[i].Template.speedBonus;
            }
            return bonus;
        }
    }

    public float SpeedModifier
    {
        get
        {
            float modifier = 1.0f;
            for (int i = 0; i < ActiveBuffs.Count; i++)
            {
                modifier *= ActiveBuffs[i].Template.speedModifer;
            }
            return modifier;
        }
    }

    public float FireRateModifier
    {
        get
        {
            float modifier = 1.0f;
            for (int i = 0; i < ActiveBuffs.Count; i++)
            {
                modifier *= ActiveBuffs[i].Template.fireRateModifier;
            }
            return modifier;
        }
    }

    /// <summary>
    /// Multiplied as integers, so values 2 and 3 give 6, returned as a float.
    /// </summary>
    public float ShotCountModifier
    {
        get
        {
            int modifier = 1;
            for (int i = 0; i < ActiveBuffs.Count; i++)
            {
                modifier *= ActiveBuffs[i].Template.shotCountModifier;
            }
            return modifier;
        }
    }

    public int ExtraShots
    {
        get
        {
            int extra = 0;
            for (int i = 0; i < ActiveBuffs.Count; i++)
            {
                extra += ActiveBuffs[i].Template.extraShots;
            }
            return extra;
        }
    }

    public float DifficultyModifier
    {
        get
        {
            float modifier = 1.0f;
            for (int i = 0; i < ActiveBuffs.Count; i++)
            {
                modifier *= ActiveBuffs[i].Template.difficultyModifier;
            }
            return modifier;
        }
    }

    public float DifficultyBonus
    {
        get
        {
            float bonus = 0;
            for (int i = 0; i < ActiveBuffs.Count; i++)
            {
                bonus += ActiveBuffs[i].Template.difficultyBonus;
            }
            return bonus;
        }
    }

    public float CollisionScaleModifier
    {
        get
        {
            float modifier = 1.0f;
            for (int i = 0; i < ActiveBuffs.Count; i++)
            {
                modifier *= ActiveBuffs[i].Template.collisionScaleModifier;
            }
            return modifier;
        }
    }

    public float ScoreModifier
    {
        get
        {
            float modifier = 1.0f;
            for (int i = 0; i < ActiveBuffs.Count; i++)
            {
                modifier *= ActiveBuffs[i].Template.scoreModifier;
            }
            return modifier;
        }
    }

    /// <summary>
    /// True when any active buff has durationBoost; GetEffectiveBuffDuration then lengthens new or
    /// refreshed timed buffs.
    /// </summary>
    public bool PowerupTimeModifier
    {
        get
        {
            for (int i = 0; i < ActiveBuffs.Count; i++)
            {
                if (ActiveBuffs[i].Template.durationBoost)
                {
                    return true;
                }
            }

            return false;
        }
    }

    /// <summary>
    /// Like the flags after it, this is true as soon as one active buff sets the template flag.
    /// </summary>
    public bool Piercing
    {
        get
        {
            for (int i = 0; i < ActiveBuffs.Count; i++)
            {
                if (ActiveBuffs[i].Template.piercing)
                {
                    return true;
                }
            }

            return false;
        }
    }

    public bool Magnet
    {
        get
        {
            for (int i = 0; i < ActiveBuffs.Count; i++)
            {
                if (ActiveBuffs[i].Template.magnet)
                {
                    return true;
                }
            }

            return false;
        }
    }

    public bool Zoom
    {
        get
        {
            for (int i = 0; i < ActiveBuffs.Count; i++)
            {
                if (ActiveBuffs[i].Template.zoom)
                {
                    return true;
                }
            }

            return false;
        }
    }

    public bool Critical
    {
        get
        {
            for (int i = 0; i < ActiveBuffs.Count; i++)
            {
                if (ActiveBuffs[i].Template.critical)
                {
                    return true;
                }
            }

            return false;
        }
    }

    /// <summary>
    /// Matches by template id rather than by reference, so a different template object with the
    /// same id counts as active.
    /// </summary>
    public bool IsBuffActive(com.torvinex.pangolin.config.BuffTemplate template)
    {
        return ActiveBuffs.Find((s) => { return s.Template.id == template.id; }) != null;
    }

    /// <summary>
    /// Takes away one stack and releases its invulnerability. The stack count is lowered before
    /// listeners hear of the deactivation.
    /// </summary>
    public void RemoveBuff(BuffModel model)
    {
        if (model == null)
        {
            return;
        }

        ActiveBuffs.Remove(model);

        BuffRemoved(model);

        ActiveStacks[model.Template]--;

        // Fire this at the end so everything is properly removed
        OnBuffDeactivatedEvent.Fire(model.Template);
    }

    /// <summary>
    /// Removes only the first stack found for this template reference; if none is found, RemoveBuff
    /// returns at its null check.
    /// </summary>
    public void RemoveBuff(com.torvinex.pangolin.config.BuffTemplate buffTemplate)
    {
        BuffModel model = ActiveBuffs.Find((s) => { return s.Template == buffTemplate; });
        RemoveBuff(model);
    }

    /// <summary>
    /// Iterates a copy because entries leave ActiveBuffs inside the loop, and fires one
    /// deactivation event per stack.
    /// </summary>
    public void RemoveAllBuffs()
    {
        List<BuffModel> buffModelCopy = new List<BuffModel>(ActiveBuffs);

        if (buffModelCopy != null)
        {
            foreach (BuffModel buffModel in buffModelCopy)
            {
                if (ActiveBuffs.Remove(buffModel))
                {
                    BuffRemoved(buffModel);
                }

                ActiveStacks[buffModel.Template]--;

                // Fire this at the end so everything is properly removed
                OnBuffDeactivatedEvent.Fire(buffModel.Template);
            }
        }
    }

    /// <summary>
    /// Removes every stack of one template, matched by reference, using the same per-stack steps as
    /// RemoveAllBuffs.
    /// </summary>
    private void RemoveAllBuffs(com.torvinex.pangolin.config.BuffTemplate buffTemplate)
    {
        List<BuffModel> buffModelCopy = ActiveBuffs.FindAll((s) => { return s.Template == buffTemplate; });

        if (buffModelCopy != null)
        {
            foreach (BuffModel buffModel in buffModelCopy)
            {
                if (ActiveBuffs.Remove(buffModel))
                {
                    BuffRemoved(buffModel);
                }

                ActiveStacks[buffModel.Template]--;

                // Fire this at the end so everything is properly removed
                OnBuffDeactivatedEvent.Fire(buffModel.Template);
            }
        }
    }

    /// <summary>
    /// An invulnerable stack called AddInvulnerable once when it was added, so removal calls
    /// RemoveInvulnerable once per stack.
    /// </summary>
    private void BuffRemoved(BuffModel model)
    {
        if (model.Template.invulnerable)
        {
            Health.RemoveInvulnerable();
        }
    }

    /// <summary>
    /// Returns 0 for templates never added; after all stacks go, the entry stays at 0 instead of
    /// being removed.
    /// </summary>
    public int GetStackCount(com.torvinex.pangolin.config.BuffTemplate buffTemplate)
    {
        int stackCount;
        return ActiveStacks.TryGetValue(buffTemplate, out stackCount) ? stackCount : 0;
    }

    /// <summary>
    /// Example: a Time template with stacks 2 and refreshDurationOnStack is added a third time.
    /// Both existing stacks first get EndTime set to CurrentTime plus the effective duration, and
    /// then the call returns because the limit is reached. A stacks value of 0 means no limit.
    /// </summary>
    public void AddBuff(com.torvinex.pangolin.config.BuffTemplate buffTemplate)
    {
        if(buffTemplate == null)
        {
            return;
        }

        int stackCount = GetStackCount(buffTemplate);

        // The refresh runs before the limit check, so a full stack still gets its timers renewed.
        if (stackCount > 0 && buffTemplate.refreshDurationOnStack && buffTemplate.lifeTimeType == com.torvinex.pangolin.config.BuffLifetimeType.Time)
        {
            // Refresh the duration instead
            List<BuffModel> list = ActiveBuffs.FindAll((s) => { return s.Template == buffTemplate; });
            for (int i = 0; i < list.Count; i++)
            {
                list[i].StartTime = CurrentTime;
                list[i].EndTime = CurrentTime + GetEffectiveBuffDuration(buffTemplate);
            }
        }

        if (buffTemplate.stacks > 0 && stackCount >= buffTemplate.stacks)
        {
            // Too many stacks, don't add
            return;
        }

        // SingleUse templates act once and are never stored. Other lifetime types become a
        // BuffModel, and only Time ones get an EndTime, so the rest stay until they are removed
        // explicitly.
        if (buffTemplate.lifeTimeType != com.torvinex.pangolin.config.BuffLifetimeType.SingleUse)
        {
            BuffModel model = new BuffModel();
            model.Template = buffTemplate;
            model.StartTime = CurrentTime;

            if (buffTemplate.lifeTimeType == com.torvinex.pangolin.config.BuffLifetimeType.Time)
            {
                model.EndTime = model.StartTime + GetEffectiveBuffDuration(model.Template);
            }

            if (buffTemplate.invulnerable)
            {
                Health.AddInvulnerable();
            }

            ActiveStacks[buffTemplate] = stackCount + 1;
            ActiveBuffs.Add(model);
        }
        else
        {
            if (buffTemplate.damage > 0)
            {
                Health.TakeDamage(buffTemplate.damage, DamageSources.GetBuff(buffTemplate), false, 0);
            }
            if (buffTemplate.heal > 0)
            {
                // Healing goes through TakeDamage with a negated amount and an empty DamageSource.
                Health.TakeDamage(-buffTemplate.heal, new DamageSource(), true, 0);
            }
            if (buffTemplate.shields > 0)
            {
                Health.AddShields(buffTemplate.shields);
            }
        }

        // Fired for single-use and stored buffs alike, after the list and stack count are updated.
        OnBuffActivatedEvent.Fire(buffTemplate);
    }

    /// <summary>
    /// Example: duration 10 and boostedExtraDuration 5 give 15 while any active buff has
    /// durationBoost, and 10 otherwise.
    /// </summary>
    private float GetEffectiveBuffDuration(com.torvinex.pangolin.config.BuffTemplate buffTemplate)
    {
        float target = buffTemplate.duration;
        if (PowerupTimeModifier)
        {
            target += buffTemplate.boostedExtraDuration;
        }
        return target;
    }

    public List<BuffModel> GetActiveBuffs()
    {
        return ActiveBuffs;
    }

    /// <summary>
    /// Advances NextTick in steps of 0.5 until it passes targetTime, applying effects once per step.
    /// For example, from NextTick 0 with deltaTime 1.2 the steps run at 0, 0.5 and 1.0, and NextTick
    /// ends at 1.5.
    /// </summary>
    public void Tick(float deltaTime)
    {
        float targetTime = CurrentTime + deltaTime;
        while (NextTick < targetTime)
        {
            // Expiry is checked at each step's time, so a buff ending at 0.7 still counts for the
            // 0.5 step but is gone by the 1.0 step.
            RemoveExpiredBuffs(NextTick);

            // Damage, Heal and Shields are summed again after expiry, so each step uses only the
            // buffs still active at that step.
            if (Damage > 0)
            {
                Health.TakeDamage(Damage, DamageSources.GetBuff(ActiveBuffs), false, 0);
            }

            if (Heal > 0)
            {
                Health.TakeDamage(-Heal, new DamageSource(), true, 0);
            }

            if (Shields > 0)
            {
                Health.AddShields(Shields);
            }

            NextTick += 0.5f;
        }

        // A final pass at the target time removes buffs that end between the last step and
        // targetTime.
        RemoveExpiredBuffs(targetTime);

        CurrentTime = targetTime;
    }

    /// <summary>
    /// Walks by index and steps i back after RemoveAt so the next entry is not skipped. Here the
    /// deactivation event fires before the buff leaves the list, unlike in RemoveBuff.
    /// </summary>
    private void RemoveExpiredBuffs(float targetTime)
    {
        for (int i = 0; i < ActiveBuffs.Count; i++)
        {
            BuffModel buff = ActiveBuffs[i];
            bool expired = false;

            switch (buff.Template.lifeTimeType)
            {
                case com.torvinex.pangolin.config.BuffLifetimeType.Time:
                    if (buff.EndTime <= targetTime)
                    {
                        expired = true;
                    }
                    break;
            }

            if (expired)
            {
                OnBuffDeactivatedEvent.Fire(buff.Template);
                BuffRemoved(buff);

                ActiveBuffs.RemoveAt(i--);
                ActiveStacks[buff.Template]--;
            }
        }
    }
}
