/*
 * A dialog whose visibility follows the game session's state. Init subscribes to state changes,
 * and each change activates or deactivates the GameObject according to the subclass's
 * IsRequiredState, then calls OnActivated or OnDeactivated; the listener is removed in OnDestroy.
 */
using UnityEngine;

public abstract class BaseHUD : BaseDialog
{
    public GameSessionModel GameSession { get; protected set; }

    public virtual void Init(GameSessionModel gameSession)
    {
        GameSession = gameSession;
        GameSession.OnStateChanged.AddListener(OnStateChange);
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        // The check covers a HUD that is destroyed without Init ever being called.
        if(GameSession != null)
            GameSession.OnStateChanged.RemoveListener(OnStateChange);
    }
    protected virtual void OnStateChange(GameSessionModel.GameState newState)
    {
        bool required = IsRequiredState(newState);
        gameObject.SetActive(required);
        if (required)
            OnActivated();
        else
            OnDeactivated();
    }

    public abstract bool IsRequiredState(GameSessionModel.GameState state);
    public virtual void OnDeactivated()
    {
    }
    public abstract void OnActivated();
}
