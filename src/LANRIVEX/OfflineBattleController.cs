/*
 * Runs one battle turn locally without a server. Units are first registered from UnitModel data
 * into a UnitParameterManager, then the skills for the turn are queued. ExecTurnEnd resolves them
 * with DamageCalc and returns the recorded outcome as a LANRIVEX.Task.DamageInfo. Player skills
 * are bucketed by a scene group id and resolved in ascending group order, then enemy buffs and
 * debuffs update, then enemy skills run in the order they were queued, then player buffs and
 * debuffs update. ExecTurnEnd empties both skill queues and the saved player selections, so the
 * Input methods must be called again before each turn.
 */
using Damage;
using LANRIVEX.Units;
using System;
using System.Collections;
using System.Collections.Generic;

namespace LANRIVEX
{
	namespace Controller
	{
		/// <summary>
		/// Unit state lives in m_unitParameterManager for the controller's lifetime, while the
		/// three skill collections only hold the current turn's input until ExecTurnEnd clears
		/// them.
		/// </summary>
		public class OfflineBattleController
		{
			//ダメージ計算
			private Damage.DamageInfo m_damageInfo;
			//再発耐性
			private RelapseResistance m_relapseResistance;
			//パラメータ管理
			private UnitParameterManager m_unitParameterManager;
			//プレイヤーのスキル
			private Dictionary<byte, List<SkillInfo>> m_playerSkills = new Dictionary<byte, List<SkillInfo>>();
			//敵のスキル
			private List<SkillInfo> m_enemySkills = new List<SkillInfo>();
			//使ったスキルを保存しておく
			private Dictionary<byte, PlayerSkill> m_selectPlayerSkills = new Dictionary<byte, PlayerSkill>();

			/// <summary>
			/// スキル情報
			/// </summary>
			private class SkillInfo
			{
				//スキル
				public Damage.Skill m_skill;
				//スキルID
				public ushort m_skillid;
				//キャスター
				public byte m_casterid;
				//ターゲット
				public byte m_targetid;
				//グループ(前半と後半に分けるID）
				public byte m_group;
				//レーン
				public eLANETYPE m_lane;
			}

			/// <summary>
			/// コンストラクタ
			/// </summary>
			public OfflineBattleController()
			{
				//パラメータ管理の作成
				m_unitParameterManager = new UnitParameterManager();
				//再発の初期化
				m_relapseResistance = new RelapseResistance(0);
			}

			/// <summary>
			/// ユニットのバフを取得
			/// </summary>
			/// <param name="localNpcId">NPCID（同じモノは出さない前提)</param>
			public IList<BuffAndDebuffParameter> GetBuffs(byte localNpcId)
			{
				// A null from Get means the id is unknown. In that case a new empty list is
				// returned rather than null, so callers can always iterate the result.
				if (m_unitParameterManager.Get(localNpcId) == null)
				{
					return new List<BuffAndDebuffParameter>();
				}
				// Get is looked up a second time here instead of caching the first result. The
				// list returned is the one the manager's unit exposes as Buffs.
				return m_unitParameterManager.Get(localNpcId).Buffs;
			}

			/// <summary>
			/// ユニットのデバフを取得
			/// </summary>
			/// <param name="localNpcId">NPCID（同じモノは出さない前提)</param>
			public IList<BuffAndDebuffParameter> GetDebuffs(byte localNpcId)
			{
				// Same unknown-id rule as GetBuffs: an unregistered id yields a fresh empty list.
				if (m_unitParameterManager.Get(localNpcId) == null)
				{
					return new List<BuffAndDebuffParameter>();
				}
				return m_unitParameterManager.Get(localNpcId).Debuffs;
			}

