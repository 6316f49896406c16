using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the league leaderboard: rank, score, name, portrait and level, the local player's
/// highlight, or the boss row (the score to beat, its subtitle and gang, and whether it was beaten).
/// A row that climbed since the player last looked keeps its earlier rank to move from, lifts while it
/// moves, and shows its rank change once it has arrived.
/// </summary>
public class LeaderboardElement : MonoBehaviour
{
    public Text RankText;
    public Text ScoreText;
    public Text NameText;
    public Text LevelText;
    public Text SubtitleText;
    public Image Portrait;
    public Image GangIcon;
    public GameObject LocalPlayerHighlight;
    public GameObject KilledMark;
    public GameObject RankChangeMark;
    public float MovingScale = 1.1f;
    public float MoveDuration = 0.15f;

    [NonSerialized]
    public string Clide;

    public int RankNumber { get; private set; }
    public int PrevRankNumber { get; private set; }

    /// <summary>animate: the row shows the rank the player last saw until it has moved.</summary>
    public void Set(int position, long score, string name, string portrait, int level, bool isLocalPlayer, int previousRank, bool animate = false)
    {
        RankNumber = position;
        PrevRankNumber = previousRank;
        SetRank(animate ? previousRank : position);
        SetScore(score);
        SetNameAndProfileImage(name, portrait);
        LevelText.text = level.ToString();
        LocalPlayerHighlight.SetActive(isLocalPlayer);
        RankChangeMark.SetActive(false);
    }

    public void SetForBoss(long scoreToBeat, string name, string portrait, string subtitle, string gangIcon, bool killed)
    {
        SetScore(scoreToBeat);
        SetNameAndProfileImage(name, portrait);
        SubtitleText.text = subtitle;
        ResourceCache.LoadSpriteIntoImage(gangIcon, GangIcon);
        KilledMark.SetActive(killed);
    }

    public void SetNameAndProfileImage(string name, string profileImage)
    {
        NameText.text = name;
        ResourceCache.LoadSpriteIntoImage(profileImage, Portrait);
    }

    public void SetRank(int rank)
    {
        RankText.text = rank.ToString();
    }

    public void SetScore(long score)
    {
        ScoreText.text = StringUtils.AddCommasToNumber(score);
    }

    public void TweenScore(long from, long to, float duration)
    {
        DOTween.To(value => SetScore((long)value), from, to, duration);
    }

    public IEnumerator StartMoving()
    {
        return ScaleTo(MovingScale);
    }

    public IEnumerator StopMoving()
    {
        return ScaleTo(1f);
    }

    private IEnumerator ScaleTo(float scale)
    {
        transform.DOScale(Vector3.one * scale, MoveDuration);
        yield return new WaitForSeconds(MoveDuration);
    }

    /// <summary>Shows the rank change of a row that climbed; false for any other row.</summary>
    public bool ActivateRankChange()
    {
        bool climbed = RankNumber < PrevRankNumber;
        RankChangeMark.SetActive(climbed);
        return climbed;
    }
}
