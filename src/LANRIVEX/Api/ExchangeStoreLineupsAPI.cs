/*
 * Calls exchange_store/lineups with a request holding a nullable store category, packed by
 * MessagePack. Deserialize decodes a list of ExchangeStoreLineup into an
 * ExchangeStoreLineupsResponse, read through ApiResponse.
 */
namespace LANRIVEX.Api
{
    using Belterio.Serialization;
    using System;
    using System.Collections;
    using System.Collections.Generic;

    public class ApiExchangeStoreLineups : ApiBase
    {
        public ApiExchangeStoreLineups(ExchangeStoreLineupsRequest request)
        {
            Request = request;

            Url = "exchange_store/lineups";

            IsMsgPack = true;
        }

        public ExchangeStoreLineupsRequest Request { get; private set; }

        public override byte[] Serialize()
        {
            var s = new MsgPackSerializer();

            return s.Serialize(Request);
        }

        public override void Deserialize(byte[] bytes)
        {
            var s = new MsgPackSerializer();

            // Only this response type is decoded, and ApiResponse casts Response back to it.
            Response = s.Deserialize<ExchangeStoreLineupsResponse>(bytes);
        }

        public ExchangeStoreLineupsResponse ApiResponse
        {
            get
            {
                return (ExchangeStoreLineupsResponse)Response;
            }
        }

        protected override void onSetParameter(IDictionary response)
        {
        }
    }

    [Serializable]
    public class ExchangeStoreLineupsRequest
    {
        /// <summary>
        /// Nullable, so a request can leave the category unset. Only this property carries
        /// SerializeInfo, so StoreCategory below is not mapped to a key.
        /// </summary>
        [SerializeInfo("store_category", false)]
        public int? StoreCategoryNullable { get; set; }

        /// <summary>
        /// Reads the nullable value with a 0 fallback: null gives 0, and 3 gives 3. A 0 here
        /// therefore cannot tell an unset category from a real category 0.
        /// </summary>
        public int StoreCategory { get { return StoreCategoryNullable ?? default(int); } }
    }

    [Serializable]
    public class ExchangeStoreLineupsResponseData
    {
        /// <summary>
        /// Decoded from the key exchange_store_lineups as a list of ExchangeStoreLineup.
        /// </summary>
        [SerializeInfo("exchange_store_lineups", false)]
        public List<ExchangeStoreLineup> ExchangeStoreLineups { get; set; }
    }

    [Serializable]
    public class ExchangeStoreLineupsResponse : ApiResponseBase
    {
        [SerializeInfo("response", true)]
        public ExchangeStoreLineupsResponseData Value { get; set; }
    }
}
