using System.IO;
using com.torvinex.eventbus;
using com.torvinex.pangolin.events;
using com.torvinex.pangolin.model;
using raksha;
using UnityEngine;

/// <summary>
/// Holds the current profile and its event bus, which stays the same when another profile becomes
/// current. The profile is kept in a file under persistentDataPath, in its UserProfileTO form. The
/// current profile is granted the chests awarded and the rewards the server hands out at a sync;
/// once granted, ServerRewardClaimCompleteEvent brings the server's to the pop-ups.
/// </summary>
public class PlayerProfileUtil
{
    public const string FileName = "profile.dat";

    public readonly EventBus CurrentProfileBus = new EventBus();

    public PlayerProfileUtil()
    {
        Current = this;
        CurrentProfileBus.AddListener<ChestAwardingEvent>(e => Profile.GrantRewards(e.Rewards));
        CurrentProfileBus.AddListener<ServerRewardClaimStartEvent>(ClaimServerRewards);
    }

    private void ClaimServerRewards(ServerRewardClaimStartEvent claim)
    {
        Profile.GrantRewards(claim.Rewards);
        CurrentProfileBus.Fire(new ServerRewardClaimCompleteEvent { Rewards = claim.Rewards, UserInitiated = claim.UserInitiated });
    }

    public static PlayerProfileUtil Current { get; private set; }

    public PlayerProfile Profile { get; private set; }

    public static string FilePath
    {
        get { return Path.Combine(Application.persistentDataPath, FileName); }
    }

    /// <summary>
    /// Loads the saved profile, or makes a new player's when there is none, records the login and
    /// brings it up to date with the config; it becomes the current profile.
    /// </summary>
    public PlayerProfile Load()
    {
        var path = FilePath;
        PlayerProfile profile;
        if (File.Exists(path))
        {
            profile = PlayerProfile.FromTO(ProtoItem.FromBytes<UserProfileTO>(File.ReadAllBytes(path)), CurrentProfileBus);
        }
        else
        {
            profile = new PlayerProfile(CurrentProfileBus);
        }
        profile.Stats.RecordLogin(ServerTime.Now);
        profile.MarkDirty();
        profile.PostLoadProfileChecks();
        SetProfile(profile);
        return profile;
    }

    /// <summary>Makes the profile the current one; LoadEvent tells the listeners.</summary>
    public void SetProfile(PlayerProfile profile)
    {
        Profile = profile;
        CurrentProfileBus.Fire(new LoadEvent { profile = profile });
    }

    public void Save()
    {
        var path = FilePath;
        File.WriteAllBytes(path + ".tmp", Profile.ToTO().ToBytes());
        File.Move(path + ".tmp", path, true);
        Profile.ClearDirty();
        CurrentProfileBus.Fire(new SaveEvent());
    }

    public void SaveIfDirty()
    {
        if (Profile != null && Profile.IsDirty)
        {
            Save();
        }
    }
}