			/// <summary>
			/// アトリビュートインフォの作成
			/// </summary>
			/// <param name="param">パラメータ</param>
			/// <returns>アトリビュートインフォ</returns>
			private AttributeInfo CreateAttributeInfo(UnitParam param)
			{
				// Copies every attribute field one-to-one from the unit's master attributes, with
				// no scaling or clamping. Both AddPlayer and AddEnemy use it, so both sides start
				// from identical stat mapping.
				AttributeInfo ret = new AttributeInfo();

				ret.MaxHp = param.Attributes.max_hp;
				ret.Atk = param.Attributes.atk;
				ret.Def = param.Attributes.def;
				ret.Accuracy = param.Attributes.accuracy;
				ret.Evasion = param.Attributes.evasion;
				ret.Critical = param.Attributes.critical;
				ret.CriticalDamageProbability = param.Attributes.critical_damage_probability;
				ret.Technique = param.Attributes.technique;

				ret.Fire = param.Attributes.fire;
				ret.Water = param.Attributes.water;
				ret.Tree = param.Attributes.tree;
				ret.Light = param.Attributes.light;
				ret.Dark = param.Attributes.dark;

				ret.Bleed = param.Attributes.bleed;
				ret.Poison = param.Attributes.poison;
				ret.Taunt = param.Attributes.taunt;
				ret.Conversion = param.Attributes.conversion;
				ret.Sleep = param.Attributes.sleep;
				ret.Stun = param.Attributes.stun;
				ret.Vaporize = param.Attributes.vaporize;

				ret.Tiredness = param.Attributes.tiredness;
				ret.TirednessOfTime = param.Attributes.tiredness_of_time;
				ret.StatusDown = param.Attributes.status_down;
				ret.ElementDown = param.Attributes.element_down;
				ret.BlockHeal = param.Attributes.block_heal;
				ret.LoweringWeakness = param.Attributes.lowering_weakness;
				ret.VectorTolerance = param.Attributes.vector_tolerance;
				return ret;
			}

			/// <summary>
			/// プレイヤーを追加
			/// </summary>
			/// <param name="model">プレイヤーモデル</param>
			/// <returns>追加したらtrue/しないならfalse(※既にいる場合や枠がない場合)</returns>
			public bool AddPlayer(UnitModel model)
			{
				//既にいたら追加しない
				//敵としても追加しない
				if (model.LocalNpcID > 10)
				{
					//プレイヤーじゃない
					return false;
				}
				// The duplicate check looks only at the Players collection. A player id is
				// rejected if a player with that id is already registered.
				if (m_unitParameterManager.Player(model.LocalNpcID) != null)
				{
					//既にいた
					return false;
				}
				AttributeInfo info = CreateAttributeInfo(model.Param);

				//バフの情報
				List<BuffAndDebuffParameter> buffs = new List<BuffAndDebuffParameter>();
				// Each Buff becomes a BuffAndDebuffParameter. Its m_turn is stored as ActionCount,
				// and the effect type is narrowed to a byte.
				foreach (Buff buff in model.Param.Buffs)
				{
					BuffAndDebuffParameter param = new BuffAndDebuffParameter(null);
					param.EffectType = (byte)buff.m_effecttype;
					param.ActionCount = buff.m_turn;
					param.Arg1 = buff.m_arg1;
					param.Arg2 = buff.m_arg2;
					buffs.Add(param);
				}
				//デバフの情報
				List<BuffAndDebuffParameter> debuffs = new List<BuffAndDebuffParameter>();
				// Debuffs are converted exactly like buffs but kept in a separate list, matching
				// the separate Buffs and Debuffs that GetBuffs and GetDebuffs read back.
				foreach (DeBuff debuff in model.Param.Debuffs)
				{
					BuffAndDebuffParameter param = new BuffAndDebuffParameter(null);
					param.EffectType = (byte)debuff.m_effecttype;
					param.ActionCount = debuff.m_turn;
					param.Arg1 = debuff.m_arg1;
					param.Arg2 = debuff.m_arg2;
					debuffs.Add(param);
				}
				//プレイヤー作成
				PlayerUnitParameter param2 = new PlayerUnitParameter(model.LocalNpcID, model.Param.Hp, info, buffs, debuffs, new RelapseResistanceManager(), (byte)model.Param.ClassCode);

				//追加
				m_unitParameterManager.Players.Add(param2);
				// True is returned only after the new PlayerUnitParameter has been appended to
				// Players.
				return true;
			}

			/// <summary>
			/// プレイヤーを全削除
			/// </summary>
			public void ClearPlayer()
			{
				//全て削除
				m_unitParameterManager.Players.Clear();
			}

