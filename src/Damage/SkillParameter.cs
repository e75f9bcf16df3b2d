/*
 * Carries one effect of a skill (element, species, effect type, power, targeting, rates) and
 * answers questions about it. Predicate methods classify the effect by comparing EffectType,
 * TargetType, TargetSubType, SkillFlag, Element or Speceis with master constants.
 * MarkCategoryForCorrection maps the battle-step categories onto the general attack, miracle and
 * defense categories. For effects that remove buffs or debuffs, TargetEffectTypes returns one of
 * the static tables declared first. ShieldBuff repackages the fields as a buff.
 */
using System.Collections.Generic;
using LANRIVEX.Tables;

namespace Damage
{
	/// <summary>
	/// スキル情報（DungeonSkillParameter）
	/// </summary>
	public class SkillParameter
	{
		/// <summary>
		///  ステータス補正耐性が解除されるステータスバフ
		/// </summary>
		private static readonly byte[] STATUS_BUFF_OFF = new byte[] {
			BuffAndDebuff.STATUS_BUFF_ATK_UP,
			BuffAndDebuff.STATUS_BUFF_DEF_UP,
			BuffAndDebuff.STATUS_BUFF_QUICK_UP,
			BuffAndDebuff.STATUS_BUFF_SKILLCT_UP,
			BuffAndDebuff.STATUS_BUFF_MIRACLE_UP,
			BuffAndDebuff.STATUS_BUFF_LUCKY_UP,
			BuffAndDebuff.STATUS_BUFF_NYAN_DMG_UP,
			BuffAndDebuff.STATUS_BUFF_NYAN_DEF_UP,
			BuffAndDebuff.STATUS_BUFF_C_ATK_UP
		};

		/// <summary>
		/// ステータス補正耐性が解除されるステータスバフ（属性バフ）
		/// </summary>
		private static readonly byte[] ELEMENT_BUFF_OFF = new byte[] {
			BuffAndDebuff.STATUS_BUFF_FIRE_UP,
			BuffAndDebuff.STATUS_BUFF_WATER_UP,
			BuffAndDebuff.STATUS_BUFF_WIND_UP,
			BuffAndDebuff.STATUS_BUFF_LIGHT_UP,
			BuffAndDebuff.STATUS_BUFF_DARK_UP
		};

		/// <summary>
		/// HOT
		/// </summary>
		private static readonly byte[] HOT_OFF = new byte[] {
			BuffAndDebuff.STATUS_HOT,
		};

		/// <summary>
		/// DOT
		/// </summary>
		private static readonly byte[] DOT_OFF = new byte[] {
			BuffAndDebuff.STATUS_DOT,
			BuffAndDebuff.STATUS_ZAKO_CHANGE_DMG_DOWN
		};

		/// <summary>
		///  状態異常
		/// </summary>
		private static readonly byte[] ABNORMAL_OFF = new byte[] {
			BuffAndDebuff.EFFECT_STATUS_BAD_POISON,
			BuffAndDebuff.EFFECT_STATUS_BAD_FIRE,
			BuffAndDebuff.EFFECT_STATUS_BAD_SLEEP,
			BuffAndDebuff.EFFECT_STATUS_BAD_STUN,
			BuffAndDebuff.EFFECT_STATUS_BAD_COUNTERPOISON,
			BuffAndDebuff.EFFECT_STATUS_BAD_BIND,
		};

		/// <summary>
		/// ステータス補正耐性が解除されるステータスデバフ
		/// </summary>
		private static readonly byte[] STATUS_DEBUFF_OFF = new byte[] {
			BuffAndDebuff.STATUS_DEBUFF_ATK_DOWN,
			BuffAndDebuff.STATUS_DEBUFF_DEF_DOWN,
			BuffAndDebuff.STATUS_DEBUFF_QUICK_DOWN,
			BuffAndDebuff.STATUS_DEBUFF_SKILLCT_DOWN,
			BuffAndDebuff.STATUS_DEBUFF_MIRACLE_DOWN,
			BuffAndDebuff.STATUS_DEBUFF_C_ATK_DOWN,
			BuffAndDebuff.STATUS_DEBUFF_ATK_DOWN_PER,
			BuffAndDebuff.STATUS_DEBUFF_DEF_DOWN_PER,
		};

