/*
 * Builds the league leaderboard whenever the network delivers room entries, and can animate rows
 * that climbed since the player last looked. OnEnable subscribes to the refresh event and requests
 * data. HandleLeaderboardRefresh restarts one coroutine that rebuilds the rows around the player
 * and lays them out. When animating, the coroutine then moves each climbing row to its new slot in
 * turn, tweening its rank, score and the scroll position, and finally stores the new scores as
 * seen. activeEntries is shared by every helper, and its list order is the on-screen order. Update
 * shows the pinned top or bottom copy of the player's row when the real row is out of view.
 */
using com.torvinex.utils;
using System;
using System.Collections;
using System.Collections.Generic;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.events;
using com.torvinex.pangolin.util;
using Data;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardWidget : MonoBehaviour
{
    /// <summary>
    /// Boss row shown above the list; it is refilled from the room template on every refresh.
    /// </summary>
    [SerializeField] private LeaderboardElement LeaderboardBossElement;
    /// <summary>
    /// Pinned copies of the player's row, filled with the player's current position and shown by
    /// Update when the real row is out of view.
    /// </summary>
    [SerializeField] private LeaderboardElement TopSticky;
    [SerializeField] private LeaderboardElement BottomSticky;
    [SerializeField] private LeaderboardElement LeaderboardElementPrefab;
    [SerializeField] private ScrollRect ScrollRect;
    [SerializeField] private RectTransform LeaderboardContent;
    [SerializeField] private GameObject LoadingRoot;
    [SerializeField] private Text LeagueName;
    [SerializeField] private Image LeagueImage;
    /// <summary>
    /// Rows shown above the player, where 0 means no limit; ShowNumBelow works the same way below
    /// the player.
    /// </summary>
    public int ShowNumAbove;
    public int ShowNumBelow;

    /// <summary>
    /// Read only in Start, where it is copied to ScrollRect.vertical.
    /// </summary>
    public bool AllowScrolling = true;

    /// <summary>
    /// Used for the pause before animating, for the scroll to a climbing row's start and for the
    /// final scroll back to the player.
    /// </summary>
    [SerializeField]
    [Header("Leaderboard Animation Stuff")]
    private float initialDuration = 0.25f;

    /// <summary>
    /// Shuffle time is this base plus shuffleDurationPerEntry per row passed, for example 0.5 + 0.1
    /// × 4 = 0.9 s for a climb of four rows.
    /// </summary>
    [SerializeField] private float shuffleDurationBase = 0.5f;
    [SerializeField] private Ease scrollEasing = Ease.InOutQuad;
    [SerializeField] private Ease entryEasing = Ease.InOutCubic;
    [SerializeField] private float shuffleDurationPerEntry = 0.1f;
    /// <summary>
    /// When true, the scroll skips the pre-scroll to a moving row and follows the player's row
    /// instead of the row's destination.
    /// </summary>
    [SerializeField] private bool trackPlayerDuringMovement = false;
    /// <summary>
    /// When true, the seen scores are replaced with random ones by MockPreviousSeenScores so that
    /// some rows always move.
    /// </summary>
    [SerializeField] private bool debugAlwaysMoveSomeEntries = false;

    /// <summary>
    /// Rows currently instantiated; LayoutEntries, AnimateEntries, SetRankTextsFromPositions and
    /// GetNormalizedScrollPosition all treat a row's index here as its on-screen slot.
    /// </summary>
    private readonly List<LeaderboardElement> activeEntries = new List<LeaderboardElement>();

    protected void Start()
    {
        ScrollRect.vertical = AllowScrolling;
    }

    protected void OnEnable()
    {
        // The listener is added before the refresh request, so a reply raised during the request
        // is still handled.
        App.Instance.Network.LeagueRoom.RefreshLeagueRoomEntries.AddListener(HandleLeaderboardRefresh);
        App.Instance.Network.RefreshLeaderboardData();
        App.Instance.ProfileUtil.CurrentProfileBus.AddListener<PlayerDetailsChangedEvent>(OnProfileDetailsChanged);
    }

    protected void OnDisable()
    {
        App.Instance.Network.LeagueRoom.RefreshLeagueRoomEntries.RemoveListener(HandleLeaderboardRefresh);
        App.Instance.ProfileUtil.CurrentProfileBus.RemoveListener<PlayerDetailsChangedEvent>(OnProfileDetailsChanged);
    }

    /// <summary>
    /// PlayerElement stays null until a refresh builds the player's row, so each target is checked
    /// before it is updated.
    /// </summary>
    private void OnProfileDetailsChanged(PlayerDetailsChangedEvent e)
    {
        var profile = e.PlayerProfile;
        if (PlayerElement != null)
        {
            PlayerElement.SetNameAndProfileImage(profile.Name, profile.ProfileImage);
        }
        if (TopSticky != null)
        {
            TopSticky.SetNameAndProfileImage(profile.Name, profile.ProfileImage);
        }
        if (BottomSticky != null)
        {
            BottomSticky.SetNameAndProfileImage(profile.Name, profile.ProfileImage);
        }
    }

    /// <summary>
    /// Handle to the running refresh coroutine, kept so that a new refresh can stop it.
    /// </summary>
    private IEnumerator leaderboardRefreshTask;

    private LeaderboardElement PlayerElement;

    /// <summary>
    /// Stops any running refresh first, so only one coroutine rebuilds and reorders activeEntries
    /// at a time.
    /// </summary>
    private void HandleLeaderboardRefresh(List<LeagueRoomEntryModel> entries)
    {
        if (leaderboardRefreshTask != null)
        {
            StopCoroutine(leaderboardRefreshTask);
        }

        StartCoroutine(leaderboardRefreshTask = LeaderboardRefreshTask(entries));
    }

    private bool showStickyPlayer;

    private IEnumerator LeaderboardRefreshTask(List<LeagueRoomEntryModel> entries)
    {
        showStickyPlayer = true;
        // Old rows are destroyed and the list is emptied, so the rebuild starts from nothing.
        foreach (var leaderboardElement in activeEntries)
        {
            Destroy(leaderboardElement.gameObject);
        }

        activeEntries.Clear();

        var profile = App.Instance.Profile;
        LeagueRoomTemplate room = GameConfigHandler.Instance.GetLeagueRoom(profile.LeagueTier);

        Lang.SetTran(LeagueName, room.Name);
        ResourceCache.LoadSpriteIntoImage(room.LeaderboardSprite, LeagueImage);

        LeaderboardBossElement.SetForBoss(room.BossScoreToBeat, Lang.Tran(room.BossName), room.BossPortrait,
            Lang.Tran(room.Subtitle),
            room.GangIcon, profile.LeagueBossKilled);
        // Map from Clide to the score saved by the last completed refresh; the loop below fills in
        // any entry that has no saved score.
        var previousSeenScores = App.Instance.Network.LeagueRoom.GetSeenLeagueScores();

        if (debugAlwaysMoveSomeEntries)
        {
            MockPreviousSeenScores(entries, previousSeenScores);
        }

        // Current scores keyed by Clide; they are later used as tween targets and are saved as
        // seen at the end.
        var newLeagueScores = GetLeagueScores(entries);
        // Ranks the player last saw: sort by the seen score, or by the current score when none was
        // saved, then number from 1. For example, with A seen at 100 and now at 300 and B at 200
        // both times, the old order is B 1, A 2, and the current order is A 1, B 2.
        SortByPreviousOrCurrentScore(entries, previousSeenScores);
        var previousSeenRankPositions = new Dictionary<string, int>();
        for (var i = 0; i < entries.Count; i++)
        {
            previousSeenRankPositions[entries[i].Clide] = i + 1;
        }

        // playerIdx is the player's index in the full list, or 0 when the player is not found.
        SortByScore(entries);
        var playerIdx = GetPlayerIndex(entries);
        var shouldAnimateLeaderboard = FeatureFlags.AnimatedLeaderboard &&
                                       !App.Instance.TutorialSequenceRunner.HasAnythingToDo();

        for (var i = 0; i < entries.Count; i++)
        {
            // Window around the player. For example, with playerIdx 10, ShowNumAbove 3 and
            // ShowNumBelow 2, rows 7 to 12 are built.
            if ((ShowNumAbove == 0 || (playerIdx - i) <= ShowNumAbove) &&
                (ShowNumBelow == 0 || (i - playerIdx) <= ShowNumBelow))
            {
                var entryUi = Instantiate(LeaderboardElementPrefab);
                var isLocalPlayerEntry = playerIdx == i;
                var entryModel = entries[i];
                entryUi.Clide = entryModel.Clide;
                // i is 0 indexed, but position is 1 indexed
                var position = i + 1;

                // Falling back to the current position means the row counts as not having moved.
                if (!previousSeenRankPositions.TryGetValue(entryModel.Clide, out var entryPreviousSeenRank))
                {
                    entryPreviousSeenRank = previousSeenRankPositions[entryModel.Clide] = position;
                }

                // Storing the current score here ensures that the TweenScore lookup later finds a
                // key for every shown row.
                if (!previousSeenScores.TryGetValue(entryModel.Clide, out var entryPreviousSeenScore))
                {
                    entryPreviousSeenScore = previousSeenScores[entryModel.Clide] = entryModel.Score;
                }

                // The pinned copies always show the current score, without the animation flag.
                if (isLocalPlayerEntry)
                {
                    TopSticky.Set(position,
                        entryModel.Score,
                        LeaderboardUtil.GetName(entryModel),
                        entryModel.PortraitSprite,
                        entryModel.Level,
                        isLocalPlayerEntry,
                        entryPreviousSeenRank);
                    BottomSticky.Set(position,
                        entryModel.Score,
                        LeaderboardUtil.GetName(entryModel),
                        entryModel.PortraitSprite,
                        entryModel.Level,
                        isLocalPlayerEntry,
                        entryPreviousSeenRank);
                    PlayerElement = entryUi;
                }

                // When animating, the row starts at its old score and is tweened to the new one
                // later; otherwise it shows the final score right away.
                entryUi.Set(position,
                    shouldAnimateLeaderboard ? entryPreviousSeenScore : entryModel.Score,
                    LeaderboardUtil.GetName(entryModel),
                    entryModel.PortraitSprite,
                    entryModel.Level,
                    isLocalPlayerEntry,
                    entryPreviousSeenRank,
                    shouldAnimateLeaderboard);
                entryUi.transform.SetParent(LeaderboardContent, false);
                activeEntries.Add(entryUi);
            }
        }

        // When animating, rows start in their previous order and are then moved one at a time;
        // otherwise they go straight to the current order.
        if (shouldAnimateLeaderboard)
        {
            SortByPrevRank(activeEntries);
        }
        else
        {
            SortByRank(activeEntries);
        }

        LayoutEntries();
        // Jumps the scroll to the player's row before any animation runs.
        ScrollRect.verticalNormalizedPosition = GetNormalizedScrollPosition(GetPlayerIndex(activeEntries));
        LoadingRoot.SetActive(false);

        if (shouldAnimateLeaderboard)
        {
            // Rows whose rank number fell, meaning they climbed, handled in order of their new
            // rank from the top.
            var promotingEntries =
                activeEntries.FindAll(e => e.RankNumber < e.PrevRankNumber);
            SortByRank(promotingEntries);

            var baseDialog = GetComponentInParent<BaseDialog>();
            // The && binds first, so this waits while the enclosing dialog is transitioning or
            // while the sequence runner has work, checking once per frame.
            while (baseDialog != null && baseDialog.IsTransitioning ||
                   App.Instance.SequenceRunner.HasAnythingToDo())
            {
                yield return null;
            }

            yield return new WaitForSeconds(initialDuration);

            var playerMinIndex = Mathf.Min(PlayerElement.RankNumber, PlayerElement.PrevRankNumber);
            var playerMaxIndex = Mathf.Max(PlayerElement.RankNumber, PlayerElement.PrevRankNumber);

            // Full-list index of the first shown row, so ranks can be mapped to shown-row indices.
            var firstShownIdx = ShowNumAbove == 0 ? 0 : Mathf.Max(0, playerIdx - ShowNumAbove);

            foreach (var promotingEntry in promotingEntries)
            {
                // startIndex reflects earlier moves in this loop; endIndex is the shown slot of
                // the new rank, for example rank 9 with firstShownIdx 7 gives 1.
                var startIndex = activeEntries.IndexOf(promotingEntry);
                var endIndex = promotingEntry.RankNumber - 1 - firstShownIdx;

                var playerIndex = GetPlayerIndex(activeEntries);

                var entryMinIndex = Mathf.Min(promotingEntry.RankNumber, promotingEntry.PrevRankNumber);
                var entryMaxIndex = Mathf.Max(promotingEntry.RankNumber, promotingEntry.PrevRankNumber);

                var currentPlayerRank = playerIndex + 1 + firstShownIdx;
                // Animate only rows whose old-to-new span reaches the player's current rank, or
                // the rank just below it. With the player at 12, a move from 15 to 10 animates,
                // while a move from 5 to 3 (max below 12) or from 30 to 20 (min above 13) does
                // not.
                var shouldAnimate = entryMinIndex <= currentPlayerRank + 1 && !(entryMaxIndex < currentPlayerRank);
                if (shouldAnimate)
                {
                    if (!trackPlayerDuringMovement)
                    {
                        var startScrollPosition = GetNormalizedScrollPosition(startIndex);
                        DOTween.To(() => ScrollRect.verticalNormalizedPosition,
                                a => ScrollRect.verticalNormalizedPosition = a, startScrollPosition, initialDuration)
                            .SetEase(scrollEasing);
                        yield return new WaitForSeconds(initialDuration);
                    }

                    // Moving the row to the last sibling draws it over the rows it passes.
                    promotingEntry.transform.SetAsLastSibling();

                    yield return promotingEntry.StartMoving();
                }

                // The list is reordered even without animation, so later startIndex values and
                // rank texts stay right. Since endIndex < startIndex, removing first does not
                // shift the target.
                activeEntries.RemoveAt(startIndex);
                activeEntries.Insert(endIndex, promotingEntry);

                if (shouldAnimate)
                {
                    var shuffleDuration =
                        shuffleDurationBase + (shuffleDurationPerEntry * (startIndex - endIndex));
                    // Tweens every row to its slot in the reordered list, so the rows that were
                    // passed slide down by one.
                    AnimateEntries(shuffleDuration);

                    // The rank text counts in full-list terms, for example from startIndex 5 and
                    // firstShownIdx 7 (rank 13) down to endIndex 1 (rank 9).
                    var movingRank = startIndex + 1 + firstShownIdx;
                    DOTween.To(() => movingRank,
                        (r) =>
                        {
                            movingRank = r;
                            promotingEntry.SetRank(r);
                        }, endIndex + 1 + firstShownIdx, shuffleDuration);

                    promotingEntry.TweenScore(previousSeenScores[promotingEntry.Clide],
                        newLeagueScores[promotingEntry.Clide],
                        shuffleDuration);

                    var targetIndex = trackPlayerDuringMovement ? GetPlayerIndex(activeEntries) : endIndex;
                    var endScrollPosition = GetNormalizedScrollPosition(targetIndex);
                    DOTween.To(() => ScrollRect.verticalNormalizedPosition,
                            a => ScrollRect.verticalNormalizedPosition = a, endScrollPosition, shuffleDuration)
                        .SetEase(scrollEasing);

                    // Waits for the shuffle to finish before StopMoving.
                    yield return new WaitForSeconds(shuffleDuration);
                    yield return promotingEntry.StopMoving();
                }
                else
                {
                    // Rows that are not animated jump straight to the new score and slot.
                    promotingEntry.SetScore(newLeagueScores[promotingEntry.Clide]);
                    LayoutEntries();
                }

                // Rewrites every rank from list position, including the pinned copies, so the
                // ranks match the order after each move.
                SetRankTextsFromPositions(firstShownIdx);
            }
        }

        var targetPositionNorm = GetNormalizedScrollPosition(GetPlayerIndex(activeEntries));
        DOTween.To(() => ScrollRect.verticalNormalizedPosition,
                a => ScrollRect.verticalNormalizedPosition = a, targetPositionNorm, initialDuration)
            .SetEase(scrollEasing);
        // Runs only if the coroutine was not replaced, so the next open animates only what changed
        // after this point.
        App.Instance.Network.LeagueRoom.SetSeenLeagueScores(newLeagueScores);

        showStickyPlayer = true;

        if (shouldAnimateLeaderboard)
        {
            // Waits one frame after each row whose ActivateRankChange returns true, which staggers
            // the rows.
            for (int activeEntryIdx = 0; activeEntryIdx < activeEntries.Count; activeEntryIdx++)
            {
                var entryUi = activeEntries[activeEntryIdx];
                if (entryUi.ActivateRankChange())
                {
                    yield return null;
                }
            }
        }
    }

    /// <summary>
    /// Highest score first; ties fall back to ascending ordinal Clide.
    /// </summary>
    private static void SortByScore(List<LeagueRoomEntryModel> entries)
    {
        entries.Sort((a, b) =>
        {
            var result = b.Score.CompareTo(a.Score);
            if (result == 0)
            {
                // Player is always above NPCs if tied
                result = string.CompareOrdinal(a.Clide, b.Clide);
            }

            return result;
        });
    }

    private static void SortByRank(List<LeaderboardElement> leaderboardElements)
    {
        leaderboardElements.Sort((a, b) =>
        {
            var result = a.RankNumber.CompareTo(b.RankNumber);
            if (result == 0)
            {
                // Player is always above NPCs if tied
                result = string.CompareOrdinal(a.Clide, b.Clide);
            }

            return result;
        });
    }

    private static void SortByPrevRank(List<LeaderboardElement> leaderboardElements)
    {
        leaderboardElements.Sort((a, b) =>
        {
            var result = a.PrevRankNumber.CompareTo(b.PrevRankNumber);
            if (result == 0)
            {
                // Player is always above NPCs if tied
                result = string.CompareOrdinal(a.Clide, b.Clide);
            }

            return result;
        });
    }

    /// <summary>
    /// Rank equals firstShownIdx plus list index plus 1, so with firstShownIdx 7 the first row
    /// shows 8.
    /// </summary>
    private void SetRankTextsFromPositions(int firstShownIdx)
    {
        for (int staticEntryIdx = 0; staticEntryIdx < activeEntries.Count; staticEntryIdx++)
        {
            var entry = activeEntries[staticEntryIdx];
            var position = firstShownIdx + staticEntryIdx + 1;
            entry.SetRank(position);

            if (entry == PlayerElement)
            {
                if (TopSticky)
                {
                    TopSticky.SetRank(position);
                }

                if (BottomSticky)
                {
                    BottomSticky.SetRank(position);
                }
            }
        }
    }

    /// <summary>
    /// If a Clide appears more than once, the last entry's score wins.
    /// </summary>
    private static Dictionary<string, long> GetLeagueScores(List<LeagueRoomEntryModel> entries)
    {
        var leagueScores = new Dictionary<string, long>();
        for (var i = 0; i < entries.Count; i++)
        {
            var entryModel = entries[i];
            leagueScores[entryModel.Clide] = entryModel.Score;
        }

        return leagueScores;
    }

    /// <summary>
    /// Matches the server or local Clide; the last match wins, and the result is 0 if there is no
    /// match. The overload below does the same for rows.
    /// </summary>
    private static int GetPlayerIndex(List<LeagueRoomEntryModel> entries)
    {
        var playerIdx = 0;
        string clide = App.Instance.Profile.GetServerOrLocalClide();
        for (var i = 0; i < entries.Count; i++)
        {
            if (entries[i].Clide == clide)
            {
                playerIdx = i;
            }
        }

        return playerIdx;
    }

    private static int GetPlayerIndex(List<LeaderboardElement> entries)
    {
        var playerIdx = 0;
        string clide = App.Instance.Profile.GetServerOrLocalClide();
        for (var i = 0; i < entries.Count; i++)
        {
            if (entries[i].Clide == clide)
            {
                playerIdx = i;
            }
        }

        return playerIdx;
    }

    /// <summary>
    /// First makes every seen score equal the current score (no movement), then four times gives a
    /// random entry a seen score of topEntry.Score × (1 − r1·r2), where topEntry is at or after it.
    /// For example, 1000 with r1 0.5 and r2 0.4 gives 800. The integer Range excludes its max, so
    /// randomIdx never picks the last entry.
    /// </summary>
    private static void MockPreviousSeenScores(List<LeagueRoomEntryModel> entries,
        Dictionary<string, long> previousSeenScores)
    {
        for (int i = 0; i < entries.Count; i++)
        {
            var item = entries[i];
            previousSeenScores[item.Clide] = item.Score;
        }

        int numToMoveIn = 4;
        for (int i = 0; i < numToMoveIn; i++)
        {
            int randomIdx = UnityEngine.Random.Range(0, entries.Count - 1);
            var entryOutsideTop = entries[randomIdx];
            var topEntryIdx = UnityEngine.Random.Range(randomIdx, entries.Count);
            var topEntry = entries[topEntryIdx];
            long newScore = (long)(topEntry.Score * (1f - UnityEngine.Random.Range(0f, 1f) * UnityEngine.Random.Range(0f, 1f)));
            previousSeenScores[entryOutsideTop.Clide] = newScore;
        }
    }

    /// <summary>
    /// Sorts descending by seen score, using the current score where no seen score exists.
    /// </summary>
    private static void SortByPreviousOrCurrentScore(List<LeagueRoomEntryModel> entries,
        Dictionary<string, long> previousSeenScores)
    {
        entries.Sort((a, b) =>
        {
            if (!previousSeenScores.TryGetValue(a.Clide, out var valueA))
            {
                valueA = a.Score;
            }

            if (!previousSeenScores.TryGetValue(b.Clide, out var valueB))
            {
                valueB = b.Score;
            }

            return valueB.CompareTo(valueA);
        });
    }

    /// <summary>
    /// Ignores two rows at each end, then maps the index to 1 at the top and 0 at the bottom. For
    /// example, with 14 rows the span is 10, and index 7 gives 1 − 0.5 = 0.5; index ≤ 2 clamps to 1
    /// and index ≥ 12 clamps to 0.
    /// </summary>
    private float GetNormalizedScrollPosition(int index)
    {
        var prefixAndSuffix = 2;
        var visibleEntriesCount = activeEntries.Count - prefixAndSuffix - prefixAndSuffix;
        var indexWithoutPrefix = index - prefixAndSuffix;
        float targetPositionNorm = 1f - Mathf.Clamp01(((float)indexWithoutPrefix) / visibleEntriesCount);
        return targetPositionNorm;
    }

    /// <summary>
    /// Stacks rows downward from y 0 by each row's height, then sets the content height to the
    /// total. For example, five rows of 100 sit at 0 to −400 and the content is 500 tall.
    /// </summary>
    private void LayoutEntries()
    {
        float setY = 0;
        for (int i = 0; i < activeEntries.Count; i++)
        {
            var entryUi = activeEntries[i];
            var rectTransform = (RectTransform)entryUi.transform;
            rectTransform.SetParent(LeaderboardContent, false);
            rectTransform.anchoredPosition3D = new Vector3(0f, setY, 0f);
            setY -= rectTransform.sizeDelta.y;
        }

        LeaderboardContent.sizeDelta = new Vector2(LeaderboardContent.sizeDelta.x, -setY);
    }

    /// <summary>
    /// Uses the same slot positions as LayoutEntries but tweens to them; the content height is left
    /// alone because the row count has not changed.
    /// </summary>
    private void AnimateEntries(float duration)
    {
        float setY = 0;
        for (int i = 0; i < activeEntries.Count; i++)
        {
            var entryUi = activeEntries[i];
            var rectTransform = (RectTransform)entryUi.transform;

            StartTween(rectTransform, new Vector3(0f, setY, 0f), duration);

            setY -= rectTransform.sizeDelta.y;
        }
    }

    private void StartTween(RectTransform entryTransform, Vector3 endValue, float duration)
    {
        DOTween.To(() => entryTransform.anchoredPosition3D,
            (p) =>
            {
                // Writes only on change and marks the content for a layout rebuild each time it
                // does.
                if (p != entryTransform.anchoredPosition3D)
                {
                    entryTransform.anchoredPosition3D = p;
                    LayoutRebuilder.MarkLayoutForRebuild(LeaderboardContent);
                }
            }, endValue, duration).SetEase(entryEasing);
    }

    protected void Update()
    {
        // Each frame, the top copy shows when the player's row is above it in world space; the
        // bottom copy shows when the row is below it or no player row exists.
        TopSticky.SetActiveIfExists(showStickyPlayer && PlayerElement != null &&
                                    PlayerElement.transform.position.y > TopSticky.transform.position.y);
        BottomSticky.SetActiveIfExists(showStickyPlayer && (PlayerElement == null ||
                                                            PlayerElement.transform.position.y <
                                                            BottomSticky.transform.position.y));
    }
}
