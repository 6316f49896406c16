using System;
using System.Net;

/// <summary>
/// Determines whether the specified Kinesis exception is critical
/// </summary>
public class KinesisError
{
    /// <summary>
    /// Analyses the exception for criticalness: http://docs.aws.amazon.com/kinesis/latest/APIReference/API_PutRecords.html#API_PutRecords_Errors
    /// </summary>
    /// <param name="exception">The exception.</param>
    /// <returns></returns>
    public static bool IsCritical(Exception exception)
    {
        // Only a failed connection is treated as non-critical; every other exception, including
        // other web failures, counts as critical.
        if (exception is WebException)
        {
            WebException webException = (WebException)exception;

            //Transport issue, if there is no local network
            if(webException.Status == WebExceptionStatus.ConnectFailure)
            {
                // No local network is expected on a device, so this failure is not reported as
                // critical.
                return false; 
            }
        }

        return true;
    }
}
