/*
 * Polls the player's buffs every frame and keeps up to three optional indicators in step: a
 * countdown for the timed boost and race counts for two race-limited boosts. Each indicator shows
 * only when its buff tag is configured, the buff is active and time or races remain, and its text
 * is refreshed while it is shown. The shine object appears when any of the three is visible,
 * reading the states set just above it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TimedPlayerBuffIndicators : MonoBehaviour {
	[SerializeField] GameObject TimedBoostObject = null;
	[SerializeField] Text TimedBoostText = null;
	[SerializeField] GameObject RaceLimitedBoostObject = null;
	[SerializeField] Text RaceLimitedBoostText = null;
	[SerializeField] GameObject RaceLimitedXpBoostObject = null;
	[SerializeField] Text RaceLimitedXpBoostText = null;
	[SerializeField] GameObject PlayerBuffShine = null;
	
	private void Update() {
		if (TimedBoostObject != null) {
			TimeSpan timeSpan = App.Instance.Profile.Buffs.GetRemainingTime(GameConfigHandler.Instance.GlobalConfig.TimedBoostBuffTag);

			bool hasTimedBuff = timeSpan.Ticks > 0 && GameConfigHandler.Instance.GlobalConfig.TimedBoostBuffTag != null
								&& App.Instance.Profile.Buffs.HasActiveBuff(GameConfigHandler.Instance.GlobalConfig.TimedBoostBuffTag);

			// Toggles only on a change, so an unchanged state does not trigger a SetActive call
			// every frame.
			if (TimedBoostObject.activeSelf != hasTimedBuff) {
				TimedBoostObject.SetActive(hasTimedBuff);
			}
		
			// Checked after the toggle, so the text is filled in during the same frame the
			// indicator appears.
			if (TimedBoostObject.activeSelf && TimedBoostText != null) {
				TimedBoostText.text = DateUtils.CreateFriendlyTimeSpanString(timeSpan);
			}
		}

		if (RaceLimitedBoostObject != null) {
			int racesLeft = App.Instance.Profile.Buffs.GetRemainingRaceAmount(GameConfigHandler.Instance.GlobalConfig.TimedBoostBuffTag);

			// Zero races left hides the indicator even if the buff still counts as active; 3 left
			// shows "3".
			bool hasRaceLimitedBuff = racesLeft > 0 && GameConfigHandler.Instance.GlobalConfig.TimedBoostBuffTag != null
			                    && App.Instance.Profile.Buffs.HasActiveBuff(GameConfigHandler.Instance.GlobalConfig.TimedBoostBuffTag);

			if (RaceLimitedBoostObject.activeSelf != hasRaceLimitedBuff) {
				RaceLimitedBoostObject.SetActive(hasRaceLimitedBuff);
			}
		
			if (RaceLimitedBoostObject.activeSelf && RaceLimitedBoostText != null) {
				RaceLimitedBoostText.text = racesLeft.ToString();
			}
		}

		if (RaceLimitedXpBoostObject != null) {
			int racesLeft = App.Instance.Profile.Buffs.GetRemainingRaceAmount(GameConfigHandler.Instance.GlobalConfig.RaceLimitedXpBuffTag);

			// Same rule as above for the XP boost, using its own buff tag.
			bool hasRaceLimitedXpBoost = racesLeft > 0 && GameConfigHandler.Instance.GlobalConfig.RaceLimitedXpBuffTag != null
			                             && App.Instance.Profile.Buffs.HasActiveBuff(GameConfigHandler.Instance.GlobalConfig.RaceLimitedXpBuffTag);

			if (RaceLimitedXpBoostObject.activeSelf != hasRaceLimitedXpBoost) {
				RaceLimitedXpBoostObject.SetActive(hasRaceLimitedXpBoost);
			}
		
			if (RaceLimitedXpBoostObject.activeSelf && RaceLimitedXpBoostText != null) {
				RaceLimitedXpBoostText.text = racesLeft.ToString();
			}
		}

		// An indicator with no assigned object counts as hidden.
		if (PlayerBuffShine != null) {
			bool showShine =
				(TimedBoostObject != null && TimedBoostObject.activeSelf) ||
				(RaceLimitedBoostObject != null && RaceLimitedBoostObject.activeSelf) ||
				(RaceLimitedXpBoostObject != null && RaceLimitedXpBoostObject.activeSelf);
			PlayerBuffShine.SetActive(showShine);
		}
	}
}
