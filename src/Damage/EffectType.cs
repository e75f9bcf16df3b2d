/*
 * Names the effect kinds and damage-result kinds the damage code reports, each as a byte taken
 * from eEFFECTTYPE so it can be compared with skill table values directly.
 */
using LANRIVEX.Tables;

namespace Damage
{
    /// <summary>
    /// 効果種別とダメージ結果の種別。効果はスキル表の効果種別（eEFFECTTYPE）と同じ値、結果はその末尾の値
    /// </summary>
    internal static class EffectType
    {
        /// <summary>
        /// Bleed and Poison share their values with BuffAndDebuff's EFFECT_STATUS_BAD_FIRE and
        /// EFFECT_STATUS_BAD_POISON.
        /// </summary>
        public const byte Bleed = (byte)eEFFECTTYPE.BLEED;
        public const byte Poison = (byte)eEFFECTTYPE.POISON;
        /// <summary>
        /// Same value as BuffAndDebuff.STATUS_HOT.
        /// </summary>
        public const byte Regeneration = (byte)eEFFECTTYPE.HEAL_OVER_TIME;
        public const byte Taunt = (byte)eEFFECTTYPE.TAUNT_ON;
        public const byte Conversion = (byte)eEFFECTTYPE.CONVERSION;
        public const byte Sleep = (byte)eEFFECTTYPE.SLEEP_ON;
        public const byte Stun = (byte)eEFFECTTYPE.STUN_ON;
        public const byte Vaporize = (byte)eEFFECTTYPE.VAPORIZE;
        public const byte Tiredness = (byte)eEFFECTTYPE.TIREDNESS;
        /// <summary>
        /// Same value as BuffAndDebuff.STATUS_DOT. Tiredness above comes from a separate effect
        /// type.
        /// </summary>
        public const byte TirednessOfTime = (byte)eEFFECTTYPE.TIREDNESS_DEBUFF;
        public const byte ResistAbnormalBuffDot = (byte)eEFFECTTYPE.SHIELD_DOT;
        public const byte ResistAbnormalBuffAbnormal = (byte)eEFFECTTYPE.SHIELD_ABNORMAL;
        public const byte BlockHeal = (byte)eEFFECTTYPE.BLOCK_HEAL;
        public const byte WeaknessDown = (byte)eEFFECTTYPE.WEAKNESS_DOWN;

        /** 耐性で効かなかった */
        public const byte ResisDamage = (byte)eEFFECTTYPE.RESISTANCE;
        /** 対象が既に倒れていた */
        public const byte TargetDead = (byte)eEFFECTTYPE.MISS;
        /** 大ダメージ無効 */
        public const byte BigDamageInvalid = (byte)eEFFECTTYPE.INVALID;
    }
}
