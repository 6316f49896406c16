/*
 * Sends a start-mission request for an event and mission as a persisted request whose ids can be
 * saved and restored. SaveImpl copies both ids into a persisted record and Load reads them back.
 * The parameterless constructor leaves both ids null until Load sets them. The response is
 * ignored, no profile is sent, and it reports DoesNotSupercede for every subsequent request.
 */
using com.torvinex.pangolin.commands;
using com.torvinex.pangolin.events;

public class StartEventMissionRpcCommand : AbstractPersistedGameServiceRpc<StartEventMissionReq, StartEventMissionResp, PersistedStartEventMission> {
	private string eventId;
	private string missionId;

	public StartEventMissionRpcCommand() {
	}

	public StartEventMissionRpcCommand(string eventId, string missionId) {
		this.eventId = eventId;
		this.missionId = missionId;
	}

	public override RpcType RpcEnumType {
		get {
			return RpcType.StartEventMission;
		}
	}

	protected override void PopulateRequest(StartEventMissionReq request) {
		request.eventId = eventId;
		request.missionId = missionId;
	}

	protected override void HandleResponse(StartEventMissionResp response) {
	}

	public override NetworkRequestSupercedability IsSupercededBy (IPersistedNetworkRequest subsequent) {
		return NetworkRequestSupercedability.DoesNotSupercede;
	}

	protected override void Load(PersistedStartEventMission item) {
		eventId = item.eventId;
		missionId = item.missionId;
	}

	public override PersistedStartEventMission SaveImpl() {
		return new PersistedStartEventMission {
			eventId = eventId,
			missionId = missionId
		};
	}
		
	public override bool DoesSendProfile() {
		return false;
	}

	override public string ToString() {
		// For example, ids e1 and m2 give "StartEventMissionRpcCommand eventId: e1 missionId: m2".
		return GetType().Name + " eventId: " + eventId + " missionId: " + missionId;
	}
}
