/*
 * Calls exchange_store/exchange with a lineup id packed by MessagePack. Deserialize decodes the
 * reply into an ExchangeResponse. Its data holds an ExchangeStoreLineup, a currency item and a
 * Stones value, read through ApiResponse.
 */
namespace LANRIVEX.Api
{
    using Belterio.Serialization;
    using System;
    using System.Collections;
    using System.Collections.Generic;

    public class ApiExchange : ApiBase
    {
        public ApiExchange(ExchangeRequest request)
        {
            Request = request;

            Url = "exchange_store/exchange";

            IsMsgPack = true;
        }

        public ExchangeRequest Request { get; private set; }

        public override byte[] Serialize()
        {
            var s = new MsgPackSerializer();

            return s.Serialize(Request);
        }

        public override void Deserialize(byte[] bytes)
        {
            var s = new MsgPackSerializer();

            // Replaces any earlier Response with the decoded ExchangeResponse.
            Response = s.Deserialize<ExchangeResponse>(bytes);
        }

        public ExchangeResponse ApiResponse
        {
            get
            {
                return (ExchangeResponse)Response;
            }
        }

        protected override void onSetParameter(IDictionary response)
        {
        }
    }

    [Serializable]
    public class ExchangeRequest
    {
        /// <summary>
        /// A non-nullable int, so an unset request carries lineup id 0.
        /// </summary>
        [SerializeInfo("lineup_id", false)]
        public int LineupId { get; set; }
    }

    [Serializable]
    public class ExchangeResponseData
    {
        [SerializeInfo("exchange_store_lineup", false)]
        public ExchangeStoreLineup ExchangeStoreLineup { get; set; }

        /// <summary>
        /// Declared as AbstractItem rather than a concrete item class.
        /// </summary>
        [SerializeInfo("currency_item", false)]
        public AbstractItem CurrencyItem { get; set; }

        /// <summary>
        /// Decoded from the key stones as a single Stones object.
        /// </summary>
        [SerializeInfo("stones", false)]
        public Stones Stones { get; set; }
    }

    [Serializable]
    public class ExchangeResponse : ApiResponseBase
    {
        [SerializeInfo("response", true)]
        public ExchangeResponseData Value { get; set; }
    }
}
