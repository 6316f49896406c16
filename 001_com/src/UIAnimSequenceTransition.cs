/*
 * Runs a screen transition with two UIAnimSequence objects. Fading in or out activates that
 * sequence's object, first skipping and hiding the opposite sequence if it is still playing.
 * Update polls the active sequence and reports completion once it stops. FastForward skips the
 * running sequence to its end and reports completion at once.
 */
using System.Linq;
using UnityEngine;
using com.torvinex.unityui;

public class UIAnimSequenceTransition : SAUITransition
{
	[SerializeField]
	private UIAnimSequence FadeInSequence;
	[SerializeField]
	private UIAnimSequence FadeOutSequence;

	private void Awake()
	{
	}

	protected override void DoFadeIn(bool instantly)
	{
		if (FadeOutSequence.IsPlaying())
		{
			FadeOutSequence.Skip(true);
			FadeOutSequence.gameObject.SetActive(false);
		}
		FadeInSequence.gameObject.SetActive(true);
	}

	protected override void DoFadeOut(bool instantly)
	{
		if (FadeInSequence.IsPlaying())
		{
			FadeInSequence.Skip(true);
			FadeInSequence.gameObject.SetActive(false);
		}
		FadeOutSequence.gameObject.SetActive(true);
	}

	public override void FastForward()
	{
		base.FastForward();
		if (State == SAUITranstionState.FADING_IN)
		{
			// If the transition has already started
			// Tell the sequence to stop
			if (FadeInSequence != null)
			{
				FadeInSequence.Skip(true);
			}

			OnFadedIn();
		}
		else if (State == SAUITranstionState.FADING_OUT)
		{
			// If the transition has already started
			// Tell the sequence to stop
			if (FadeOutSequence != null)
			{
				FadeOutSequence.Skip(true);
			}

			OnFadedOut();
		}
	}

	/// <summary>
	/// Completion is found by polling, so OnFadedIn or OnFadedOut fires on the first frame the
	/// matching sequence is no longer playing.
	/// </summary>
	private void Update()
	{
		if (State == SAUITranstionState.FADING_IN &&
			FadeInSequence != null &&
			!FadeInSequence.IsPlaying())
		{
			OnFadedIn();
		}
		else if (State == SAUITranstionState.FADING_OUT &&
			FadeOutSequence != null &&
			!FadeOutSequence.IsPlaying())
		{
			OnFadedOut();
		}
	}
}
