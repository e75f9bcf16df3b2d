/*
 * Buff and DeBuff hold the same data for one timed effect: its effect type, a remaining action
 * count, two numeric arguments, a target flag and a cancelable flag. Each can be built empty or by
 * copying a Damage.BuffAndDebuffParameter, and ToString reduces it to "type,count". Consts maps
 * effect types to the master IDs of the log shown when an effect ends. Entries written as a base
 * type plus an offset cover neighbouring enum values that share one log ID. Because the dictionary
 * is filled by a collection initializer, a repeated key would throw when the class is first
 * touched.
 */
using System;
using UnityEngine;
using LANRIVEX;
using LANRIVEX.Tables;
using LANRIVEX.Units;
using System.Collections.Generic;

namespace LANRIVEX.Units {
	/// <summary>
	/// 自身へのバフ.
	/// </summary>
    public class Buff {
        public eEFFECTTYPE m_effecttype;
        /// <summary>
        /// Byte field, so the count ranges from 0 to 255. The parameter constructor fills it from
        /// ActionCount.
        /// </summary>
        public byte m_turn;
        public bool m_istarget;
        public bool m_cancelable;
        /// <summary>
        /// Meaning depends on m_effecttype, and the value is copied unchanged from Arg1 (likewise
        /// m_arg2 from Arg2).
        /// </summary>
        public uint m_arg1;
        public uint m_arg2;

        public Buff() {}

		/// <summary>
		/// Copies the shared parameter fields. The cast to eEFFECTTYPE does no range check, so an
		/// EffectType outside the enum is stored as an unnamed value.
		/// </summary>
		public Buff(Damage.BuffAndDebuffParameter data)
		{
			m_effecttype = (eEFFECTTYPE)data.EffectType;
			m_turn = data.ActionCount;
			m_arg1 = data.Arg1;
			m_arg2 = data.Arg2;
			// Always false after this constructor, whatever the parameter holds, so callers that
			// need it set must assign it afterwards.
			m_istarget = false;
			m_cancelable = data.Cancelable;
		}

		public override string ToString ()
		{
			string str = string.Empty;
			// An enum concatenated to a string gives its name, or its number when the value is
			// unnamed. For example, type CHA_ATTACKUP with m_turn 3 gives "CHA_ATTACKUP,3".
			str += m_effecttype + ",";
			str += m_turn;
			return str;
		}
	}

	/// <summary>
	/// 自身へのデバフ.
	/// </summary>
    public class DeBuff {
        public eEFFECTTYPE m_effecttype;
        public byte m_turn;
        public bool m_istarget;
        public bool m_cancelable;
        public uint m_arg1;
        public uint m_arg2;

        public DeBuff() {
        }

		/// <summary>
		/// Same copy rules as the Buff constructor, including m_istarget forced to false.
		/// </summary>
		public DeBuff(Damage.BuffAndDebuffParameter data)
		{
			m_effecttype = (eEFFECTTYPE)data.EffectType;
			m_turn = data.ActionCount;
			m_arg1 = data.Arg1;
			m_arg2 = data.Arg2;
			m_istarget = false;
			m_cancelable = data.Cancelable;
		}

        public override string ToString() {
            string str = string.Empty;
            str += m_effecttype + ",";
            str += m_turn;
            return str;
        }
	}

	/// <summary>
	/// ゲーム中で使う定数. eEFFECTTYPEの値
	/// </summary>
	public class Consts {

		//  効果終了ログのマップ。eEFFECTTYPEと、ログのマスターIDを結ぶ。
		public static Dictionary<eEFFECTTYPE, uint> m_effectofflogs = 
			new Dictionary<eEFFECTTYPE, uint>()
		{
			{ eEFFECTTYPE.CHA_KAIHUKUHANGEN, (uint)75612 },
			{ eEFFECTTYPE.CHA_KAIHUKUPWUP, (uint)75613 },
			//  # 不死
			{ eEFFECTTYPE.AVO_FUSI, (uint)75622 },
			{ eEFFECTTYPE.CHA_WAZASEAL, (uint)75573 },
			{ eEFFECTTYPE.CHA_SKILLNONE, (uint)75619 },

			{ eEFFECTTYPE.CHA_ATTACKUP + 0, (uint)75620 },
			{ eEFFECTTYPE.CHA_ATTACKUP + 1, (uint)75620 },
			{ eEFFECTTYPE.CHA_ATTACKUP + 2, (uint)75620 },
			{ eEFFECTTYPE.CHA_ATTACKUP + 3, (uint)75620 },
			{ eEFFECTTYPE.CHA_ATTACKUP + 4, (uint)75620 },
			{ eEFFECTTYPE.CHA_ATTACKUP + 5, (uint)75620 },
			{ eEFFECTTYPE.CHA_ATTACKUP + 6, (uint)75620 },
			{ eEFFECTTYPE.CHA_ATTACKUP + 7, (uint)75620 },
			{ eEFFECTTYPE.CHA_ATTACKUP + 8, (uint)75620 },
			{ eEFFECTTYPE.CHA_ATTACKUPSPECIAL, (uint)75620 },

			{ eEFFECTTYPE.CHA_ATTACKDOWN + 0, (uint)75621 },
			{ eEFFECTTYPE.CHA_ATTACKDOWN + 1, (uint)75621 },
			{ eEFFECTTYPE.CHA_ATTACKDOWN + 2, (uint)75621 },
			{ eEFFECTTYPE.CHA_ATTACKDOWN + 3, (uint)75621 },
			{ eEFFECTTYPE.CHA_ATTACKDOWN + 4, (uint)75621 },

			{ eEFFECTTYPE.CHA_DEFUP + 0, (uint)75617 },
			{ eEFFECTTYPE.CHA_DEFUP + 1, (uint)75617 },
			{ eEFFECTTYPE.CHA_DEFUP + 2, (uint)75617 },
			{ eEFFECTTYPE.CHA_DEFUP + 3, (uint)75617 },
			{ eEFFECTTYPE.CHA_DEFUP + 4, (uint)75617 },
			{ eEFFECTTYPE.CHA_DEFUP + 5, (uint)75617 },
			{ eEFFECTTYPE.CHA_DEFUP + 6, (uint)75617 },
			{ eEFFECTTYPE.CHA_DEFUP + 7, (uint)75617 },
			{ eEFFECTTYPE.CHA_DEFUP + 8, (uint)75617 },

			{ eEFFECTTYPE.CHA_DEFDOWN + 0, (uint)75618 },
			{ eEFFECTTYPE.CHA_DEFDOWN + 1, (uint)75618 },
			{ eEFFECTTYPE.CHA_DEFDOWN + 2, (uint)75618 },
			{ eEFFECTTYPE.CHA_DEFDOWN + 3, (uint)75618 },
			{ eEFFECTTYPE.CHA_DEFDOWN + 4, (uint)75618 },

			//  # 先制
			{ eEFFECTTYPE.CBT_SENSEI, (uint)75623 },
			//  # 後攻
			{ eEFFECTTYPE.CBT_KOUKOU, (uint)75624 },
			// ごまかしチャージ
			{ eEFFECTTYPE.CBT_GOMAKASIDAMAGE, (uint)75625 },
			// ごまかし
			{ eEFFECTTYPE.CBT_GOMAKASISKILL, (uint)75626 },
			// 瀕死願望
			{ eEFFECTTYPE.CHA_KNOCKOUTDAMAGEUP, (uint)75627 },
			// 毒殺技
			{ eEFFECTTYPE.CBT_DOKUSATUWAZA, (uint)75628 },
		};
	}
}
