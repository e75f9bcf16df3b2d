/*
 * Holds an error code and debug text from a call. Two errors are equal when both strings match,
 * nulls included.
 */
using System;
using System.Collections.Generic;

namespace LANRIVEX.Api
{
    [Serializable]
    public class RpcError
    {
        [Belterio.Serialization.SerializeInfo("code")]
        public string Code { get; set; }
        [Belterio.Serialization.SerializeInfo("debug")]
        public string Debug { get; set; }

        public bool EqualsValue(RpcError rpcError)
        {
            // String != compares contents, so null equals only null.
            if (this.Code != rpcError.Code) { return false; }
            if (this.Debug != rpcError.Debug) { return false; }

            return true;
        }

        public class RpcErrorEqualityComparer : EqualityComparer<RpcError>
        {
            public override bool Equals(RpcError v1, RpcError v2)
            {
                return v1.EqualsValue(v2);
            }

            public override int GetHashCode(RpcError rpcError)
            {
                // A null code hashes to 0; otherwise the code's own hash is used, which equal
                // errors share.
                return rpcError.Code == null ? 0 : rpcError.Code.GetHashCode();
            }
        }
    }
}
