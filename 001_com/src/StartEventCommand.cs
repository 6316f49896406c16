/*
 * Sends a start-event request carrying an event id and passes the server's response unchanged to
 * the callback given at construction.
 */
using System;
using com.torvinex.pangolin.commands;

public class StartEventCommand : AbstractGameServiceRpc<StartEventReq, StartEventResp> {
	private string eventId;
	private Action<StartEventResp> responseHandler;

	public StartEventCommand(string eventId, Action<StartEventResp> responseHandler) {
		this.eventId = eventId;
		this.responseHandler = responseHandler;
	}

	public override RpcType RpcEnumType {
		get {
			return RpcType.StartEvent;
		}
	}

	protected override void PopulateRequest(StartEventReq request) {
		request.eventId = eventId;
	}

	protected override void HandleResponse(StartEventResp response) {
		responseHandler(response);
	}
}