			/// <summary>
			/// エネミーを追加
			/// </summary>
			/// <param name="model">モンスターモデル</param>
			/// <returns>追加したらtrue/しないならfalse(※既にいる場合や枠がない場合)</returns>
			public bool AddEnemy(UnitModel model)
			{
				//既にいたら追加しない
				if (model.LocalNpcID < 10)
				{
					//エネミーじゃない
					return false;
				}
				// The duplicate check looks only at Enemies, so it mirrors the player check but
				// against the other collection.
				if (m_unitParameterManager.Enemy(model.LocalNpcID) != null)
				{
					//既にいた
					return false;
				}

				//バフの情報
				List<BuffAndDebuffParameter> buffs = new List<BuffAndDebuffParameter>();
				foreach (Buff buff in model.Param.Buffs)
				{
					BuffAndDebuffParameter param = new BuffAndDebuffParameter(null);
					param.EffectType = (byte)buff.m_effecttype;
					param.ActionCount = buff.m_turn;
					param.Arg1 = buff.m_arg1;
					param.Arg2 = buff.m_arg2;
					buffs.Add(param);
				}
				//デバフの情報
				List<BuffAndDebuffParameter> debuffs = new List<BuffAndDebuffParameter>();
				foreach (DeBuff debuff in model.Param.Debuffs)
				{
					BuffAndDebuffParameter param = new BuffAndDebuffParameter(null);
					param.EffectType = (byte)debuff.m_effecttype;
					param.ActionCount = debuff.m_turn;
					param.Arg1 = debuff.m_arg1;
					param.Arg2 = debuff.m_arg2;
					debuffs.Add(param);
				}
				// The buff and debuff lists are built before this cast. A model that is not a
				// MonsterModel therefore does that work, logs, and returns false without
				// registering anything.
				MonsterModel monM = model as MonsterModel;
				if (monM == null)
				{
					TriLogger.Log("model is not monster");
					return false;
				}
				//ステータス情報を作る
				AttributeInfo info = CreateAttributeInfo(model.Param);
				//エネミー用のデータを作る
				EnemyUnitParameter param2 = new EnemyUnitParameter(model.LocalNpcID, model.Param.Hp, info, buffs, debuffs, new RelapseResistanceManager());
				//エネミーに直接入れるパラメータ
				param2.NpcType = (byte)model.Param.NpcType;
				// These enemy-only values are assigned after construction. DamageScale is read
				// from the MonsterModel's record, which is why the cast above must succeed first.
				param2.ReachLane = (byte)model.Param.ReachLane;
				param2.Element = model.Param.Element;
				param2.Species = model.Param.Species;
				param2.DamageScale = monM.@record.damageScale;
				param2.WeaknessStat = (byte)model.Param.NowWeakStat;
				param2.DamageSyncRatio = model.Param.DamageSyncRatio;

				//追加
				m_unitParameterManager.Enemies.Add(param2);
				// Enemies are appended in call order; ExecTurnEnd looks them up by id, not by
				// position.
				return true;
			}

			/// <summary>
			/// エネミーを全削除
			/// </summary>
			public void ClearEnemy()
			{
				//全て削除
				m_unitParameterManager.Enemies.Clear();
			}

