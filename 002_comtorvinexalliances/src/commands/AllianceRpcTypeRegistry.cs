/*
 * Holds one RPC type code per request type, in a static field of each closed generic type, so
 * registering one request type leaves every other at -1.
 */
using System;
using raksha;

namespace com.torvinex.alliances.commands
{
    public static class AllianceRpcTypeRegistry<REQUEST_TYPE>
        where REQUEST_TYPE : ProtoItem
    {
        /// <summary>
        /// Stays -1 until registered, and any negative value makes command use throw.
        /// </summary>
        public static int TypeCode = -1;
    }

    public static class AllianceRpcTypeRegistry
    {
        public static void Register<REQUEST_TYPE>(Enum rpcTypeEnum)
            where REQUEST_TYPE : ProtoItem
        {
            AllianceRpcTypeRegistry<REQUEST_TYPE>.TypeCode = Convert.ToInt32(rpcTypeEnum);
        }

        public static void Register<REQUEST_TYPE>(int rpcTypeCode)
            where REQUEST_TYPE : ProtoItem
        {
            AllianceRpcTypeRegistry<REQUEST_TYPE>.TypeCode = rpcTypeCode;
        }
    }
}
