/*
 * Adds show and hide transitions and UI-state syncing on top of SABaseDialog. Transition setup
 * runs once, from Awake or from the first transition call. It moves safe-region children into
 * place and falls back to no transition when the CanvasGroup a fade needs, or either anim
 * sequence, is missing. TransitionDialogIn and TransitionDialogOut either tween the CanvasGroup
 * alpha or start a coroutine on RootUI that plays a UIAnimSequence. IsTransitioning stays true
 * until the completion callback clears it, and an animated hide reaches the base
 * TransitionDialogOut only from that callback. Enabling the dialog or bringing it to the top calls
 * SetUIState, which publishes its UIState and whether event currency should show.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using com.torvinex.pangolin.events;
using UnityEngine;
using DOTween = DG.Tweening.DOTween;
using com.torvinex.pangolin;
using com.torvinex.pangolin.config;
using com.torvinex.unityui;
using com.torvinex.utils;


public abstract class BaseDialog : SABaseDialog
{
    private const string LogCH = "Dialog";
	/// <summary>
	/// Copied to RootUI.ActiveUIState by SetUIState unless it is Undefined; Missions, Drones and
	/// Shop also ask for the event currency display.
	/// </summary>
	public UIStates UIState = UIStates.BasicDialog;

	public RootUI RootUI { get; private set; }

	/// <summary>
	/// Only valid after Init has set RootUI; reading it before then throws a
	/// NullReferenceException.
	/// </summary>
	public GameObjectPool Pool => RootUI.Pool;

	public enum TransitionTypes
	{
	    None,
        Fade,
        UIAnim,
	}

	public TransitionTypes TransitionType;
    public CanvasGroup CanvasGroup;

    [ValueContext("TransitionType", typeof(TransitionTypes), TransitionTypes.Fade)]
    public float FadeInDuration = 1.0f;
    [ValueContext("TransitionType", typeof(TransitionTypes), TransitionTypes.Fade)]
    public float FadeOutDuration = 1.0f;

    [ValueContext("TransitionType", typeof(TransitionTypes), TransitionTypes.UIAnim)]
    public UIAnimSequence TransitionIn;
    [ValueContext("TransitionType", typeof(TransitionTypes), TransitionTypes.UIAnim)]
    public UIAnimSequence TransitionOut;

	public bool IsTransitioning { get; private set; }

	/// <summary>
	/// Makes InitialiseTransitions do its work once, whichever of Awake, TransitionDialogIn or
	/// TransitionDialogOut reaches it first.
	/// </summary>
	bool TransitionInitialised = false;

	private UIRelativeToSafeRegion[] _relativeToSafeRegionObjects;
    /// <summary>
    /// False here, so Escape does nothing unless a subclass overrides this.
    /// </summary>
    protected virtual bool CanCloseFromEscKey => false;

	public override void CloseFromEscKey()
	{
		// Escape closes only the topmost dialog, only while the tutorial runner has nothing to do,
		// and only if the subclass allows it.
		if (App.Instance.RootUI.Dialogs.CurrentDialog == this && (!App.Instance.TutorialSequenceRunner.HasAnythingToDo()) && CanCloseFromEscKey)
		{
			Close();
		}
	}

	public virtual void Init(RootUI rootUI)
	{
	    RootUI = rootUI;
	}

    protected override void Awake()
    {
        base.Awake();
        InitialiseTransitions();
    }

    protected virtual void OnEnable()
    {
        SetUIState();
    }

    public override bool IsTransitionActive() => IsTransitioning;

    /// <summary>
    /// Re-applies this dialog's UI state and turns back on the particle objects that
    /// MovedToDialogQueue switched off.
    /// </summary>
    public override void MovedDialogToTop(bool playTransition=true)
	{
		base.MovedDialogToTop(playTransition);
		SetUIState();
		SetChildParticleSystemsActive(true);
	}

	public override void MovedToDialogQueue(bool playTransition=true)
	{
		base.MovedToDialogQueue(playTransition);
		SetChildParticleSystemsActive(false);
	}

	bool ShouldHaveEventCurrency()
	{
		return UIState == UIStates.Missions || UIState == UIStates.Drones || UIState == UIStates.Shop;
	}
    public void SetUIState()
    {
        // Visible if this dialog or any dialog in the stack wants it; for example, a Shop dialog
        // with a BasicDialog on top keeps the currency shown.
        bool showEventCurrency =
            ShouldHaveEventCurrency() ||
            App.Instance.RootUI.Dialogs.ContainsDialog(dialog =>
            {
                BaseDialog bd = dialog as BaseDialog;
                return bd != null && bd.ShouldHaveEventCurrency();
            });

        // The visibility event goes on the profile's event bus, so it is sent only when a profile
        // exists.
        if (App.Instance != null && App.Instance.ProfileUtil != null && App.HasProfile)
        {
            App.Instance.Profile.EventBus.Fire(new SetEventCurrency1VisibilityEvent(){wantVisible = showEventCurrency});
        }

        if (UIState != UIStates.Undefined)
        {
            App.Instance.RootUI.ActiveUIState = UIState;
        }
    }

    private void InitialiseTransitions()
    {
        if (TransitionInitialised)
        {
            return;
        }
        // Safe-region children are placed only when a screen config exists; otherwise they are
        // left as they are.
        if (App.Instance.RootUI.CurrentScreenConfig != null)
        {
            _relativeToSafeRegionObjects =  GetComponentsInChildren<UIRelativeToSafeRegion>();
            if (_relativeToSafeRegionObjects != null)
            {
                for (int i = 0; i < _relativeToSafeRegionObjects.Length; i++)
                {
                    _relativeToSafeRegionObjects[i].UpdatePosition(App.Instance.RootUI.CurrentScreenConfig);
                }
            }
        }

        TransitionInitialised = true;
        if (CanvasGroup == null)
        {
            CanvasGroup = GetComponent<CanvasGroup>();
        }

        // A UIAnim transition needs both sequences. With either one missing it becomes None, so
        // showing adds nothing and hiding goes straight to the base.
        if (TransitionType == TransitionTypes.UIAnim && (TransitionIn == null || TransitionOut == null))
        {
            TransitionType = TransitionTypes.None;
            Debug.LogWarningFormat("No UIAnimSequence set for {0} transition. Reverting TransitionType to None.", name);
        }

        if (TransitionType == TransitionTypes.Fade && CanvasGroup == null)
        {
            TransitionType = TransitionTypes.None;
            Debug.LogWarningFormat("No CanvasGroup set for {0} transition. Reverting TransitionType to None.", name);
        }
    }

    protected override void TransitionDialogIn()
    {
        InitialiseTransitions();
        base.TransitionDialogIn();
        // Turns interaction back on, because TransitionDialogOut turns it off.
        if (CanvasGroup != null)
        {
            CanvasGroup.interactable = true;
        }

        if (TransitionType == TransitionTypes.UIAnim)
        {
            // Runs on RootUI so it can start even while this dialog's GameObject is inactive; the
            // coroutine activates the object itself.
            App.Instance.RootUI.StartProfiledCoroutine("UIAnimTransitionIn", UIAnimTransitionIn());
        }
        else if (TransitionType == TransitionTypes.Fade)
        {
            IsTransitioning = true;
            CanvasGroup.DOFade(1.0f, FadeInDuration).OnComplete(() => OnTransitionInComplete());
        }
    }

    private IEnumerator UIAnimTransitionIn()
    {
        // Skips an outro that is still playing, then waits below for IsTransitioning to clear,
        // which the out-completion callback does before the intro starts.
        if (TransitionOut.IsPlaying())
        {
            TransitionOut.Skip(true);
        }

        while (IsTransitioning)
        {
            yield return null;
        }

        gameObject.SetActive(true);

        IsTransitioning = true;
        TransitionIn.OnTriggerSequence().OnComplete(() => OnTransitionInComplete());
    }

    /// <summary>
    /// Overrides must call base; otherwise IsTransitioning stays true and any later UIAnim
    /// transition waits forever in its loop.
    /// </summary>
    protected virtual void OnTransitionInComplete()
    {
        IsTransitioning = false;
        string appViewName = AppViewName;
        // Analytics gets a view only when a subclass supplies a non-empty AppViewName.
        if (!string.IsNullOrEmpty(appViewName))
        {
            PangolinAnalytics.TrackAppView(appViewName);
        }
    }

    protected override void TransitionDialogOut()
    {
        InitialiseTransitions();
        if (CanvasGroup != null)
        {
            // Interaction is turned off at once, so clicks during the fade-out or outro are
            // ignored.
            CanvasGroup.interactable = false;
        }

        if (TransitionType == TransitionTypes.UIAnim)
        {
            App.Instance.RootUI.StartProfiledCoroutine("UIAnimTransitionOut", UIAnimTransitionOut());
        }
        else if (TransitionType == TransitionTypes.Fade)
        {
            IsTransitioning = true;
            CanvasGroup.DOFade(0.0f, FadeOutDuration).OnComplete(() => OnTransitionOutComplete());
        }
        else
        {
            base.TransitionDialogOut();
        }
    }

    private IEnumerator UIAnimTransitionOut()
    {
        if (TransitionIn.IsPlaying())
        {
            TransitionIn.Skip(true);
        }

        while (IsTransitioning)
        {
            yield return null;
        }

        IsTransitioning = true;
        TransitionOut.OnTriggerSequence().OnComplete(() => OnTransitionOutComplete());
    }

    /// <summary>
    /// The base hide runs here, after the fade or outro finishes; overrides must call base or the
    /// dialog never finishes hiding.
    /// </summary>
    protected virtual void OnTransitionOutComplete()
    {
        IsTransitioning = false;
        base.TransitionDialogOut();
    }

    void SetChildParticleSystemsActive(bool active)
    {
        // Passing true includes inactive children, so systems switched off earlier are found again
        // when they are switched back on.
        var particles = GetComponentsInChildren<ParticleSystem>(true);
        foreach (var particle in particles)
        {
            particle.gameObject.SetActive(active);
        }
    }
    
    /// <summary>
    /// Null by default, which means no analytics view is tracked.
    /// </summary>
    protected virtual string AppViewName { get { return null; } }
}
