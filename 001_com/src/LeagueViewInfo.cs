/*
 * Info panel that shows one league room's title, boss, description, currency rewards and icons.
 * Activate makes it visible and fills it from the given template, and Close hides it again.
 */
using com.torvinex.pangolin.config;
using UnityEngine;
using UnityEngine.UI;

public class LeagueViewInfo : MonoBehaviour
{

    [SerializeField]
    private Text TitleText = null;
    [SerializeField]
    private Text NameText = null;
    [SerializeField]
    private Text DescText = null;
    [SerializeField]
    private Text RewardText = null;
    [SerializeField]
    private Text SoftCurrencyAmount = null;
    [SerializeField]
    private Text PremiumCurrencyAmount = null;
    [SerializeField]
    private Image TrophyIcon = null;
    [SerializeField]
    private Image CharIcon = null;
    [SerializeField]
    private Image GangIcon = null;


    /// <summary>
    /// Texts are set through Lang using the template's translation keys. The rewards line embeds
    /// the translated boss name.
    /// </summary>
    public void Activate(LeagueRoomTemplate template)
    {
        this.gameObject.SetActive(true);
        Lang.SetTran(this.TitleText, template.Name);
        Lang.SetTran(this.NameText, template.BossName);
        Lang.SetTran(this.DescText, template.Description);
        this.RewardText.text = string.Format(Lang.Tran("leagueview-rewardsfordefeating", "Rewards for defeating {0}"), Lang.Tran(template.BossName));
        // If a currency reward is missing, its amount label keeps whatever text it had before. The
        // lookups need Rewards to be non-null.
        Resource sc = template.Rewards.Find(s => s.type == ResourceType.SoftCurrency1);

        if(sc != null)
        {
            this.SoftCurrencyAmount.text = sc.amount.ToString();
        }

        Resource pc = template.Rewards.Find(s => s.type == ResourceType.PremiumCurrency);

        if(pc != null)
        {
            this.PremiumCurrencyAmount.text = pc.amount.ToString();
        }

        ResourceCache.LoadSpriteIntoImage(template.WheelIcon, this.TrophyIcon);
        // The boss portrait is loaded with scene scope, while the trophy and gang icons use the
        // default scope.
        ResourceCache.LoadSpriteIntoImage(template.BossPortrait, this.CharIcon, ResourceCache.Scope.Scene);
        ResourceCache.LoadSpriteIntoImage(template.GangIcon, this.GangIcon);
    }

    public void Close()
    {
        this.gameObject.SetActive(false);
    }
}
