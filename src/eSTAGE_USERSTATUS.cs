/// <summary>
/// ステージのユーザー進行状態
/// </summary>
public enum eSTAGE_USERSTATUS : int
{
    /// <summary>
    /// NEW is 0, the default for a stage with no status.
    /// </summary>
    NEW         = 0,
    NOT_CLEARD  = 1,
    CLEARED     = 2,
}
