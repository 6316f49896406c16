/*
 * Shows the league boss's portrait, name and subtitle when a boss spawns in a league promotion
 * session; Init subscribes to the spawn event and OnDestroy unsubscribes.
 */
using com.torvinex.pangolin.config;
using UnityEngine.UI;

public class LeagueBossOverlay : OverlayWidget {
	
	public Image BossImage;
	public Text BossName;
	public Text Catchphrase;
	
	public override void Init(GameSessionModel gameSession)
	{
		base.Init(gameSession);
		GameSession.OnBossSpawned.AddListener(OnBossSpawned);
	}
	
	protected void OnDestroy()
	{
		GameSession.OnBossSpawned.RemoveListener(OnBossSpawned);
	}
	
	private void OnBossSpawned(VehicleModel model)
	{
		if (!GameSession.IsLeaguePromotionBoss)
		{
			return;
		}
		
		ResourceCache.LoadSpriteIntoImage(GameSession.LeagueRoom.BossPortrait, BossImage);
		Lang.SetTran(BossName, GameSession.LeagueRoom.BossName);
		Lang.SetTran(Catchphrase, GameSession.LeagueRoom.Subtitle);
		
		ShowOverlay();
	}
}
