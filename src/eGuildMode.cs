/// <summary>
/// ギルド所属状態
/// </summary>
public enum eGuildMode : byte
{
    /// <summary>
    /// NOTJOIN is 0, so the default is not in a guild.
    /// </summary>
    NOTJOIN = 0,
    MEMBER  = 1,
    MASTER  = 2,
}
