/*
 * Sends user-service RPCs built from command objects. Execute creates a BaseReq stamped with a
 * sequence id, the server time, the app version and any authentication ticket, and lets the
 * command add its type-specific body. It then sends the request through Parent under a
 * client-server header whose service is "userservice". The reply payload is decoded to BaseResp
 * and goes to HandleResponse when its status is OK, otherwise to HandleError. In mocked
 * configuration, HandleMocked runs instead of any send. ExecuteCoroutine wraps Execute in a
 * coroutine that yields each frame until the call status reports Complete.
 */
using System;
using System.Collections;
using com.torvinex.network;
using com.torvinex.network.proto;
using com.torvinex.rpc.userservice;
using UnityEngine;

namespace com.torvinex.rpc
{
	public abstract class AbstractUserServiceCommand : INetworkCommand
	{
		/// <summary>
		/// True only once a call status exists and has reached Complete; CoroutineExecution polls
		/// this every frame.
		/// </summary>
		public bool HasReceived { get { return CallStatus != null && CallStatus.Status == NetworkCallStatus.Complete; } }
		public IRpcService Service { get; set; }
		public abstract ReqRepType RpcType { get; }
		public INetworkCall CallStatus { get; set; }
		/// <summary>
		/// Multiplied by 1000 and truncated to int for the timeout argument of Send, so this base
		/// value always passes 0.
		/// </summary>
		public float CustomTimeoutSeconds { get { return 0; } }

		public abstract void PopulateRequest(BaseReq baseRequest);
		public abstract void HandleResponse(BaseResp response);

		public virtual IEnumerator CoroutineExecution(Action<AbstractUserServiceCommand> executeMethod)
		{
			// Sends first, which sets CallStatus, and only then starts polling HasReceived.
			executeMethod(this);
			while (!HasReceived)
				yield return null;
			yield break;
		}

		/// <summary>
		/// The server answered with a status other than OK.
		/// </summary>
		public virtual void HandleError(BaseResp response)
		{
		}

		public virtual void HandleMocked()
		{
			throw new NotImplementedException(GetType().FullName + ".HandleMocked()");
		}
	}

	public class UserService : IRpcService
	{
		/// <summary>
		/// Pre-incremented in PopulateRequestHeader, so the first request from this instance
		/// carries id 1, the next 2, and so on.
		/// </summary>
		private int rpcSequenceId;

		public RpcServices Parent { get; set; }

		public UserService()
		{
		}

		public void OnResume()
		{
		}

		public void OnPause()
		{
		}

		public void Update()
		{
		}

		protected virtual void PopulateClientServerHeader(ClientServerMessageHeader header)
		{
			header.service = "userservice";
		}

		protected bool ReceivedResponseHeader(BaseResp header)
		{
			if (header.status == ReqRepStatus.OK)
			{
				return true;
			}
			return false;
		}

		protected void PopulateRequestHeader(BaseReq header)
		{
			header.id = ++rpcSequenceId;
			header.timestamp = ServerTime.NowMs;
			header.appVersion = Parent.Handler.AppVersion;
			if (Parent != null && Parent.Authentication != null)
				header.authenticationTicket = Parent.Authentication.Ticket;
		}

		private bool ReceiveServerClientHeader(ServerClientMessageHeader header)
		{
			return Parent.Handler.ReceiveServerClientHeader(header);
		}

		public virtual void Execute(AbstractUserServiceCommand cmd)
		{
			var header = new BaseReq();
			cmd.Service = this;
			header.type = cmd.RpcType;
			PopulateRequestHeader(header);
			cmd.PopulateRequest(header);

			var clientServerMessageHeader = Parent.CreateClientServerHeader();
			PopulateClientServerHeader(clientServerMessageHeader);

			// The mocked path sets CallStatus before calling HandleMocked and returns, so no bytes
			// are sent; the base HandleMocked throws unless a subclass overrides it.
			if (Parent.Config.Mocked)
			{
				cmd.CallStatus = new MockedNetworkCall();
				cmd.HandleMocked();
				return;
			}

			cmd.CallStatus = Parent.Send(clientServerMessageHeader, header.ToBytes(), (networkResp) =>
			{
				// HandleResponse runs only when the server header is accepted, a payload is
				// present and the status is OK; with another status HandleError runs.
				if (ReceiveServerClientHeader(networkResp.header))
				{
					if (networkResp.payload != null)
					{
						var resp = raksha.ProtoInput.FromBytes<BaseResp>(networkResp.payload, null);
						if (ReceivedResponseHeader(resp))
						{
							cmd.HandleResponse(resp);
						}
						else
						{
							cmd.HandleError(resp);
						}
					}
				}
			}, (int)(cmd.CustomTimeoutSeconds * 1000));
		}

		public Coroutine ExecuteCoroutine(AbstractUserServiceCommand cmd)
		{
			cmd.Service = this;
			// Execute is passed as the delegate, so the coroutine's first step sends the request
			// and the later steps wait for its completion.
			return Parent.StartProfiledCoroutine("UserServiceCommand", cmd.CoroutineExecution(Execute));
		}
	}
}
