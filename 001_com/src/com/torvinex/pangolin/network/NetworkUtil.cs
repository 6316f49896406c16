using com.torvinex.network;
using com.torvinex.rpc;

namespace com.torvinex.pangolin.network
{
    public static class NetworkUtil
    {
        /// <summary>Whether the command was sent and has been answered or has failed.</summary>
        public static bool IsFinished(IAuditCommand command)
        {
            return command.CallStatus != null && command.CallStatus.Status != NetworkCallStatus.Pending;
        }
    }
}
