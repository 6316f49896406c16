/*
 * Shows an overlay, with the soft currency earned during the transformation, when the session
 * reports that transformation destroyed. Init subscribes to the session event and OnDestroy
 * unsubscribes.
 */
using UnityEngine;
using UnityEngine.UI;

public class TransformationEndOverlay : OverlayWidget {
	public Text CashAmount;

	public override void Init(GameSessionModel gameSession) {
		base.Init(gameSession);
		GameSession.OnTransformationDestroyed.AddListener(OnTransformationDestroyed);		
	}

	protected void OnDestroy() {
		GameSession.OnTransformationDestroyed.RemoveListener(OnTransformationDestroyed);
	}

	private void OnTransformationDestroyed(VehicleModel transformationModel) {
		// The session flashes the screen itself when the transformation ends.
		ShowOverlay();
	}

	public override void ShowOverlay () {
		base.ShowOverlay();
		// Formatted with no decimals and a leading plus sign, so 125 shows as "+125".
		CashAmount.text = string.Format("+{0:0}", GameSession.Player.Stats.Get(com.torvinex.pangolin.config.StatType.SoftCurrency1Earned, com.torvinex.pangolin.config.StatScopeType.Transformation));
	}
}
