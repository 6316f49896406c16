/*
 * Passes logger entries to the Unity console: Debug, Info and Log go to Debug.Log, Warn to
 * Debug.LogWarning and Error to Debug.LogError, and each level can be muted by its own public
 * bool. Around every Unity call it saves the static UnityLogHandler.UnityLogsToLogger flag, sets
 * it false, and restores the saved value afterwards. Init and Destroy do nothing.
 */
using com.torvinex.logger.unity;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class LoggerToUnity : com.torvinex.logger.ILogHandler
{
    /// <summary>
    /// All five switches start true, so every level is forwarded until a caller turns one off.
    /// </summary>
    public bool LogDebug = true;
    public bool LogInfo = true;
    public bool LogLog = true;
    public bool LogWarn = true;
    public bool LogError = true;

    public void Init()
    {
    }

    public void Destroy()
    {
    }

    public void HandleLog( int entryIndex, com.torvinex.logger.LogEntry entry)
    {
        // A level value outside these five cases matches nothing and writes nothing.
        switch( entry.level)
        {
        case com.torvinex.logger.LogLevel.Debug:
            if( !LogDebug)
            {
                break;
            }
            // Restoring the saved value, rather than setting true, leaves the flag off if it was
            // already off before this call.
            var logEchoDebugFlag = UnityLogHandler.UnityLogsToLogger;
            UnityLogHandler.UnityLogsToLogger = false;
            Debug.Log( entry.GetFullMessageTemp().ToString());
            UnityLogHandler.UnityLogsToLogger = logEchoDebugFlag;
            break;
        case com.torvinex.logger.LogLevel.Info:
            if( !LogInfo)
            {
                break;
            }
            var logEchoInfoFlag = UnityLogHandler.UnityLogsToLogger;
            UnityLogHandler.UnityLogsToLogger = false;
            Debug.Log( entry.GetFullMessageTemp().ToString());
            UnityLogHandler.UnityLogsToLogger = logEchoInfoFlag;
            break;
        case com.torvinex.logger.LogLevel.Log:
            if( !LogLog)
            {
                break;
            }
            var logEchoLogFlag = UnityLogHandler.UnityLogsToLogger;
            UnityLogHandler.UnityLogsToLogger = false;
            Debug.Log( entry.GetFullMessageTemp().ToString());
            UnityLogHandler.UnityLogsToLogger = logEchoLogFlag;
            break;
        case com.torvinex.logger.LogLevel.Warn:
            if( !LogWarn)
            {
                break;
            }
            var logEchoWarningFlag = UnityLogHandler.UnityLogsToLogger;
            UnityLogHandler.UnityLogsToLogger = false;
            Debug.LogWarning( entry.GetFullMessageTemp().ToString());
            UnityLogHandler.UnityLogsToLogger = logEchoWarningFlag;
            break;
        case com.torvinex.logger.LogLevel.Error:
            if( !LogError)
            {
                break;
            }
            var logEchoErrorFlag = UnityLogHandler.UnityLogsToLogger;
            UnityLogHandler.UnityLogsToLogger = false;
            Debug.LogError( entry.GetFullMessageTemp().ToString());
            UnityLogHandler.UnityLogsToLogger = logEchoErrorFlag;
            break;
        }
    }
}
