/*
 * Turns one skill use reported by the server into nested command objects, built either from a raw
 * nested IList of boxed longs or from typed protocol objects. Command holds a main and a sub
 * CommandSkill; each CommandSkill holds one CommandSkillInfo per target, and each of those lists
 * CommandSkillDamageInfo hits that may carry shield entries. While building, Command looks the
 * skill up in Tables.Skill and counts hits per target in AttackNum. DotDamageInfo is a separate
 * flat record built from ProtocolDotAndHotDamage or a three-element list.
 */
using System.Collections;
using System.Collections.Generic;

using LANRIVEX.Protocol;
using LANRIVEX.Units;
using LANRIVEX.Tables;


namespace LANRIVEX.Task
{
	///コマンド用のシールドIDとタイプ
	public class CommandSkillShieldInfo
	{
		public uint m_damage;
		public eEFFECTTYPE m_effecttype;

		/// <summary>
		/// Expects [amount, effect type]; each element must be a boxed long, since unboxing
		/// straight to any other integer type throws InvalidCastException.
		/// </summary>
		public CommandSkillShieldInfo(IList data)
		{
			m_damage = (uint)(long)data[0];
			m_effecttype = (eEFFECTTYPE)(byte)(long)data[1];
		}

		public CommandSkillShieldInfo(ProtocolEffectDamageShield shield)
		{
			// The shield amount comes from the protocol's actionCount field, not from a damage
			// field.
			m_damage = shield.actionCount;
			m_effecttype = (eEFFECTTYPE)shield.effectType;
		}

		public override string ToString()
		{
			var buffer = string.Empty;
			buffer += m_damage + ",";
			buffer += m_effecttype;
			return buffer;
		}
	}
	///コマンド用のダメージ情報
	public class CommandSkillDamageInfo
	{
		public uint m_damage;
		public eEFFECTTYPE m_effecttype;
		public byte m_turn;
		public uint m_bossdamage;
		public List<CommandSkillShieldInfo> m_shieldinfo;

		/// <summary>
		/// Reads [damage, effect, turn, optional boss damage, shield list]. Index 3 is taken as
		/// boss damage only when it is a long, and count then moves to 4; otherwise boss damage is
		/// 0 and the shield list is read from index 3. Example: [120, 1, 2, 40, [[10, 3]]] gives
		/// boss damage 40 and one shield of 10, while [120, 1, 2, [[10, 3]]] gives boss damage 0
		/// and the same shield.
		/// </summary>
		public CommandSkillDamageInfo(IList skillinfo)
		{
			m_damage = (uint)(long)skillinfo[0];
			m_effecttype = (eEFFECTTYPE)(byte)(long)skillinfo[1];
			m_turn = (byte)(long)skillinfo[2];
            int count = 3;
            if (skillinfo[count] is long)
			{
                m_bossdamage = (uint)(long)skillinfo[count++];
			}
			else
			{
				m_bossdamage = 0;
			}

            m_shieldinfo = new List<CommandSkillShieldInfo>();
            foreach (IList data in (IList)skillinfo[count])
            {
			    m_shieldinfo.Add(new CommandSkillShieldInfo(data));
            }
		}
		public CommandSkillDamageInfo(ProtocolEffectDamage damage)
		{
			m_damage = damage.damage;
			m_effecttype = (eEFFECTTYPE)damage.effectType;
			// m_turn takes the protocol's actionCount.
			m_turn = damage.actionCount;
			m_bossdamage = damage.bossBodyDamage;

            m_shieldinfo = new List<CommandSkillShieldInfo>();
            foreach (var data in damage.shields)
			{
				m_shieldinfo.Add(new CommandSkillShieldInfo(data));
			}
		}

		public override string ToString()
		{
			var buffer = string.Empty;
			buffer += m_damage + ",";
			buffer += m_effecttype + ",";
			buffer += m_turn + ",";
			buffer += m_bossdamage + ",";
            foreach (var data in m_shieldinfo)
                buffer += data.ToString() + ",";

			return buffer;
		}
	}
	public class CommandSKillDamageInfoAndTarget
	{
		public byte npcid;
		public CommandSkillDamageInfo damage;
		public CommandSKillDamageInfoAndTarget(ProtocolLocalNpcIdAndEffectDamage protocol)
		{
			npcid = protocol.localNpcId;
			damage = new CommandSkillDamageInfo(protocol.damage);
		}
	}

	///スキルの情報
	public class CommandSkillInfo
	{
		public byte m_targetid;
		public List<CommandSkillDamageInfo> m_skilldamageinfos;

