using com.torvinex.pangolin.model;

namespace com.torvinex.pangolin.network
{
    /// <summary>A command that sends the player's profile along; it is given the profile when queued.</summary>
    public interface IProfileAttachedCommand
    {
        void SetProfile(UserProfileTO to);
    }
}
