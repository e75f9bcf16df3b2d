using System;
using System.Collections.Generic;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    /// <summary>
    /// ユーザ新規作成(デバイス指定) API
    /// </summary>
    public class ApiUserRegisterDevice : ApiBase
    {
        /// <summary>
        /// Request Data
        /// </summary>
        public UserRegisterDeviceRequest Request { get; private set; }

        /// <summary>
        /// Request Dataのシリアライズを行う
        /// </summary>
        /// <returns></returns>
        public override byte[] Serialize()
        {
            // The request object is packed as MessagePack; the field names on the wire come from
            // the SerializeInfo keys on UserRegisterDeviceRequest, so renaming a C# property does
            // not change the payload.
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
            // The bytes are read as the whole UserRegisterDeviceResponse envelope, with the
            // payload under the "response" key, not as the bare data object.
            this.Response = mpser.Deserialize<UserRegisterDeviceResponse>(bytes);
        }

        /// <summary>
        /// Api ApiResponse 返却
        /// </summary>
        public UserRegisterDeviceResponse ApiResponse { get { return (UserRegisterDeviceResponse)this.Response; } }

        /// <summary>
        /// パラメータのフィルターを実行する
        /// </summary>
        protected override void onSetParameter(System.Collections.IDictionary response)
        {
        }

        /// <summary>
        /// ユーザ新規作成(デバイス指定) API 生成
        /// </summary>
        public ApiUserRegisterDevice(UserRegisterDeviceRequest request)
        {
            // The request is kept as given, so changes made to it before Serialize runs are what
            // gets sent.
            this.Request = request;
            // The path is relative, and the IsMsgPack flag set below tells the base class to use
            // the binary format rather than another encoding.
            this.Url = "user/register_device";
            this.IsMsgPack = true;
        }
    }

    /// <summary>
    /// ユーザ新規作成(デバイス指定) API IRequest データ
    /// </summary>
    [Serializable]
    public class UserRegisterDeviceRequest
    {
        /// <summary>
        /// User.link_auth_token
        /// </summary>
        [Belterio.Serialization.SerializeInfo("link_auth_token", false)]
        public string LinkAuthToken { get; set; }

        /// <summary>
        /// デバイス毎に固有な ID
        /// </summary>
        [Belterio.Serialization.SerializeInfo("device_id", false)]
        public string DeviceId { get; set; }
    }

    /// <summary>
    /// ユーザ新規作成(デバイス指定) API IResponse データ
    /// </summary>
    [Serializable]
    public class UserRegisterDeviceResponseData
    {
        /// <summary>
        /// ログインコード
        /// </summary>
        [Belterio.Serialization.SerializeInfo("login_code", false)]
        public string LoginCode { get; set; }

        /// <summary>
        /// パスワード
        /// </summary>
        [Belterio.Serialization.SerializeInfo("password", false)]
        public string Password { get; set; }
        /// <summary>
        /// 確認コード
        /// </summary>
        [Belterio.Serialization.SerializeInfo("confirmation_code", false)]
        public string ConfirmationCode { get; set; }
    }

    /// <summary>
    /// ユーザ新規作成(デバイス指定) API IResponse
    /// </summary>
    [Serializable]
    public class UserRegisterDeviceResponse : ApiResponseBase
    {
        /// <summary>
        /// SerializeInfo によって指定されたIResponseのデータ
        /// </summary>
        [Belterio.Serialization.SerializeInfo("response", true)]
        public UserRegisterDeviceResponseData Value { get; set; }
    }
}
