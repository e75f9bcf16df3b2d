using System;
using System.Collections.Generic;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    /// <summary>
    /// アリーナMVP情報
    /// </summary>
    [Serializable]
    public class ArenaMvp
    {
        /// <summary>
        /// 全体のTotalDamageでTOP3に入っているか
        /// </summary>
        [Belterio.Serialization.SerializeInfo("total_damage", false)]
        public bool TotalDamage { get; set; }

        /// <summary>
        /// 全体のTotalCrushでTOP3に入っているか
        /// </summary>
        [Belterio.Serialization.SerializeInfo("total_crush", false)]
        public bool TotalCrush { get; set; }

        /// <summary>
        /// 全体のTotalRecoveryでTOP3に入っているか
        /// </summary>
        [Belterio.Serialization.SerializeInfo("total_recovery", false)]
        public bool TotalRecovery { get; set; }

        /// <summary>
        /// 全体のTotalGuardでTOP3に入っているか
        /// </summary>
        [Belterio.Serialization.SerializeInfo("total_guard", false)]
        public bool TotalGuard { get; set; }

        /// <summary>
        /// 値比較クラス
        /// </summary>
        public class ArenaMvpEqualityComparer : EqualityComparer<ArenaMvp>
        {
            /// <summary>
            /// 等しいか判定
            /// </summary>
            /// <param name="v1"></param>
            /// <param name="v2"></param>
            /// <returns></returns>
            public override bool Equals(ArenaMvp v1, ArenaMvp v2)
            {
                // This calls EqualsValue on v1, so v1 must not be null.
                return v1.EqualsValue(v2);
            }

            /// <summary>
            /// Hash値取得（Dictionaryのキー指定等で使用）
            /// </summary>
            /// <param name="arenaMvp"></param>
            /// <returns></returns>
            public override int GetHashCode(ArenaMvp arenaMvp)
            {
                // The hash comes from TotalDamage, one of the compared fields.
                return arenaMvp.TotalDamage ? 1 : 0;
            }
        }

        /// <summary>
        /// 等しいか取得
        /// </summary>
        /// <param name="arenaMvp"></param>
        /// <returns></returns>
        public bool EqualsValue(ArenaMvp arenaMvp)
        {
            // Each flag records only whether the player is in the top three for that total, so two
            // results match only when all four flags agree.
            if (TotalDamage != arenaMvp.TotalDamage)
            {
                return false;
            }
            if (TotalCrush != arenaMvp.TotalCrush)
            {
                return false;
            }
            if (TotalRecovery != arenaMvp.TotalRecovery)
            {
                return false;
            }
            if (TotalGuard != arenaMvp.TotalGuard)
            {
                return false;
            }
            return true;
        }
    }
}
