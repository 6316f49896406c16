/*
 * Builds a row of race boost tiles, one for each enabled template, ordered by the template's order
 * value, and gives each a growing delay so they animate in one after another. When given a game
 * session, it also registers a predicate with the reward handler that suppresses notifications
 * while the session state is at or before the racing state. The predicate is removed on destroy.
 */
using com.torvinex.pangolin;
using com.torvinex.pangolin.config;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UI.HUD.RaceBoost
{
	public class RaceBoostPalette : MonoBehaviour, IGameSessionObserver
	{
		[SerializeField]
		private RaceBoostDisplay boostPrefab;
		[SerializeField]
		private RectTransform boostsContainer;
		[SerializeField]
		private float initialDelay = 0.5f;
		[SerializeField]
		private float delayInterval = 0.12f;

		private PlayerProfile player;
		private RaceBoostTemplate[] raceBoostTemplates;
		private Func<bool> areNotificationsSuppressed;
		private GameSessionModel gameSession;

		private void Awake()
		{
			if (!boostsContainer)
			{
				boostsContainer = (RectTransform)transform;
			}
		}
		
		private void Start()
		{
			Setup(App.Instance.Profile, 
				GameConfigHandler.Instance.Data.RaceBoostTemplates.Where(r => r.enabled).OrderBy(r => r.order).ToArray());		
		}

		/// <summary>
		/// The predicate is cached in a field so the same delegate is added once and can later be
		/// removed; the Contains check stops repeat calls from adding duplicates.
		/// </summary>
		void IGameSessionObserver.SetGameSession(GameSessionModel gameSession)
		{
			this.gameSession = gameSession;

            if (this.areNotificationsSuppressed == null)
            {
                this.areNotificationsSuppressed = this.AreNotificationsSuppressed;
            }
			
			if (App.Instance.RewardHandler.NotificationSuppressants.Contains(this.areNotificationsSuppressed) == false)
			{
				App.Instance.RewardHandler.NotificationSuppressants.Add(this.areNotificationsSuppressed);
			}
        }

		private void OnDestroy()
		{
			if (areNotificationsSuppressed != null)
			{
				App.Instance.RewardHandler.NotificationSuppressants.Remove(areNotificationsSuppressed);
			}
		}

		/// <summary>
		/// Returns false until a session has been set.
		/// </summary>
		private bool AreNotificationsSuppressed()
		{
			return gameSession != null && gameSession.State <= GameSessionModel.RACING_STATE;
		}

		public void Setup(PlayerProfile player, RaceBoostTemplate[] raceBoostTemplates)
		{
			this.player = player;
			this.raceBoostTemplates = raceBoostTemplates; 
			Refresh();
		}

		/// <summary>
		/// Existing children are destroyed first, so calling Setup again rebuilds the row instead
		/// of adding duplicates. With the default interval, the tiles get delays of 0, 0.12, 0.24
		/// and so on, and an app view is tracked for each template on every rebuild.
		/// </summary>
		private void Refresh()
		{
			boostsContainer.DestroyChildren();

			var delay = 0f;
			foreach (var raceBoostTemplate in raceBoostTemplates)
			{
				var container = Instantiate(boostPrefab, boostsContainer);
				container.Setup(player, raceBoostTemplate, delay);
				delay += delayInterval;

				PangolinAnalytics.TrackAppView("boost_upsell_" + raceBoostTemplate.id);
			}			
		}
	}
}
