/*
 * Scrollable list of all league rooms with the highest tier at the top, framed by top and bottom
 * elements. Start builds the list, can play defeat and promotion animations around the player's
 * tier, and tweens the scroll position toward that tier. PlayAnims has to be called before Start
 * runs for the animations to play.
 */
using System;
using System.Collections.Generic;
using com.torvinex.pangolin.config;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LeagueViewDialog : BaseDialog
{
    [SerializeField]
    private GameObject Content = null;
    [SerializeField]
    private GameObject LeagueElementPrefab = null;
    [SerializeField]
    private GameObject LeagueBottomElementPrefab = null;
    [SerializeField]
    private GameObject LeagueTopElementPrefab = null;
    [SerializeField]
    private ScrollRect ScrollRect = null;
    [SerializeField]
    public LeagueViewInfo InfoPopup = null;

    /// <summary>
    /// Set only through PlayAnims and read once in Start.
    /// </summary>
    private bool ShouldPlayAnims = false;

    protected override void Start()
    {
        base.Start();
        List<LeagueRoomTemplate> rooms = new List<LeagueRoomTemplate>(GameConfigHandler.Instance.Data.LeagueRoomDatabase);
        // Sorts by descending tier so the highest league is created first and sits at the top of
        // the layout.
        rooms.Sort((lhs, rhs) => rhs.Tier.CompareTo(lhs.Tier));

        int playerLeague = App.Instance.Profile.LeagueTier;

        // Children are parented in creation order, and that order sets the layout: top element,
        // rooms, then bottom element.
        GameObject topElement = UnityEngine.Object.Instantiate<GameObject>(this.LeagueTopElementPrefab);
        topElement.transform.SetParent(this.Content.transform, false);

        for(int i = 0; i < rooms.Count; i++)
        {
            LeagueRoomTemplate template = rooms[i];
            GameObject go = UnityEngine.Object.Instantiate<GameObject>(LeagueElementPrefab);
            go.transform.SetParent(this.Content.transform, false);

            LeagueElement elem = go.GetComponent<LeagueElement>();
            // The next room in this list is the one below the current room, so its CityPath is
            // passed in. The lowest room has no next room and gets 1.
            LeagueRoomTemplate next = i + 1 < rooms.Count ? rooms[i + 1] : null;
            elem.Init(template, next == null ? 1 : next.CityPath, this.InfoPopup);
            if(this.ShouldPlayAnims)
            {
                // The room one tier below the player's tier plays its defeat animation, and the
                // room at the player's tier plays its promotion animation.
                if(template.Tier + 1 == playerLeague)
                {
                    elem.PlayDefeatAnimation();
                }
                else if(template.Tier == playerLeague)
                {
                    elem.PlayPromoteAnimation();
                }
            }
        }

        GameObject bottomElement = UnityEngine.Object.Instantiate<GameObject>(this.LeagueBottomElementPrefab);
        bottomElement.transform.SetParent(this.Content.transform, false);

        // Tune these constants if we add more leagues
        float norm = (playerLeague - 1) / (rooms.Count + 1.8f);
        // A normalised vertical position of 0 is the bottom, where tier 1 sits. With 10 rooms and
        // the player in tier 5, norm is 4 / 11.8, about 0.34. Tier 1 gives 0.
        norm = Mathf.Clamp01(norm);

        // The scroll moves to the computed position over 0.3 seconds rather than jumping there.
        DOTween.To(() => ScrollRect.verticalNormalizedPosition,
                      (float a) => { ScrollRect.verticalNormalizedPosition = a; },
                      norm,
                      0.3f)
            .SetEase(Ease.InOutQuad);
    }

    internal void PlayAnims()
    {
        this.ShouldPlayAnims = true;
    }

    /// <summary>
    /// The Escape key is allowed to close this dialog.
    /// </summary>
    protected override bool CanCloseFromEscKey { get{ return true; } }

}
