/*
 * Requests the chat channel with no request body, since Serialize returns null. Deserialize
 * decodes the MessagePack reply into a ChatChannelResponse whose nested data holds a single
 * ChatChannel under chat_channel.
 */
namespace LANRIVEX.Api
{
    using Belterio.Serialization;
    using System;
    using System.Collections;
    using System.Collections.Generic;

    public class ApiChatChannel : ApiBase
    {
        public ApiChatChannel()
        {
            Url = "chat/channel";

            IsMsgPack = true;
        }

        public override byte[] Serialize()
        {
            return null;
        }

        /// <summary>
        /// Each call overwrites Response, so decoding a second payload replaces the earlier result
        /// seen through ApiResponse.
        /// </summary>
        public override void Deserialize(byte[] bytes)
        {
            var s = new MsgPackSerializer();

            Response = s.Deserialize<ChatChannelResponse>(bytes);
        }

        public ChatChannelResponse ApiResponse
        {
            get
            {
                return (ChatChannelResponse)Response;
            }
        }

        protected override void onSetParameter(IDictionary response)
        {
        }
    }

    [Serializable]
    public class ChatChannelResponseData
    {
        /// <summary>
        /// The guild channel and join replies use this same key and type, so all three decode into
        /// one ChatChannel shape.
        /// </summary>
        [SerializeInfo("chat_channel", false)]
        public ChatChannel ChatChannel { get; set; }
    }

    [Serializable]
    public class ChatChannelResponse : ApiResponseBase
    {
        [SerializeInfo("response", true)]
        public ChatChannelResponseData Value { get; set; }
    }
}
