/*
 * Joins a chat channel by id. The constructor stores a ChatJoinChannelRequest, and Serialize packs
 * its ChannelId with MessagePack. Deserialize turns the reply into a ChatJoinChannelResponse whose
 * data holds a ChatChannel, read back through ApiResponse.
 */
namespace LANRIVEX.Api
{
    using Belterio.Serialization;
    using System;
    using System.Collections;
    using System.Collections.Generic;

    public class ApiChatJoinChannel : ApiBase
    {
        public ApiChatJoinChannel(ChatJoinChannelRequest request)
        {
            Request = request;

            Url = "chat/join_channel";

            IsMsgPack = true;
        }

        public ChatJoinChannelRequest Request { get; private set; }

        public override byte[] Serialize()
        {
            var s = new MsgPackSerializer();

            return s.Serialize(Request);
        }

        public override void Deserialize(byte[] bytes)
        {
            var s = new MsgPackSerializer();

            // Only this response type is decoded here, and the ApiResponse cast relies on it.
            Response = s.Deserialize<ChatJoinChannelResponse>(bytes);
        }

        public ChatJoinChannelResponse ApiResponse
        {
            get
            {
                return (ChatJoinChannelResponse)Response;
            }
        }

        /// <summary>
        /// An empty override, so the response dictionary passed in is ignored.
        /// </summary>
        protected override void onSetParameter(IDictionary response)
        {
        }
    }

    [Serializable]
    public class ChatJoinChannelRequest
    {
        /// <summary>
        /// A non-nullable int, so a request built without setting it carries 0 here.
        /// </summary>
        [SerializeInfo("channel_id", false)]
        public int ChannelId { get; set; }
    }

    [Serializable]
    public class ChatJoinChannelResponseData
    {
        /// <summary>
        /// Decoded as the same ChatChannel type that the channel and guild channel calls return.
        /// </summary>
        [SerializeInfo("chat_channel", false)]
        public ChatChannel ChatChannel { get; set; }
    }

    [Serializable]
    public class ChatJoinChannelResponse : ApiResponseBase
    {
        [SerializeInfo("response", true)]
        public ChatJoinChannelResponseData Value { get; set; }
    }
}
