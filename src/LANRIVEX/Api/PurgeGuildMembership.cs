/*
 * Sends a friend code to the "guild/purge_guild_membership" path with MsgPack on. Serialize
 * encodes the PurgeGuildMembershipRequest. Deserialize decodes reply bytes into a
 * PurgeGuildMembershipResponse stored in the inherited Response, and ApiResponse casts it back.
 * The data class has no fields, so only the wrapper itself comes back typed.
 */
using Belterio.Serialization;
using LANRIVEX.Api;
using System;
using System.Collections;
using System.Collections.Generic;

// ----------------------------------------------------------------------------
//  フレンドをギルドから外す
// ----------------------------------------------------------------------------
namespace LANRIVEX.Api
{
    public class ApiPurgeGuildMembership : ApiBase
    {
        public ApiPurgeGuildMembership(PurgeGuildMembershipRequest request)
        {
            this.Request = request;

            this.Url = "guild/purge_guild_membership";
            this.IsMsgPack = true;
        }
        public PurgeGuildMembershipRequest Request { get; private set; }

        public override byte[] Serialize()
        {
            var serializer = new MsgPackSerializer();
            // Only the Request object is encoded; the serializer is created fresh on each call.
            return serializer.Serialize(this.Request);
        }

        public override void Deserialize(byte[] bytes)
        {
            var serializer = new MsgPackSerializer();
            this.Response = serializer.Deserialize<PurgeGuildMembershipResponse>(bytes);
        }

        public PurgeGuildMembershipResponse ApiResponse
        {
            // A null Response yields null; a Response of another type throws InvalidCastException.
            get { return (PurgeGuildMembershipResponse)this.Response; }
        }

        /// <summary>
        /// The body is empty, so the dictionary argument goes unread here.
        /// </summary>
        protected override void onSetParameter(IDictionary response)
        {
        }
    }

    [System.Serializable]
    public class PurgeGuildMembershipRequest
    {
        [SerializeInfo("friend_code")]
        public string FriendCode { get; set; }
    }

    /// <summary>
    /// Has no members, so the decoded Value carries no data.
    /// </summary>
    [System.Serializable]
    public class PurgeGuildMembershipResponseData
    {
    }

    [System.Serializable]
    public class PurgeGuildMembershipResponse : ApiResponseBase
    {
        [SerializeInfo("response", isModel: true)]
        public PurgeGuildMembershipResponseData Value { get; set; }
    }
}
