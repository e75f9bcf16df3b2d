using UnityEngine;
using LANRIVEX.Tables;

namespace Damage
{
    /// <summary>
    /// Marked so a converter that honours NotConvertRuby can skip this class.
    /// </summary>
    [NotConvertRuby]
    internal class MasterSkill
    {
        /// <summary>
        /// Fields 1 and 2 below describe the first and second effect of the skill, with the same
        /// column meanings.
        /// </summary>
        public byte Element;
        public eSPECIES Species;
        public byte SubEffectCondition;
        public byte MarkCategory;
        public byte ChainNum;

        public byte Vector;
        public ushort VectorRatio;

        /// <summary>
        /// Species, Vector, VectorRatio and all properties keep their type defaults; only these
        /// four are set, to the same zero.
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
