using System.Collections.Generic;
using System.Linq;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.model;

/// <summary>
/// A mission the player is on: its saved entry and its template. It counts the added amounts of
/// the template's stat while all of its tags are on; at the template's amount it is complete.
/// </summary>
public class ActiveMission
{
    public readonly MissionEntryTO Entry;
    private MissionTemplate template;

    public ActiveMission(MissionEntryTO entry)
    {
        Entry = entry;
    }

    public MissionTemplate Template
    {
        get { return template ?? (template = GameConfigHandler.Instance.Data.GetMissionDatabaseList(new[] { Entry.Mission }).FirstOrDefault()); }
    }

    internal void StatAdded(PlayerStats stats, StatType stat, long amount)
    {
        var template = Template;
        if (Entry.Complete || template == null || template.Stat != stat || !template.Tags.All(stats.HasTag))
        {
            return;
        }
        Entry.Current += amount;
        if (Entry.Current >= template.Amount)
        {
            Entry.Complete = true;
        }
    }

    /// <summary>A mission counted within one race starts over when a race starts.</summary>
    internal void ScopeStarted(StatScopeType scope)
    {
        var template = Template;
        if (!Entry.Complete && template != null && template.Scope == scope && scope != StatScopeType.Global)
        {
            Entry.Current = 0;
        }
    }
}

/// <summary>
/// The player's missions: up to MaxActiveMissions at a time, picked by weighting from the missions
/// of the player's level; a mission to complete once is not picked again once completed.
/// </summary>
public class PlayerMissions
{
    public const int MaxActiveMissions = 3;

    private readonly PlayerProfile profile;
    private readonly List<MissionEntryTO> entries = new List<MissionEntryTO>();

    public PlayerMissions(PlayerProfile profile)
    {
        this.profile = profile;
    }

    public List<ActiveMission> ActiveMissions { get; private set; } = new List<ActiveMission>();

    public ActiveMission GetActiveMission(string id)
    {
        return ActiveMissions.Find(m => m.Entry.Mission == id);
    }

    public ActiveMission GetActiveEventMission()
    {
        return profile.Events.ActiveMission;
    }

    /// <summary>Fills the free places with missions the player can take now.</summary>
    public void Refresh()
    {
        int level = profile.Resources.Level;
        var candidates = GameConfigHandler.Instance.Data.MissionDatabase.Where(m => m != null
            && m.MinLevel <= level && (m.MaxLevel <= 0 || level <= m.MaxLevel) && m.Weighting > 0
            && !entries.Any(e => e.Mission == m.id && (e.Active || m.CompleteOnce))).ToList();
        while (ActiveMissions.Count < MaxActiveMissions && candidates.Count > 0)
        {
            int roll = UnityEngine.Random.Range(0, candidates.Sum(m => m.Weighting));
            var picked = candidates.First(m => (roll -= m.Weighting) < 0);
            candidates.Remove(picked);
            var entry = new MissionEntryTO { Mission = picked.id, Active = true, IsNew = true, Start = DateUtils.DateTimeToUnixMs(ServerTime.Now) };
            entries.Add(entry);
            ActiveMissions.Add(new ActiveMission(entry));
            profile.MarkDirty();
        }
    }

    /// <summary>The active missions and the event's mission, if there is one.</summary>
    private IEnumerable<ActiveMission> AllMissions()
    {
        var eventMission = profile.Events.ActiveMission;
        return eventMission == null ? ActiveMissions : ActiveMissions.Concat(new[] { eventMission });
    }

    internal void StatAdded(StatType stat, long amount)
    {
        foreach (var mission in AllMissions())
        {
            mission.StatAdded(profile.Stats, stat, amount);
        }
    }

    internal void ScopeStarted(StatScopeType scope)
    {
        foreach (var mission in AllMissions())
        {
            mission.ScopeStarted(scope);
        }
    }

    internal void Load(UserProfileTO to)
    {
        entries.Clear();
        entries.AddRange(to.Missions.Where(m => m != null));
        ActiveMissions = entries.Where(e => e.Active).Select(e => new ActiveMission(e)).ToList();
    }

    internal void Save(UserProfileTO to)
    {
        to.Missions = entries.ToArray();
    }
}

/// <summary>The event the player takes part in, if any, and the event mission being played.</summary>
public class PlayerEvents
{
    public EventEntryTO ActiveEvent { get; private set; }

    public ActiveMission ActiveMission { get; private set; }

    internal void Load(UserProfileTO to)
    {
        ActiveEvent = to.Event;
        ActiveMission = ActiveEvent != null && ActiveEvent.ActiveMission != null ? new ActiveMission(ActiveEvent.ActiveMission) : null;
    }

    internal void Save(UserProfileTO to)
    {
        to.Event = ActiveEvent;
    }
}
