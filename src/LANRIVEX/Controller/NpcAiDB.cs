namespace LANRIVEX.Controller
{
    /// <summary>
    /// @~Japanese
    /// @brief		NPCAI評価の優先度
    /// @~Japanese
    /// </summary>
    public enum eNpcAiPriority
    {
        /// <summary>
        /// Attack is 0 and later members count up implicitly to Rebirth at 4.
        /// </summary>
        Attack = 0, // 攻撃
        Heal,       // 回復
        Block,      // 防御
        Assist,     // 補助
        Rebirth,    // 蘇生
    }

    /// <summary>
    /// @~Japanese
    /// @brief		NPCAIの条件タイプ
    /// @~Japanese
    /// </summary>
    public enum eNpcAiPattern : byte
    {
        /// <summary>
        /// None is 0, so a zeroed pattern byte means do nothing.
        /// </summary>
        None                  = 0, // 何もしない
        Base                  = 1, // ベース点
        TargetCounterRegion   = 2, // ターゲットの行動回数が指定数以上なら
        TargetDifferentUser   = 3, // アタッカーANDターゲットが指定属性
        LimitTurn             = 4, // 実行条件で指定されたターン数終わったら
        CharacterHpRatio      = 5, // 自身のHPが指定の値以下になったら
        Tiredness             = 6, // HPが指定の値以下
        BossHpRatio           = 7, // ターゲットのHP
        ChargeAttackTurn      = 8, // チャージ攻撃の発動までにかかるターン数
        Tier                  = 9, // 指定されたティア以上か
        Faint                 = 10, // 指定された行動者が瀕死か
        EffectType            = 11, // 指定されたスキルの効果が一致しているか
    }
}
