/*
 * Sends a new comment string to the "user/comment" path with MsgPack on. Serialize encodes the
 * UserCommentRequest. Deserialize stores a UserCommentResponse in the inherited Response, and
 * ApiResponse casts it back. The reply data class declares no fields.
 */
using Belterio.Serialization;
using LANRIVEX.Api;
using System;
using System.Collections;
using System.Collections.Generic;

// ----------------------------------------------------------------------------
//  ひとことメッセージ変更
// ----------------------------------------------------------------------------
namespace LANRIVEX.Api
{
    public class ApiUserComment : ApiBase
    {
        public ApiUserComment(UserCommentRequest request)
        {
            this.Request = request;

            this.Url = "user/comment";
            this.IsMsgPack = true;
        }
        public UserCommentRequest Request { get; private set; }

        public override byte[] Serialize()
        {
            var serializer = new MsgPackSerializer();
            // Only the Request object is encoded, so Comment is the whole payload.
            return serializer.Serialize(this.Request);
        }

        public override void Deserialize(byte[] bytes)
        {
            var serializer = new MsgPackSerializer();
            this.Response = serializer.Deserialize<UserCommentResponse>(bytes);
        }

        public UserCommentResponse ApiResponse
        {
            // A null Response yields null, and a Response of another type throws.
            get { return (UserCommentResponse)this.Response; }
        }

        /// <summary>
        /// The body is empty, so the dictionary passed in is not read.
        /// </summary>
        protected override void onSetParameter(IDictionary response)
        {
        }
    }

    [System.Serializable]
    public class UserCommentRequest
    {
        [SerializeInfo("comment")]
        public string Comment { get; set; }
    }

    /// <summary>
    /// Has no members, so the decoded Value holds nothing to read.
    /// </summary>
    [System.Serializable]
    public class UserCommentResponseData
    {
    }

    [System.Serializable]
    public class UserCommentResponse : ApiResponseBase
    {
        [SerializeInfo("response", isModel: true)]
        public UserCommentResponseData Value { get; set; }
    }
}
