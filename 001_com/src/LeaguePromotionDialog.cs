/*
 * Dialog shown when the player reaches a league tier: it shows the tier's name, boss portrait and
 * reward amounts, then grants the rewards one by one and closes itself. Set looks up the tier's
 * template, fills the labels and starts RewardCoroutine. That coroutine waits for the opening
 * transition, then runs AddResource for each reward in turn, and GetOrigin gives the point the
 * reward effect starts from.
 */
using System.Collections;
using com.torvinex.pangolin.config;
using UnityEngine;
using UnityEngine.UI;
using Util;

public class LeaguePromotionDialog : BaseDialog
{
    public Text LeagueInfoLabel;
    public Image BossImage;
    public GameObject SoftCurrencyRoot;
    public GameObject PremiumCurrencyRoot;
    public GameObject XPCurrencyRoot;

    public Text SoftCurrencyLabel;
    public Text PremiumCurrencyLabel;
    public Text XPCurrencyLabel;

    public RewardEffects RewardEffects;

    /// <summary>
    /// Closes at once if no league template has this tier.
    /// </summary>
    public void Set(int tier)
    {
        LeagueRoomTemplate l = GameConfigHandler.Instance.Data.LeagueRoomDatabase.Find(s => s != null && s.Tier == tier);
        if( l == null )
        {
            this.Close();
            return;
        }

        if( this.LeagueInfoLabel )
        {
            // Substitutes an empty string when the translation returns null, so ToUpper is never
            // called on null.
            this.LeagueInfoLabel.text = string.Format(Lang.Tran("league-reclaimed", "{0} RECLAIMED!"), (Lang.Tran(l.Name) ?? string.Empty).ToUpper());
        }

        if( this.BossImage )
        {
            ResourceCache.LoadSpriteIntoImage(l.BossPortrait, this.BossImage);
        }

        // Only the first reward of each of the three types is shown; each is null when Rewards is
        // null or holds no reward of that type.
        Resource softCurrency = l.Rewards?.Find(s => s != null && s.type == ResourceType.SoftCurrency1);
        Resource premiumCurrency = l.Rewards?.Find(s => s != null && s.type == ResourceType.PremiumCurrency);
        Resource xpCurrency = l.Rewards?.Find(s => s != null && s.type == ResourceType.Xp);

        // Each currency panel is shown only when a reward of its type exists.
        this.SoftCurrencyRoot.SetActiveIfExists(softCurrency != null);
        this.PremiumCurrencyRoot.SetActiveIfExists(premiumCurrency != null);
        this.XPCurrencyRoot.SetActiveIfExists(xpCurrency != null);

        if( softCurrency != null && this.SoftCurrencyLabel )
        {
            this.SoftCurrencyLabel.text = StringUtils.AddCommasToNumber(softCurrency.amount);
        }
        if( premiumCurrency != null && this.PremiumCurrencyLabel )
        {
            this.PremiumCurrencyLabel.text = StringUtils.AddCommasToNumber(premiumCurrency.amount);
        }
        if( xpCurrency != null && this.XPCurrencyLabel )
        {
            this.XPCurrencyLabel.text = StringUtils.AddCommasToNumber(xpCurrency.amount);
        }

        // Receives the full reward array, so reward types without a panel here are granted as
        // well.
        this.StartCoroutine(this.RewardCoroutine(l.Rewards));
    }

    /// <summary>
    /// Rewards are granted one after another, because each AddResource is awaited. The dialog
    /// closes 3 seconds after the last one.
    /// </summary>
    private IEnumerator RewardCoroutine(Resource[] rewards)
    {
        while( this.TransitionIn.IsPlaying() )
        {
            yield return null;
        }

        if( rewards != null )
        {
            foreach( Resource reward in rewards )
            {
                yield return StartCoroutine(this.AddResource(reward, 0.2f));
            }
        }

        yield return new WaitForSeconds(3f);

        this.Close();
    }

    /// <summary>
    /// Waits for any transition to finish and for the given delay, then passes the reward to the
    /// profile together with this dialog's effect settings.
    /// </summary>
    private IEnumerator AddResource(Resource resource, float delay)
    {
        while( this.IsTransitionActive() )
        {
            yield return null;
        }

        ResourceType resourceType = resource.type;
        int amount = resource.amount;

        yield return new WaitForSeconds(delay);

        App.Instance.Profile.ProcessReward(
            this.RewardEffects,
            new RewardEffects.RewardEffectParameters(
                resourceType,
                amount,
                duration: 0.65f,
                origin: this.GetOrigin(resourceType)));
    }

    /// <summary>
    /// Only premium and soft currency have an on-screen origin; XP and every other type get null.
    /// </summary>
    public RectTransform GetOrigin(ResourceType type)
    {
        switch( type )
        {
            case ResourceType.PremiumCurrency:
                return this.PremiumCurrencyRoot.transform as RectTransform;
            case ResourceType.SoftCurrency1:
                return this.SoftCurrencyRoot.transform as RectTransform;
            default:
                return null;
        }
    }
}
