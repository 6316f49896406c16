/*
 * Keeps an obsolete entry point that only calls UnityLogHandler.Install. A callback passed to it
 * is never used; passing one logs a LogFeatureUnsupported error instead.
 */
using System;
using com.torvinex.logger.unity;
using UnityEngine;

[Obsolete( "Use UnityLogHandler")]
public static class UnityLogger
{
    [Obsolete( "Use UnityLogHandler.Install")]
    public static void ListenForUnityLogs( Application.LogCallback logCallback = null)
    {
        // Install runs before the callback check, so the handler is installed even when the call
        // also logs the unsupported error.
        UnityLogHandler.Install();

        if ( logCallback != null)
        {
            Logger.Error( 
                UnityErrorCodes.LogFeatureUnsupported, 
                "UnityLogger.ListenForUnityLogs logCallback not supported");
        }
    }
}
