/*
 * Common contract for log sinks. Init and Destroy bracket a sink's lifetime. Each level has a
 * plain form and a channel form, and the Error forms also take an error code.
 */
using UnityEngine;

public interface Loggable
{
	void Init();

	void Destroy();

	// basic stuff
	void Log( params object[] objects );
	void Debug( params object[] objects );
	void Info( params object[] objects );
	void Warn( params object[] objects );
	void Error( int errorCode, params object[] objects );

	void LogCh( string channel, params object[] objects );
	void DebugCh( string channel, params object[] objects );
	void InfoCh( string channel, params object[] objects );
	void WarnCh( string channel, params object[] objects );
	void ErrorCh( string channel, int errorCode, params object[] objects );
}
