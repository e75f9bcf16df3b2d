/*
 * Gives the damage code's names for buffs, debuffs and status ailments as byte values taken from
 * the skill table's effect types (eEFFECTTYPE). A parameter's EffectType can therefore be compared
 * with these directly. The values are constants cast from the enum, so a change to eEFFECTTYPE
 * carries over when the code is rebuilt. Constant casts are checked at compile time, so an enum
 * value above 255 would stop the build rather than wrap.
 */
using LANRIVEX.Tables;

namespace Damage
{
    /// <summary>
    /// バフ・デバフの効果種別（BuffAndDebuffParameter.EffectType）。値はスキル表の効果種別（eEFFECTTYPE）と同じ
    /// </summary>
    internal static class BuffAndDebuff
    {
        /// <summary>
        /// Buffs. Each value is whatever eEFFECTTYPE member is written on its right, whatever the
        /// name on the left says.
        /// </summary>
        public const byte STATUS_BUFF_ATK_UP = (byte)eEFFECTTYPE.ATK_UP;
        public const byte STATUS_BUFF_DEF_UP = (byte)eEFFECTTYPE.DEF_UP;
        public const byte STATUS_BUFF_QUICK_UP = (byte)eEFFECTTYPE.EVASION_UP;
        public const byte STATUS_BUFF_SKILLCT_UP = (byte)eEFFECTTYPE.ACCURACY_UP;
        public const byte STATUS_BUFF_MIRACLE_UP = (byte)eEFFECTTYPE.TECHNIQUE_UP;
        public const byte STATUS_BUFF_LUCKY_UP = (byte)eEFFECTTYPE.CRITICAL_UP;
        public const byte STATUS_BUFF_NYAN_DMG_UP = (byte)eEFFECTTYPE.CRITICAL_DAMAGE_PROBABILITY_UP;
        public const byte STATUS_BUFF_NYAN_DEF_UP = (byte)eEFFECTTYPE.TECHNIQUE_ACCURACY_UP;
        public const byte STATUS_BUFF_C_ATK_UP = (byte)eEFFECTTYPE.MAX_HP_UP;
        public const byte STATUS_BUFF_FIRE_UP = (byte)eEFFECTTYPE.FIRE_UP;
        public const byte STATUS_BUFF_WATER_UP = (byte)eEFFECTTYPE.WATER_UP;
        public const byte STATUS_BUFF_WIND_UP = (byte)eEFFECTTYPE.TREE_UP;
        public const byte STATUS_BUFF_LIGHT_UP = (byte)eEFFECTTYPE.LIGHT_UP;
        public const byte STATUS_BUFF_DARK_UP = (byte)eEFFECTTYPE.DARK_UP;
        /// <summary>
        /// Same value as EffectType.Regeneration, so a heal over time matches under either name.
        /// </summary>
        public const byte STATUS_HOT = (byte)eEFFECTTYPE.HEAL_OVER_TIME;

        /// <summary>
        /// Debuffs, taken from the matching eEFFECTTYPE down members in the same way as the buffs.
        /// </summary>
        public const byte STATUS_DEBUFF_ATK_DOWN = (byte)eEFFECTTYPE.ATK_DOWN;
        public const byte STATUS_DEBUFF_DEF_DOWN = (byte)eEFFECTTYPE.DEF_DOWN;
        public const byte STATUS_DEBUFF_QUICK_DOWN = (byte)eEFFECTTYPE.EVASION_DOWN;
        public const byte STATUS_DEBUFF_SKILLCT_DOWN = (byte)eEFFECTTYPE.ACCURACY_DOWN;
        public const byte STATUS_DEBUFF_MIRACLE_DOWN = (byte)eEFFECTTYPE.TECHNIQUE_DOWN;
        public const byte STATUS_DEBUFF_C_ATK_DOWN = (byte)eEFFECTTYPE.MAX_HP_DOWN;
        public const byte STATUS_DEBUFF_ATK_DOWN_PER = (byte)eEFFECTTYPE.CRITICAL_DOWN;
        public const byte STATUS_DEBUFF_DEF_DOWN_PER = (byte)eEFFECTTYPE.CRITICAL_DAMAGE_PROBABILITY_DOWN;
        public const byte STATUS_DEBUFF_FIRE_DOWN = (byte)eEFFECTTYPE.FIRE_DOWN;
        public const byte STATUS_DEBUFF_WATER_DOWN = (byte)eEFFECTTYPE.WATER_DOWN;
        public const byte STATUS_DEBUFF_WIND_DOWN = (byte)eEFFECTTYPE.TREE_DOWN;
        public const byte STATUS_DEBUFF_LIGHT_DOWN = (byte)eEFFECTTYPE.LIGHT_DOWN;
        public const byte STATUS_DEBUFF_DARK_DOWN = (byte)eEFFECTTYPE.DARK_DOWN;
        /// <summary>
        /// Same value as EffectType.TirednessOfTime.
        /// </summary>
        public const byte STATUS_DOT = (byte)eEFFECTTYPE.TIREDNESS_DEBUFF;
        /// <summary>
        /// Same value as EffectType.WeaknessDown.
        /// </summary>
        public const byte STATUS_ZAKO_CHANGE_DMG_DOWN = (byte)eEFFECTTYPE.WEAKNESS_DOWN;

        /// <summary>
        /// These six share their values with EffectType's Poison, Bleed, Sleep, Stun, Conversion
        /// and Taunt, in that order.
        /// </summary>
        public const byte EFFECT_STATUS_BAD_POISON = (byte)eEFFECTTYPE.POISON;
        public const byte EFFECT_STATUS_BAD_FIRE = (byte)eEFFECTTYPE.BLEED;
        public const byte EFFECT_STATUS_BAD_SLEEP = (byte)eEFFECTTYPE.SLEEP_ON;
        public const byte EFFECT_STATUS_BAD_STUN = (byte)eEFFECTTYPE.STUN_ON;
        public const byte EFFECT_STATUS_BAD_COUNTERPOISON = (byte)eEFFECTTYPE.CONVERSION;
        public const byte EFFECT_STATUS_BAD_BIND = (byte)eEFFECTTYPE.TAUNT_ON;
    }
}
