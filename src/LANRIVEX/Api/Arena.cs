using System;
using System.Collections.Generic;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    /// <summary>
    /// アリーナ対戦
    /// </summary>
    [Serializable]
    public class Arena
    {

        /// <summary>
        /// マッチングタイプ
        /// </summary>
        public enum MatchingType
        {
            /// <summary>
            /// フリー
            /// </summary>
            Free = 0,
            /// <summary>
            /// ポータル保有者
            /// </summary>
            Portal = 1,
        }

        /// <summary>
        /// 値比較クラス
        /// </summary>
        public class ArenaEqualityComparer : EqualityComparer<Arena>
        {
            /// <summary>
            /// 等しいか判定
            /// </summary>
            /// <param name="v1"></param>
            /// <param name="v2"></param>
            /// <returns></returns>
            public override bool Equals(Arena v1, Arena v2)
            {
                // This calls EqualsValue on v1, so v1 must not be null.
                return v1.EqualsValue(v2);
            }

            /// <summary>
            /// Hash値取得（Dictionaryのキー指定等で使用）
            /// </summary>
            /// <param name="arena"></param>
            /// <returns></returns>
            public override int GetHashCode(Arena arena)
            {
                // Every value gets the same hash, which agrees with Equals.
                return 0;
            }
        }

        /// <summary>
        /// 等しいか取得
        /// </summary>
        /// <param name="arena"></param>
        /// <returns></returns>
        public bool EqualsValue(Arena arena)
        {
            // Arena declares no fields, so there is nothing to compare and every pair counts as
            // equal.
            return true;
        }
    }
}
