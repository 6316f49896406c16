/*
 * Forwards only Debug and DebugCh calls to Unity's Debug.Log, and the other Loggable methods do
 * nothing. While forwarding, it turns off UnityLogHandler.UnityLogsToLogger and then restores its
 * previous value, so that the Unity message is not routed back into the logger.
 */
using System;
using UnityEngine;

public class DebugToUnityLog : Loggable
{

	public DebugToUnityLog()
	{
	}

	public void Init()
	{
	}

	public void Destroy()
	{

	}

	public void Log(params object[] objects)
	{
	}

	public void Debug(params object[] objects)
	{
		// The channel is passed as null because DebugCh does not use it.
		DebugCh(null, objects);
	}

	public void Warn(params object[] objects)
	{
	}

	public void Info(params object[] objects)
	{
	}

	public void Error(int errorCode, params object[] objects)
	{
	}

	public void LogCh(string channel, params object[] objects)
	{
	}

	public void DebugCh(string channel, params object[] objects)
	{
		UnityEngine.Object customObject;
		//last argument could be an object to debug.
		if(objects.Length > 0)
		{
			// If the last argument is a UnityEngine.Object, it becomes the Debug.Log context
			// object, and it is still included in the message text.
			customObject = objects[objects.Length-1] as UnityEngine.Object;
		}
		else
		{
			customObject = null;
		}
		
		// Concatenating with an empty string turns null elements into empty text, so ("a", null,
		// 3) gives "a  3".
		string message = string.Join(" ", Array.ConvertAll(objects, o => string.Empty + o));
		var wasLoggerOn = com.torvinex.logger.unity.UnityLogHandler.UnityLogsToLogger ;
		//avoids recursive loops
		com.torvinex.logger.unity.UnityLogHandler.UnityLogsToLogger = false;

		if (customObject != null)
		{
			UnityEngine.Debug.Log (message, customObject);
		}
		else
		{
			UnityEngine.Debug.Log (message);
		}
		
		com.torvinex.logger.unity.UnityLogHandler.UnityLogsToLogger = wasLoggerOn;

	}

	public void InfoCh(string channel, params object[] objects)
	{
	}

	public void WarnCh(string channel, params object[] objects)
	{
	}

	public void ErrorCh(string channel, int errorCode, params object[] objects)
	{
	}
}
