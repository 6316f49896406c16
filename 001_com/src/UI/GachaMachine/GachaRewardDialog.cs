using UI.Common;

namespace UI.GachaMachine.GachaScene
{
    /// <summary>The rewards of a gacha chest, shown and granted as a chest's are.</summary>
    public class GachaRewardDialog : CurrencyRewardDialog
    {
    }
}
