// Stand-in for Amazon Cognito Identity's credentials in the AWS Mobile SDK for Unity (not served). In
// the SDK, CognitoAWSCredentials gets an identity from the identity pool and temporary AWS keys for it,
// which sign every request. What it does here: it holds the identity pool and its region; the
// stand-in's services are local (the Firehose client writes files), so nothing is fetched or signed.
// Left out: identities, logins, the Cognito calls, caching of ids and keys.
using System;
using Amazon.Runtime;

namespace Amazon.CognitoIdentity
{
    public class CognitoAWSCredentials : AWSCredentials
    {
        private readonly string identityPoolId;
        private readonly RegionEndpoint region;

        public CognitoAWSCredentials(string identityPoolId, RegionEndpoint region)
        {
            // As the SDK does: a pool and a region are required.
            if (string.IsNullOrEmpty(identityPoolId)) throw new ArgumentNullException("identityPoolId");
            if (region == null) throw new ArgumentNullException("region");
            this.identityPoolId = identityPoolId;
            this.region = region;
        }

        public override string ToString()
        {
            return "Cognito identity pool " + identityPoolId + " (" + region + ")";
        }
    }
}
