using com.torvinex.pangolin.config;
using com.torvinex.pangolin.model;

namespace com.torvinex.pangolin.events
{
    // The events of the current profile's bus.

    /// <summary>The profile was saved.</summary>
    public class SaveEvent
    {
    }

    /// <summary>A profile was loaded and is now the current one.</summary>
    public class LoadEvent
    {
        public PlayerProfile profile;
    }

    /// <summary>The server's profile was received and merged into the current one.</summary>
    public class UserProfileReceived
    {
    }

    /// <summary>The profile was sent to the server.</summary>
    public class UserProfileSent
    {
        public UserProfileTO profileTo;
    }

    /// <summary>The player's name or picture changed.</summary>
    public class PlayerDetailsChangedEvent
    {
        public PlayerProfile PlayerProfile;
    }

    public class SetEventCurrency1VisibilityEvent
    {
        public bool wantVisible;
    }

    public class LevelUpEvent
    {
        public int OldLevel;
        public int NewLevel;
    }

    /// <summary>A resource went up or down by delta.</summary>
    public struct ResourceAddedEvent
    {
        public ResourceType type;
        public int delta;
    }

    public class StatUpdate
    {
        public StatType StatType;
    }

    /// <summary>A vehicle became the player's.</summary>
    public class VehicleAvailableEvent
    {
        public VehicleTemplate VehicleTemplate;
    }

    public class DroneUnlockedEvent
    {
        public DroneTemplate DroneTemplate;
    }

    public class DroneRankedUpEvent
    {
        public DroneTemplate DroneTemplate;
        public int stars;
    }

    public class SkinUnlockedEvent
    {
    }

    public class CurrentVehicleSkinChanged
    {
    }

    public class RaceBoostSelected
    {
        public RaceBoostTemplate template;
        public bool isSelected;
    }

    public class LeaguePromotionEvent
    {
        public int League;
    }

    public class TutorialStartedEvent
    {
        public TutorialTemplate TutorialTemplate;
    }

    /// <summary>A tutorial phase to show; Save marks a phase whose progress is kept.</summary>
    public class TutorialPhaseEvent
    {
        public OnboardingFlowTemplate OnboardingFlowTemplate;
        public TutorialPhaseTemplate TutorialPhaseTemplate;
        public bool Save;
    }

    public class AdEventEvent
    {
        public VideoEntryTO VideoEntry;
        public VideoEventTemplate VideoEvent;
    }

    public class ChestAwardingEvent
    {
        public ChestTemplate ChestTemplate;
        public Reward[] Rewards;
        public bool UserInitiated;
    }

    public class ServerRewardClaimStartEvent
    {
        public Reward[] Rewards;
        public bool UserInitiated;
    }

    public class ServerRewardClaimCompleteEvent
    {
        public Reward[] Rewards;
        public bool UserInitiated;
    }

    public class GlobalLeaderboardEntryUpdated
    {
        public int globalIndex;
        public LeagueRoomEntryTO entry;
    }

    public class GlobalLeaderboardMyPositionChanged
    {
        public int? position;
    }
}

namespace com.torvinex.pangolin.events
{
    /// <summary>The player created an alliance and leads it.</summary>
    public class AllianceCreated
    {
    }

    /// <summary>The player joined an alliance.</summary>
    public class AllianceJoined
    {
    }

    /// <summary>The player asked to join an alliance, which its leader has to accept.</summary>
    public class AllianceRequestedJoin
    {
        public Alliance alliance;
    }

    /// <summary>The player's alliance changed: its data, members or requests, or the player is no longer in it.</summary>
    public class AllianceChanged
    {
    }

    /// <summary>The player took back a request to join an alliance.</summary>
    public class AllianceCancelledJoinRequest
    {
    }

    /// <summary>The server told the player's alliance; null when the player has none.</summary>
    public class GotMyAlliance
    {
        public Alliance alliance;
    }

    /// <summary>The server told the alliance the player asked to join; null when there is none.</summary>
    public class GotRequestedAlliance
    {
        public Alliance alliance;
    }
}
