namespace com.torvinex.pangolin.commands
{
    public enum PurchaseResult { }

    public enum StartEventResult { }

    public enum StartPurchaseResult { }

    public enum ConsumeRewardResultStatus { Unknown }
}
