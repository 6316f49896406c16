/*
 * Keeps the player's currency amounts, with the level derived from experience rather than stored.
 * Add updates a total, marks the profile dirty, dispatches Changed and fires ResourceAddedEvent on
 * the profile's bus; an Xp addition then recomputes the level, granting the rewards of every level
 * passed. Load sets the amounts and level from saved data without any events, and Save returns
 * only the non-zero amounts.
 */
using System.Collections.Generic;
using System.Linq;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.events;

/// <summary>
/// The player's currencies and experience. The level follows from the experience by the player
/// level table; reaching a level grants that level's rewards and fires one LevelUpEvent.
/// </summary>
public class PlayerResources
{
    private readonly PlayerProfile profile;
    private readonly Dictionary<ResourceType, int> amounts = new Dictionary<ResourceType, int>();

    /// <summary>A resource changed: its type, its new total and the change.</summary>
    public readonly Signal<ResourceType, int, int> Changed = new Signal<ResourceType, int, int>();

    public PlayerResources(PlayerProfile profile)
    {
        this.profile = profile;
        // The level stays 1 until Load derives it from the saved experience.
        Level = 1;
    }

    public int Level { get; private set; }

    public PlayerLevelTemplate LevelConfig
    {
        get { return GameConfigHandler.Instance.GetPlayerLevel(Level); }
    }

    public PlayerLevelTemplate NextLevel
    {
        get { return GameConfigHandler.Instance.GetPlayerLevel(Level + 1); }
    }

    public int Get(ResourceType type)
    {
        // Level is never kept in amounts; it comes from Xp.
        if (type == ResourceType.Level)
        {
            return Level;
        }
        int amount;
        return amounts.TryGetValue(type, out amount) ? amount : 0;
    }

    /// <summary>No cost is always affordable.</summary>
    public bool CanAfford(Resource cost)
    {
        return cost == null || Get(cost.type) >= cost.amount;
    }

    /// <summary>Takes the cost when it can be afforded; returns whether it was taken.</summary>
    public bool Spend(Resource cost)
    {
        if (!CanAfford(cost))
        {
            return false;
        }
        // A null cost passes CanAfford and takes nothing, so Spend returns true.
        if (cost != null)
        {
            Add(cost.type, -cost.amount);
        }
        return true;
    }

    public void Add(Resource resource)
    {
        Add(resource.type, resource.amount);
    }

    public void Add(ResourceType type, int delta)
    {
        // Level can only change through Xp; NA is never stored.
        if (delta == 0 || type == ResourceType.NA || type == ResourceType.Level)
        {
            return;
        }
        int total = Get(type) + delta;
        amounts[type] = total;
        profile.MarkDirty();
        Changed.Dispatch(type, total, delta);
        profile.EventBus.Fire(new ResourceAddedEvent { type = type, delta = delta });
        // The level is recomputed after ResourceAddedEvent, so listeners see the new experience
        // before any LevelUpEvent.
        if (type == ResourceType.Xp)
        {
            UpdateLevel();
        }
    }

    /// <summary>Sets the amounts and the level from saved data, without events.</summary>
    internal void Load(IEnumerable<Resource> resources)
    {
        amounts.Clear();
        foreach (var resource in resources.Where(r => r != null))
        {
            amounts[resource.type] = resource.amount;
        }
        Level = LevelFor(Get(ResourceType.Xp));
    }

    internal Resource[] Save()
    {
        return amounts.Where(a => a.Value != 0).Select(a => new Resource { type = a.Key, amount = a.Value }).ToArray();
    }

    private static int LevelFor(int xp)
    {
        // Picks the highest level whose XpRequired is at most xp, e.g. thresholds 0, 100 and 250
        // with 120 xp give level 2; 1 when no row qualifies.
        return GameConfigHandler.Instance.Data.PlayerLevels.Where(l => l != null && l.XpRequired <= xp).Select(l => l.Level).DefaultIfEmpty(1).Max();
    }

    private void UpdateLevel()
    {
        int oldLevel = Level;
        int newLevel = LevelFor(Get(ResourceType.Xp));
        // Losing experience never lowers the level.
        if (newLevel <= oldLevel)
        {
            return;
        }
        Level = newLevel;
        profile.Stats.Add(StatType.Level, newLevel - oldLevel);
        // A jump from 2 to 4 grants the rewards of levels 3 and 4.
        for (int level = oldLevel + 1; level <= newLevel; level++)
        {
            var template = GameConfigHandler.Instance.GetPlayerLevel(level);
            if (template == null)
            {
                continue;
            }
            // An Xp reward here would re-enter UpdateLevel partway through the loop, so those
            // rewards are left out.
            foreach (var reward in template.Rewards.Where(r => r != null && r.type != ResourceType.Xp))
            {
                Add(reward);
            }
        }
        // One event for the whole jump, fired after every reward is granted.
        profile.EventBus.Fire(new LevelUpEvent { OldLevel = oldLevel, NewLevel = newLevel });
    }
}
