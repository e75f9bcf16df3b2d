/// <summary>
/// 音量の区分
/// </summary>
public enum eVOLUME : byte
{
    /// <summary>
    /// NONE is 0, so the default selects no volume category.
    /// </summary>
    NONE   = 0,
    MASTER = 1,
    BGM    = 2,
    SE     = 3,
    VOICE  = 4,
}
