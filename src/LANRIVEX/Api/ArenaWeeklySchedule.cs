/*
 * Represents one entry of the weekly arena schedule, holding a start time, an end time and an
 * order number as integers, and compares entries by value. EqualsValue compares the three fields
 * in turn. The nested comparer forwards to EqualsValue and hashes the same three fields, so equal
 * schedules always share a hash.
 */
using System;
using System.Collections.Generic;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    /// <summary>
    /// アリーナ週間スケジュール
    /// </summary>
    [Serializable]
    public class ArenaWeeklySchedule
    {
        /// <summary>
        /// スケジュール開始日時（ユニクスタイム）
        /// </summary>
        [Belterio.Serialization.SerializeInfo("start_at", false)]
        public int StartAt { get; set; }

        /// <summary>
        /// スケジュール終了日時（ユニクスタイム）
        /// </summary>
        [Belterio.Serialization.SerializeInfo("end_at", false)]
        public int EndAt { get; set; }

        /// <summary>
        /// 開催順（レコードID順）
        /// </summary>
        [Belterio.Serialization.SerializeInfo("order_number", false)]
        public int OrderNumber { get; set; }

        /// <summary>
        /// 値比較クラス
        /// </summary>
        public class ArenaWeeklyScheduleEqualityComparer : EqualityComparer<ArenaWeeklySchedule>
        {
            /// <summary>
            /// 等しいか判定
            /// </summary>
            /// <param name="v1"></param>
            /// <param name="v2"></param>
            /// <returns></returns>
            public override bool Equals(ArenaWeeklySchedule v1, ArenaWeeklySchedule v2)
            {
                // Forwards to EqualsValue with v1 as the receiver.
                return v1.EqualsValue(v2);
            }

            /// <summary>
            /// Hash値取得（Dictionaryのキー指定等で使用）
            /// </summary>
            /// <param name="arenaWeeklySchedule"></param>
            /// <returns></returns>
            public override int GetHashCode(ArenaWeeklySchedule arenaWeeklySchedule)
            {
                // The hash comes from StartAt, EndAt and OrderNumber.
                unchecked
                {
                    // Example: StartAt 1, EndAt 2 and OrderNumber 3 give 17*31+1 = 528, then
                    // 528*31+2 = 16370, then 16370*31+3 = 507473. Large timestamps make the
                    // products wrap, which unchecked allows instead of throwing.
                    int hash = 17;
                    hash = hash * 31 + arenaWeeklySchedule.StartAt;
                    hash = hash * 31 + arenaWeeklySchedule.EndAt;
                    hash = hash * 31 + arenaWeeklySchedule.OrderNumber;
                    return hash;
                }
            }
        }

        /// <summary>
        /// 等しいか取得
        /// </summary>
        /// <param name="arenaWeeklySchedule"></param>
        /// <returns></returns>
        public bool EqualsValue(ArenaWeeklySchedule arenaWeeklySchedule)
        {
            // Returns at the first field that differs.
            if (StartAt != arenaWeeklySchedule.StartAt)
            {
                return false;
            }
            if (EndAt != arenaWeeklySchedule.EndAt)
            {
                return false;
            }
            if (OrderNumber != arenaWeeklySchedule.OrderNumber)
            {
                return false;
            }
            // Two schedules are equal only when start, end and order number all match.
            return true;
        }
    }
}
