using System;
using System.Collections.Generic;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    /// <summary>
    /// ユーザ新規作成(リンクコード指定) API
    /// </summary>
    public class ApiUserRegisterLink : ApiBase
    {
        /// <summary>
        /// Request Data
        /// </summary>
        public UserRegisterLinkRequest Request { get; private set; }

        /// <summary>
        /// Request Dataのシリアライズを行う
        /// </summary>
        /// <returns></returns>
        public override byte[] Serialize()
        {
            // The request is packed as MessagePack using the SerializeInfo keys, so only
            // "link_auth_token" is sent.
            var mpser = new Belterio.Serialization.MsgPackSerializer();
            return mpser.Serialize(this.Request);
        }

        /// <summary>
        /// Response DataをIResponseにキャストしてセットする
        /// </summary>
        /// <param name="bytes"></param>
        public override void Deserialize(byte[] bytes)
        {
            var mpser = new Belterio.Serialization.MsgPackSerializer();
            // The response data class declares no fields, so a successful call carries nothing
            // beyond what ApiResponseBase reads.
            this.Response = mpser.Deserialize<UserRegisterLinkResponse>(bytes);
        }

        /// <summary>
        /// Api ApiResponse 返却
        /// </summary>
        public UserRegisterLinkResponse ApiResponse { get { return (UserRegisterLinkResponse)this.Response; } }

        /// <summary>
        /// パラメータのフィルターを実行する
        /// </summary>
        protected override void onSetParameter(System.Collections.IDictionary response)
        {
        }

        /// <summary>
        /// ユーザ新規作成(リンクコード指定) API 生成
        /// </summary>
        public ApiUserRegisterLink(UserRegisterLinkRequest request)
        {
            // The request is kept as given and serialized only when Serialize is called.
            this.Request = request;
            // This path differs from the device registration path only in its last segment, and
            // the request sends no device id.
            this.Url = "user/register_link";
            this.IsMsgPack = true;
        }
    }

    /// <summary>
    /// ユーザ新規作成(リンクコード指定) API IRequest データ
    /// </summary>
    [Serializable]
    public class UserRegisterLinkRequest
    {
        /// <summary>
        /// User.link_auth_token
        /// </summary>
        [Belterio.Serialization.SerializeInfo("link_auth_token", false)]
        public string LinkAuthToken { get; set; }
    }

    /// <summary>
    /// ユーザ新規作成(リンクコード指定) API IResponse データ
    /// </summary>
     [Serializable]
    public class UserRegisterLinkResponseData
    {
    }

    /// <summary>
    /// ユーザ新規作成(リンクコード指定) API IResponse
    /// </summary>
    [Serializable]
    public class UserRegisterLinkResponse : ApiResponseBase
    {
        /// <summary>
        /// SerializeInfo によって指定されたIResponseのデータ
        /// </summary>
        [Belterio.Serialization.SerializeInfo("response", true)]
        public UserRegisterLinkResponseData Value { get; set; }
    }
}
