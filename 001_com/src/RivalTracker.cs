using System.Collections.Generic;
using System.Linq;
using com.torvinex.pangolin.config;
using Data;

/// <summary>
/// The experience a race earns: the experience pickups collected (the XP row) and a reward for every
/// other player of the league room whose score the race's score passes. The n-th rival passed is
/// worth n × BalanceConstants.RivalXPBonusIncrease, scaled by the gap between the two players' levels.
/// </summary>
public class RivalTracker : ITickable
{
	private GameSessionModel GameSession;
	private readonly Queue<LeagueRoomEntryModel> rivalsAhead = new Queue<LeagueRoomEntryModel>();

	/// <summary>entries: the league room's rows; the player's own is left out.</summary>
	public void Init(GameSessionModel gameSession, IEnumerable<LeagueRoomEntryModel> entries)
	{
		GameSession = gameSession;
		var playerClide = gameSession.Player.GetServerOrLocalClide();
		foreach (var entry in (entries ?? Enumerable.Empty<LeagueRoomEntryModel>()).Where(e => e.Clide != playerClide).OrderBy(e => e.Score))
		{
			rivalsAhead.Enqueue(entry);
		}
		gameSession.PickupSpawnStrategy.OnPickupCollected.AddListener(PickupCollected);
	}

	public int TotalXP
	{
		get { return GameSession.XPRival.XP + GameSession.RivalsBeaten.Sum(r => r.XP); }
	}

	private void PickupCollected(PickupModel pickup, IRoadRunner collector)
	{
		var level = App.Instance.Profile.GetUpgradeLevel(pickup.Definition.upgradeRef);
		var resource = pickup.Definition.pickupLevels[level].resource;
		if (resource != null && resource.type == ResourceType.Xp)
		{
			GameSession.XPRival.XP += UnityEngine.Mathf.RoundToInt(resource.amount * GameSession.ActiveVehicle.Buffs.XPModifier);
		}
	}

	public void Tick(float deltaTime)
	{
		while (rivalsAhead.Count > 0 && GameSession.TotalScore > rivalsAhead.Peek().Score)
		{
			var rival = rivalsAhead.Dequeue();
			var xp = UnityEngine.Mathf.RoundToInt(GameConfigHandler.Instance.BalanceConstants.RivalXPBonusIncrease * (GameSession.RivalsBeaten.Count + 1));
			GameSession.RivalsBeaten.Add(new GameSessionModel.RivalBeaten
			{
				EntryModel = rival,
				XP = GameSessionModel.GetFinalXP(xp, GameSession.Player.Resources.Level, rival.Level),
			});
		}
	}
}
