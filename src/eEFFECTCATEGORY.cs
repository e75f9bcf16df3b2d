/// <summary>
/// エフェクトの区分
/// </summary>
public enum eEFFECTCATEGORY : byte
{
    SYSTEM         = 0,
    CHARACTER      = 2,
    BULLET_NORMAL  = 3,
    /// <summary>
    /// Values are grouped by tens: LAUNCH_ at 10–12, DAMAGE_ at 20–22 and SCREEN_ at 40–42; LAUNCH_
    /// and DAMAGE_ each run foot, center, head.
    /// </summary>
    LAUNCH_FOOT    = 10,
    LAUNCH_CENTER  = 11,
    LAUNCH_HEAD    = 12,
    DAMAGE_FOOT    = 20,
    DAMAGE_CENTER  = 21,
    DAMAGE_HEAD    = 22,
    SCREEN_SYSTEM  = 40,
    SCREEN_ATTACK  = 41,
    SCREEN_DISPLAY = 42,
}
