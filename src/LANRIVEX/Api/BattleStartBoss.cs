/*
 * Carries what the client receives to start a boss battle: the room and stage IDs, two drop
 * values, the game server's address and port, the lane index and the user's battle info.
 * EqualsValue compares the scalar fields in order, then compares UserBattleInfo through its own
 * EqualsValue, treating both-null as equal. The nested comparer forwards to EqualsValue and hashes
 * only the seven scalar fields. That is a subset of what is compared, so equal instances still
 * hash alike.
 */
using System;
using System.Collections.Generic;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    /// <summary>
    /// 戦闘開始情報（ボス戦）
    /// </summary>
    [Serializable]
    public class BattleStartBoss
    {
        /// <summary>
        /// ルームを識別するID
        /// </summary>
        [Belterio.Serialization.SerializeInfo("room_id", false)]
        public int RoomId { get; set; }

        /// <summary>
        /// マスターステージID
        /// </summary>
        [Belterio.Serialization.SerializeInfo("master_stage_id", false)]
        public int MasterStageId { get; set; }

        /// <summary>
        /// ドロップ機会１で使う数値
        /// </summary>
        [Belterio.Serialization.SerializeInfo("drop_num1", false)]
        public int DropNum1 { get; set; }

        /// <summary>
        /// ドロップ機会２で使う数値
        /// </summary>
        [Belterio.Serialization.SerializeInfo("drop_num2", false)]
        public int DropNum2 { get; set; }

        /// <summary>
        /// ゲームサーバ接続先IPアドレス
        /// </summary>
        [Belterio.Serialization.SerializeInfo("ip_address", false)]
        public string IpAddress { get; set; }

        /// <summary>
        /// ゲームサーバ接続先ポート
        /// </summary>
        [Belterio.Serialization.SerializeInfo("port", false)]
        public int Port { get; set; }

        /// <summary>
        /// 自分が登録された戦線の項目の index。0始まりで末尾に自動挿入されていれば room_member_num の値になる。
        /// </summary>
        [Belterio.Serialization.SerializeInfo("lane", false)]
        public int Lane { get; set; }

        /// <summary>
        /// ユーザ戦闘情報
        /// </summary>
        [Belterio.Serialization.SerializeInfo("user_battle_info", false)]
        public UserBattleInfo UserBattleInfo { get; set; }

        /// <summary>
        /// 値比較クラス
        /// </summary>
        public class BattleStartBossEqualityComparer : EqualityComparer<BattleStartBoss>
        {
            /// <summary>
            /// 等しいか判定
            /// </summary>
            /// <param name="v1"></param>
            /// <param name="v2"></param>
            /// <returns></returns>
            public override bool Equals(BattleStartBoss v1, BattleStartBoss v2)
            {
                // Forwards to EqualsValue with v1 as the receiver.
                return v1.EqualsValue(v2);
            }

            /// <summary>
            /// Hash値取得（Dictionaryのキー指定等で使用）
            /// </summary>
            /// <param name="battleStartBoss"></param>
            /// <returns></returns>
            public override int GetHashCode(BattleStartBoss battleStartBoss)
            {
                // The hash comes from the room and connection fields; UserBattleInfo is not
                // included.
                unchecked
                {
                    // Seeded with 17, then each field is folded in as hash*31+value, and unchecked
                    // allows wrapping. Example: RoomId 5 gives 17*31+5 = 532, then MasterStageId 2
                    // gives 532*31+2 = 16494 before the drop values are added.
                    int hash = 17;
                    hash = hash * 31 + battleStartBoss.RoomId;
                    hash = hash * 31 + battleStartBoss.MasterStageId;
                    hash = hash * 31 + battleStartBoss.DropNum1;
                    hash = hash * 31 + battleStartBoss.DropNum2;
                    // A null IpAddress adds 0, so hashing does not call GetHashCode on null.
                    hash = hash * 31 + (battleStartBoss.IpAddress != null ? battleStartBoss.IpAddress.GetHashCode() : 0);
                    hash = hash * 31 + battleStartBoss.Port;
                    hash = hash * 31 + battleStartBoss.Lane;
                    return hash;
                }
            }
        }

        /// <summary>
        /// 等しいか取得
        /// </summary>
        /// <param name="battleStartBoss"></param>
        /// <returns></returns>
        public bool EqualsValue(BattleStartBoss battleStartBoss)
        {
            if (RoomId != battleStartBoss.RoomId)
            {
                return false;
            }
            if (MasterStageId != battleStartBoss.MasterStageId)
            {
                return false;
            }
            if (DropNum1 != battleStartBoss.DropNum1)
            {
                return false;
            }
            if (DropNum2 != battleStartBoss.DropNum2)
            {
                return false;
            }
            // String != compares contents, so the same address held in two different string
            // instances matches.
            if (IpAddress != battleStartBoss.IpAddress)
            {
                return false;
            }
            if (Port != battleStartBoss.Port)
            {
                return false;
            }
            if (Lane != battleStartBoss.Lane)
            {
                return false;
            }
            // Both null counts as equal and exactly one null as unequal. Only when both are set
            // does UserBattleInfo.EqualsValue decide.
            if (this.UserBattleInfo == null)
            {
                if (battleStartBoss.UserBattleInfo != null)
                {
                    return false;
                }
            }
            else if (battleStartBoss.UserBattleInfo == null)
            {
                return false;
            }
            else if (!this.UserBattleInfo.EqualsValue(battleStartBoss.UserBattleInfo))
            {
                return false;
            }
            // Returns true only when the seven scalar fields and the battle info all match.
            return true;
        }
    }
}
