/// <summary>
/// サウンドの優先度
/// </summary>
public enum eSOUNDPRIORITY : int
{
    /// <summary>
    /// The int-backed values run from 0 for BGM to 6 for SKILL_SE, one for each kind of sound.
    /// </summary>
    BGM            = 0,
    JINGLE_SE      = 1,
    SYSTEM_SE      = 2,
    SCENARIO_VOICE = 3,
    BATTLE_VOICE   = 4,
    BATTLE_SE      = 5,
    SKILL_SE       = 6,
}
