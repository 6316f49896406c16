// Stand-in for Amazon Kinesis Data Firehose in the AWS Mobile SDK for Unity (AWSSDK.KinesisFirehose, not
// served). In AWS, PutRecord hands one record to a delivery stream, which appends the record's bytes,
// with nothing added, to what it delivers (e.g. objects in S3). What it does here: the delivery stream
// is a local file named after the stream (DeliveryStreamName) in the folder that the environment
// variable FIREHOSE_STANDIN_DIR names, else in <Application.persistentDataPath>/Firehose; PutRecordAsync
// appends the record's bytes, exactly as sent, to that file at once, and hands the outcome (the response
// with HTTP status 200, or the exception: a malformed request, a record over Firehose's 1,000 KiB, a
// failed write) to the callback on the main thread, as the SDK's dispatcher does: never inside the
// call, but from the engine's main-thread queue, which runs at the start of each frame. Every
// well-formed stream name (1-64 of a-z A-Z 0-9 _ . -) is a stream.
// Left out: the other Firehose calls (PutRecordBatch, stream management), the network, request signing
// (the credentials are checked for null, not used), the region (one folder serves every region), retries,
// RecordId and Encrypted in the response, AsyncOptions.
using System;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using Amazon.KinesisFirehose.Model;
using Amazon.Runtime;
using UnityEngine;
using UnityEngine.StandIn;

namespace Amazon.KinesisFirehose
{
    public interface IAmazonKinesisFirehose
    {
        void PutRecordAsync(PutRecordRequest request, AmazonServiceCallback<PutRecordRequest, PutRecordResponse> callback, AsyncOptions options = null);
    }

    public class AmazonKinesisFirehoseConfig
    {
        public RegionEndpoint RegionEndpoint { get; set; }
    }

    public class AmazonKinesisFirehoseClient : IAmazonKinesisFirehose
    {
        /// <summary>The environment variable that names the folder the delivery streams are written to.</summary>
        private const string FolderVariable = "FIREHOSE_STANDIN_DIR";

        /// <summary>Firehose's largest record, before base64: 1,000 KiB.</summary>
        private const int MaxRecordBytes = 1000 * 1024;

        private static readonly Regex StreamName = new Regex("^[a-zA-Z0-9_.-]{1,64}$");
        private static readonly object WriteLock = new object();

        public AmazonKinesisFirehoseClient(AWSCredentials credentials, AmazonKinesisFirehoseConfig config)
        {
            if (credentials == null) throw new ArgumentNullException("credentials");
            if (config == null) throw new ArgumentNullException("config");
        }

        /// <summary>The folder the delivery streams are written to, read at each call.</summary>
        internal static string Folder
        {
            get
            {
                var folder = Environment.GetEnvironmentVariable(FolderVariable);
                return string.IsNullOrEmpty(folder) ? Path.Combine(Application.persistentDataPath, "Firehose") : folder;
            }
        }

        public void PutRecordAsync(PutRecordRequest request, AmazonServiceCallback<PutRecordRequest, PutRecordResponse> callback, AsyncOptions options = null)
        {
            PutRecordResponse response = null;
            Exception exception = null;
            try
            {
                response = PutRecord(request);
            }
            catch (Exception e)
            {
                exception = e;
            }
            if (callback == null) return;
            var result = new AmazonServiceResult<PutRecordRequest, PutRecordResponse>(response, exception);
            Engine.Current.RunOnMainThread(() =>
            {
                try
                {
                    callback(result);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            });
        }

        private static PutRecordResponse PutRecord(PutRecordRequest request)
        {
            if (request == null) throw new ArgumentNullException("request");
            if (request.DeliveryStreamName == null || !StreamName.IsMatch(request.DeliveryStreamName))
            {
                throw new ArgumentException("Value '" + request.DeliveryStreamName + "' at 'deliveryStreamName' failed to satisfy constraint: 1 to 64 of [a-zA-Z0-9_.-]");
            }
            if (request.Record == null || request.Record.Data == null)
            {
                throw new ArgumentException("The record and its data are required");
            }
            byte[] data = request.Record.Data.ToArray();
            if (data.Length > MaxRecordBytes)
            {
                throw new ArgumentException("Value at 'record.data' failed to satisfy constraint: at most " + MaxRecordBytes + " bytes, it has " + data.Length);
            }
            string folder = Folder;
            lock (WriteLock)
            {
                Directory.CreateDirectory(folder);
                using (var file = new FileStream(Path.Combine(folder, request.DeliveryStreamName), FileMode.Append, FileAccess.Write, FileShare.Read))
                {
                    file.Write(data, 0, data.Length);
                }
            }
            return new PutRecordResponse { HttpStatusCode = HttpStatusCode.OK };
        }
    }
}

namespace Amazon.KinesisFirehose.Model
{
    public class PutRecordRequest
    {
        public string DeliveryStreamName { get; set; }
        public Record Record { get; set; }
    }

    public class Record
    {
        public MemoryStream Data { get; set; }
    }

    public class PutRecordResponse
    {
        public HttpStatusCode HttpStatusCode { get; set; }
    }
}
