using System.Linq;
using com.torvinex.pangolin.commands;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.model;
using UnityEngine;

/// <summary>
/// The shop: the player's active shop items, each with its buy button; it is opened from a source,
/// which its app view names. A purchase is started with the server, whose billing decides whether it
/// is paid; without a connection there is none.
/// </summary>
public class ShopDialog : MenuDialog
{
    public ShopItem ShopItemPrefab;
    public Transform Content;

    public string Source { get; set; }

    protected override string AppViewName
    {
        get { return "shop/" + Source; }
    }

    protected override void Start()
    {
        base.Start();
        var shop = App.Instance.Profile.Shop;
        shop.RefreshShop();
        foreach (var item in shop.GetActiveShopItems().Where(IsOffered))
        {
            var shopItem = Instantiate(ShopItemPrefab, Content, false);
            shopItem.Setup(item, shop, Source);
            var chosen = item;
            shopItem.Button.SetOnClick(() => Buy(chosen));
        }
    }

    protected virtual bool IsOffered(ShopItemTemplate item)
    {
        return true;
    }

    public void Buy(ShopItemTemplate item)
    {
        var network = App.Instance.Network;
        if (network.State != NetworkManager.NetworkState.Connected)
        {
            BasicDialog.AppendSequence(Lang.Tran("shop-offline", "The shop needs a connection."), false);
            return;
        }
        network.ConnectionProvider.GameService.Queue(new StartPurchaseCommand(default(StoreType), item.Chest_id, item.Id, response =>
        {
            Logger.InfoCh("Shop", "Purchase of", item.Id, response.result);
            if (response.result == StartPurchaseResult.Unpaid)
            {
                BasicDialog.AppendSequence(Lang.Tran("shop-unpaid", "The purchase was not paid."), false);
            }
        }));
    }
}
