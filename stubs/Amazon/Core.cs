// Stand-in for the core of the AWS Mobile SDK for Unity (AWSSDK.Core, Unity flavour; not served: NuGet's
// AWSSDK.Core is the .NET SDK, whose clients have Task methods, no callback form and no
// UnityInitializer, so it does not fit the game's calls). What it does: RegionEndpoint names a region,
// one object per name (USEast1, or any name through GetBySystemName, which like the SDK's takes names
// it does not list); the callback shape of the Unity SDK's asynchronous calls (AmazonServiceCallback
// with an AmazonServiceResult carrying the response or the exception); UnityInitializer.
// AttachToGameObject, which in the SDK sets up the dispatcher that runs the callbacks on Unity's main
// thread. Here the engine stand-in's own main-thread queue runs them at the start of a frame, so
// attaching only checks its argument.
// Left out: the other static regions, display names and endpoints of regions, credentials of any kind
// but Cognito's (CognitoIdentity.cs), AsyncOptions' settings (callbacks always run on the main thread),
// logging and SDK configuration.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Amazon
{
    public sealed class RegionEndpoint
    {
        private static readonly Dictionary<string, RegionEndpoint> regions = new Dictionary<string, RegionEndpoint>();

        public static readonly RegionEndpoint USEast1 = GetBySystemName("us-east-1");

        private RegionEndpoint(string systemName)
        {
            SystemName = systemName;
        }

        /// <summary>The region of that name, one object per name; as in the SDK, a name it does not know is a region too.</summary>
        public static RegionEndpoint GetBySystemName(string systemName)
        {
            if (string.IsNullOrEmpty(systemName)) throw new ArgumentNullException("systemName");
            lock (regions)
            {
                RegionEndpoint region;
                if (!regions.TryGetValue(systemName, out region))
                {
                    region = new RegionEndpoint(systemName);
                    regions.Add(systemName, region);
                }
                return region;
            }
        }

        /// <summary>The region's name as AWS writes it, e.g. "us-east-1".</summary>
        public string SystemName { get; private set; }

        public override string ToString()
        {
            return SystemName;
        }
    }

    public static class UnityInitializer
    {
        public static void AttachToGameObject(GameObject gameObject)
        {
            if (gameObject == null) throw new ArgumentNullException("gameObject");
        }
    }
}

namespace Amazon.Runtime
{
    /// <summary>What signs a request; the stand-in's services are local and check none.</summary>
    public abstract class AWSCredentials
    {
    }

    /// <summary>The options of one asynchronous call; the game passes none.</summary>
    public class AsyncOptions
    {
    }

    /// <summary>The outcome of an asynchronous call: the response, or the exception that ended it.</summary>
    public class AmazonServiceResult<TRequest, TResponse>
    {
        internal AmazonServiceResult(TResponse response, Exception exception)
        {
            Response = response;
            Exception = exception;
        }

        /// <summary>Null when the call failed.</summary>
        public TResponse Response { get; private set; }

        /// <summary>Null when the call succeeded.</summary>
        public Exception Exception { get; private set; }
    }

    public delegate void AmazonServiceCallback<TRequest, TResponse>(AmazonServiceResult<TRequest, TResponse> responseObject);
}