			/// <summary>
			/// マスタスキルの作成
			/// </summary>
			/// <param name="skill">スキル</param>
			/// <returns>マスタスキルInfo</returns>
			private MasterSkill CreateMasterSkill(LANRIVEX.Tables.Skill skill)
			{
				// Flattens a skill table row into a MasterSkill. Only effect_param[0] and
				// effect_param[1] are read, so the row must have at least two effect entries or
				// the indexing below throws.
				MasterSkill ret = new MasterSkill();
				ret.Cost = skill.skill_cost;
				ret.GrowparamId = skill.growparam_id;
				ret.Element = (byte)skill.sub_attribute;
				ret.Species = skill.species;
				ret.SubEffectCondition = (byte)skill.sub_effect_condition;
				ret.MarkCategory = (byte)skill.mark_category;
				ret.Vector = skill.vector_tolerance;
				ret.VectorRatio = skill.vector_ratio;

				//1つ目
				ret.EffectType1 = (byte)skill.effect_param[0].effect_type;
				ret.Power1 = skill.effect_param[0].power;
				ret.TargetType1 = (byte)skill.effect_param[0].target_type;
				ret.TargetSubType1 = skill.effect_param[0].target_sub_type;
				ret.MaxHit1 = skill.effect_param[0].max_hit;
				ret.Accuracy1 = skill.effect_param[0].accuracy;
				ret.CriticalRatio1 = skill.effect_param[0].critical_ratio;
				ret.CriticalDamageRatio1 = skill.effect_param[0].critical_damage_ratio;
				ret.ActionCount1 = skill.effect_param[0].action_count;
				ret.AdditionalActionProbability1 = skill.effect_param[0].additional_action_probability;
				ret.StatusDamageType1 = (byte)skill.effect_param[0].status_damage_type;
				ret.StatusDamagePar1 = skill.effect_param[0].status_damage_par;
				ret.DamageRatio1 = skill.effect_param[0].damage_ratio;
				ret.SkillFlag1 = skill.effect_param[0].skill_flag;

				//2つ目
				ret.EffectType2 = (byte)skill.effect_param[1].effect_type;
				ret.Power2 = skill.effect_param[1].power;
				ret.TargetType2 = (byte)skill.effect_param[1].target_type;
				ret.TargetSubType2 = skill.effect_param[1].target_sub_type;
				ret.MaxHit2 = skill.effect_param[1].max_hit;
				ret.Accuracy2 = skill.effect_param[1].accuracy;
				ret.CriticalRatio2 = skill.effect_param[1].critical_ratio;
				ret.CriticalDamageRatio2 = skill.effect_param[1].critical_damage_ratio;
				ret.ActionCount2 = skill.effect_param[1].action_count;
				ret.AdditionalActionProbability2 = skill.effect_param[1].additional_action_probability;
				ret.StatusDamageType2 = (byte)skill.effect_param[1].status_damage_type;
				ret.StatusDamagePar2 = skill.effect_param[1].status_damage_par;
				ret.DamageRatio2 = skill.effect_param[1].damage_ratio;
				ret.SkillFlag2 = skill.effect_param[1].skill_flag;
				return ret;
			}

			/// <summary>
			/// プレイヤーのスキルをセットする
			/// </summary>
			/// <param name="casterid">行動キャラ</param>
			/// <param name="targetid">ターゲット</param>
			/// <param name="pskill">スキル情報</param>
			/// <param name="lane">レーン</param>
			public void InputPlayerSkill(byte casterid, byte targetid, PlayerSkill pskill, eLANETYPE lane = eLANETYPE.CENTER)
			{
				//スキルを作る
				LANRIVEX.Tables.Skill item = new LANRIVEX.Tables.Skill(pskill.m_skillid);
				// The damage skill is built from the table row for m_skillid. Its item type comes
				// from the weapon category of the equipped item m_itemid, and its level from
				// m_skilllv.
				Damage.Skill skill = new Damage.Skill();
				skill.MasterSkill = CreateMasterSkill(item);
				skill.itemType = (LANRIVEX.Tables.Item.eSubCategory)PlayerModel.GetWeaponCategory(pskill.m_itemid);
				skill.skillLevel = pskill.m_skilllv;

				SkillInfo info = new SkillInfo();
				info.m_skill = skill;
				info.m_skillid = pskill.m_skillid;
				info.m_casterid = casterid;
				info.m_targetid = targetid;
				//エフェクトサウンドグループの取得
				info.m_group = G.g_stageTask.GetSkillEffectTypeToSceneGroup(item.effect_param[0].effect_type);
				info.m_lane = lane;
				// The bucket key is the scene group that the stage task maps the first effect's
				// type to. ExecTurnEnd walks these keys in ascending order. For example, a skill
				// in group 3 queued before one in group 1 still resolves after it.
				if (!m_playerSkills.ContainsKey(info.m_group))
				{
					m_playerSkills.Add(info.m_group, new List<SkillInfo>());
				}
				// After queuing, the selection is also saved per caster. Dictionary.Add throws if
				// the same caster is entered twice before ExecTurnEnd clears the dictionary.
				m_playerSkills[info.m_group].Add(info);

				//値を保存しておく
				m_selectPlayerSkills.Add(casterid, pskill);
			}

