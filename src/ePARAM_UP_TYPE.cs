/// <summary>
/// パラメータ上昇種別
/// </summary>
public enum ePARAM_UP_TYPE : byte
{
    /// <summary>
    /// NONE is 0, so a zero-initialized field of this type reads as NONE; values 1–8 each name one
    /// parameter.
    /// </summary>
    NONE                  = 0,
    POWER                 = 1,
    MAX_HIT               = 2,
    ACCURACY              = 3,
    CRITICAL_RATIO        = 4,
    CRITICAL_DAMAGE_RATIO = 5,
    ACTION_COUNT          = 6,
    DAMAGE_RATIO          = 7,
    CHAIN_NUM             = 8,
}
