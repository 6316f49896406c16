/*
 * Shows the pre-race screen while the session is Starting and moves the session to Playing on a
 * pointer press once UI transitions have finished. The screen hides itself while dialogs are open
 * and comes back when the last one closes, if the session is still Starting. Each activation
 * passes the session to the IGameSessionObserver components found among its children.
 */
using UnityEngine;
using UI.HUD;

public class StartingHUD : BaseHUD, UnityEngine.EventSystems.IPointerDownHandler
{
	[SerializeField] private IGameSessionObserver[] gameSessionObservers;

	public override bool IsRequiredState (GameSessionModel.GameState state)
	{
		return state == GameSessionModel.GameState.Starting;
	}
		
	public override void OnActivated() {
		var dialogs = App.Instance.RootUI.Dialogs;
		// Removing before adding keeps a single subscription, since OnActivated runs again every
		// time the last dialog closes.
		dialogs.FirstDialogOpened -= HandleFirstDialogOpened;
		dialogs.FirstDialogOpened += HandleFirstDialogOpened;
		dialogs.LastDialogClosed -= HandleLastDialogClosed;
		dialogs.LastDialogClosed += HandleLastDialogClosed;

		// Replaces any inspector-assigned array on each activation.
		gameSessionObservers = GetComponentsInChildren<IGameSessionObserver>();
		if (gameSessionObservers != null) {
			foreach (var obs in gameSessionObservers) {
				obs.SetGameSession(GameSession);
			}
		}
	}

	protected override void OnDestroy () {
		base.OnDestroy();

		var dialogs = App.Instance.RootUI.Dialogs;
		dialogs.FirstDialogOpened -= HandleFirstDialogOpened;
		dialogs.LastDialogClosed -= HandleLastDialogClosed;
	}

	#region Blocking Dialogs
	private void HandleLastDialogClosed() {
		// The state may have moved on while a dialog was open, in which case the screen stays
		// hidden.
		if (IsRequiredState(GameSession.State)) {
			SetActivated(true);
		}
	}

	private void HandleFirstDialogOpened() {
		SetActivated(false);
	}

	private void SetActivated(bool activate) {
		gameObject.SetActive(activate);

		if (activate) {
			OnActivated();
		}
		else {
			OnDeactivated();
		}
	}
	#endregion
		
	public void OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData)
	{
		if(App.Instance.RootUI.Transitions.State == com.torvinex.unityui.SAUITranstionState.Finished && GameSession.State == GameSessionModel.GameState.Starting)
		{
			GameSession.State = GameSessionModel.GameState.Playing;
		}
	}
}
