using System;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.events;
using com.torvinex.pangolin.model;

/// <summary>
/// The player's counters. A stat counts in the Global scope and in every other scope that is
/// active (a race, a transformation); adding a scope starts its counters from zero. Active
/// mission tags say what the player is doing now, for missions that count only then. It also
/// keeps the login times and the purchase records.
/// </summary>
public class PlayerStats
{
    private readonly PlayerProfile profile;
    private readonly Dictionary<StatScopeType, Dictionary<StatType, long>> values = new Dictionary<StatScopeType, Dictionary<StatType, long>>();
    private readonly HashSet<StatScopeType> activeScopes = new HashSet<StatScopeType> { StatScopeType.Global };
    private readonly Dictionary<MissionTagType, int> tags = new Dictionary<MissionTagType, int>();
    private readonly List<PurchaseRecord> purchases = new List<PurchaseRecord>();

    public PlayerStats(PlayerProfile profile)
    {
        this.profile = profile;
        values[StatScopeType.Global] = new Dictionary<StatType, long>();
    }

    /// <summary>The time of the login before the current one (UTC).</summary>
    public DateTime PreviousLoginTime { get; private set; }

    public DateTime LastLoginTime { get; private set; }

    /// <summary>The record of the latest purchase, or null before the first.</summary>
    public PurchaseRecord LastPurchaseStat
    {
        get { return purchases.MaxBy(p => p.LastPurchaseTime); }
    }

    /// <summary>The day of the latest purchase.</summary>
    public DateTime LastPurchaseDay
    {
        get
        {
            var last = LastPurchaseStat;
            return last == null ? DateTime.MinValue : last.LastPurchaseTime.Date;
        }
    }

    public long Get(StatType stat, StatScopeType scope)
    {
        Dictionary<StatType, long> scoped;
        long value;
        return values.TryGetValue(scope, out scoped) && scoped.TryGetValue(stat, out value) ? value : 0;
    }

    /// <summary>Adds to the stat in every active scope; source says who added it, for the log.</summary>
    public void Add(StatType stat, long amount, string source = null)
    {
        if (stat == StatType.None || amount == 0)
        {
            return;
        }
        foreach (var scope in activeScopes)
        {
            var scoped = values[scope];
            long value;
            scoped.TryGetValue(stat, out value);
            scoped[stat] = value + amount;
        }
        if (source != null)
        {
            Logger.DebugCh("Stats", stat, "+", amount, "from", source);
        }
        profile.Missions.StatAdded(stat, amount);
        profile.EventBus.Fire(new StatUpdate { StatType = stat });
    }

    public void AddScope(StatScopeType scope)
    {
        activeScopes.Add(scope);
        values[scope] = new Dictionary<StatType, long>();
        profile.Missions.ScopeStarted(scope);
    }

    /// <summary>The scope stops counting; its values stay readable until it is added again.</summary>
    public void RemoveScope(StatScopeType scope)
    {
        if (scope != StatScopeType.Global)
        {
            activeScopes.Remove(scope);
        }
    }

    public void AddTag(MissionTagType tag)
    {
        int count;
        tags.TryGetValue(tag, out count);
        tags[tag] = count + 1;
    }

    public void RemoveTag(MissionTagType tag)
    {
        int count;
        if (tags.TryGetValue(tag, out count))
        {
            if (count <= 1) tags.Remove(tag);
            else tags[tag] = count - 1;
        }
    }

    /// <summary>NA is always on; any other tag while it has been added more often than removed.</summary>
    public bool HasTag(MissionTagType tag)
    {
        return tag == MissionTagType.NA || tags.ContainsKey(tag);
    }

    public bool CheckCondition(StatCondition condition)
    {
        if (condition == null)
        {
            return true;
        }
        long value = Get(condition.Stat, condition.Scope);
        switch (condition.Equality)
        {
            case EqualityType.EqualTo: return value == condition.Amount;
            case EqualityType.NotEqual: return value != condition.Amount;
            case EqualityType.LessThan: return value < condition.Amount;
            case EqualityType.LessThanOrEqual: return value <= condition.Amount;
            case EqualityType.GreaterThan: return value > condition.Amount;
            case EqualityType.GreaterThanOrEqual: return value >= condition.Amount;
            default: return false;
        }
    }

    public PurchaseRecord GetPurchaseRecord(string id, PurchaseRecordType type)
    {
        return purchases.FirstOrDefault(p => p.Id == id && p.Type == type);
    }

    /// <summary>The previous login becomes the one before; this one is now.</summary>
    internal void RecordLogin(DateTime utcNow)
    {
        PreviousLoginTime = LastLoginTime == default(DateTime) ? utcNow : LastLoginTime;
        LastLoginTime = utcNow;
    }

    internal void Load(UserProfileTO to)
    {
        var global = values[StatScopeType.Global];
        global.Clear();
        foreach (var entry in to.Stats.Where(s => s != null))
        {
            global[entry.Stat] = entry.Value;
        }
        purchases.Clear();
        purchases.AddRange(to.Purchases.Where(p => p != null).Select(p => new PurchaseRecord
        {
            Id = p.Id,
            Type = p.Type,
            PurchaseCount = p.PurchaseCount,
            LastPurchaseTime = FromMs(p.LastPurchaseMs)
        }));
        PreviousLoginTime = FromMs(to.PreviousLoginMs);
        LastLoginTime = FromMs(to.LastLoginMs);
    }

    internal void Save(UserProfileTO to)
    {
        to.Stats = values[StatScopeType.Global].Where(v => v.Value != 0).Select(v => new StatEntryTO { Stat = v.Key, Value = v.Value }).ToArray();
        to.Purchases = purchases.Select(p => new PurchaseRecordTO
        {
            Id = p.Id,
            Type = p.Type,
            PurchaseCount = p.PurchaseCount,
            LastPurchaseMs = ToMs(p.LastPurchaseTime)
        }).ToArray();
        to.PreviousLoginMs = ToMs(PreviousLoginTime);
        to.LastLoginMs = ToMs(LastLoginTime);
    }

    internal static DateTime FromMs(long ms)
    {
        return ms == 0 ? default(DateTime) : raksha.RakshaConstants.Epoch.AddMilliseconds(ms);
    }

    internal static long ToMs(DateTime time)
    {
        return time == default(DateTime) ? 0 : DateUtils.DateTimeToUnixMs(time);
    }
}

/// <summary>How often the player bought one shop item or chest, and when last.</summary>
public class PurchaseRecord
{
    public string Id;
    public PurchaseRecordType Type;
    public int PurchaseCount;
    public DateTime LastPurchaseTime;
}