		/// <summary>
		/// ステータス補正耐性が解除されるステータスデバフ（属性デバフ）
		/// </summary>
		private static readonly byte[] ELEMENT_DEBUFF_OFF = new byte[] {
			BuffAndDebuff.STATUS_DEBUFF_FIRE_DOWN,
			BuffAndDebuff.STATUS_DEBUFF_WATER_DOWN,
			BuffAndDebuff.STATUS_DEBUFF_WIND_DOWN,
			BuffAndDebuff.STATUS_DEBUFF_LIGHT_DOWN,
			BuffAndDebuff.STATUS_DEBUFF_DARK_DOWN
		};

        /// <summary>
        /// Union, in order, of DOT_OFF, ABNORMAL_OFF, STATUS_DEBUFF_OFF and ELEMENT_DEBUFF_OFF;
        /// editing one of those does not update this list.
        /// </summary>
        private static readonly byte[] ALL_DEBUFF_OFF = new byte[]
        {
            BuffAndDebuff.STATUS_DOT,
            BuffAndDebuff.STATUS_ZAKO_CHANGE_DMG_DOWN,
            BuffAndDebuff.EFFECT_STATUS_BAD_POISON,
            BuffAndDebuff.EFFECT_STATUS_BAD_FIRE,
            BuffAndDebuff.EFFECT_STATUS_BAD_SLEEP,
            BuffAndDebuff.EFFECT_STATUS_BAD_STUN,
            BuffAndDebuff.EFFECT_STATUS_BAD_COUNTERPOISON,
            BuffAndDebuff.EFFECT_STATUS_BAD_BIND,
            BuffAndDebuff.STATUS_DEBUFF_ATK_DOWN,
            BuffAndDebuff.STATUS_DEBUFF_DEF_DOWN,
            BuffAndDebuff.STATUS_DEBUFF_QUICK_DOWN,
            BuffAndDebuff.STATUS_DEBUFF_SKILLCT_DOWN,
            BuffAndDebuff.STATUS_DEBUFF_MIRACLE_DOWN,
            BuffAndDebuff.STATUS_DEBUFF_C_ATK_DOWN,
            BuffAndDebuff.STATUS_DEBUFF_ATK_DOWN_PER,
            BuffAndDebuff.STATUS_DEBUFF_DEF_DOWN_PER,
            BuffAndDebuff.STATUS_DEBUFF_FIRE_DOWN,
            BuffAndDebuff.STATUS_DEBUFF_WATER_DOWN,
            BuffAndDebuff.STATUS_DEBUFF_WIND_DOWN,
            BuffAndDebuff.STATUS_DEBUFF_LIGHT_DOWN,
            BuffAndDebuff.STATUS_DEBUFF_DARK_DOWN
        };

        /// <summary>
        /// Union of STATUS_BUFF_OFF, ELEMENT_BUFF_OFF and HOT_OFF, kept as its own copy.
        /// </summary>
        private static readonly byte[] ALL_BUFF_OFF = new byte[]
        {
            BuffAndDebuff.STATUS_BUFF_ATK_UP,
            BuffAndDebuff.STATUS_BUFF_DEF_UP,
            BuffAndDebuff.STATUS_BUFF_QUICK_UP,
            BuffAndDebuff.STATUS_BUFF_SKILLCT_UP,
            BuffAndDebuff.STATUS_BUFF_MIRACLE_UP,
            BuffAndDebuff.STATUS_BUFF_LUCKY_UP,
            BuffAndDebuff.STATUS_BUFF_NYAN_DMG_UP,
            BuffAndDebuff.STATUS_BUFF_NYAN_DEF_UP,
            BuffAndDebuff.STATUS_BUFF_C_ATK_UP,
            BuffAndDebuff.STATUS_BUFF_FIRE_UP,
            BuffAndDebuff.STATUS_BUFF_WATER_UP,
            BuffAndDebuff.STATUS_BUFF_WIND_UP,
            BuffAndDebuff.STATUS_BUFF_LIGHT_UP,
            BuffAndDebuff.STATUS_BUFF_DARK_UP,
            BuffAndDebuff.STATUS_HOT,
        };


		/// <summary>
		/// Returned for effect types without a removal table, so callers get an empty list rather
		/// than null.
		/// </summary>
		private static readonly byte[] EMPTY = new byte[0];
		
		/// <summary>
		/// 属性
		/// </summary>
		public byte Element { get; set; }

		/// <summary>
		/// 種族
		/// </summary>
		public eSPECIES Speceis { get; set; }
		
		/// <summary>
		/// マークカテゴリー
		/// </summary>
		public byte MarkCategory { get; set; }

		/// <summary>
		/// 効果タイプ
		/// </summary>
		public byte EffectType { get; set; }
		
		/// <summary>
		/// 破壊力
		/// </summary>
		public ushort Power { get; set; }

		/// <summary>
		/// 対象タイプ
		/// </summary>
		public byte TargetType { get; set; }

