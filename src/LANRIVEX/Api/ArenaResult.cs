/*
 * Holds a finished arena match's rate and rank before and after the fight, plus the reward items
 * granted, and compares two results by value. Each reward is a StackedItem exposed twice: the
 * serialized ...Nullable property, and a read-only wrapper that returns it unchanged, so the
 * wrapper can still be null. EqualsValue compares the four integers first, then each of the six
 * rewards with the same null-aware pattern. It leaves the comparison of each item to
 * StackedItem.EqualsValue. The nested comparer forwards to EqualsValue and hashes on
 * ArenaRateBefore alone.
 */
using System;
using System.Collections.Generic;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    /// <summary>
    /// アリーナ対戦戦闘結果
    /// </summary>
    [Serializable]
    public class ArenaResult
    {
        /// <summary>
        /// レート - 対戦前
        /// </summary>
        [Belterio.Serialization.SerializeInfo("arena_rate_before", false)]
        public int ArenaRateBefore { get; set; }

        /// <summary>
        /// レート - 対戦後
        /// </summary>
        [Belterio.Serialization.SerializeInfo("arena_rate_after", false)]
        public int ArenaRateAfter { get; set; }

        /// <summary>
        /// ランク - 対戦前
        /// </summary>
        [Belterio.Serialization.SerializeInfo("arena_rank_before", false)]
        public int ArenaRankBefore { get; set; }

        /// <summary>
        /// ランク - 対戦後
        /// </summary>
        [Belterio.Serialization.SerializeInfo("arena_rank_after", false)]
        public int ArenaRankAfter { get; set; }

        /// <summary>
        /// エントリーポイント（参加賞）
        /// </summary>
        [Belterio.Serialization.SerializeInfo("entry_point", false)]
        public StackedItem EntryPointNullable { get; set; }
        /// <summary>
        /// エントリーポイント（参加賞）
        /// </summary>
        public StackedItem EntryPoint { get { return EntryPointNullable; } }

        /// <summary>
        /// 勝利ポイント
        /// </summary>
        [Belterio.Serialization.SerializeInfo("win_point", false)]
        public StackedItem WinPointNullable { get; set; }
        /// <summary>
        /// 勝利ポイント
        /// </summary>
        public StackedItem WinPoint { get { return WinPointNullable; } }

        /// <summary>
        /// 全体のTotalDamageでTOP3に入っているか
        /// </summary>
        [Belterio.Serialization.SerializeInfo("total_damage_mvp_point", false)]
        public StackedItem TotalDamageMvpPointNullable { get; set; }
        /// <summary>
        /// 全体のTotalDamageでTOP3に入っているか
        /// </summary>
        public StackedItem TotalDamageMvpPoint { get { return TotalDamageMvpPointNullable; } }

        /// <summary>
        /// 全体のTotalCrushでTOP3に入っているか
        /// </summary>
        [Belterio.Serialization.SerializeInfo("total_crush_mvp_point", false)]
        public StackedItem TotalCrushMvpPointNullable { get; set; }
        /// <summary>
        /// 全体のTotalCrushでTOP3に入っているか
        /// </summary>
        public StackedItem TotalCrushMvpPoint { get { return TotalCrushMvpPointNullable; } }

        /// <summary>
        /// 全体のTotalRecoveryでTOP3に入っているか
        /// </summary>
        [Belterio.Serialization.SerializeInfo("total_recovery_mvp_point", false)]
        public StackedItem TotalRecoveryMvpPointNullable { get; set; }
        /// <summary>
        /// 全体のTotalRecoveryでTOP3に入っているか
        /// </summary>
        public StackedItem TotalRecoveryMvpPoint { get { return TotalRecoveryMvpPointNullable; } }

        /// <summary>
        /// 全体のTotalGuardでTOP3に入っているか
        /// </summary>
        [Belterio.Serialization.SerializeInfo("total_guard_mvp_point", false)]
        public StackedItem TotalGuardMvpPointNullable { get; set; }
        /// <summary>
        /// 全体のTotalGuardでTOP3に入っているか
        /// </summary>
        public StackedItem TotalGuardMvpPoint { get { return TotalGuardMvpPointNullable; } }

        /// <summary>
        /// 値比較クラス
        /// </summary>
        public class ArenaResultEqualityComparer : EqualityComparer<ArenaResult>
        {
            /// <summary>
            /// 等しいか判定
            /// </summary>
            /// <param name="v1"></param>
            /// <param name="v2"></param>
            /// <returns></returns>
            public override bool Equals(ArenaResult v1, ArenaResult v2)
            {
                // Forwards to EqualsValue with v1 as the receiver. GetHashCode uses only
                // ArenaRateBefore, so every result with ArenaRateBefore 1500 gets hash 1500, and
                // such results are told apart only here.
                return v1.EqualsValue(v2);
            }

            /// <summary>
            /// Hash値取得（Dictionaryのキー指定等で使用）
            /// </summary>
            /// <param name="arenaResult"></param>
            /// <returns></returns>
            public override int GetHashCode(ArenaResult arenaResult)
            {
                // The hash comes from ArenaRateBefore, one of the compared fields.
                return arenaResult.ArenaRateBefore;
            }
        }

        /// <summary>
        /// 等しいか取得
        /// </summary>
        /// <param name="arenaResult"></param>
        /// <returns></returns>
        public bool EqualsValue(ArenaResult arenaResult)
        {
            // The plain integer fields are compared first, so a mismatch here returns before any
            // StackedItem comparison runs.
            if (ArenaRateBefore != arenaResult.ArenaRateBefore)
            {
                return false;
            }
            // Example: a result with before 1500 and after 1520, against one with before 1500 and
            // after 1480, passes the check above and fails here.
            if (ArenaRateAfter != arenaResult.ArenaRateAfter)
            {
                return false;
            }
            if (ArenaRankBefore != arenaResult.ArenaRankBefore)
            {
                return false;
            }
            if (ArenaRankAfter != arenaResult.ArenaRankAfter)
            {
                return false;
            }
            // EntryPoint returns EntryPointNullable as is, so this tests the serialized value.
            // Null on both sides is treated as equal, and null on one side only is a mismatch.
            if (EntryPoint == null)
            {
                if (arenaResult.EntryPoint != null)
                {
                    return false;
                }
            }
            else if (arenaResult.EntryPoint == null)
            {
                return false;
            }
            else if (!EntryPoint.EqualsValue(arenaResult.EntryPoint))
            {
                // When both rewards are present, whether the items are equal is left to
                // StackedItem.EqualsValue.
                return false;
            }
            // WinPoint and the four MVP rewards below repeat the same three-way null check. The
            // order of the checks only decides which one returns first, not the final result.
            if (WinPoint == null)
            {
                if (arenaResult.WinPoint != null)
                {
                    return false;
                }
            }
            else if (arenaResult.WinPoint == null)
            {
                return false;
            }
            else if (!WinPoint.EqualsValue(arenaResult.WinPoint))
            {
                return false;
            }
            // Each MVP reward is checked on its own. One result may carry a damage reward and
            // another may not, and a mismatch in any single reward makes the results unequal.
            if (TotalDamageMvpPoint == null)
            {
                if (arenaResult.TotalDamageMvpPoint != null)
                {
                    return false;
                }
            }
            else if (arenaResult.TotalDamageMvpPoint == null)
            {
                return false;
            }
            else if (!TotalDamageMvpPoint.EqualsValue(arenaResult.TotalDamageMvpPoint))
            {
                return false;
            }
            if (TotalCrushMvpPoint == null)
            {
                if (arenaResult.TotalCrushMvpPoint != null)
                {
                    return false;
                }
            }
            else if (arenaResult.TotalCrushMvpPoint == null)
            {
                return false;
            }
            else if (!TotalCrushMvpPoint.EqualsValue(arenaResult.TotalCrushMvpPoint))
            {
                return false;
            }
            if (TotalRecoveryMvpPoint == null)
            {
                if (arenaResult.TotalRecoveryMvpPoint != null)
                {
                    return false;
                }
            }
            else if (arenaResult.TotalRecoveryMvpPoint == null)
            {
                return false;
            }
            else if (!TotalRecoveryMvpPoint.EqualsValue(arenaResult.TotalRecoveryMvpPoint))
            {
                return false;
            }
            if (TotalGuardMvpPoint == null)
            {
                if (arenaResult.TotalGuardMvpPoint != null)
                {
                    return false;
                }
            }
            else if (arenaResult.TotalGuardMvpPoint == null)
            {
                return false;
            }
            else if (!TotalGuardMvpPoint.EqualsValue(arenaResult.TotalGuardMvpPoint))
            {
                return false;
            }
            // Returns true only after all four integers and all six rewards matched.
            return true;
        }
    }
}
