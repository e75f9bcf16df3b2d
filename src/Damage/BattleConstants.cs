/*
 * Groups the small numeric codes the damage code works with: mark categories of battle steps,
 * weapon lines chosen by skill level, weak-point states of minor enemies, lanes, the boss's
 * facing, turn kinds and a config id base.
 */
namespace Damage
{
    /// <summary>
    /// バトルステップのマーク区分
    /// </summary>
    internal static class MasterBuffAndDebuff
    {
        public const byte MARK_CATEGORY_BATTLE_STEP_ATTACK = 21;
        public const byte MARK_CATEGORY_BATTLE_STEP_MIRACLE = 22;
        public const byte MARK_CATEGORY_BATTLE_STEP_DFFENCE = 23;
    }

    /// <summary>
    /// スキルレベルで決まる武器系統（ExecuteWeaponFeatureEffectのoffset）
    /// </summary>
    internal static class LevelSkillType
    {
        public const byte Magic = 0;
        public const byte Sword = 1;
        public const byte Gun = 2;
        public const byte Battle = 3;
    }

    /// <summary>
    /// 雑魚の弱点状態
    /// </summary>
    internal static class WeaknessStatConstants
    {
        public const byte NORMAL = 1;
        public const byte GOOD = 2;
        public const byte ONE_TIME_REDUCE = 3;
        public const byte WEAK_REDUCE = 4;
        public const byte DOUBLE_REDUCE = 5;
        public const byte SP_WEAK_REDUCE = 6;
    }

    /// <summary>
    /// レーン（LANRIVEX.Units.eLANETYPEと同じ値）
    /// </summary>
    internal enum Lane : byte
    {
        Center = 1,
        Left = 2,
        Right = 3,
    }

    /// <summary>
    /// ボスの向き（正面・左・右は向いているレーンと同じ値）
    /// </summary>
    internal enum Direction : byte
    {
        /// <summary>
        /// Front, Left and Right share the Lane values 1 to 3, so a facing can be compared with a
        /// lane by number. Back, 4, matches no lane.
        /// </summary>
        Front = 1,
        Left = 2,
        Right = 3,
        Back = 4,
    }

    /// <summary>
    /// ターンの種類
    /// </summary>
    internal enum TurnPattern : byte
    {
        /// <summary>
        /// Numbered from 1, like Lane and Direction, so 0 is not a valid turn kind.
        /// </summary>
        Normal = 1,
        Counter = 2,
    }

    /// <summary>
    /// 設定表のID
    /// </summary>
    internal static class ConfigId
    {
        /** ダメージ倍率（eDAMAGESCALEの値を足す） */
        public const uint DamageScaleBase = 100;
    }
}