		/// <summary>
		/// 対象サブタイプ
		/// </summary>
		public byte TargetSubType { get; set; }

		/// <summary>
		/// 最大対象数
		/// </summary>
		public byte MaxHit { get; set; }
		
		/// <summary>
		/// 命中率
		/// </summary>
		public byte Accuracy { get; set; }

		/// <summary>
		/// クリティカル率
		/// </summary>
		public byte CriticalRatio { get; set; }

		/// <summary>
		/// クリティカルダメージ
		/// </summary>
		public ushort CriticalDamageRatio { get; set; }

		/// <summary>
		/// 行動回数（基本は１）
		/// </summary>
		public byte ActionCount { get; set; }

		/// <summary>
		/// 追加行動確率（基本は０）
		/// </summary>
		public byte AdditionalActionProbability { get; set; }


		/// <summary>
		/// ステータスダメージタイプ（ステータスダメージ発生有無※Debuffで発生するダメージ有無）
		/// </summary>
		public byte StatusDamageType { get; set; }

		/// <summary>
		/// ステータスダメージパラメーター（ステータスダメージ発生有無の割合）
		/// </summary>
		public ushort StatusDamagePar { get; set; }

		/// <summary>
		/// ダメージレシオ
		/// </summary>
		public ushort DamageRatio { get; set; }

		/// <summary>
		/// スキルフラグ
		/// </summary>
		public byte SkillFlag { get; set; }

		/// <summary>
		/// 射程
		/// </summary>
		public byte Vector { get; set; }

		/// <summary>
		/// レジスト
		/// </summary>
		public ushort VectorRatio { get; set; }

		/// <summary>
		/// 補正計算で使用する、バフ・デバフ・ダメカット共通のCategory
		/// </summary>
		public byte MarkCategoryForCorrection
		{
			get 
			{
				// 特殊対応 バトルステップ
				switch(MarkCategory)
				{
				// The three battle-step categories are mapped so that correction code handles them
				// like ordinary attack, miracle and defense marks.
				case MasterBuffAndDebuff.MARK_CATEGORY_BATTLE_STEP_ATTACK:return UnitParameter.CATEGORY_ATTACK;
				case MasterBuffAndDebuff.MARK_CATEGORY_BATTLE_STEP_MIRACLE:return UnitParameter.CATEGORY_MIRACLE;
				case MasterBuffAndDebuff.MARK_CATEGORY_BATTLE_STEP_DFFENCE:return UnitParameter.CATEGORY_DEFENSE;
				}
				
				// Every other category is used for correction unchanged.
				return MarkCategory;
			}
		}

		/// <summary>
		/// Each read builds a new BuffAndDebuffParameter, so changing the returned buff leaves this
		/// skill untouched; Power goes into Arg1 and AdditionalActionProbability into Arg2.
		/// </summary>
		public BuffAndDebuffParameter ShieldBuff {
			get{
				var buff = new BuffAndDebuffParameter(null);
				buff.EffectType = this.EffectType;
				buff.ActionCount = this.ActionCount;
				buff.Arg1 = this.Power;
				buff.Arg2 = this.AdditionalActionProbability;

				return buff;
			}
		}

		/// <summary>
		/// 回避不能な効果を有しているか
		/// </summary>
		public bool IsInvalidable ()
		{
			// Returns true for direct damage, poison, fire, sleep, stun, the buff-removal types,
			// every status and element debuff, removal of all buffs and the bare values listed,
			// and false otherwise. Mixing MasterSkill and BuffAndDebuff constants in one switch
			// compiles only while all their values stay distinct.
			switch (this.EffectType) {
			case MasterSkill.EFFECT_STATUS_BAD_DIRECT_DAMAGE:
			case MasterSkill.EFFECT_STATUS_BAD_POISON:
			case MasterSkill.EFFECT_STATUS_BAD_FIRE:

			case 60:
			case 61:
			case MasterSkill.EFFECT_STATUS_BAD_SLEEP:
			case MasterSkill.EFFECT_STATUS_BAD_STUN:
			case 64:
			case 65:
			case MasterSkill.EFFECT_STATUS_BAD_BUFF_OFF_STATUS:
			case MasterSkill.EFFECT_STATUS_BAD_BUFF_OFF_ELEMENT:
			case MasterSkill.EFFECT_STATUS_BAD_BUFF_OFF_HOT:

			case BuffAndDebuff.STATUS_DEBUFF_ATK_DOWN:
			case BuffAndDebuff.STATUS_DEBUFF_DEF_DOWN:
			case BuffAndDebuff.STATUS_DEBUFF_QUICK_DOWN:
			case BuffAndDebuff.STATUS_DEBUFF_SKILLCT_DOWN:
			case BuffAndDebuff.STATUS_DEBUFF_MIRACLE_DOWN:
			case BuffAndDebuff.STATUS_DEBUFF_C_ATK_DOWN:
			case BuffAndDebuff.STATUS_DEBUFF_ATK_DOWN_PER:
			case BuffAndDebuff.STATUS_DEBUFF_DEF_DOWN_PER:
			case BuffAndDebuff.STATUS_DEBUFF_FIRE_DOWN:
			case BuffAndDebuff.STATUS_DEBUFF_WATER_DOWN:
			case BuffAndDebuff.STATUS_DEBUFF_WIND_DOWN:
			case BuffAndDebuff.STATUS_DEBUFF_LIGHT_DOWN:
			case BuffAndDebuff.STATUS_DEBUFF_DARK_DOWN:

			case MasterSkill.EFFECT_STATUS_BAD_BUFF_ALL_OFF:
				return true;
			default:
				return false;
			}
		}


