using com.torvinex.pangolin.config;
using com.torvinex.unityui;
using UnityEngine;
using UnityEngine.UI;

/// <summary>An item of the shop shown outside it (the drone menu's): its chest's name, and a button that opens the shop from there.</summary>
public class ShopItem : MonoBehaviour
{
    public Text Title;
    public ButtonSymbol Button;

    public void Setup(ShopItemTemplate item, PlayerShop shop, string source)
    {
        Title.text = item.Chest != null ? Lang.Tran(item.Chest.ChestName_id, item.Id) : item.Id;
        Button.SetOnClick(() => App.Instance.OpenShopMenu(source));
    }
}
