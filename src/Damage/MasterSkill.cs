/*
 * Holds one master skill record for the damage code: shared fields such as element, species and
 * chain count, followed by the same set of effect parameters twice, suffixed 1 and 2, one set per
 * effect slot. The constants turn the shared effect and target type enums into bytes, so they can
 * be compared directly with the byte fields. The class carries no behavior beyond a constructor
 * that zeroes a few fields.
 */
using UnityEngine;
using LANRIVEX.Tables;

namespace Damage
{
    /// <summary>
    /// Marked with the parameterless attribute defined in NotConvertRubyAttribute.cs.
    /// </summary>
    [NotConvertRuby]
    internal class MasterSkill
    {
        /// <summary>
        /// Fields shared by both effect slots.
        /// </summary>
        public byte Element;
        public eSPECIES Species;
        public byte SubEffectCondition;
        public byte MarkCategory;
        public byte ChainNum;

        /// <summary>
        /// Left out of the constructor, so these start at 0 like every other numeric member.
        /// </summary>
        public byte Vector;
        public ushort VectorRatio;

        /** 効果種別（eEFFECTTYPEと同じ値） */
        public const byte EFFECT_STATUS_BAD_DIRECT_DAMAGE = (byte)eEFFECTTYPE.DIRECT_DAMAGE;
        public const byte EFFECT_STATUS_BAD_POISON = (byte)eEFFECTTYPE.POISON;
        /// <summary>
        /// Go by the enum member, not the constant's name: this constant holds BLEED.
        /// </summary>
        public const byte EFFECT_STATUS_BAD_FIRE = (byte)eEFFECTTYPE.BLEED;
        public const byte EFFECT_STATUS_BAD_SLEEP = (byte)eEFFECTTYPE.SLEEP_ON;
        public const byte EFFECT_STATUS_BAD_STUN = (byte)eEFFECTTYPE.STUN_ON;
        public const byte EFFECT_STATUS_BAD_BUFF_OFF_STATUS = (byte)eEFFECTTYPE.STATUS_BUFF_OFF;
        public const byte EFFECT_STATUS_BAD_BUFF_OFF_ELEMENT = (byte)eEFFECTTYPE.ELEMENT_BUFF_OFF;
        public const byte EFFECT_STATUS_BAD_BUFF_OFF_HOT = (byte)eEFFECTTYPE.HOT_OFF;
        public const byte EFFECT_STATUS_BAD_BUFF_ALL_OFF = (byte)eEFFECTTYPE.ALL_BUFF_OFF;
        public const byte EFFECT_STATUS_BAD_DEBUFF_OFF_STATUS = (byte)eEFFECTTYPE.STATUS_DEBUFF_OFF;
        public const byte EFFECT_STATUS_BAD_DEBUFF_OFF_ELEMENT = (byte)eEFFECTTYPE.ELEMENT_DEBUFF_OFF;
        public const byte EFFECT_STATUS_BAD_DEBUFF_OFF_DOT = (byte)eEFFECTTYPE.DOT_OFF;
        public const byte EFFECT_STATUS_BAD_DEBUFF_OFF_ABNORMAL = (byte)eEFFECTTYPE.ABNORMAL_OFF;
        public const byte EFFECT_STATUS_BAD_DEBUFF_ALL_OFF = (byte)eEFFECTTYPE.ALL_DEBUFF_OFF;
        public const byte EFFECT_STATUS_BUFF_PARTY_GUARD = (byte)eEFFECTTYPE.GUARD;
        public const byte EFFECT_STATUS_BUFF_RAID_GUARD = (byte)eEFFECTTYPE.RAIDGUARD;

        /** 対象種別（eTARGETTYPEと同じ値） */
        public const byte TARGET_TYPE_MYSELF = (byte)eTARGETTYPE.FRIEND_PARTY;
        public const byte TARGET_TYPE_FRIEND = (byte)eTARGETTYPE.FRIEND_RAID;
        public const byte TARGET_TYPE_ENEMY = (byte)eTARGETTYPE.ENEMY_PARTY;
        public const byte TARGET_TYPE_ENEMY2 = (byte)eTARGETTYPE.ENEMY_RAID;
        public const byte TARGET_TYPE_UNIT = (byte)eTARGETTYPE.UNIT;

        /** 対象サブ種別（サーバー定数 skill.target_sub_type） */
        public const byte TARGRT_SUB_TYPE_BOSS = 8;
        public const byte TARGRT_SUB_TYPE_ZAKO = 9;

        /** スキルフラグ */
        public const byte CANCLE = 1;
        public const byte MAGIC = 2;

        /// <summary>
        /// Sets only four fields to 0; all other members, including Species and every property,
        /// also start at their type defaults.
        /// </summary>
        public MasterSkill()
        {
            Element = 0;
            SubEffectCondition = 0;
            MarkCategory = 0;
            ChainNum = 0;
        }

        /** コスト */
        public byte Cost { get; set; }

        /** GrowparamID */
        public ushort GrowparamId { get; set; }

        /** EFFECT_TYPE */
        public byte EffectType1 { get; set; }

        /** POWER */
        public ushort Power1 { get; set; }

        /** TARGET_TYPE */
        public byte TargetType1 { get; set; }

        /** TARGET_SUBTYPE */
        public byte TargetSubType1 { get; set; }

        /** MAX_HIT */
        public byte MaxHit1 { get; set; }

        /** ACCURACY */
        public byte Accuracy1 { get; set; }

        /** CRITICAL_RATIO */
        public byte CriticalRatio1 { get; set; }

        /** CRITICAL_DAMAGE */
        public ushort CriticalDamageRatio1 { get; set; }

        /** ACTION_COUNT */
        public byte ActionCount1 { get; set; }

        /** ADDITIONAL_ACTION_PROBABILITY */
        public byte AdditionalActionProbability1 { get; set; }

        /** STATUS_DAMAGE_TYPE */
        public byte StatusDamageType1 { get; set; }

        /** STATUS_DAMAGE_PAR */
        public ushort StatusDamagePar1 { get; set; }

        /** DAMAGE_RATE */
        public ushort DamageRatio1 { get; set; }

        /** SKILL_FLAG */
        public byte SkillFlag1 { get; set; }

        /** EFFECT_TYPE */
        public byte EffectType2 { get; set; }

        /** POWER */
        public ushort Power2 { get; set; }

        /** TARGET_TYPE */
        public byte TargetType2 { get; set; }

        /** TARGET_SUBTYPE */
        public byte TargetSubType2 { get; set; }

        /** MAX_HIT */
        public byte MaxHit2 { get; set; }

        /** ACCURACY */
        public byte Accuracy2 { get; set; }

        /** CRITICAL_RATIO */
        public byte CriticalRatio2 { get; set; }

        /** CRITICAL_DAMAGE */
        public ushort CriticalDamageRatio2 { get; set; }

        /** ACTION_COUNT */
        public byte ActionCount2 { get; set; }

        /** ADDITIONAL_ACTION_PROBABILITY */
        public byte AdditionalActionProbability2 { get; set; }

        /** STATUS_DAMAGE_TYPE */
        public byte StatusDamageType2 { get; set; }

        /** STATUS_DAMAGE_PAR */
        public ushort StatusDamagePar2 { get; set; }

        /** DAMAGE_RATE */
        public ushort DamageRatio2 { get; set; }

        /** SKILL_FLAG */
        public byte SkillFlag2 { get; set; }
    }
}
