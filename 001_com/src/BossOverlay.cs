/*
 * Shows this overlay each time the session reports a boss spawn, except for league promotion
 * bosses; the listener is added in Init and removed on destroy.
 */
using UnityEngine;
using UnityEngine.UI;

public class BossOverlay : OverlayWidget
{
    public override void Init(GameSessionModel gameSession)
    {
        base.Init(gameSession);

        GameSession.OnBossSpawned.AddListener(OnBossSpawned);
    }

    protected void OnDestroy()
    {
        GameSession.OnBossSpawned.RemoveListener(OnBossSpawned);
    }

    private void OnBossSpawned(VehicleModel boss)
    {
        if (GameSession.IsLeaguePromotionBoss)
        {
            return;
        }

        ShowOverlay();
    }
}
