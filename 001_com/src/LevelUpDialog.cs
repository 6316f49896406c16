/*
 * Dialog that plays queued level-up events one after another, filling a header bar across a
 * ten-level bracket and marking the reached level's reward. Start runs Play, which drains the
 * static LevelEventQueue and runs the per-event coroutine for each event. Continue first switches
 * on Skip, which makes every wait end early and completes tweens immediately. Once the queue is
 * drained, CanClose is set and the next Continue closes the dialog.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.pangolin.config;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LevelUpDialog : BaseDialog
{
    public class LevelEvent {
        public int FromLevel;
        public int ToLevel;
    }

    /// <summary>
    /// Shared across dialog instances and only drained by Play, so events must be queued before the
    /// dialog starts.
    /// </summary>
    public static readonly Queue<LevelEvent> LevelEventQueue = new Queue<LevelEvent>();

    /// <summary>
    /// The bar's fill amount is Min plus Range times the fraction of the bracket completed, so 0
    /// maps to Min and 1 maps to Min plus Range.
    /// </summary>
    private const float LevelUpHeaderFillMin = 0.045416668f;
    private const float LevelUpHeaderFillRange = 0.9091667f;

    public Image LevelUpFiller;
    public Text LevelUpText;

    public ParticleSystem LevelUpVFX;

    public RectTransform RewardContent;
    public RectTransform NumberContent;

    public RewardEffects RewardEffects;

    public ButtonSymbol AcceptButton;

    public UIAnimSequence LevelFlipAnim;

    /// <summary>
    /// One reward element per level in the current bracket, indexed by level minus the bracket's
    /// first level.
    /// </summary>
    private readonly List<LevelUpReward> Elements = new List<LevelUpReward>();

    public bool Skip { get; private set; }

    public bool CanClose { get; private set; }

    protected override void Start()
    {
        base.Start();

        this.StartCoroutine(this.Play());
    }

    /// <summary>
    /// Null events are skipped and do not clear the first-event flag. CanClose becomes true only
    /// after every event has finished.
    /// </summary>
    private IEnumerator Play()
    {
        var firstEvent = true;
        while(LevelEventQueue.Count > 0)
        {
            LevelEvent levelEvent = LevelEventQueue.Dequeue();
            if(levelEvent != null)
            {
                yield return this.StartCoroutine(this.Play(levelEvent, firstEvent));
                firstEvent = false;
            }
        }

        this.CanClose = true;
    }

    /// <summary>
    /// Brackets are ten levels wide and include both ends: FromLevel 23 gives levels 20 to 30,
    /// which is 11 elements.
    /// </summary>
    private IEnumerator Play(LevelEvent levelEvent, bool firstEvent)
    {
        int minLevel = (levelEvent.FromLevel / 10) * 10;
        int maxLevel = minLevel + 10;

        this.LevelUpText.text = levelEvent.FromLevel.ToString();
        // FromLevel 23 gives a fraction of 0.3, so the fill is about 0.0454 + 0.9092 × 0.3 ≈
        // 0.318.
        float fillAmount = (levelEvent.FromLevel - minLevel)/10f;
        LevelUpFiller.fillAmount = LevelUpHeaderFillMin + LevelUpHeaderFillRange * fillAmount;

        // A FromLevel that is a multiple of ten starts a new bracket and plays the flip animation,
        // unless skipping is already on.
        bool newLevelBracket = levelEvent.FromLevel % 10 == 0;
        if(newLevelBracket && !this.Skip)
        {
            this.LevelFlipAnim.OnTriggerSequence();
            yield return this.StartCoroutine(this.WaitNotSkipped(0.65f));
            if(this.Skip && this.LevelFlipAnim.IsPlaying())
            {
                this.LevelFlipAnim.Skip();
            }
        }

        // The bracket is rebuilt for the first event or a new bracket. Setting firstEvent locally
        // makes the rest of this event treat it as freshly built.
        if(firstEvent || newLevelBracket)
        {
            this.RewardContent.gameObject.DestroyChildren();
            this.NumberContent.gameObject.DestroyChildren();
            this.Elements.Clear();
            firstEvent = true;
        }

        if(firstEvent)
        {
            for(int i = minLevel; i <= maxLevel; i++)
            {
                PlayerLevelTemplate playerLevel = GameConfigHandler.Instance.GetPlayerLevel(i);

                LevelUpReward reward = LevelUpReward.Create(this, playerLevel, this.RewardContent);

                Text text = Instantiate(ResourceCache.Load<Text>("UIPrefabs/LevelUp/Number"), this.NumberContent, false);
                if(text != null)
                {
                    text.text = string.Format("{0:00}", i);
                }

                // Levels at or below FromLevel are collected, ToLevel is ready, and the rest are
                // future.
                reward.SetState(i > levelEvent.FromLevel ? (i != levelEvent.ToLevel ? LevelUpReward.RewardStates.Future : LevelUpReward.RewardStates.Ready) : LevelUpReward.RewardStates.Collected);
                reward.Init(this);
                this.Elements.Add(reward);
            }
        }
        // Indexed from the bracket's start, so ToLevel must fall within minLevel to maxLevel. From
        // 23 to 24 uses index 4, and from 29 to 30 uses index 10, which is why the loop above
        // includes maxLevel.
        var levelInstance = this.Elements[ levelEvent.ToLevel - minLevel];
        levelInstance.SetState(LevelUpReward.RewardStates.Ready);

        if(firstEvent)
        {

            // A freshly built bracket gets an extra 0.65 seconds before the fill starts.
            yield return this.StartCoroutine(this.WaitNotSkipped(0.65f));
        }
        yield return this.StartCoroutine(this.WaitNotSkipped(0.7f));
        fillAmount = (levelEvent.ToLevel - minLevel) / 10f;

        App.Instance.Sound.Play("tally");

        // Without skipping, the bar tweens over 0.8 seconds, and the level text, sound and
        // particles change only when the tween completes.
        if(!this.Skip)
        {
            var tween = DG.Tweening.ShortcutExtensions46.DOFillAmount(this.LevelUpFiller, LevelUpHeaderFillMin + LevelUpHeaderFillRange * fillAmount, .8f)
                            .OnComplete(()=> {
                                App.Instance.Sound.Play("boost_xp");
                                this.LevelUpVFX.Play();
                                this.LevelUpText.text = levelEvent.ToLevel.ToString();
                                this.LevelUpText.transform.DOPunchScale(Vector3.one * 0.35f, 0.55f, 5, 1f);
                            });
            if(!this.Skip)
            {
                yield return this.StartCoroutine(this.WaitNotSkipped(0.8f));
            }

            // A skip during the wait ends the still-running tween at once.
            if(this.Skip && tween.IsPlaying())
            {
                tween.Complete(false);
            }
        }
        else
        {
            // When skipping, the bar and label jump straight to the new level.
            this.LevelUpFiller.fillAmount = LevelUpHeaderFillMin + LevelUpHeaderFillRange * fillAmount;
            this.LevelUpText.text = levelEvent.ToLevel.ToString();
        }

        // When skipping, the reward coroutine is started without waiting, so the next event starts
        // at once.
        if(levelInstance != null)
        {
            if(!this.Skip)
            {
                yield return this.StartCoroutine(levelInstance.Reward(this.Skip));
            }
            else
            {
                this.StartCoroutine(levelInstance.Reward(this.Skip));
            }
        }
    }

    /// <summary>
    /// Ends when the duration has passed in frame time, or as soon as Skip is set.
    /// </summary>
    public IEnumerator WaitNotSkipped(float duration)
    {
        if(this.Skip)
        {
            yield break;
        }

        float time = 0;
        while(time < duration && !this.Skip)
        {
            yield return null;
            time += Time.deltaTime;
        }
    }

    /// <summary>
    /// The first press turns on Skip for the rest of the dialog; the dialog closes only once all
    /// events have been played.
    /// </summary>
    public void Continue()
    {
        if(!this.Skip)
        {
            this.Skip = true;
        }

        if(this.CanClose)
        {
            this.Close();
        }
    }
}