			/// <summary>
			/// エネミーのスキルをセットする
			/// </summary>
			/// <param name="casterid">行動キャラ</param>
			/// <param name="skillid">スキルID</param>
			/// <param name="lane">レーン</param>
			public void InputEnemySkill(byte casterid, ushort skillid, eLANETYPE lane = eLANETYPE.CENTER)
			{
				//スキルを作る
				LANRIVEX.Tables.Skill item = new LANRIVEX.Tables.Skill(skillid);
				// Enemy skills always use level 1 and get no item type, so CreateMasterSkill's
				// table values drive them unchanged.
				Damage.Skill skill = new Damage.Skill();
				skill.MasterSkill = CreateMasterSkill(item);
				skill.skillLevel = 1;

				SkillInfo info = new SkillInfo();
				info.m_skill = skill;
				info.m_skillid = skillid;
				info.m_casterid = casterid;
				// Enemy target is fixed at 0 and group stays at its default of 0. The target id is
				// passed straight to DamageCalc in ExecTurnEnd.
				info.m_targetid = 0;
				info.m_lane = lane;
				m_enemySkills.Add(info);
			}

			/// <summary>
			/// ソート用
			/// </summary>
			/// <param name="a">a</param>
			/// <param name="b">b</param>
			/// <returns>-1, 0, 1</returns>
			private int UnitSort(UnitModel a, UnitModel b)
			{
				// Orders units by ascending Hp, breaking ties by ascending LocalNpcID. For
				// example, HP 30 sorts before HP 50, and two units at HP 50 with ids 12 and 11
				// sort as 11 then 12.
				if (a.Param.Hp == b.Param.Hp)
				{
					return a.LocalNpcID.CompareTo(b.LocalNpcID);
				}
				return a.Param.Hp.CompareTo(b.Param.Hp);
			}

