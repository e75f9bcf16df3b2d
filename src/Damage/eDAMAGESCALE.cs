/*
 * Holds five damage-scale categories as byte values 0 through 4; NORMAL is 0, so it is the default
 * value.
 */
namespace Damage
{
    /// <summary>
    /// ダメージ倍率区分
    /// </summary>
    public enum eDAMAGESCALE : byte
    {
        NORMAL     = 0,
        RESIST     = 1,
        INVALID    = 2,
        HALF_AGAIN = 3,
        TWICE      = 4,
    }
}