		/// <summary>
		/// 種族補正があるか
		/// </summary>
		/// <returns><c>true</c> if this instance is
		///  specis correction; otherwise, <c>false</c>.</returns>
		public bool IsSpeciesCorrection()
		{
			// Only SPACES_ALL means no species correction; every other value counts as having one.
			if ((byte)Speceis == UnitParameter.SPACES_ALL)
			{
				return false;
			}
			return true;
		}
		
		/// <summary>
		/// 属性補正があるか
		/// </summary>
		/// <returns><c>true</c> if this instance is element correction; otherwise, <c>false</c>.</returns>
		public bool IsElementCorrection()
		{
			// 属性値がオール(0)なら対象外
			if (this.Element == UnitParameter.ELEMENT_ALL)
			{
				// Both rules must hold: the element is not ELEMENT_ALL, and the effect is direct
				// damage, poison or fire; a fire-element sleep skill gives false.
				return false;
			}

			// 状態異常と直接ダメージ以外は対象外
			// 厳密には逆属性デバフも対象外だが、
			// 闇属性はそもそも逆属性デバフがないので無視
			switch (EffectType)
			{
			case MasterSkill.EFFECT_STATUS_BAD_DIRECT_DAMAGE:
			case MasterSkill.EFFECT_STATUS_BAD_POISON:
			case MasterSkill.EFFECT_STATUS_BAD_FIRE:
				return true;
			default:
				return false;
			}
		}
		
		/// <summary>
		/// 弱体補正があるか
		/// </summary>
		/// <returns><c>true</c> if this instance is weakness stat correction; otherwise, <c>false</c>.</returns>
		public bool IsWeaknessStatCorrection()
		{
			// Unlike IsElementCorrection, element is ignored here, so direct damage with
			// ELEMENT_ALL still returns true.
			switch (EffectType)
			{
			case MasterSkill.EFFECT_STATUS_BAD_DIRECT_DAMAGE:
			case MasterSkill.EFFECT_STATUS_BAD_POISON:
			case MasterSkill.EFFECT_STATUS_BAD_FIRE:
				return true;
			default:
				return false;
			}
		}

		/// <summary>
		/// ステータス補正があるか
		/// </summary>
		/// <returns><c>true</c> if this instance is status damage correction; otherwise, <c>false</c>.</returns>
		public bool IsStatusDamageCorrection()
		{
			// Only direct damage and poison count; fire, included by the two checks above, is left
			// out here.
			switch (EffectType)
			{
			case MasterSkill.EFFECT_STATUS_BAD_DIRECT_DAMAGE:
			case MasterSkill.EFFECT_STATUS_BAD_POISON:
				return true;
			default:
				return false;
			}
		}
		
		/// <summary>
		/// 直接ダメージ
		/// </summary>
		/// <returns></returns>
		public bool IsDirectDamage()
		{
			return (EffectType == MasterSkill.EFFECT_STATUS_BAD_DIRECT_DAMAGE);
		}

		/// <summary>
		/// パーティガード
		/// </summary>
		/// <returns></returns>
		public bool IsPartyGuard()
		{
			return (EffectType == MasterSkill.EFFECT_STATUS_BUFF_PARTY_GUARD);
		}

		/// <summary>
		/// レイドガード
		/// </summary>
		/// <returns></returns>
		public bool IsRaidGuard()
		{
			return (EffectType == MasterSkill.EFFECT_STATUS_BUFF_RAID_GUARD);
		}


