/// <summary>
/// バトルの進行フェーズ
/// </summary>
public enum ePHASE : byte
{
    /// <summary>
    /// The enum is byte-backed, so a phase can be cast from one received byte; a byte with no
    /// listed value, such as 42 or 255, still casts without error and matches none of these names.
    /// </summary>
    NONE                   = 0,
    TURNSTART_WAIT         = 1,
    INITIALIZE             = 2,
    TURNSTART_PLAYERSTATUS = 3,
    TURNSTART_TURN         = 4,
    TURNSTART_PLAYER       = 5,
    TARGET_SELECT          = 6,
    COMMAND_INPUT          = 7,
    CUTIN                  = 8,
    START_ACTION           = 9,
    JUDGE                  = 10,
    TURNEND_WAIT           = 11,
    TURNEND                = 12,
    REBIRTH                = 13,
    BUFFHEAL               = 14,
    TAUNT                  = 15,
    GUARD                  = 16,
    SHIELD                 = 17,
    DEBUFF                 = 18,
    ATTACK                 = 19,
    PRIVAVANCOMBO           = 20,
    APRAXIA                = 21,
    DOTHOT_PTOE            = 22,
    FAINT                  = 23,
    TURNSTART_ENEMY        = 24,
    CHARGESKILL            = 25,
    ENEMYZAKOATTACK        = 26,
    ENEMYATTACK            = 27,
    GUARDFAINT             = 28,
    DOTHOT_ETOP            = 29,
    JUDGEGAMEEND           = 30,
    FINISHTURNEND          = 31,
    SYNCALLPLAYER_WAIT     = 32,
    NEXTTURNINFO_UPDATE    = 33,
    FAINT_RECOVER          = 34,
    TARGET_CHANGE          = 35,
    FORCEPARAM_UPDATE      = 36,
    NEWCOMER               = 37,
    TIERSKILL              = 38,
    TIERCHANGE             = 39,
    CHARGESKILL_READY      = 40,
    /// <summary>
    /// SENDREADY is the highest value at 41, and the values run from 0 to 41 with no gaps or
    /// duplicates.
    /// </summary>
    SENDREADY              = 41,
}
