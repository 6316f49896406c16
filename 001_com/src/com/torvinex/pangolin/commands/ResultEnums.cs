/*
 * Result codes of commands; three of the four start with Unknown.
 */
namespace com.torvinex.pangolin.commands
{
    public enum PurchaseResult { }

    public enum StartEventResult { Unknown, Started, EventNotFound }

    public enum StartPurchaseResult { Unknown, Unpaid }

    public enum ConsumeRewardResultStatus { Unknown }
}