		/// <summary>
		/// 睡眠
		/// </summary>
		/// <returns></returns> 
		public bool IsSleep()
		{
			return (EffectType == MasterSkill.EFFECT_STATUS_BAD_SLEEP);
		}

		/// <summary>
		/// スタン
		/// </summary>
		/// <returns></returns>
		public bool IsStun()
		{
			return (EffectType == MasterSkill.EFFECT_STATUS_BAD_STUN);
		}
		
		/// <summary>
		/// 射程指定があるか。
		/// </summary>
		/// <returns></returns>
		public bool IsVector()
		{
			// A Vector of 0 means no range is set; any nonzero value counts.
			return (Vector != 0);
		}
		
		/// <summary>
		/// 対象者-味方ならtrue
		/// </summary>
		/// <returns></returns>
		public bool IsFriend()
		{
			// 自分|味方
			return (TargetType == MasterSkill.TARGET_TYPE_MYSELF || TargetType == MasterSkill.TARGET_TYPE_FRIEND);
		}
		
		/// <summary>
		/// 対象者-敵ならtrue
		/// </summary>
		/// <returns></returns>
		public bool IsEnemy()
		{
			// 敵１|敵２
			return (TargetType == MasterSkill.TARGET_TYPE_ENEMY || 
			        TargetType == MasterSkill.TARGET_TYPE_ENEMY2);
		}

		/// <summary>
		/// 対象者-ユニットならtrue
		/// </summary>
		/// <returns></returns>
		public bool isUnit()
		{
			return (TargetType == MasterSkill.TARGET_TYPE_UNIT);
		}
		
		/// <summary>
		/// Boss
		/// </summary>
		/// <returns></returns>
		public bool IsBoss()
		{
			// The sub-type is compared exactly, so IsBoss and IsZako cannot both be true.
			return (TargetSubType == MasterSkill.TARGRT_SUB_TYPE_BOSS);
		}
		
		/// <summary>
		/// Zako
		/// </summary>
		/// <returns></returns>
		public bool IsZako()
		{
			return (TargetSubType == MasterSkill.TARGRT_SUB_TYPE_ZAKO);
		}
		
		/// <summary>
		/// キャンセル可
		/// </summary>
		/// <returns></returns>
		public bool IsCancelable()
		{
			// SkillFlag is compared by equality, so IsCancelable and IsMagic each hold only when
			// the flag equals that value exactly.
			return (SkillFlag == MasterSkill.CANCLE);
		}
		
		/// <summary>
		/// Magic
		/// </summary>
		/// <returns></returns>
		public bool IsMagic()
		{
			return (SkillFlag == MasterSkill.MAGIC);
		}
		

		/// <summary>
		/// 対象のエフェクトを解除するStatusリストを返す
		/// （マスタ属性値「対象エフェクト解除タイプ」から対象のStatusリストを作成して返します。）
		/// </summary>
		/// <returns></returns>
		public IList<byte> TargetEffectTypes()
		{
			// 対象エフェクト解除タイプ
			switch(EffectType)
			{
			// The shared static arrays are returned directly; through IList<byte>, Add and Remove
			// throw because arrays are fixed-size, and writing an element would change the table
			// for every skill.
			case MasterSkill.EFFECT_STATUS_BAD_BUFF_OFF_STATUS:
				return STATUS_BUFF_OFF;
			case MasterSkill.EFFECT_STATUS_BAD_BUFF_OFF_ELEMENT:
				return ELEMENT_BUFF_OFF;
			case MasterSkill.EFFECT_STATUS_BAD_BUFF_OFF_HOT:
				return HOT_OFF;
			case MasterSkill.EFFECT_STATUS_BAD_DEBUFF_OFF_DOT:
				return DOT_OFF;
			case MasterSkill.EFFECT_STATUS_BAD_DEBUFF_OFF_ABNORMAL:
				return ABNORMAL_OFF;
			case MasterSkill.EFFECT_STATUS_BAD_DEBUFF_OFF_STATUS:
				return STATUS_DEBUFF_OFF;
			case MasterSkill.EFFECT_STATUS_BAD_DEBUFF_OFF_ELEMENT:
				return ELEMENT_DEBUFF_OFF;
            case MasterSkill.EFFECT_STATUS_BAD_DEBUFF_ALL_OFF:
                return ALL_DEBUFF_OFF;
            case MasterSkill.EFFECT_STATUS_BAD_BUFF_ALL_OFF:
					return ALL_BUFF_OFF;

			default:
				// Effects that remove nothing, including damage and plain buffs, end here.
				return EMPTY;
			}
		}
	}
}
