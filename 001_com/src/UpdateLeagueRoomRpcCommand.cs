/*
 * A persisted RPC command that asks the server to place the player in a league room tier,
 * optionally with an attached profile. The response is handed to the network layer, and for a
 * promotion the profile's league promotion is applied. SaveImpl and Load round-trip the tier by
 * id, the promotion flag and the profile, so a queued command can be rebuilt from its persisted
 * form.
 */
using UnityEngine;
using com.torvinex.pangolin.commands;
using com.torvinex.pangolin.model;
using com.torvinex.rpc;
using com.torvinex.pangolin;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.network;

public class UpdateLeagueRoomRpcCommand : AbstractPersistedGameServiceRpc<UpdateLeagueRoomReq, UpdateLeagueRoomResp, PersistedUpdateLeagueRoom>, IProfileAttachedCommand {
	
	private LeagueRoomTemplate WantedTier;
	private bool beingPromoted;
	private UserProfileTO profileTo;
	
	public override RpcType RpcEnumType {
		get { return RpcType.UpdateLeagueRoom; }
	}
	
	/// <summary>
	/// Leaves WantedTier null until Load runs, and PopulateRequest and SaveImpl read WantedTier.id.
	/// </summary>
	public UpdateLeagueRoomRpcCommand()
	{
	}
	
	public UpdateLeagueRoomRpcCommand(LeagueRoomTemplate wantedTier, bool beingPromoted)
	{
		WantedTier = wantedTier;
		this.beingPromoted = beingPromoted;
	}
	
	public void SetProfile(UserProfileTO to)
	{
		profileTo = (UserProfileTO)to.DeepCopy();
	}
	
	protected override void PopulateRequest (UpdateLeagueRoomReq request)
	{
        Debug.Log("UpdateLeagueRoomRpcCommand - PopulateRequest - WantedTier=" + WantedTier);
        request.tierId = WantedTier.id;
		request.profile = profileTo;
	}
	
	protected override void HandleResponse (UpdateLeagueRoomResp response)
	{
        Debug.Log("UpdateLeagueRoomRpcCommand - HandleResponse - WantedTier=" + WantedTier);
        App.Instance.Network.RecievedLeagueRoom(response.leagueRoom);
		if (beingPromoted)
		{
			App.Instance.Profile.LeaguePromotion(WantedTier.Tier);
		}
	}
	
	/// <summary>
	/// Rules for a later command of the same type. If the later one is not a promotion, the newer
	/// command is discarded. If the later one is a promotion and this one is not, Supercedes is
	/// returned. If both are promotions to the same tier, the newer one is discarded. Different
	/// promotion tiers and other command types give CannotGoFurtherBack.
	/// </summary>
	public override NetworkRequestSupercedability IsSupercededBy(IPersistedNetworkRequest subsequent)
	{
		var subsequentTier = subsequent as UpdateLeagueRoomRpcCommand;
		if (subsequentTier != null)
		{
			if (!subsequentTier.beingPromoted)
			{
				return NetworkRequestSupercedability.NewerShouldBeDiscarded;
			}
			
			if (!this.beingPromoted)
			{
				return NetworkRequestSupercedability.Supercedes;
			}

			if (subsequentTier.WantedTier == this.WantedTier)
			{
				return NetworkRequestSupercedability.NewerShouldBeDiscarded;
			}
		}
		
		return NetworkRequestSupercedability.CannotGoFurtherBack;
	}
	
	protected override void Load (PersistedUpdateLeagueRoom item)
	{
		WantedTier = GameConfigHandler.Instance.Data.GetLeagueRoomDatabaseById(item.wantedTier);
		beingPromoted = item.beingPromoted;
		profileTo = item.profile;
	}
	
	public override PersistedUpdateLeagueRoom SaveImpl()
	{
		return new PersistedUpdateLeagueRoom
		{
			wantedTier = WantedTier.id,
			beingPromoted = beingPromoted,
			profile = profileTo
		};
	}

	/// <summary>
	/// True only after SetProfile or a Load that restored a profile.
	/// </summary>
	public override bool DoesSendProfile() 
	{
		return profileTo != null;
	}

	public override string ToString()
	{
		return GetType().Name + " tier=" + (WantedTier == null ? "NULL" : WantedTier.Tier.ToString()) + " beingPromoted=" + beingPromoted;
	}
}
