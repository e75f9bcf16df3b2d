/*
 * Rounding and min/max helpers for the damage code. They are written out by hand for each numeric
 * type, with no calls to the library's Min and Max.
 */
namespace Damage
{
    /// <summary>
    /// サーバー側の計算と同じ結果になる丸め・比較
    /// </summary>
    [NotConvertRuby]
    internal static class CompatibleMath
    {
        /// <summary>
        /// Drops the fraction toward zero, so 112.9 gives 112; negative values give 0.
        /// </summary>
        public static uint Truncate(double value)
        {
            // The check comes before the cast because casting a negative double to uint gives an
            // unspecified result. So -3.7 gives 0, not the -3 that Math.Truncate returns.
            return value <= 0 ? 0u : (uint)System.Math.Truncate(value);
        }

        /// <summary>
        /// On a tie both comparisons are false, so b is returned. The same happens for doubles when
        /// either argument is NaN.
        /// </summary>
        public static byte Min(byte a, byte b) { return a < b ? a : b; }
        public static int Min(int a, int b) { return a < b ? a : b; }
        public static uint Min(uint a, uint b) { return a < b ? a : b; }
        public static long Min(long a, long b) { return a < b ? a : b; }
        public static double Min(double a, double b) { return a < b ? a : b; }

        public static byte Max(byte a, byte b) { return a > b ? a : b; }
        public static int Max(int a, int b) { return a > b ? a : b; }
        public static uint Max(uint a, uint b) { return a > b ? a : b; }
        public static long Max(long a, long b) { return a > b ? a : b; }
        public static double Max(double a, double b) { return a > b ? a : b; }
    }
}