		/// <summary>
		/// Expects [target id, list of damage lists]; each inner list becomes one
		/// CommandSkillDamageInfo, kept in source order.
		/// </summary>
		public CommandSkillInfo(IList skillinfo)
		{
			m_targetid = (byte)(long)skillinfo[0];
			var skillinfos = (IList)skillinfo[1];
			m_skilldamageinfos = new List<CommandSkillDamageInfo>();
			foreach (IList data in skillinfos)
			{
				var commandskillinfo = new CommandSkillDamageInfo(data);
				m_skilldamageinfos.Add(commandskillinfo);
			}
		}
		public CommandSkillInfo(byte targetid, List<ProtocolEffectDamage> damages)
		{
			m_targetid = targetid;
			m_skilldamageinfos = new List<CommandSkillDamageInfo>();
			foreach (var damage in damages)
			{
				var commandskillinfo = new CommandSkillDamageInfo(damage);
				m_skilldamageinfos.Add(commandskillinfo);
			}
		}

		/// <summary>
		/// Prints the target id and a comma, then each damage entry wrapped in brackets with
		/// nothing between the brackets.
		/// </summary>
		public override string ToString()
		{
			var buffer = string.Empty;
			buffer += m_targetid + ",";
			foreach (var commandinfo in m_skilldamageinfos)
				buffer += "[" + commandinfo.ToString() + "]";

			return buffer;
		}
	}
	//スキルコマンドの情報
	public class CommandSkill
	{
		public List<CommandSkillInfo> m_skillinfos;

		public CommandSkill(IList skillinfos)
		{
			m_skillinfos = new List<CommandSkillInfo>();
			foreach (IList data in skillinfos)
			{
				var skillinfo = new CommandSkillInfo(data);
				m_skillinfos.Add(skillinfo);
			}
		}
		/// <summary>
		/// Creates one CommandSkillInfo per dictionary key, so each target appears once, in the
		/// dictionary's enumeration order.
		/// </summary>
		public CommandSkill(Dictionary<byte, List<ProtocolEffectDamage>> effectdamages)
		{
			m_skillinfos = new List<CommandSkillInfo>();
			foreach (var data in effectdamages)
			{
				var skillinfo = new CommandSkillInfo(data.Key, data.Value);
				m_skillinfos.Add(skillinfo);
			}
		}

		public override string ToString()
		{
			var buffer = string.Empty;
			foreach (var commandinfo in m_skillinfos)
				buffer += "[" + commandinfo.ToString() + "]";

			return buffer;
		}
	}
	///コマンド情報
	public class Command
	{
		public byte m_casterid;
		public ushort m_skillid;
		public List<CommandSkill> m_skill;
		public eLANETYPE m_lane;
		public bool m_tier;
		public bool m_isStunOrSleep;
		/// <summary>
		/// Hit count per target id, filled only by the constructors that take server data.
		/// </summary>
		public Dictionary<byte, int> AttackNum;

		public Command()
		{
			m_casterid = 0;
			m_skillid = 0;
			m_skill = new List<CommandSkill>();
			m_lane = eLANETYPE.NONE;
			m_tier = false;
            m_isStunOrSleep = false;
			AttackNum = new Dictionary<byte, int>();
		}

