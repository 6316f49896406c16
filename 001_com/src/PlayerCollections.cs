using System;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.events;
using com.torvinex.pangolin.model;

/// <summary>The skins the player owns, and which of them the player has not looked at yet.</summary>
public class PlayerSkins
{
    private readonly List<string> owned = new List<string>();
    private readonly HashSet<string> seen = new HashSet<string>();

    public IEnumerable<string> UnseenSkins
    {
        get { return owned.Where(id => !seen.Contains(id)); }
    }

    public bool Owns(string id)
    {
        return owned.Contains(id);
    }

    /// <summary>Gives the player the paint; false when it was owned already.</summary>
    public bool Add(string id)
    {
        if (Owns(id))
        {
            return false;
        }
        owned.Add(id);
        return true;
    }

    internal void Load(UserProfileTO to)
    {
        owned.Clear();
        owned.AddRange(to.Skins);
        seen.Clear();
        seen.UnionWith(to.SeenSkins);
    }

    internal void Save(UserProfileTO to)
    {
        to.Skins = owned.ToArray();
        to.SeenSkins = seen.ToArray();
    }
}

/// <summary>The race boosts the player has picked for the next race.</summary>
public class PlayerRaceBoosts
{
    private readonly PlayerProfile profile;
    private readonly HashSet<string> selected = new HashSet<string>();

    public PlayerRaceBoosts(PlayerProfile profile)
    {
        this.profile = profile;
    }

    public bool IsSelected(RaceBoostTemplate boost)
    {
        return boost != null && selected.Contains(boost.id);
    }

    public void ToggleBoost(RaceBoostTemplate boost)
    {
        bool isSelected = !IsSelected(boost);
        if (isSelected) selected.Add(boost.id);
        else selected.Remove(boost.id);
        profile.MarkDirty();
        profile.EventBus.Fire(new RaceBoostSelected { template = boost, isSelected = isSelected });
    }

    /// <summary>
    /// The race starts: each selected boost with stock uses one and gives the player the boost of the
    /// same id; a boost whose stock has run out is no longer selected.
    /// </summary>
    public void UseSelected()
    {
        foreach (var boost in GameConfigHandler.Instance.Data.RaceBoostTemplates.Where(IsSelected).ToArray())
        {
            var buff = GameConfigHandler.Instance.Data.GetPlayerBuffTemplateById(boost.id);
            if (buff != null && profile.Resources.Get(boost.quantityCurrency) > 0)
            {
                profile.Resources.Add(boost.quantityCurrency, -1);
                profile.Buffs.Add(buff);
            }
            if (profile.Resources.Get(boost.quantityCurrency) <= 0)
            {
                ToggleBoost(boost);
            }
        }
    }

    internal void Load(UserProfileTO to)
    {
        selected.Clear();
        selected.UnionWith(to.SelectedRaceBoosts);
    }

    internal void Save(UserProfileTO to)
    {
        to.SelectedRaceBoosts = selected.ToArray();
    }
}

/// <summary>
/// The player buffs the player holds: each lasts its duration from its start, or a number of races.
/// A buff is found by the tag of its template.
/// </summary>
public class PlayerBuffs
{
    private readonly List<ActiveBuffTO> buffs = new List<ActiveBuffTO>();

    private static PlayerBuffTemplate TemplateOf(ActiveBuffTO buff)
    {
        return GameConfigHandler.Instance.Data.GetPlayerBuffTemplateById(buff.PlayerBuffId);
    }

    private IEnumerable<ActiveBuffTO> WithTag(Tag tag)
    {
        return buffs.Where(b =>
        {
            var template = TemplateOf(b);
            return tag != null && template != null && template.Tag_id == tag.id;
        });
    }

    private static TimeSpan Remaining(ActiveBuffTO buff)
    {
        var end = PlayerStats.FromMs(buff.StartTsMs).AddTicks(buff.DurationTicks);
        var left = end - ServerTime.Now;
        return left > TimeSpan.Zero ? left : TimeSpan.Zero;
    }

    /// <summary>The templates of the buffs the player holds that still have time or races left.</summary>
    public PlayerBuffTemplate[] GetActiveBuffs()
    {
        return buffs.Where(b => Remaining(b) > TimeSpan.Zero || b.RemainingRacesCount > 0).Select(TemplateOf).Where(t => t != null).ToArray();
    }

    public bool HasActiveBuff(Tag tag)
    {
        return WithTag(tag).Any(b => Remaining(b) > TimeSpan.Zero || b.RemainingRacesCount > 0);
    }

    public TimeSpan GetRemainingTime(Tag tag)
    {
        return WithTag(tag).Select(Remaining).DefaultIfEmpty(TimeSpan.Zero).Max();
    }

    public int GetRemainingRaceAmount(Tag tag)
    {
        return (int)WithTag(tag).Sum(b => b.RemainingRacesCount);
    }

    /// <summary>Gives the player the boost from now, for its time or its races; one that adds to an existing boost of its kind extends that one.</summary>
    public void Add(PlayerBuffTemplate template)
    {
        var existing = template.AddToExistingBuff ? buffs.FirstOrDefault(b => b.PlayerBuffId == template.Id) : null;
        if (existing == null)
        {
            existing = new ActiveBuffTO { PlayerBuffId = template.Id, StartTsMs = PlayerStats.ToMs(ServerTime.Now) };
            buffs.Add(existing);
        }
        existing.DurationTicks += TimeSpan.FromSeconds(template.DurationSeconds).Ticks;
        existing.RemainingRacesCount += template.RaceAmountLimit;
    }

    /// <summary>A race was run: each buff that lasts a number of races has one fewer left.</summary>
    public void UseRace()
    {
        foreach (var buff in buffs.Where(b => b.RemainingRacesCount > 0))
        {
            buff.RemainingRacesCount--;
        }
    }

    internal void Load(UserProfileTO to)
    {
        buffs.Clear();
        buffs.AddRange(to.ActiveBuffs.Where(b => b != null));
    }

    internal void Save(UserProfileTO to)
    {
        to.ActiveBuffs = buffs.ToArray();
    }
}

/// <summary>The shop items on offer to the player: those whose requirements the player meets.</summary>
public class PlayerShop
{
    private readonly PlayerProfile profile;
    private ShopItemTemplate[] active = new ShopItemTemplate[0];

    public PlayerShop(PlayerProfile profile)
    {
        this.profile = profile;
    }

    public void RefreshShop()
    {
        active = GameConfigHandler.Instance.Data.ShopItemDatabase
            .Where(item => item != null && Logic.Requirements.Requirements.AreValid(item.requirements, profile, item)).ToArray();
    }

    public ShopItemTemplate[] GetActiveShopItems()
    {
        return active;
    }
}
