/*
 * Sends a byte payload as one record to a Kinesis Firehose delivery stream and reports the outcome
 * through a callback. Unless a client was passed to the constructor, the client is created on the
 * first Send, using Cognito credentials built from the identity pool and region fields. The
 * request runs asynchronously. The callback receives true when the response has no exception, and
 * false with the exception otherwise.
 */
using System;
using System.IO;
using Amazon.CognitoIdentity;
using Amazon.Runtime;
using Amazon.KinesisFirehose;
using Amazon.KinesisFirehose.Model;

public class KinesisFirehoseEventDispatcher : IEventDispatcher
{
    private const string Channel = "Analytics/Kinesis";

    public KinesisFirehoseEventDispatcher()
    {
    }

    /// <summary>
    /// Passing a client skips client creation, so the Cognito fields are never used.
    /// </summary>
    public KinesisFirehoseEventDispatcher(IAmazonKinesisFirehose client)
    {
        this.client = client;
    }

    private IAmazonKinesisFirehose client;

    public string CognitoIdentityPool = "COGNITO_IDENTITY_POOL_ID";

    public Amazon.RegionEndpoint CognitoRegion = Amazon.RegionEndpoint.USEast1;

    public string KinesisDeliveryStreamName = "examplepangolin";

    /// <summary>
    /// The pool and region fields are read only when the client is built, so changing them after
    /// the first Send has no effect. A null or empty payload reports success at once without
    /// contacting the service. A null callback is allowed.
    /// </summary>
    public void Send(byte[] payload, Action<bool, Exception> callback)
    {
        if (this.client == null)
        {
            this.CreateKinesisClient();
        }

        if (payload != null && payload.Length > 0)
        {
            PutRecordRequest recordRequest = new PutRecordRequest();
            recordRequest.DeliveryStreamName = this.KinesisDeliveryStreamName;
            recordRequest.Record = new Record();
            recordRequest.Record.Data = new MemoryStream(payload);

            this.client.PutRecordAsync(recordRequest, (responseObject) =>
            {
                if (callback != null)
                {
                    if (responseObject.Exception != null)
                    {                        
                        // Critical errors are logged as warnings and others only at debug level.
                        // Both report failure to the callback.
                        if( KinesisError.IsCritical(responseObject.Exception) )
                        {
                            Logger.WarnCh(Channel, LogCode.ExceptionEncountered, "Failed to send event", responseObject.Exception);
                        }
                        else
                        {
                            Logger.DebugCh(Channel, "Failed to send event", responseObject.Exception.Message);
                        }

                        callback(false, responseObject.Exception);
                    }
                    else
                    {

                        Logger.DebugCh(Channel, "Kinesis Response", responseObject.Response.HttpStatusCode);
                        callback(true, null);
                    }
                }
            }, null);
        }
        else
        {
            // if no payload.
            if (callback != null)
            {
                callback(true, null);
            }
        }
    }

    private void CreateKinesisClient()
    {
        AmazonKinesisFirehoseConfig firehoseConfig = new AmazonKinesisFirehoseConfig();
        // The Firehose endpoint region is set here, separately from the region used for the
        // Cognito credentials.
        firehoseConfig.RegionEndpoint = Amazon.RegionEndpoint.USEast1;
		this.client = new AmazonKinesisFirehoseClient(new CognitoAWSCredentials(this.CognitoIdentityPool, this.CognitoRegion), firehoseConfig);
		Logger.DebugCh(Channel, "Kinesis Created");
    }
}
