/*
 * Holds one arena participant's profile as deserialized fields and compares two participants by
 * value. EqualsValue checks the fields one at a time and returns false at the first mismatch,
 * passing Leader to CharacterFace.EqualsValue. The nested comparer forwards to EqualsValue, so
 * instances can be used as dictionary or set keys by value. The nullable guild and team values are
 * read through GuildId and Team, which turn null into 0. Both equality and hashing use those
 * wrappers, so the two stay in agreement.
 */
using System;
using System.Collections.Generic;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    /// <summary>
    /// アリーナ対戦参加者
    /// </summary>
    [Serializable]
    public class ArenaMember
    {
        /// <summary>
        /// フレンドコード
        /// </summary>
        [Belterio.Serialization.SerializeInfo("friend_code", false)]
        public string FriendCode { get; set; }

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
        /// ユーザ名
        /// </summary>
        [Belterio.Serialization.SerializeInfo("name", false)]
        public string Name { get; set; }

        /// <summary>
        /// 準備完了済みか
        /// </summary>
        [Belterio.Serialization.SerializeInfo("ready", false)]
        public bool Ready { get; set; }

        /// <summary>
        /// 総合評価値
        /// </summary>
        [Belterio.Serialization.SerializeInfo("total_power", false)]
        public int TotalPower { get; set; }

        /// <summary>
        /// レベル
        /// </summary>
        [Belterio.Serialization.SerializeInfo("level", false)]
        public int Level { get; set; }

        /// <summary>
        /// アリーナレート
        /// </summary>
        [Belterio.Serialization.SerializeInfo("arena_rate", false)]
        public int ArenaRate { get; set; }

        /// <summary>
        /// アリーナランク
        /// </summary>
        [Belterio.Serialization.SerializeInfo("arena_rank", false)]
        public int ArenaRank { get; set; }

        /// <summary>
        /// リーダーキャラクター外見
        /// </summary>
        [Belterio.Serialization.SerializeInfo("leader", false)]
        public CharacterFace Leader { get; set; }

        /// <summary>
        /// アリーナチーム
        /// </summary>
        [Belterio.Serialization.SerializeInfo("team", false)]
        public int? TeamNullable { get; set; }
        /// <summary>
        /// アリーナチーム
        /// </summary>
        public int Team { get { return this.TeamNullable ?? 0; } }

        /// <summary>
        /// 値比較クラス
        /// </summary>
        public class ArenaMemberEqualityComparer : EqualityComparer<ArenaMember>
        {
            /// <summary>
            /// 等しいか判定
            /// </summary>
            /// <param name="v1"></param>
            /// <param name="v2"></param>
            /// <returns></returns>
            public override bool Equals(ArenaMember v1, ArenaMember v2)
            {
                // Calls EqualsValue with v1 as the receiver, so the result is whatever the
                // field-by-field comparison in EqualsValue decides.
                return v1.EqualsValue(v2);
            }

            /// <summary>
            /// Hash値取得（Dictionaryのキー指定等で使用）
            /// </summary>
            /// <param name="arenaMember"></param>
            /// <returns></returns>
            public override int GetHashCode(ArenaMember arenaMember)
            {
                // The hash comes from the fields that EqualsValue compares, except Leader.
                unchecked
                {
                    // Starts at 17 and folds in each field by multiplying by 31 and adding. The
                    // unchecked block lets the arithmetic wrap on overflow instead of throwing.
                    // Field order matters: swapping two values generally gives a different hash.
                    int hash = 17;
                    hash = hash * 31 + (arenaMember.FriendCode != null ? arenaMember.FriendCode.GetHashCode() : 0);
                    // Uses GuildId rather than GuildIdNullable, so a null guild and guild 0 both
                    // add 0, matching how EqualsValue treats them.
                    hash = hash * 31 + arenaMember.GuildId;
                    hash = hash * 31 + (arenaMember.Name != null ? arenaMember.Name.GetHashCode() : 0);
                    // Ready contributes 1 for true and 0 for false.
                    hash = hash * 31 + (arenaMember.Ready ? 1 : 0);
                    hash = hash * 31 + arenaMember.TotalPower;
                    hash = hash * 31 + arenaMember.Level;
                    hash = hash * 31 + arenaMember.ArenaRate;
                    hash = hash * 31 + arenaMember.ArenaRank;
                    // Team also maps null to 0, so TeamNullable null and TeamNullable 0 give the
                    // same hash here.
                    hash = hash * 31 + arenaMember.Team;
                    return hash;
                }
            }
        }

        /// <summary>
        /// 等しいか取得
        /// </summary>
        /// <param name="arenaMember"></param>
        /// <returns></returns>
        public bool EqualsValue(ArenaMember arenaMember)
        {
            // String != compares contents, so two separate strings with the same characters match,
            // and two null FriendCodes also count as equal.
            if (FriendCode != arenaMember.FriendCode)
            {
                return false;
            }
            // Compared through GuildId, so a member with GuildIdNullable null and another with
            // GuildIdNullable 0 both pass this check.
            if (GuildId != arenaMember.GuildId)
            {
                return false;
            }
            if (Name != arenaMember.Name)
            {
                return false;
            }
            if (Ready != arenaMember.Ready)
            {
                return false;
            }
            if (TotalPower != arenaMember.TotalPower)
            {
                return false;
            }
            if (Level != arenaMember.Level)
            {
                return false;
            }
            if (ArenaRate != arenaMember.ArenaRate)
            {
                return false;
            }
            if (ArenaRank != arenaMember.ArenaRank)
            {
                return false;
            }
            // Leader is a reference that may be null. Both null passes, exactly one null fails,
            // and only when both are set does CharacterFace.EqualsValue decide.
            if (Leader == null)
            {
                if (arenaMember.Leader != null)
                {
                    return false;
                }
            }
            else if (arenaMember.Leader == null)
            {
                return false;
            }
            else if (!Leader.EqualsValue(arenaMember.Leader))
            {
                return false;
            }
            // Compared through Team, so null and 0 match here, as with GuildId.
            if (Team != arenaMember.Team)
            {
                return false;
            }
            // Reached only when every check above matched.
            return true;
        }
    }
}
