using com.torvinex.eventbus;
using com.torvinex.pangolin.events;
using com.torvinex.pangolin.model;

/// <summary>The player's alliance and the alliance the player asked to join, as the server last told.</summary>
public class PlayerAlliance
{
    public PlayerAlliance(EventBus eventBus)
    {
        eventBus.AddListener<GotMyAlliance>(e => MyAlliance = e.alliance);
        eventBus.AddListener<GotRequestedAlliance>(e => RequestedAlliance = e.alliance);
    }

    public Alliance MyAlliance { get; private set; }

    public Alliance RequestedAlliance { get; private set; }
}