			/// <summary>
			/// ターンエンド
			/// </summary>
			public LANRIVEX.Task.DamageInfo ExecTurnEnd()
			{
				// A new DamageInfo is made every turn, but it receives the same
				// m_relapseResistance instance each time, so that object carries across turns.
				m_damageInfo = new Damage.DamageInfo(m_relapseResistance);

				//事前準備
				//グループ順に並べ替える
				List<byte> plist = new List<byte>(m_playerSkills.Keys);
				// Byte keys sort ascending, which fixes the group order for the loop below.
				plist.Sort();
				//HPが少ない順番に並べ替える
				List<UnitModel> enemyHpSortList = new List<UnitModel>(G.g_stageTask.m_enemyGroupList);
				//ターゲット(最初はシーンと合わせる)
				byte target = G.g_stageTask.GetMyPlayerController().m_target;

				//ここから計算
				foreach (byte key in plist)
				{
					// Within one group, skills resolve in the order InputPlayerSkill added them.
					List<SkillInfo> players = m_playerSkills[key];
					foreach (SkillInfo skillinfo in players)
					{
						//キャスターが死んでたら攻撃しない
						if (m_unitParameterManager.Get(skillinfo.m_casterid).IsDead())
						{
							// A dead caster's skill is skipped entirely, with no condition pushed
							// and nothing recorded for it.
							continue;
						}

						//ターゲットが死んでる場合
						if (m_unitParameterManager.Get(target).IsDead())
						{
							//ターゲットをHPが少ない順に変える
							List<UnitModel> temp = new List<UnitModel>(enemyHpSortList);
							// The list is copied before iterating because removing from a List
							// inside its own foreach throws. Dead models are dropped from the
							// working list, the rest are sorted with UnitSort (using each model's
							// Param.Hp), and the first becomes the target. If every enemy is dead,
							// target keeps its old dead id. The new target persists for all later
							// player skills this turn.
							foreach (UnitModel model in temp)
							{
								//死んだキャラを削除
								if (m_unitParameterManager.Get(model.LocalNpcID).IsDead())
								{
									// Removals persist in enemyHpSortList, so later retargets in
									// the same turn only re-check survivors.
									enemyHpSortList.Remove(model);
								}
							}
							//全員死んでたら何もしない
							if (enemyHpSortList.Count > 0)
							{
								//敵をHP順に並べ変える
								enemyHpSortList.Sort(UnitSort);
								//最もHPが少ないキャラがターゲットとなる
								target = enemyHpSortList[0].LocalNpcID;
							}
						}

						//状態推移
						m_damageInfo.PushCondition(1, skillinfo.m_casterid, skillinfo.m_skillid, skillinfo.m_skill.MasterSkill.EffectType1, skillinfo.m_skill.MasterSkill.EffectType2, 1, skillinfo.m_group);

						//これはプレイヤー単位
						DamageCalc calc = new DamageCalc(new DamageCalcArgs(
							//キャスターさん
							m_unitParameterManager.Player(skillinfo.m_casterid),
							//スキル
							skillinfo.m_skill,
							//パラメータ
							m_unitParameterManager,
							//ターゲットさん
							target,
							(byte)skillinfo.m_lane,
							m_damageInfo,
							//プレイヤーが撃つのでfalse
							false,
							1,
							false));
						// Each Execute is bracketed by PushCondition and PopCondition on the
						// shared m_damageInfo. Keep them paired, or later casts would run under a
						// stale condition.
						calc.Execute();

						// Popping here closes the condition pushed for this caster before the next
						// skill pushes its own.
						m_damageInfo.PopCondition();
					}
				}
				//敵のバフとデバフを更新する
				m_unitParameterManager.UpdateEnemiesBuffsAndDebuffs(m_damageInfo);

				//ここから計算
				foreach (SkillInfo skillinfo in m_enemySkills)
				{
					//死んでたら攻撃しない
					if (m_unitParameterManager.Get(skillinfo.m_casterid).IsDead())
					{
						// The same dead-caster skip applies to enemies, checked after the player
						// phase so enemies killed this turn do not act.
						continue;
					}
					//状態推移
                    var conditionType = G.g_stageTask.IsBoss ? Condition.TYPE_BOSS_ATTACK : Condition.TYPE_LESSER_ATTACK;
                    // The condition type depends on whether the stage is a boss stage. Unlike the
                    // player call, this passes the skill's own lane.
                    m_damageInfo.PushCondition((byte)conditionType, skillinfo.m_casterid, skillinfo.m_skillid, skillinfo.m_skill.MasterSkill.EffectType1, skillinfo.m_skill.MasterSkill.EffectType2, (byte)skillinfo.m_lane, skillinfo.m_group);

					//こっちはエネミー単位
					DamageCalc calc = new DamageCalc(new DamageCalcArgs(
						//キャスターさん
						m_unitParameterManager.Enemy(skillinfo.m_casterid),
						//スキル
						skillinfo.m_skill,
						//パラメータ
						m_unitParameterManager,
						//ターゲットさん
						skillinfo.m_targetid,
						(byte)skillinfo.m_lane,
						m_damageInfo,
						false,
						1,
						false));
					// Enemy skills take their caster from Enemies and their target from the queued
					// m_targetid.
					calc.Execute();
					// Pops the condition pushed for this enemy, matching the player loop's
					// pairing.
					m_damageInfo.PopCondition();
				}

				//プレイヤーのバフとデバフを更新する
				m_unitParameterManager.UpdatePlayersBuffsAndDebuffs(m_damageInfo);

				// The result is serialized to a JSON string and parsed back, to obtain the
				// IDictionary form that the Task-side DamageInfo constructor takes.
				IDictionary dic = (IDictionary)MiniJSON.Json.Deserialize(MiniJSON.Json.Serialize(m_damageInfo.ToH()));

				// ToH and serialization run a second time just to log the same data.
				TriLogger.Log(MiniJSON.Json.Serialize(m_damageInfo.ToH()));
				//結果返却
				LANRIVEX.Task.DamageInfo ret = new LANRIVEX.Task.DamageInfo(dic, m_selectPlayerSkills);

				// The constructed result is logged before the turn's input is reset.
				TriLogger.Log(ret.ToString());

				// Both skill queues are emptied after the result is built, so the next turn starts
				// from no queued skills.
				m_playerSkills.Clear();
				m_enemySkills.Clear();

				// Clearing here lets InputPlayerSkill add the same casters again next turn without
				// Dictionary.Add throwing.
				m_selectPlayerSkills.Clear();
				return ret;
			}
		}
	}
}
