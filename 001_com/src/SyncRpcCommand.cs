/*
 * Builds the sync request from the device's authentication value, a fixed client version and the
 * device language, then applies the server's reply to local state. The reply is applied in steps:
 * the ban flag is cleared, the profile and league room go to the network layer, the alliance and
 * requested-alliance events fire, pending rewards are announced, and the sync time is stored.
 */
using System;
using com.torvinex.pangolin.commands;
using com.torvinex.pangolin.model;
using com.torvinex.pangolin.events;
using com.torvinex.rpc;

public class SyncRpcCommand : AbstractRpcCommand<SyncReq, SyncResp> {
	const string CINTA_KEY = "CINTA";

	override public int RpcTypeCode {
		get {
			return (int)RpcType.Sync;
		}
	}

	protected override void PopulateRequest (SyncReq request) {
		request.deviceCinta = App.Instance.Network.ConnectionProvider.Services.Authentication.Cinta;
		request.clientVersion = "1.35.1.5168";
		request.language = DeviceSettings.Language;
	}

	protected override void HandleResponse (SyncResp response) {
        UnityEngine.Debug.Log(string.Format("SyncRpcCommand HandleResponse"));
        UnityEngine.Debug.Log(UnityEngine.JsonUtility.ToJson(response));
        
		App.Instance.Network.OnBanInfo.Invoke(false);
		App.Instance.Network.RecievedPlayerProfile(response.userProfile, response.restorePending, response.isDebug, response.isLegend, response.isIAPBlocked);
		App.Instance.Network.RecievedLeagueRoom(response.leagueRoom);
		App.Instance.Network.SyncCommandCompleted();
		App.Instance.Network.CheckRequestLeagueRoom();

		// A missing alliance fires an event only when the profile still holds one, so listeners
		// get a null alliance exactly when membership has been dropped; if both sides are null,
		// nothing fires.
		if (response.alliance != null) {
			var alliance = new Alliance();
			alliance.PopulateFromTO(response.alliance);
			App.Instance.Profile.EventBus.Fire<GotMyAlliance>(new GotMyAlliance{alliance = alliance});

		} 
		else if (response.alliance == null && App.Instance.Profile.Alliance.MyAlliance != null) {
			App.Instance.Profile.EventBus.Fire<GotMyAlliance>(new GotMyAlliance{alliance = null});
        }

		// Requested alliances follow the same rule: build and announce when present, announce null
		// only if one is held locally.
		if (response.requestedAlliance != null) {
			var alliance = new Alliance();
			alliance.PopulateFromTO(response.requestedAlliance);
			App.Instance.Profile.EventBus.Fire<GotRequestedAlliance>(new GotRequestedAlliance{alliance = alliance});
		} 
		else if (response.requestedAlliance == null && App.Instance.Profile.Alliance.RequestedAlliance != null) {
			App.Instance.Profile.EventBus.Fire<GotRequestedAlliance>(new GotRequestedAlliance{alliance = null});
		}

		// Rewards that arrive through sync start a claim flow marked as not started by the user; a
		// null or empty array skips it.
		if (response.rewards != null && response.rewards.Length > 0) {
			App.Instance.Profile.EventBus.Fire<ServerRewardClaimStartEvent>(new ServerRewardClaimStartEvent { Rewards = response.rewards, UserInitiated = false});
		}

		// Records local time from DateTime.Now, not UTC.
		App.Instance.Profile.RecordSyncTime (DateTime.Now);
	}
}
