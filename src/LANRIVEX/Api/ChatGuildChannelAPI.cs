/*
 * Follows the same pattern as the plain chat channel call but targets chat/guild_channel. No
 * request body is built, and the MessagePack reply becomes a ChatGuildChannelResponse holding one
 * ChatChannel.
 */
namespace LANRIVEX.Api
{
    using Belterio.Serialization;
    using System;
    using System.Collections;
    using System.Collections.Generic;

    public class ApiChatGuildChannel : ApiBase
    {
        public ApiChatGuildChannel()
        {
            Url = "chat/guild_channel";

            IsMsgPack = true;
        }

        public override byte[] Serialize()
        {
            // Returns null rather than packed bytes, because this class has no Request to encode.
            return null;
        }

        public override void Deserialize(byte[] bytes)
        {
            var s = new MsgPackSerializer();

            Response = s.Deserialize<ChatGuildChannelResponse>(bytes);
        }

        public ChatGuildChannelResponse ApiResponse
        {
            get
            {
                // Gives a typed view of Response; a mismatched type throws InvalidCastException
                // instead of returning null.
                return (ChatGuildChannelResponse)Response;
            }
        }

        protected override void onSetParameter(IDictionary response)
        {
        }
    }

    [Serializable]
    public class ChatGuildChannelResponseData
    {
        /// <summary>
        /// Shares the chat_channel key with ChatChannelResponseData.
        /// </summary>
        [SerializeInfo("chat_channel", false)]
        public ChatChannel ChatChannel { get; set; }
    }

    [Serializable]
    public class ChatGuildChannelResponse : ApiResponseBase
    {
        [SerializeInfo("response", true)]
        public ChatGuildChannelResponseData Value { get; set; }
    }
}
