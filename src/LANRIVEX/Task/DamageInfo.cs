/*
 * Turns one turn's battle result from the server into per-caster player commands, boss and minion
 * (zako) attacks, counters, damage/heal-over-time, guards and shields. The data comes either as a
 * loose IDictionary with string keys parsed to bytes, or as a typed ProtocolDamageInfo. Both full
 * constructors end by reordering boss commands into m_bossCommands and zako commands into
 * m_zakoCommands. That order depends on lanes read from the stage units in G.g_stageTask, so the
 * stage's units must already exist when a DamageInfo is built. The one-argument constructor fills
 * only the tier skill and the shield data. ToString gives a text dump for logging.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using LANRIVEX.Units;
using LANRIVEX.Tables;
using LANRIVEX.Protocol;
using LANRIVEX.Controller;

namespace LANRIVEX.Task
{
	public class DamageInfo
	{
		/// <summary>
		/// Player commands grouped by the byte key they arrived under, in arrival order. Only the
		/// lists under key 8 feed the attack counts and the three-hit caster list.
		/// </summary>
		public Dictionary<byte,List<Command>> m_commands = new Dictionary<byte, List<Command>>();

		/// <summary>
		/// Per-key sums of Command.AttackNum over key-8 commands; for example, AttackNum {3:2} then
		/// {3:1} give {3:3}. It is assigned only in the two full constructors and stays null after
		/// the one-argument constructor.
		/// </summary>
		public Dictionary<byte,int> PlayerDamageNums;

		/// <summary>
		/// Gets the caster id of every key-8 command whenever the three-hit combo data is
		/// non-empty, once per command, so one caster can appear several times.
		/// </summary>
		public List<byte> m_privavanCasters = new List<byte>();

		/// <summary>
		/// Filled only by the typed full constructor, keyed as in protocol.privavanCombo.
		/// </summary>
		public Dictionary<byte,PrivavanDamage> m_privavanDamage = new Dictionary<byte, PrivavanDamage>();

		/// <summary>
		/// Charge and tier default to empty Commands, so ToString and readers still have an object
		/// when the payload has neither.
		/// </summary>
		public Command m_chargeSkillInfo = new Command();
		public Command m_tierSkillInfo = new Command();

		/// <summary>
		/// Both full constructors put all counter commands under key 8, so this holds at most that
		/// one entry.
		/// </summary>
		public Dictionary<byte,Queue<Command>> m_bossCounter = new Dictionary<byte, Queue<Command>>();

		/// <summary>
		/// At most one boss command per lane, as received. BossAttackCommandSort copies the lanes
		/// it chooses into m_bossCommands in attack order.
		/// </summary>
		private Dictionary<eLANETYPE,Command> m_bossCommandsTmp = new Dictionary<eLANETYPE, Command>();
		public Queue<Command> m_bossCommands = new Queue<Command>();
		/// <summary>
		/// Stays 0 unless the payload's cancel value is nonzero, in which case it becomes 8.
		/// </summary>
		public byte m_cancelPoint =0;

		public DotAndHotInfo m_dotAndHotInfo;

		public Dictionary<eGUARDCODE,List<GuardSkillInfo>> m_guardInfo = new Dictionary<eGUARDCODE, List<GuardSkillInfo>>();

		public ShieldEndInfo m_shieldEndInfo;
		public List<ShieldBase> m_shields = new List<ShieldBase>();

		/// <summary>
		/// One queue of zako commands per lane, as received. ZakoAttackCommandSort turns it into
		/// m_zakoCommands, a queue of per-lane queues in attack order.
		/// </summary>
		private Dictionary<eLANETYPE,Queue<Command>> m_zakoCommandsTmp = new Dictionary<eLANETYPE, Queue<Command>>();
		public Queue<Queue<Command>> m_zakoCommands = new Queue<Queue<Command>>();

		/// <summary>
		/// Set only by the typed full constructor.
		/// </summary>
		public uint m_FaintDamage;

		/// <summary>
		/// Reads "commands", "boss", "cancel", "boss_counter", "dot_and_hot", "guard" and
		/// "shield_end" without checking for them. Only "shield" and "zako" are optional and are
		/// tested with Contains.
		/// </summary>
		public DamageInfo(IDictionary damageinfo,Dictionary<byte,Controller.PlayerSkill> selectSkills)
		{

			// Keys under "commands" are numeric strings; byte.Parse throws on anything that is not
			// a number from 0 to 255.
			IDictionary commands = (IDictionary)( damageinfo["commands"]);

			PlayerDamageNums = new Dictionary<byte, int>();

			foreach(var key in commands.Keys)
			{
				List<Command> pcommands = new List<Command>();

				foreach(IList commandData in (IList)(commands[key]))
				{
					Command com = new Command(commandData);
					if(byte.Parse((string)key) == 8)
					{
						//攻撃回数数える
						foreach(KeyValuePair<byte,int> kvp in com.AttackNum)
						{
							if(!PlayerDamageNums.ContainsKey(kvp.Key))
							{
								PlayerDamageNums.Add(kvp.Key,0);
							}

							PlayerDamageNums[kvp.Key]+=kvp.Value;
						}
					}


					// selectSkills is indexed by caster id with no check, so it must hold every
					// caster that has a PlayerModel, or the indexer throws.
					PlayerModel pm = G.g_stageTask.GetPlayerModel (com.m_casterid);
					if (pm != null) {
							pm.m_NowSkill = selectSkills [com.m_casterid];
							UnityEngine.Debug.Log ("---- now skill:" + pm.m_NowSkill.m_skillid + ","
								+ pm.m_NowSkill.m_itemid + ","
								+ pm.m_NowSkill.m_evolutionStage + ","
								+ pm.m_NowSkill.m_skilllv);
					}	 
					pcommands.Add(com);
				}

				m_commands.Add(byte.Parse((string)key),pcommands);
			}

			foreach(KeyValuePair<byte,List<Command>> tp in m_commands)
			{
				TriLogger.Log("commands:" + tp.Key + ",");
				foreach(Command c in tp.Value)
				{
					TriLogger.Log (c.ToString()+",");
				}
			}

			IDictionary boss = (IDictionary)( damageinfo["boss"]);

			foreach(var key in boss.Keys)
			{
				// "charge" and "tier" are named entries; every other key is taken as a lane
				// number, and its single command goes into m_bossCommandsTmp.
				switch((string)key)
				{
					case "charge":
						m_chargeSkillInfo = new Command((IList)boss["charge"]);
TriLogger.Log("charge:" + m_chargeSkillInfo.ToString());
						break;
					case "tier":
						m_tierSkillInfo = new Command((IList)boss["tier"]);
						// m_tier marks this command as the tier attack; the charge command does
						// not get it.
						m_tierSkillInfo.m_tier = true;
						TriLogger.Log("tier:" + m_tierSkillInfo.ToString());
						break;
					default:
						m_bossCommandsTmp.Add((eLANETYPE)byte.Parse((string)key),new Command((IList)boss[key]));
						break;
				}
			}

			foreach(KeyValuePair<eLANETYPE,Command> kvp in m_bossCommandsTmp)
			{TriLogger.Log("boss:" + kvp.Key+ ","+ kvp.Value.ToString());}

			// The value is unboxed as long before it is narrowed to byte, so the boxed value must
			// be a long or the cast throws.
			if((byte)(long)damageinfo["cancel"] != 0)
				{m_cancelPoint = 8;}
			TriLogger.Log("cancel point:"+ m_cancelPoint);


			IDictionary bossCounter = (IDictionary)( damageinfo["boss_counter"]);
			foreach(var key in bossCounter.Keys)
			{
				// Each key's list is appended to the same queue, so counters from all keys end up
				// behind one another in key enumeration order.
				Queue<Command> counterQueue = m_bossCounter.ContainsKey(8) ? m_bossCounter[8] : new Queue<Command>();
				foreach(IList commandData in (IList)(bossCounter[key]))
				{
					counterQueue.Enqueue(new Command(commandData));
				}
				// Counters of every key are queued under key 8, the key the raid attack phase reads.
				m_bossCounter[8] = counterQueue;

			}

			m_dotAndHotInfo = new DotAndHotInfo((IDictionary)(damageinfo["dot_and_hot"]));

			IDictionary guardInfo = (IDictionary)(damageinfo["guard"]);

			foreach(var key in guardInfo.Keys)
			{
				List<GuardSkillInfo> guards = new List<GuardSkillInfo>();
				foreach(IList guarddata in (IList)(guardInfo[key]))
				{
					guards.Add(new GuardSkillInfo(guarddata));
				}
				m_guardInfo.Add((eGUARDCODE)byte.Parse((string)key),guards);
			}

			m_shieldEndInfo = new ShieldEndInfo((IDictionary)(damageinfo["shield_end"]));
			TriLogger.Log("ShieldEndInfo:"+m_shieldEndInfo.ToString());

			// Each shield id maps to effect-type keys, and each of the four known effect types
			// builds its own ShieldBase subclass from that entry's list.
			if(damageinfo.Contains("shield")){

				IDictionary shield = (IDictionary)(damageinfo["shield"]);
				foreach (var key in shield.Keys) {
					byte id = byte.Parse((string)key);
					ShieldBase sh = null;
					IDictionary shieldCommands = (IDictionary)(shield [key]);
					foreach (var shield_key in shieldCommands.Keys) {

						eEFFECTTYPE type = (eEFFECTTYPE)byte.Parse ((string)shield_key);
						switch (type) {
						case eEFFECTTYPE.SHIELD_REBIRTH:
							sh = new RebirthShield (id, (IList)shieldCommands [shield_key]);
							break;
						case eEFFECTTYPE.SHIELD_STUN:
							sh = new StunShield (id, (IList)shieldCommands [shield_key]);
							break;
						case eEFFECTTYPE.SHIELD_HEAL:
							sh = new HealShield (id, (IList)shieldCommands [shield_key]);
							break;
						case eEFFECTTYPE.SHIELD_COUNTER:
							sh = new CounterShield (id, (IList)shieldCommands [shield_key]);
							break;

						}
						m_shields.Add (sh);

					}


				}
			}

			if(damageinfo.Contains("zako")){

				IDictionary zako = (IDictionary)(damageinfo["zako"]);

				foreach(var key in zako.Keys)
				{
					Queue<Command> zakocommand = new Queue<Command>();

					IList zakocommands = (IList)(zako[key]);

					foreach(IList zakocList  in zakocommands)
					{
						Command zc = new Command(zakocList);
						// Each command is stamped with the lane of the key it came under before it
						// is queued.
						zc.m_lane = (eLANETYPE)byte.Parse((string)key);

						zakocommand.Enqueue(zc);
					}

					m_zakoCommandsTmp.Add((eLANETYPE)byte.Parse((string)key),zakocommand);
				}

				// str is never reset inside the loop, so each logged line also repeats every lane
				// logged before it.
				string str = "zako:";
				foreach(KeyValuePair<eLANETYPE,Queue<Command>> zp in m_zakoCommandsTmp)
				{	str+= zp.Key + ",[";
					foreach(Command z in zp.Value)
					{
						str+=z.ToString()+",";
					}	
					str+="]";
					TriLogger.Log (str);
				}


			}


			// This path always sorts boss commands with the ALL pattern and zako commands as if
			// the lane were CENTER.
			BossAttackCommandSort(eTARGETPATTERN.ALL);
			ZakoAttackCommandSort (eLANETYPE.CENTER);




		}

		/// <summary>
		/// selectCommands is keyed by lane, not by caster. A caster's current skill is replaced
		/// only when its controller's user lane has an entry.
		/// </summary>
		public DamageInfo(ProtocolDamageInfo protocol, Dictionary<eLANETYPE, ProtocolSkill> selectCommands,eTARGETPATTERN pattern)
		{
			PlayerDamageNums = new Dictionary<byte, int>();

			foreach(KeyValuePair<byte, List<ProtocolSkillDamage>> kvp in protocol.commands)
			{
				List<Command> pcommands = new List<Command>();

				foreach(ProtocolSkillDamage commandData in kvp.Value)
				{
					Command com = new Command(commandData);
					if(kvp.Key == 8)
					{
						//攻撃回数数える
						foreach(KeyValuePair<byte,int> inkvp in com.AttackNum)
						{
							if(!PlayerDamageNums.ContainsKey(inkvp.Key))
							{
								PlayerDamageNums.Add(inkvp.Key,0);
							}

							PlayerDamageNums[inkvp.Key]+=inkvp.Value;
						}

						//三連撃チェック
						if(protocol.privavanCombo.Count>0)
						{
							m_privavanCasters.Add(com.m_casterid);
						}
					}


					PlayerController m_userPlayerController = G.g_stageTask.GetPlayerController(com.m_casterid);
					if(m_userPlayerController != null){
						if (selectCommands.ContainsKey (m_userPlayerController.userinfo.lane)) {
							// characters is indexed by the caster id, and a new PlayerSkill is
							// built from the selection for the user's lane.
							m_userPlayerController.characters [com.m_casterid].m_NowSkill = new Controller.PlayerSkill (selectCommands [m_userPlayerController.userinfo.lane].masterSkillId,
								selectCommands [m_userPlayerController.userinfo.lane].masterItemId,
								selectCommands [m_userPlayerController.userinfo.lane].itemLevel,
								selectCommands [m_userPlayerController.userinfo.lane].evolutionStage,
								selectCommands [m_userPlayerController.userinfo.lane].skillLevel);

							UnityEngine.Debug.Log ("---- now skill:" + m_userPlayerController.characters [com.m_casterid].m_NowSkill.m_skillid + ","
								+ m_userPlayerController.characters [com.m_casterid].m_NowSkill.m_itemid + ","
								+ m_userPlayerController.characters [com.m_casterid].m_NowSkill.m_evolutionStage + ","
								+ m_userPlayerController.characters [com.m_casterid].m_NowSkill.m_skilllv);

						}
					}


					pcommands.Add(com);
				}

				m_commands.Add(kvp.Key,pcommands);
			}

			//三連撃データ
			if(protocol.privavanCombo.Count>0)
			{
				foreach(KeyValuePair<byte,ProtocolEffectDamage> kvp in protocol.privavanCombo)
				{
					m_privavanDamage.Add(kvp.Key,new PrivavanDamage(kvp.Value));
				}
			}

			foreach(KeyValuePair<byte,List<Command>> tp in m_commands)
			{
				TriLogger.Log("commands:" + tp.Key + ",");
				foreach(Command c in tp.Value)
				{
					TriLogger.Log (c.ToString()+",");
				}
			}

			foreach(KeyValuePair<byte,PrivavanDamage> kvp in m_privavanDamage)
			{
				TriLogger.Log("privavan:" + kvp.Key+","+kvp.Value.ToString());
			}

			foreach(KeyValuePair<byte, ProtocolSkillDamage> kvp in protocol.bossCommands)
			{
				// The byte key is cast straight to eLANETYPE.
				m_bossCommandsTmp.Add((eLANETYPE)kvp.Key,new Command(kvp.Value));
			}

			// When either field is null, the charge and tier commands keep their empty defaults.
			if(protocol.bossChargeCommand != null)
			{
				m_chargeSkillInfo = new Command(protocol.bossChargeCommand);
			}
			if(protocol.bossTierCommand != null)
			{
				m_tierSkillInfo = new Command(protocol.bossTierCommand);
				m_tierSkillInfo.m_tier = true;
			}

			foreach(KeyValuePair<eLANETYPE,Command> kvp in m_bossCommandsTmp)
			{TriLogger.Log("boss:" + kvp.Key+ ","+ kvp.Value.ToString());}

			if(protocol.cancel != 0)
			   {m_cancelPoint = 8;}
			TriLogger.Log("cancel point:"+ m_cancelPoint);

			foreach(KeyValuePair<byte, List<ProtocolSkillDamage>> kvp in protocol.bossCounterCommands)
			{
				// Same merge as the dictionary path: every key's counters join one queue under key
				// 8.
				Queue<Command> counterQueue = m_bossCounter.ContainsKey(8) ? m_bossCounter[8] : new Queue<Command>();
				foreach(ProtocolSkillDamage commandData in kvp.Value)
				{
					counterQueue.Enqueue(new Command(commandData));
				}
				// Here too every key's counters join the queue under key 8.
				m_bossCounter[8] = counterQueue;
			}

			m_dotAndHotInfo = new DotAndHotInfo(protocol.dotAndHotDamages);

			foreach(KeyValuePair<byte,List<ProtocolGuardDamage>> vp in protocol.guardDamages)
			{
				List<GuardSkillInfo> guards = new List<GuardSkillInfo>();
				foreach(ProtocolGuardDamage guarddata in vp.Value)
				{
					guards.Add(new GuardSkillInfo(guarddata));
				}
				m_guardInfo.Add((eGUARDCODE)vp.Key,guards);
			}

			m_shieldEndInfo = new ShieldEndInfo(protocol.shieldEnds);
			TriLogger.Log("ShieldEndInfo:"+m_shieldEndInfo.ToString());

			// Shields are appended by type in a fixed order (counter, heal, rebirth, stun), not in
			// the order the ids arrived.
			foreach (KeyValuePair<byte, List<ProtocolShieldCounter>> kvp in protocol.shieldCounters) {
				m_shields.Add(new CounterShield(kvp.Key,kvp.Value));
			}

			foreach (KeyValuePair<byte, List<ProtocolShieldHeal>> kvp in protocol.shieldHeals) {
				m_shields.Add(new HealShield(kvp.Key,kvp.Value));
			}

			foreach (KeyValuePair<byte, List<ProtocolShieldRebirth>> kvp in protocol.shieldRebirths) {
				m_shields.Add(new RebirthShield(kvp.Key,kvp.Value));
			}

			foreach (KeyValuePair<byte, List<ProtocolShieldStun>> kvp in protocol.shieldStuns) {
				m_shields.Add(new StunShield(kvp.Key,kvp.Value));
			}

			foreach(KeyValuePair<byte, List<ProtocolSkillDamage>> kvp in protocol.zakoCommands)
			{
				Queue<Command> zakoQueue = new Queue<Command>();

				foreach(ProtocolSkillDamage commandData in kvp.Value)
				{
					zakoQueue.Enqueue(new Command(commandData));
				}
				m_zakoCommandsTmp.Add((eLANETYPE)kvp.Key,zakoQueue);
			}

			string str = "zako:";
			foreach(KeyValuePair<eLANETYPE,Queue<Command>> zp in m_zakoCommandsTmp)
			{	str+= zp.Key + ",[";
				foreach(Command z in zp.Value)
				{
					str+=z.ToString()+",";
				}	
				str+="]";
				TriLogger.Log (str);
			}


			BossAttackCommandSort(pattern);
			// Zako order comes from the lane of m_units[100], which must be present.
			ZakoAttackCommandSort (G.g_stageTask.m_units[100].Lane);

			//常時発動ダメージ
			m_FaintDamage = protocol.faintDamage;
		}

		/// <summary>
		/// Builds only the tier skill, the shield end info and the shields. m_commands, the boss,
		/// zako and guard collections stay empty, and PlayerDamageNums and m_dotAndHotInfo stay
		/// null.
		/// </summary>
		public DamageInfo(ProtocolDamageInfo protocol)
		{
			m_tierSkillInfo = new Command();
			if(protocol.bossTierCommand != null)
			{
				m_tierSkillInfo = new Command(protocol.bossTierCommand);
				m_tierSkillInfo.m_tier = true;
			}

			m_shieldEndInfo = new ShieldEndInfo(protocol.shieldEnds);
			TriLogger.Log("ShieldEndInfo:"+m_shieldEndInfo.ToString());

			foreach (KeyValuePair<byte, List<ProtocolShieldCounter>> kvp in protocol.shieldCounters) {
				m_shields.Add(new CounterShield(kvp.Key,kvp.Value));
			}

			foreach (KeyValuePair<byte, List<ProtocolShieldHeal>> kvp in protocol.shieldHeals) {
				m_shields.Add(new HealShield(kvp.Key,kvp.Value));
			}

			foreach (KeyValuePair<byte, List<ProtocolShieldRebirth>> kvp in protocol.shieldRebirths) {
				m_shields.Add(new RebirthShield(kvp.Key,kvp.Value));
			}

			foreach (KeyValuePair<byte, List<ProtocolShieldStun>> kvp in protocol.shieldStuns) {
				m_shields.Add(new StunShield(kvp.Key,kvp.Value));
			}
		}



		//ボスの順番を整理
		private void BossCommandPickup(eLANETYPE lane)
		{
			// A lane with no boss command is skipped without error. The command found is stamped
			// with its lane before it is queued.
			if(m_bossCommandsTmp.ContainsKey(lane))
			{
				m_bossCommandsTmp [lane].m_lane = lane;
				m_bossCommands.Enqueue(m_bossCommandsTmp[lane]);
			}
		}

		/// <summary>
		/// The main target's lane turns the pattern's lanes. With target CENTER the lanes are used
		/// as named. With LEFT, CENTER→LEFT, LEFT→RIGHT and RIGHT→CENTER. With RIGHT, CENTER→RIGHT,
		/// LEFT→CENTER and RIGHT→LEFT. For example, target LEFT with CENTER_RIGHT queues LEFT then
		/// CENTER. Pattern or lane values not listed queue nothing.
		/// </summary>
		private void BossAttackCommandSort(eTARGETPATTERN pattern)
		{
			if (m_bossCommandsTmp.Count <= 0)
			{ return;}

			eLANETYPE targetused;

			// Needs m_units to hold an entry for m_mainTarget.
			targetused = G.g_stageTask.m_units [G.g_stageTask.m_mainTarget].Lane;


			switch (targetused)
			{
		//CENTER
			case eLANETYPE.CENTER:
				switch (pattern)
				{
					case eTARGETPATTERN.CENTER:         //中央固定
					case eTARGETPATTERN.RANDOM:         //ランダム
						BossCommandPickup (eLANETYPE.CENTER);
						break;

					case eTARGETPATTERN.LEFT:           //左固定
						BossCommandPickup (eLANETYPE.LEFT);
						break;

					case eTARGETPATTERN.CENTER_LEFT:    //真ん中固定→左
						BossCommandPickup (eLANETYPE.CENTER);
						BossCommandPickup (eLANETYPE.LEFT);
						break;

					case eTARGETPATTERN.RIGHT:          //右固定
						BossCommandPickup (eLANETYPE.RIGHT);
						break;

					case eTARGETPATTERN.CENTER_RIGHT:   //真ん中固定→右
						BossCommandPickup (eLANETYPE.CENTER);
						BossCommandPickup (eLANETYPE.RIGHT);
						break;

					case eTARGETPATTERN.LEFT_RIGHT:     //左→右
						BossCommandPickup (eLANETYPE.LEFT);
						BossCommandPickup (eLANETYPE.RIGHT);
						break;

					case eTARGETPATTERN.ALL:
					case eTARGETPATTERN.NOMOVE_ALL:
					case eTARGETPATTERN.ALL_RANDOM:
						BossCommandPickup (eLANETYPE.CENTER);
						BossCommandPickup (eLANETYPE.RIGHT);
						BossCommandPickup (eLANETYPE.LEFT);
						break;
				}
				break;

		//LEFT
			case eLANETYPE.LEFT:
				switch (pattern)
				{
					case eTARGETPATTERN.CENTER:
					case eTARGETPATTERN.RANDOM:         //ランダム
						BossCommandPickup (eLANETYPE.LEFT);
						break;

					case eTARGETPATTERN.LEFT:           //左固定
						BossCommandPickup (eLANETYPE.RIGHT);
						break;

					case eTARGETPATTERN.CENTER_LEFT:    //真ん中固定→左
						BossCommandPickup (eLANETYPE.LEFT);
						BossCommandPickup (eLANETYPE.RIGHT);
						break;

					case eTARGETPATTERN.RIGHT:          //右固定
						BossCommandPickup (eLANETYPE.CENTER);
						break;

					case eTARGETPATTERN.CENTER_RIGHT:   //真ん中固定→右
						BossCommandPickup (eLANETYPE.LEFT);
						BossCommandPickup (eLANETYPE.CENTER);
						break;

					case eTARGETPATTERN.LEFT_RIGHT:     //左→右
						BossCommandPickup (eLANETYPE.RIGHT);
						BossCommandPickup (eLANETYPE.CENTER);
						break;

					case eTARGETPATTERN.ALL:
					case eTARGETPATTERN.NOMOVE_ALL:
					case eTARGETPATTERN.ALL_RANDOM:
						BossCommandPickup (eLANETYPE.LEFT);
						BossCommandPickup (eLANETYPE.CENTER);
						BossCommandPickup (eLANETYPE.RIGHT);
						break;
				}
				break;

	//RIGHT
			case eLANETYPE.RIGHT:
				switch (pattern)
				{
					case eTARGETPATTERN.CENTER:
					case eTARGETPATTERN.RANDOM:         //ランダム
						BossCommandPickup (eLANETYPE.RIGHT);
						break;

					case eTARGETPATTERN.LEFT:           //左固定
						BossCommandPickup (eLANETYPE.CENTER);
						break;

					case eTARGETPATTERN.CENTER_LEFT:    //真ん中固定→左
						BossCommandPickup (eLANETYPE.RIGHT);
						BossCommandPickup (eLANETYPE.CENTER);
						break;

					case eTARGETPATTERN.RIGHT:          //右固定
						BossCommandPickup (eLANETYPE.LEFT);
						break;

					case eTARGETPATTERN.CENTER_RIGHT:   //真ん中固定→右
						BossCommandPickup (eLANETYPE.RIGHT);
						BossCommandPickup (eLANETYPE.LEFT);
						break;

					case eTARGETPATTERN.LEFT_RIGHT:     //左→右
						BossCommandPickup (eLANETYPE.CENTER);
						BossCommandPickup (eLANETYPE.LEFT);
						break;

					case eTARGETPATTERN.ALL:
					case eTARGETPATTERN.NOMOVE_ALL:
					case eTARGETPATTERN.ALL_RANDOM:
						BossCommandPickup (eLANETYPE.RIGHT);
						BossCommandPickup (eLANETYPE.LEFT);
						BossCommandPickup (eLANETYPE.CENTER);
						break;
				}
				break;
			}


			string str = "sort command:[";
			foreach(Command c in m_bossCommands)
			{
				str+= c.ToString()+",";
			}
			str+= "]";
			TriLogger.Log (str);

		}


		//雑魚の順番を整理
		private void ZakoCommandPickup(eLANETYPE lane)
		{
			// The queue built here holds the same Command objects as m_zakoCommandsTmp, so
			// stamping the lane changes them in both places.
			if(!m_zakoCommandsTmp.ContainsKey(lane))
			{return;}

			Queue<Command> tmpQueue = new Queue<Command>();
			foreach(Command c in m_zakoCommandsTmp[lane])
			{
				c.m_lane = lane;
				tmpQueue.Enqueue(c);
			}

			m_zakoCommands.Enqueue(tmpQueue);

		}

		/// <summary>
		/// The given lane always goes last, after the other two. CENTER gives RIGHT, LEFT, CENTER;
		/// LEFT gives CENTER, RIGHT, LEFT; RIGHT gives LEFT, CENTER, RIGHT. Any other lane value
		/// adds nothing.
		/// </summary>
		private void ZakoAttackCommandSort(eLANETYPE lane)
		{
			if (m_zakoCommandsTmp.Count <= 0)
			{ return;}

			//左右が逆です

			switch (lane)
			{
			case eLANETYPE.CENTER:
				ZakoCommandPickup (eLANETYPE.RIGHT);
				ZakoCommandPickup (eLANETYPE.LEFT);
				ZakoCommandPickup (eLANETYPE.CENTER);
				break;

			case eLANETYPE.LEFT:
				ZakoCommandPickup (eLANETYPE.CENTER);
				ZakoCommandPickup (eLANETYPE.RIGHT);
				ZakoCommandPickup (eLANETYPE.LEFT);
				break;

			case eLANETYPE.RIGHT:
				ZakoCommandPickup (eLANETYPE.LEFT);
				ZakoCommandPickup (eLANETYPE.CENTER);
				ZakoCommandPickup (eLANETYPE.RIGHT);
				break;

			}

			string str = "sort command:[";
			foreach(Queue<Command> zc in m_zakoCommands)
			{
				foreach(Command c in zc)
				{
					str+= c.ToString()+",";
				}

			}
			str+= "]";
			TriLogger.Log (str);

		}






		/// <summary>
		/// Dumps the unsorted per-lane boss and zako collections, not the sorted m_bossCommands and
		/// m_zakoCommands queues.
		/// </summary>
		public override string ToString()
		{
			string val = string.Empty;
			val += "- Player Command \n";
			foreach(KeyValuePair<byte,List<Command>> kvp in m_commands)
			{
				val+=kvp.Key+",";
				foreach(Command com in kvp.Value)
				{
					val+=com.ToString()+",";
				}
				val+="\n";
			}

			val += "- ChargeSkill Damage \n";
			val+= m_chargeSkillInfo.ToString()+"\n";

			val += "- TierSkill Damage \n";
			val+= m_tierSkillInfo.ToString()+"\n";

			val += "- Counter Damage \n";
			foreach(KeyValuePair<byte,Queue<Command>> kvp in m_bossCounter)
			{
				val+=kvp.Key+",";
				foreach(Command com in kvp.Value)
				{
					val+=com.ToString()+",";
				}
				val+="\n";
			}

			val += "- Enemy Command \n";
			foreach(KeyValuePair<eLANETYPE,Command> kvp in m_bossCommandsTmp)
			{
				val+= kvp.Key+ ","+ kvp.Value.ToString()+"\n";
			}

			val += "- Cancel Point \n";
			val += m_cancelPoint + "\n";

			val += "- Dot Hot Damage \n";
			val+= m_dotAndHotInfo.ToString()+"\n";

			val += "- Guard \n";
			foreach(KeyValuePair<eGUARDCODE,List<GuardSkillInfo>> kvp in m_guardInfo)
			{
				val += kvp.Key +",";
				foreach(GuardSkillInfo com in kvp.Value)
				{
					val+=com.ToString()+",";
				}
			}
			val += "\n";

			val += "- Shield End \n";
			// This section adds no newline of its own, so any line break here comes from
			// ShieldEndInfo.ToString.
			val += m_shieldEndInfo.ToString();

			val += "- Shield \n";

			foreach (ShieldBase b in m_shields) {
				val += "[";
				val += b.ToString();
				val += "]";

			}

			// The zako section prints each lane's queue in brackets with no separating line
			// breaks.
			val += "- Zako \n";
			foreach(KeyValuePair<eLANETYPE,Queue<Command>> zp in m_zakoCommandsTmp)
			{	val+= zp.Key + ",[";
				foreach(Command z in zp.Value)
				{
					val+=z.ToString()+",";
				}	
				val+="]";
			}

			return val;
		}
	}


}
