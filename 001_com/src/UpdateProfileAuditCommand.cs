/*
 * A persisted RPC command that sends a stored profile, together with a device value read from
 * environment prefs under a fixed key. When the response arrives, it fires UserProfileSent with
 * that profile.
 */
using System;
using System.Text;
using UnityEngine;
using com.torvinex.pangolin.commands;
using com.torvinex.rpc;
using com.torvinex.pangolin.model;
using com.torvinex.pangolin;
using com.torvinex.pangolin.events;
using com.torvinex.pangolin.network;

public class UpdateProfileAuditCommand : AbstractPersistedGameServiceRpc<UpdateProfileAudit, raksha.ProtoItem, PersistedUpdateProfileAudit>, IProfileAttachedCommand {
	
	private const string CINTA_KEY = "CINTA";
	
	private UserProfileTO Profile;
	
	public override RpcType RpcEnumType {
		get { return RpcType.UpdateProfileAudit; }
	}
	
	public UpdateProfileAuditCommand()
	{
	}
	
	public void SetProfile(UserProfileTO to)
	{
		Profile = (UserProfileTO)to.DeepCopy();
	}
	
	protected override void PopulateRequest (UpdateProfileAudit request)
	{
		// An empty string is sent when the key is absent.
		request.deviceCinta = EnvironmentPrefs.GetString(CINTA_KEY, string.Empty);
		request.userProfile = Profile;
	}
	
	protected override void HandleResponse (raksha.ProtoItem response)
	{
		App.Instance.Profile.EventBus.Fire(new UserProfileSent { profileTo = Profile });
	}
	
	/// <summary>
	/// Because this command always reports DoesSendProfile, a newer audit command in the queue also
	/// returns Supercedes here.
	/// </summary>
	public override NetworkRequestSupercedability IsSupercededBy (IPersistedNetworkRequest subsequent)
	{
		if (subsequent.DoesSendProfile())
		{
			return NetworkRequestSupercedability.Supercedes;
		}
		return NetworkRequestSupercedability.DoesNotSupercede;
	}
	
	protected override void Load (PersistedUpdateProfileAudit item)
	{
		Profile = item.profile;
	}
	
	/// <summary>
	/// Requires the profile to have a non-empty Name and ServerClide.
	/// </summary>
	public override bool IsValid ()
	{
		return !String.IsNullOrEmpty(Profile.Name) && !String.IsNullOrEmpty(Profile.ServerClide);
	}
	
	public override PersistedUpdateProfileAudit SaveImpl()
	{
		return new PersistedUpdateProfileAudit()
		{
			profile = Profile
		};
	}
	
	/// <summary>
	/// Holds dispatch until the nominal interval has passed since the last profile send: with an
	/// interval of 30 seconds, a send at time T blocks this command until T plus 30 seconds.
	/// </summary>
	public override bool ShouldWaitForDispatch ()
	{
		var postTime = App.Instance.Network.LastProfileSendTime.AddSeconds((GameConfigHandler.Instance.Data.NetworkConfig.ProfileSendNominalInterval));
		var now = DateTime.UtcNow;
		return now < postTime;
	}

	public override bool DoesSendProfile()
	{
		return true;
	}
}
