/*
 * Lets a coroutine wait for the network manager to connect, with separate deadlines for staying
 * disconnected and for staying mid-connection, both fixed at construction. Example: timeouts of 5
 * and 10 seconds end the wait at 5 seconds if still disconnected, or at 10 if still connecting.
 */
using System;
using UnityEngine;

public class TryConnectYieldInstruction : CustomYieldInstruction {
	private NetworkManager networkManager;
	private DateTime disconnectedTimeoutAt;
	private DateTime connectingTimeoutAt;

	public TryConnectYieldInstruction(NetworkManager networkManager, float disconnectedTimeout, float connectingTimeout) {
		this.networkManager = networkManager;
		disconnectedTimeoutAt = DateTime.UtcNow.AddSeconds(disconnectedTimeout);
		connectingTimeoutAt = DateTime.UtcNow.AddSeconds(connectingTimeout);
	}

	public override bool keepWaiting {
		get {
			switch (networkManager.State) {
			case NetworkManager.NetworkState.Disconnected:
				return DateTime.UtcNow < disconnectedTimeoutAt;
			case NetworkManager.NetworkState.Connecting:
				return DateTime.UtcNow < connectingTimeoutAt;
			case NetworkManager.NetworkState.Connected:
				return false;
			default:
				// Any other state throws rather than waiting.
				throw new InvalidOperationException("Unhandled state " + networkManager.State);
			}
		}
	}
}
