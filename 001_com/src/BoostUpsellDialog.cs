using System.Linq;
using com.torvinex.pangolin.config;

/// <summary>
/// Offers a race boost the player has no stock of: the shop items that sell it, each bought as the
/// shop buys (the billing decides whether it is paid).
/// </summary>
public class BoostUpsellDialog : ShopDialog
{
    private string[] upsells = new string[0];

    public void Setup(string[] upsells, string boostId)
    {
        this.upsells = upsells;
        Source = "boost_upsell_" + boostId;
    }

    protected override bool IsOffered(ShopItemTemplate item)
    {
        return upsells.Contains(item.Id);
    }
}
