/// <summary>
/// ロケーター種別
/// </summary>
public enum eLOCATOR : int
{
    /// <summary>
    /// Int-backed unlike most enums here; NONE is 0, the default.
    /// </summary>
    NONE   = 0,
    ATKHIT = 1,
    SHOT   = 2,
    SHAKE  = 3,
    EFFECT = 4,
}
