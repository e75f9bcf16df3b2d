/*
 * Sends a refresh category to the "refresh" path with MsgPack on. Serialize encodes the
 * RefreshRequest. Deserialize stores a RefreshResponse in the inherited Response, whose data
 * carries a Stones value, and ApiResponse casts it back.
 */
using Belterio.Serialization;
using LANRIVEX.Api;
using System;
using System.Collections;
using System.Collections.Generic;

namespace LANRIVEX.Api
{
    public class ApiRefresh : ApiBase
    {
        public ApiRefresh(RefreshRequest request)
        {
            this.Request = request;

            this.Url = "refresh";
            this.IsMsgPack = true;
        }
        public RefreshRequest Request { get; private set; }

        public override byte[] Serialize()
        {
            var serializer = new MsgPackSerializer();
            // Only the Request object, holding the category enum, is encoded.
            return serializer.Serialize(this.Request);
        }

        public override void Deserialize(byte[] bytes)
        {
            var serializer = new MsgPackSerializer();
            this.Response = serializer.Deserialize<RefreshResponse>(bytes);
        }

        public RefreshResponse ApiResponse
        {
            // A null Response yields null, and a Response of another type throws.
            get { return (RefreshResponse)this.Response; }
        }

        protected override void onSetParameter(IDictionary response)
        {
        }
    }

    [System.Serializable]
    public class RefreshRequest
    {
        /// <summary>
        /// Serialized as a RefreshCategory.RefreshCategoryName enum value under the "category" key.
        /// </summary>
        [SerializeInfo("category")]
        public RefreshCategory.RefreshCategoryName Category { get; set; }
    }

    [System.Serializable]
    public class RefreshResponseData
    {
        [SerializeInfo("stones")]
        public Stones StonesNullable { get; set; }

        /// <summary>
        /// Returns StonesNullable unchanged, so it can be null when the reply has no stones value.
        /// </summary>
        public Stones Stones
        {
            get
            {
                return this.StonesNullable;
            }
        }
    }

    [System.Serializable]
    public class RefreshResponse : ApiResponseBase
    {
        [SerializeInfo("response", true)]
        public RefreshResponseData Value { get; set; }
    }

}
