/*
 * Holds a user's display appearance and compares two avatars by value. The fields are the friend
 * code, the name, the hair and face codes, and the master item IDs of the weapon, head and body
 * equipment. The head item is optional in the serialized data, and HeadMasterItemId turns null
 * into 0. Both EqualsValue and the nested comparer's hash read that wrapper, so equal avatars
 * share a hash.
 */
using System;
using System.Collections.Generic;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    /// <summary>
    /// アバター情報
    /// </summary>
    [Serializable]
    public class Avatar
    {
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
        /// 髪型コード
        /// </summary>
        [Belterio.Serialization.SerializeInfo("hair_code", false)]
        public int HairCode { get; set; }

        /// <summary>
        /// 顔コード
        /// </summary>
        [Belterio.Serialization.SerializeInfo("face_code", false)]
        public int FaceCode { get; set; }

        /// <summary>
        /// 装備武器マスタアイテムID
        /// </summary>
        [Belterio.Serialization.SerializeInfo("weapon_master_item_id", false)]
        public int WeaponMasterItemId { get; set; }

        /// <summary>
        /// 兜マスタアイテムID
        /// </summary>
        [Belterio.Serialization.SerializeInfo("head_master_item_id", false)]
        public int? HeadMasterItemIdNullable { get; set; }
        /// <summary>
        /// 兜マスタアイテムID
        /// </summary>
        public int HeadMasterItemId { get { return this.HeadMasterItemIdNullable ?? 0; } }

        /// <summary>
        /// 鎧マスタアイテムID
        /// </summary>
        [Belterio.Serialization.SerializeInfo("body_master_item_id", false)]
        public int BodyMasterItemId { get; set; }

        /// <summary>
        /// 値比較クラス
        /// </summary>
        public class AvatarEqualityComparer : EqualityComparer<Avatar>
        {
            /// <summary>
            /// 等しいか判定
            /// </summary>
            /// <param name="v1"></param>
            /// <param name="v2"></param>
            /// <returns></returns>
            public override bool Equals(Avatar v1, Avatar v2)
            {
                // Forwards to EqualsValue with v1 as the receiver.
                return v1.EqualsValue(v2);
            }

            /// <summary>
            /// Hash値取得（Dictionaryのキー指定等で使用）
            /// </summary>
            /// <param name="avatar"></param>
            /// <returns></returns>
            public override int GetHashCode(Avatar avatar)
            {
                // The hash comes from the same fields that EqualsValue compares.
                unchecked
                {
                    // Seeded with 17, then each field is folded in as hash*31+value inside
                    // unchecked. Null strings add 0 rather than calling GetHashCode on null.
                    int hash = 17;
                    hash = hash * 31 + (avatar.FriendCode != null ? avatar.FriendCode.GetHashCode() : 0);
                    hash = hash * 31 + (avatar.Name != null ? avatar.Name.GetHashCode() : 0);
                    hash = hash * 31 + avatar.HairCode;
                    hash = hash * 31 + avatar.FaceCode;
                    hash = hash * 31 + avatar.WeaponMasterItemId;
                    // Reads the wrapper, so HeadMasterItemIdNullable null and 0 both add 0 here.
                    hash = hash * 31 + avatar.HeadMasterItemId;
                    hash = hash * 31 + avatar.BodyMasterItemId;
                    return hash;
                }
            }
        }

        /// <summary>
        /// 等しいか取得
        /// </summary>
        /// <param name="avatar"></param>
        /// <returns></returns>
        public bool EqualsValue(Avatar avatar)
        {
            // Strings are compared by contents, and two null friend codes match.
            if (FriendCode != avatar.FriendCode)
            {
                return false;
            }
            if (Name != avatar.Name)
            {
                return false;
            }
            if (HairCode != avatar.HairCode)
            {
                return false;
            }
            if (FaceCode != avatar.FaceCode)
            {
                return false;
            }
            if (WeaponMasterItemId != avatar.WeaponMasterItemId)
            {
                return false;
            }
            // An avatar with no head item and one whose head item ID is 0 compare equal through
            // this wrapper.
            if (HeadMasterItemId != avatar.HeadMasterItemId)
            {
                return false;
            }
            if (BodyMasterItemId != avatar.BodyMasterItemId)
            {
                return false;
            }
            // Returns true only when all seven fields match.
            return true;
        }
    }
}
