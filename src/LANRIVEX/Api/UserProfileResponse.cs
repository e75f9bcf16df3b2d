using System;
using System.Collections.Generic;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    /// <summary>
    /// ユーザ情報取得 API IResponse データ
    /// </summary>
    [Serializable]
    public class UserProfileResponseData
    {
        /// <summary>
        /// ログインコード
        /// </summary>
        [Belterio.Serialization.SerializeInfo("login_code", false)]
        public string LoginCode { get; set; }

        /// <summary>
        /// フレンドコード
        /// </summary>
        [Belterio.Serialization.SerializeInfo("friend_code", false)]
        public string FriendCode { get; set; }

        /// <summary>
        /// ユーザ名
        /// </summary>
        [Belterio.Serialization.SerializeInfo("name", false)]
        public string Name { get; set; }

        /// <summary>
        /// フレーバーテキスト
        /// </summary>
        [Belterio.Serialization.SerializeInfo("comment", false)]
        public string Comment { get; set; }

        /// <summary>
        /// 最後にチャレンジしたマスターステージID
        /// </summary>
        [Belterio.Serialization.SerializeInfo("last_master_stage_id", false)]
        public int? LastMasterStageIdNullable { get; set; }
        /// <summary>
        /// 最後にチャレンジしたマスターステージID
        /// </summary>
        public int LastMasterStageId { get { return this.LastMasterStageIdNullable ?? 0; } }

        /// <summary>
        /// レベル
        /// </summary>
        [Belterio.Serialization.SerializeInfo("level", false)]
        public int Level { get; set; }

        /// <summary>
        /// ギルドID
        /// </summary>
        [Belterio.Serialization.SerializeInfo("guild_id", false)]
        public int? GuildIdNullable { get; set; }
        /// <summary>
        /// ギルドID
        /// </summary>
        public int GuildId { get { return this.GuildIdNullable ?? 0; } }

        /// <summary>
        /// ギルド名
        /// </summary>
        [Belterio.Serialization.SerializeInfo("guild_name", false)]
        public string GuildNameNullable { get; set; }
        /// <summary>
        /// ギルド名
        /// </summary>
        public string GuildName { get { return this.GuildNameNullable ?? string.Empty; } }

        /// <summary>
        /// キャラクター能力値
        /// </summary>
        [Belterio.Serialization.SerializeInfo("character_attribute_infos", false)]
        public List<CharacterAttributeInfo> CharacterAttributeInfos { get; set; }

        /// <summary>
        /// 所持アイテム
        /// </summary>
        [Belterio.Serialization.SerializeInfo("items", false)]
        public List<Item> Items { get; set; }

        /// <summary>
        /// 所持ジュエル
        /// </summary>
        [Belterio.Serialization.SerializeInfo("jewels", false)]
        public List<Jewel> Jewels { get; set; }

        /// <summary>
        /// そのほかのアイテム（所持品）
        /// </summary>
        [Belterio.Serialization.SerializeInfo("bags", false)]
        public List<StackedItem> Bags { get; set; }
    }

    /// <summary>
    /// ユーザ情報取得 API IResponse
    /// </summary>
    [Serializable]
    public class UserProfileResponse : ApiResponseBase
    {
        /// <summary>
        /// SerializeInfo によって指定されたIResponseのデータ
        /// </summary>
        [Belterio.Serialization.SerializeInfo("response", true)]
        public UserProfileResponseData Value { get; set; }
    }
}