		/// <summary>
		/// Expects [caster id, skill id, main skill list, sub skill list]; m_skill[0] is the main
		/// part and m_skill[1] the sub part, and the AttackNum counting below relies on that order.
		/// </summary>
		public Command(IList command)
		{
			m_casterid = (byte)(long)command[0];
			m_skillid = (ushort)(long)command[1];
			m_skill = new List<CommandSkill>();
			m_skill.Add(new CommandSkill((IList)command[2]));
			m_skill.Add(new CommandSkill((IList)command[3]));
			m_tier = false;
			AttackNum = new Dictionary<byte, int>();
			var skill = new Tables.Skill(m_skillid);
			// Hits are counted only for caster ids below 10, and only for a part whose matching
			// effect_param entry is DIRECT_DAMAGE or VAPORIZE. Example: a main part listing target
			// 5 with two damage entries and target 5 again with one entry gives AttackNum[5] = 3;
			// a counted sub part adds its entries to the same key.
			if (m_casterid < 10)
			{
				if (skill.effect_param[0].effect_type == eEFFECTTYPE.DIRECT_DAMAGE || skill.effect_param[0].effect_type == eEFFECTTYPE.VAPORIZE)
				{
					foreach (var commandskillinfo in m_skill[0].m_skillinfos)
					{
						// A target seen for the first time starts at 0 so the += below never reads
						// a missing key.
						if (!AttackNum.ContainsKey(commandskillinfo.m_targetid))
							AttackNum.Add(commandskillinfo.m_targetid, 0);
						AttackNum[commandskillinfo.m_targetid] += commandskillinfo.m_skilldamageinfos.Count;
					}
				}
			}
			if (m_casterid < 10)
			{
				if (skill.effect_param[1].effect_type == eEFFECTTYPE.DIRECT_DAMAGE || skill.effect_param[1].effect_type == eEFFECTTYPE.VAPORIZE)
				{
					foreach (var commandskillinfo in m_skill[1].m_skillinfos)
					{
						if (!AttackNum.ContainsKey(commandskillinfo.m_targetid))
							AttackNum.Add(commandskillinfo.m_targetid, 0);
						AttackNum[commandskillinfo.m_targetid] += commandskillinfo.m_skilldamageinfos.Count;
					}
				}
			}
		}
		public Command(ProtocolSkillDamage damage)
		{
			// Same layout as the IList constructor, with mains as m_skill[0] and subs as
			// m_skill[1].
			m_casterid = damage.casterLocalNpcId;
			m_skillid = damage.masterSkillId;
			m_skill = new List<CommandSkill>();
			m_skill.Add(new CommandSkill(damage.mains));
			m_skill.Add(new CommandSkill(damage.subs));
			m_tier = false;
			AttackNum = new Dictionary<byte, int>();
			var skill = new Tables.Skill(m_skillid);
			// Same per-target hit counting as the IList constructor.
			if (m_casterid < 10)
			{
				if (skill.effect_param[0].effect_type == eEFFECTTYPE.DIRECT_DAMAGE || skill.effect_param[0].effect_type == eEFFECTTYPE.VAPORIZE)
				{
					foreach (var commandskillinfo in m_skill[0].m_skillinfos)
					{
						if (!AttackNum.ContainsKey(commandskillinfo.m_targetid))
							AttackNum.Add(commandskillinfo.m_targetid, 0);
						AttackNum[commandskillinfo.m_targetid] += commandskillinfo.m_skilldamageinfos.Count;
					}
				}
			}
			if (m_casterid < 10)
			{
				if (skill.effect_param[1].effect_type == eEFFECTTYPE.DIRECT_DAMAGE || skill.effect_param[1].effect_type == eEFFECTTYPE.VAPORIZE)
				{
					foreach (var commandskillinfo in m_skill[1].m_skillinfos)
					{
						if (!AttackNum.ContainsKey(commandskillinfo.m_targetid))
							AttackNum.Add(commandskillinfo.m_targetid, 0);
						AttackNum[commandskillinfo.m_targetid] += commandskillinfo.m_skilldamageinfos.Count;
					}
				}
			}

            // 気絶か睡眠状態をセットする
            foreach (var attack in m_skill[0].m_skillinfos)
            {
                foreach (var damage_info in attack.m_skilldamageinfos)
                {
                    if (damage_info.m_effecttype == eEFFECTTYPE.STUN_OR_SLEEP)
                    {
                        m_isStunOrSleep = true;
                        break;
                    }
                }
            }
        }

		/// <summary>
		/// Lists caster, skill, lane and tier, then each AttackNum pair and the main and sub parts,
		/// each in brackets.
		/// </summary>
		public override string ToString()
		{
			var buffer = string.Empty;
			buffer += m_casterid + ",";
			buffer += m_skillid + ",";
			buffer += m_lane + ",";
			buffer += m_tier + ",";
			foreach (var commandinfo in AttackNum)
				buffer += "[" + commandinfo.Key + "," + commandinfo.Value + "]";
			foreach (var skilltype in m_skill)
				buffer += "[" + skilltype.ToString() + "]";

			return buffer;
		}
	}
	public class DotDamageInfo
	{
		public uint m_damage;
		public eEFFECTTYPE m_effecttype;
		public uint m_bossdamage;

		/// <summary>
		/// Expects [damage, effect type, boss damage], each a boxed long; unlike
		/// CommandSkillDamageInfo, boss damage is always present here.
		/// </summary>
		public DotDamageInfo(IList skillinfo)
		{
			m_damage = (uint)(long)skillinfo[0];
			m_effecttype = (eEFFECTTYPE)(byte)(long)skillinfo[1];
			m_bossdamage = (uint)(long)skillinfo[2];
		}
		public DotDamageInfo(ProtocolDotAndHotDamage damage)
		{
			m_damage = damage.damage;
			m_effecttype = (eEFFECTTYPE)damage.effectType;
			m_bossdamage = damage.bossBodyDamage;
		}

		public override string ToString()
		{
			var buffer = string.Empty;
			buffer += m_damage + ",";
			buffer += m_effecttype + ",";
			buffer += m_bossdamage;

			return buffer;
		}
	}
}
