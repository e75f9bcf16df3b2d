/*
 * Carries the data that starts a battle: the room ID and code, the room expiry time, the stage ID,
 * whether it is a boss battle, and the user's battle info. RoomCode wraps the serialized
 * RoomCodeNullable and returns string.Empty for null, and both EqualsValue and the hash read that
 * wrapper. The nested comparer forwards to EqualsValue and hashes the five scalar fields. It
 * leaves out UserBattleInfo, so equal instances still share a hash.
 */
using System;
using System.Collections.Generic;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    /// <summary>
    /// 戦闘開始情報
    /// </summary>
    [Serializable]
    public class BattleStartInfo
    {
        /// <summary>
        /// ルームを識別するID
        /// </summary>
        [Belterio.Serialization.SerializeInfo("room_id", false)]
        public int RoomId { get; set; }

        /// <summary>
        /// クリア後に画面に表示する4桁の数値
        /// </summary>
        [Belterio.Serialization.SerializeInfo("room_code", false)]
        public string RoomCodeNullable { get; set; }
        /// <summary>
        /// クリア後に画面に表示する4桁の数値
        /// </summary>
        public string RoomCode { get { return this.RoomCodeNullable ?? string.Empty; } }

        /// <summary>
        /// ルームの有効期限。ユニクスタイムで指定。
        /// </summary>
        [Belterio.Serialization.SerializeInfo("room_expires_at", false)]
        public int RoomExpiresAt { get; set; }

        /// <summary>
        /// マスターステージID
        /// </summary>
        [Belterio.Serialization.SerializeInfo("master_stage_id", false)]
        public int MasterStageId { get; set; }

        /// <summary>
        /// ボス戦かどうか
        /// </summary>
        [Belterio.Serialization.SerializeInfo("boss", false)]
        public bool Boss { get; set; }

        /// <summary>
        /// ユーザ戦闘情報
        /// </summary>
        [Belterio.Serialization.SerializeInfo("user_battle_info", false)]
        public UserBattleInfo UserBattleInfo { get; set; }

        /// <summary>
        /// 値比較クラス
        /// </summary>
        public class BattleStartInfoEqualityComparer : EqualityComparer<BattleStartInfo>
        {
            /// <summary>
            /// 等しいか判定
            /// </summary>
            /// <param name="v1"></param>
            /// <param name="v2"></param>
            /// <returns></returns>
            public override bool Equals(BattleStartInfo v1, BattleStartInfo v2)
            {
                // Forwards to EqualsValue with v1 as the receiver.
                return v1.EqualsValue(v2);
            }

            /// <summary>
            /// Hash値取得（Dictionaryのキー指定等で使用）
            /// </summary>
            /// <param name="battleStartInfo"></param>
            /// <returns></returns>
            public override int GetHashCode(BattleStartInfo battleStartInfo)
            {
                // The hash comes from the compared fields, except UserBattleInfo.
                unchecked
                {
                    // The seed is RoomId itself rather than a constant. For example, RoomId 7
                    // starts the hash at 7 before RoomCode is folded in with hash*31.
                    int hash = battleStartInfo.RoomId;
                    // RoomCode never returns null, so GetHashCode is called directly, with no null
                    // check.
                    hash = hash * 31 + battleStartInfo.RoomCode.GetHashCode();
                    hash = hash * 31 + battleStartInfo.RoomExpiresAt;
                    hash = hash * 31 + battleStartInfo.MasterStageId;
                    hash = hash * 31 + (battleStartInfo.Boss ? 1 : 0);
                    return hash;
                }
            }
        }

        /// <summary>
        /// 等しいか取得
        /// </summary>
        /// <param name="battleStartInfo"></param>
        /// <returns></returns>
        public bool EqualsValue(BattleStartInfo battleStartInfo)
        {
            if (RoomId != battleStartInfo.RoomId)
            {
                return false;
            }
            // Compares through RoomCode, so a missing room code and an empty one are treated as
            // the same value.
            if (RoomCode != battleStartInfo.RoomCode)
            {
                return false;
            }
            if (RoomExpiresAt != battleStartInfo.RoomExpiresAt)
            {
                return false;
            }
            if (MasterStageId != battleStartInfo.MasterStageId)
            {
                return false;
            }
            // Boss must match as well, so otherwise identical boss and non-boss starts are
            // unequal.
            if (Boss != battleStartInfo.Boss)
            {
                return false;
            }
            // Both null counts as equal and exactly one null as unequal. Only when both are set
            // does UserBattleInfo.EqualsValue decide.
            if (this.UserBattleInfo == null)
            {
                if (battleStartInfo.UserBattleInfo != null)
                {
                    return false;
                }
            }
            else if (battleStartInfo.UserBattleInfo == null)
            {
                return false;
            }
            else if (!this.UserBattleInfo.EqualsValue(battleStartInfo.UserBattleInfo))
            {
                return false;
            }
            // Returns true only when the five scalar fields and the battle info all match.
            return true;
        }
    }
}
