/*
 * Shows one race boost as a HUD tile and keeps it in step with the player's boost state. Setup
 * stores the player, the template and a stagger delay, then fills in the text, image, colour and
 * quantity. It also subscribes to resource and selection events on the player's event bus and
 * starts a coroutine that holds the entrance animation until the UI transition and the delay have
 * passed. Selection events then drive the select and deselect animations and the button label.
 * Resource gains for the boost's currency refresh the count and select the boost.
 */
using com.torvinex.pangolin;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.events;
using com.torvinex.sharedlang;
using com.torvinex.unityui;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UI.HUD.RaceBoost
{
	public class RaceBoostDisplay : MonoBehaviour
	{
		[SerializeField]
		private Text nameText;
		[SerializeField]
		private Text descText;
		[SerializeField]
		private GameObject descriptionRoot;
		[SerializeField]
		private Image boostImage;
		[SerializeField]
		private Graphic[] boostRecoloureds;
		[SerializeField]
		private ButtonSymbol button;
		[SerializeField]
		private ResourceSymbol resourceSymbol;
		[SerializeField]
		private Text quantityText;
		[SerializeField]
		private GameObject haveBoosts;
		[SerializeField]
		private GameObject haveNoBoosts;
		[SerializeField]
		private BoostUpsellDialog upsellDialogPrefab;
		[SerializeField]
		private UIAnimSequence activateSequence;
		[SerializeField]
		private UIAnimSequence selectSequence;
		[SerializeField]
		private UIAnimSequence deselectSequence;
		[SerializeField]
		private UIAnimSequence quantityIncreaseSequence;

		/// <summary>
		/// Set by Setup; Tapped returns early while template is null, but the event handlers and
		/// Update assume Setup has run.
		/// </summary>
		private PlayerProfile playerProfile;
		private RaceBoostTemplate template;
		private float showDelay;
		/// <summary>
		/// Holds only the latest resource event received while inactive, so an earlier pending one
		/// is overwritten.
		/// </summary>
		private ResourceAddedEvent? incomingResourceAddedEvent;

		[SerializeField, UnityReference(typeof(LangConfig), typeof(Translation), null)]
		private string buttonTextUse = "button-use";
		[SerializeField, UnityReference(typeof(LangConfig), typeof(Translation), null)]
		private string buttonTextUnuse = "button-cancel";

		/// <summary>
		/// The delay staggers the entrance: RaceBoostPalette passes 0, 0.12, 0.24 and so on for
		/// successive tiles with its default interval.
		/// </summary>
		public void Setup(PlayerProfile player, RaceBoostTemplate template, float delay)
		{
			showDelay = delay;
			this.template = template;
			playerProfile = player;

			if (resourceSymbol)
			{
				resourceSymbol.SetTrackResource(template.quantityCurrency);
			}

			Refresh();
			playerProfile.EventBus.AddListener<ResourceAddedEvent>(HandleResourceAdded, gameObject);
			playerProfile.EventBus.AddListener<RaceBoostSelected>(HandleRaceBoostSelected, gameObject);

			StartCoroutine(ActivateSequenceAfterTransition());
		}

		/// <summary>
		/// Triggering the activate sequence and pausing it at once holds the tile at its starting
		/// pose until it is revealed.
		/// </summary>
		private IEnumerator ActivateSequenceAfterTransition()
		{
			if (activateSequence)
			{
				activateSequence.OnTriggerSequence();
				activateSequence.Sequence.Pause();
			}

			// Waits until no transition is running and the transition state has reached FADING_OUT
			// or a later value in the enum order.
			while (App.Instance.RootUI.Transitions.Transitioning || App.Instance.RootUI.Transitions.State < SAUITranstionState.FADING_OUT)
			{
				yield return null;
			}

			// Counts the delay down by frame time, so a delay of 0.24 runs for roughly 0.24
			// seconds of frames.
			while (showDelay > 0f)
			{
				showDelay -= Time.deltaTime;
				yield return null;
			}

			if (activateSequence)
			{
				activateSequence.Sequence.Play();
			}
			
			// Clean up the deselect seqence if it has been preserved.
			if (deselectSequence)
			{
				deselectSequence.Reset();
			}

			if (activateSequence)
			{
				while (activateSequence.IsPlaying())
				{
					yield return null;
				}
			}

			// Once the entrance finishes, a selected boost has its select sequence snapped to the
			// end state and an unselected one is reset.
			bool isSelected = playerProfile.RaceBoosts.IsSelected(template);
			if (selectSequence)
			{
				if (isSelected)
				{
					selectSequence.OnTriggerSequence();
					selectSequence.Skip(true);
				}
				else
				{
					selectSequence.Reset();
				}
			}

			if (button)
			{
				button.TextId = isSelected ? buttonTextUnuse : buttonTextUse;
			}
		}

		/// <summary>
		/// Only events for this tile's template are handled. If the opposite animation is still
		/// playing, it is skipped to its end so the two never overlap, and then the matching
		/// animation starts.
		/// </summary>
		private void HandleRaceBoostSelected(RaceBoostSelected selected)
		{
			if (selected.template == this.template)
			{
				bool isSelected = selected.isSelected;
				var quit = isSelected ? deselectSequence : selectSequence;
				var walkIn = isSelected ? selectSequence : deselectSequence;

				if (quit && quit.IsPlaying())
				{
					quit.Skip(true);
				}

				if (walkIn)
				{
					walkIn.OnTriggerSequence();
				}

				if (button)
				{
					button.TextId = isSelected ? buttonTextUnuse : buttonTextUse;
				}
			}
		}
		/// <summary>
		/// Unity runs Update only while the component is active and enabled, so a deferred event is
		/// handled on the first frame after the tile becomes active.
		/// </summary>
		private void HandleResourceAdded(ResourceAddedEvent add)
		{
			if (add.type == this.template.quantityCurrency)
			{
				if (isActiveAndEnabled)
				{
					HandleResourceAddedWhenActive(add);
				}
				else
				{
					// If the element hasn't finished animating in and we have incremented the resource
					// defer this handling until the active state becomes true so we don't confuse the sequence
					incomingResourceAddedEvent = add;
				}
			}
		}

		private void Update()
		{
			// Handle any queued event now that the active state has become true.
			if (incomingResourceAddedEvent != null)
			{
				HandleResourceAddedWhenActive(incomingResourceAddedEvent.Value);
				incomingResourceAddedEvent = null;
			}
		}

		/// <summary>
		/// Gaining this currency selects the boost if it is not already selected. The increase
		/// animation plays only for a positive delta.
		/// </summary>
		private void HandleResourceAddedWhenActive(ResourceAddedEvent add)
		{
			if (!playerProfile.RaceBoosts.IsSelected(template))
			{
				playerProfile.RaceBoosts.ToggleBoost(template);
			}

			RefreshQuantity();

			if (add.delta > 0 && quantityIncreaseSequence)
			{
				quantityIncreaseSequence.OnTriggerSequence();
			}			
		}

		private void Refresh()
		{
			if (nameText)
			{
				nameText.text = Lang.Tran(template.name);
			}

			if (descText)
			{
				descText.text = Lang.Tran(template.description);
			}

			if (boostImage)
			{
				ResourceCache.LoadSpriteIntoImage(template.image, boostImage, ResourceCache.Scope.Permanent);
			}

			// The template stores the colour without a leading '#', so "FF8800" is parsed as
			// "#FF8800"; if parsing fails, the graphics keep their current colours.
			Color color;
			if (boostRecoloureds != null && ColorUtility.TryParseHtmlString('#' + template.backgroundColour, out color))
			{
				foreach (var g in boostRecoloureds)
				{
					if (g)
					{
						g.color = color;
					}
				}
			}
			
			RefreshQuantity();
		}

		/// <summary>
		/// Exactly one of haveBoosts and haveNoBoosts is shown, and a zero or negative count counts
		/// as having none.
		/// </summary>
		private void RefreshQuantity()
		{
			var boostQuantity = playerProfile.Resources.Get(template.quantityCurrency);
			GameObjectUtils.SetActiveIfExists(haveBoosts, boostQuantity > 0);
			GameObjectUtils.SetActiveIfExists(haveNoBoosts, boostQuantity <= 0);

			if (quantityText)
			{				
				quantityText.text = StringUtils.AddCommasToInt(boostQuantity);
			}
		}

		/// <summary>
		/// With at least one boost owned, a tap toggles selection. With none owned, it opens the
		/// upsell dialog only if the template lists upsells, and otherwise does nothing.
		/// </summary>
		public void Tapped()
		{
			if (template != null)
			{
				var boostQuantity = playerProfile.Resources.Get(template.quantityCurrency);
				
				if (boostQuantity > 0)
				{
					playerProfile.RaceBoosts.ToggleBoost(template);
				}
				else if (template.upsells != null && template.upsells.Length > 0)
				{
					var upsell = App.Instance.RootUI.AddDialogPrefab(upsellDialogPrefab);
					upsell.Setup(template.upsells, template.id);
				}
			}
		}

		public void ToggleDescription()
		{
			descriptionRoot.SetActive(!descriptionRoot.activeSelf);
		}
	}
}
