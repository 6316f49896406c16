/*
 * Turns logger settings into a Kinesis Firehose analytics implementation. Construct validates the
 * settings, then builds either the V1 implementation with a fixed send frequency, or the V2
 * implementation. V2 is assembled from an event dispatcher, a message queue persisted to a folder,
 * and a time provider.
 */
using System;
using System.IO;

public class KinesisImplementationFactory
{
    public static IKinesisImplementation Construct(KinesisFirehoseAnalyticsLoggerSettings settings)
    {
        // Both null checks run before the version is chosen, so a missing pool id or app id throws
        // ArgumentNullException for V1 and V2 alike.
        if (settings.IdentityPoolId == null)
        {
            throw new ArgumentNullException("identityPool");
        }

        if (settings.AppId == null)
        {
            throw new ArgumentNullException("AppId");
        }

        // Any implementation value other than V1 falls through to V2.
        if(settings.implementation == KinesisFirehoseAnalyticsLoggerSettings.KinesisImplementation.V1)
        {
            return ConstructV1(settings);
        }

        // On a platform whose separator is '/', this yields persistentDataPath +
        // "/EventPersistence".
        string sendFolder = UnityEngine.Application.persistentDataPath + Path.DirectorySeparatorChar + "EventPersistence"; 
        return ConstructV2(settings, sendFolder);
    }

    public static KinesisFirehoseAnalyticsImplementation ConstructV1(KinesisFirehoseAnalyticsLoggerSettings settings)
    {                
        // The send frequency is fixed at 60 seconds rather than read from settings.
        TimeSpan sendFrequency = new TimeSpan(0, 0, 60);

        return new KinesisFirehoseAnalyticsImplementation(settings.IdentityPoolId, settings.RegionEndpoint, settings.AppId, settings.BatchSizeInBytes, sendFrequency, settings.SendEventDispatchTimes);
    }

    public static KinesisFireHoseAnalyticsImplementationV2 ConstructV2(KinesisFirehoseAnalyticsLoggerSettings settings, 
                                                                                String sendFolder)
    {
        KinesisFirehoseEventDispatcher dispatcher = new KinesisFirehoseEventDispatcher();
        dispatcher.CognitoIdentityPool = settings.IdentityPoolId;
        dispatcher.CognitoRegion = settings.RegionEndpoint;
        // The AppId setting doubles as the delivery stream name.
        dispatcher.KinesisDeliveryStreamName = settings.AppId;

        return new KinesisFireHoseAnalyticsImplementationV2(new KinesisMessageQueue(sendFolder, 
                                                                                     settings.BatchSizeInBytes, 
                                                                                     1048576),
                                                             dispatcher, 
                                                             new TimeProvider(),
                                                             settings.SendEventDispatchTimes);
    }
}
