/*
 * Tracks one player's party in a battle: character models, the skills each character can use now
 * and the next shuffled set, the deck behind each character, the chosen target, the reserved
 * command and the bet cost. One of the Initialize overloads or addCharacter fills the characters
 * and decks and registers each model with G.g_stageTask.m_units, and initModel then attaches the
 * built objects to the lane root once every object is ready. During a turn, ReservedCommand
 * records the player's choice, which GetDeciedSkill, WeaponReady, addRandSkill and
 * ExecGeneralCommand read, and clearCommands resets it. Skills and Shuffles, keyed by local NPC id
 * and then by skill position, are rebuilt from the decks in setSkills, addRandSkill and
 * ShuffleStart. NowCost is spent by bets through IsBet, ResponseBet and UseCost, and it also
 * limits AutoSkillChoice.
 */
using UnityEngine;
using System.Collections.Generic;
using LANRIVEX;
using LANRIVEX.Api;
using LANRIVEX.Task;
using LANRIVEX.Protocol;
using LANRIVEX.Tables;
using LANRIVEX.Units;
using LANRIVEX.Utils;
using System.Linq;

namespace LANRIVEX.Controller
{
	/// <summary>
	/// One skill slot for a character: the master skill and item ids, item level, evolution stage
	/// and skill level, plus a Skill built from the skill id so that display strings can read its
	/// name.
	/// </summary>
	public struct PlayerSkill
	{
		public ushort m_skillid;
		public uint m_itemid;
		public byte m_itemlv;
		public byte m_evolutionStage;
		public byte m_skilllv;
		public Skill skillParam;

		/// <summary>
		/// Short form used for tutorial and normal-attack skills, with item level and evolution at
		/// 0 and skill level at 1, the base level that shows no suffix.
		/// </summary>
		public PlayerSkill(ushort skillid, uint itemid)
		{
			this.m_skillid = skillid;
			this.m_itemid = itemid;
			this.m_itemlv = (byte)0;
			m_evolutionStage = 0;
			this.m_skilllv = 1;
			this.skillParam = new Skill(skillid);
		}

		public PlayerSkill(ushort skillid, uint itemid, byte itemlv, byte evolutionStage, byte skilllv)
		{
			this.m_skillid = skillid;
			this.m_itemid = itemid;
			this.m_itemlv = itemlv;
			m_evolutionStage = evolutionStage;
			this.m_skilllv = skilllv;
			this.skillParam = new Skill(skillid);
		}

		/// <summary>
		/// Skill level 1 is the base and shows nothing; higher levels are shown one lower, so
		/// m_skilllv 3 formats the text entry with 2.
		/// </summary>
		public string GetSkillLvString()
		{
			if (this.m_skilllv > 1) {
				return String.Format(105564u, this.m_skilllv - 1);
			} else {
				return string.Empty;
			}
		}

		/// <summary>
		/// Works the same way as GetSkillLvString but also includes the one-line skill name; at
		/// level 1 it returns the name alone.
		/// </summary>
		public string GetSkillNameAndLvString()
		{
			if (this.m_skilllv > 1) {
				return String.Format(105563u, this.skillParam.oneLineSkillName, this.m_skilllv - 1);
			} else {
				return this.skillParam.oneLineSkillName;
			}
		}
	}

	public class PlayerController
	{
		/// <summary>
		/// Party members keyed by LocalNpcID; the Initialize overloads and addCharacter use
		/// Dictionary.Add, so a duplicate id throws.
		/// </summary>
		public Dictionary<byte, PlayerModel> characters;
		// localnpcid, Dictionary<position, skillid>
		public Dictionary<byte, Dictionary<Damage.eSKILL_POSITION, PlayerSkill>> Skills = new Dictionary<byte, Dictionary<Damage.eSKILL_POSITION, PlayerSkill>>();
		/// <summary>
		/// The next set of skills per character, keyed like Skills; ShuffleStart promotes this into
		/// Skills and refills it from each deck.
		/// </summary>
		public Dictionary<byte, Dictionary<Damage.eSKILL_POSITION, PlayerSkill>> Shuffles = new Dictionary<byte, Dictionary<Damage.eSKILL_POSITION, PlayerSkill>>();
		/// <summary>
		/// Per-character decks that Skills and Shuffles are refreshed from; only the setSkills
		/// overloads that build a CharacterDeck add entries here.
		/// </summary>
		Dictionary<byte, CharacterDeck> decks;
		public UserInfo userinfo;
		bool m_isInitModel;
		private const byte INVALID_TARGET = 255;
		/// <summary>
		/// Enemy local NPC id that this player's attacks aim at; INVALID_TARGET (255) means
		/// initTarget found no targettable enemy.
		/// </summary>
		public byte m_target;
		/// <summary>
		/// Caster reserved by ReservedCommand; clearCommands resets it to 0, which WeaponReady
		/// treats as no input.
		/// </summary>
		private byte InputLocalNpcID;
		private Damage.eSKILL_POSITION InputPosition;
		public bool IsSendBet = false;

		public PlayerController()
		{
			this.userinfo = new UserInfo();
			this.m_isInitModel = false;
			this.characters = new Dictionary<byte, PlayerModel>();
			this.decks = new Dictionary<byte, CharacterDeck>();
		}

		/// <summary>
		/// Remaining bet/skill cost; bytes cannot go negative, so UseCost clamps at 0.
		/// </summary>
		public byte NowCost { get; set; }

		/// <summary>
		/// Maps a lane into on-screen position relative to the lane shown in the centre, rotating
		/// the three lanes. With center LEFT, LEFT becomes CENTER, RIGHT becomes LEFT and CENTER
		/// becomes RIGHT. A center value outside the three lanes leaves NONE.
		/// </summary>
		private eUILANE convertUILane(eLANETYPE center, eLANETYPE lane)
		{
			eUILANE ResultLane = eUILANE.NONE;

			switch (center) {
			case Units.eLANETYPE.CENTER:
				switch (lane) {
				case Units.eLANETYPE.CENTER:
					ResultLane = eUILANE.CENTER;
					break;
				case Units.eLANETYPE.LEFT:
					ResultLane = eUILANE.LEFT;
					break;
				case Units.eLANETYPE.RIGHT:
					ResultLane = eUILANE.RIGHT;
					break;
				}
				break;

			case Units.eLANETYPE.LEFT:
				switch (lane) {
				case Units.eLANETYPE.LEFT:
					ResultLane = eUILANE.CENTER;
					break;
				case Units.eLANETYPE.RIGHT:
					ResultLane = eUILANE.LEFT;
					break;
				case Units.eLANETYPE.CENTER:
					ResultLane = eUILANE.RIGHT;
					break;
				}

				break;

			case Units.eLANETYPE.RIGHT:
				switch (lane) {
				case Units.eLANETYPE.RIGHT:
					ResultLane = eUILANE.CENTER;
					break;
				case Units.eLANETYPE.CENTER:
					ResultLane = eUILANE.LEFT;
					break;
				case Units.eLANETYPE.LEFT:
					ResultLane = eUILANE.RIGHT;
					break;
				}
				break;
			}

			return ResultLane;
		}

		/// <summary>
		/// Fills userinfo from battle data with the lane fixed to CENTER, taking the friend code
		/// and leader class from the local G.UserInfo.
		/// </summary>
		public void setUserInfo(UserBattleInfo data)
		{
			this.userinfo.username = data.Name;
			this.userinfo.level = (byte)data.Level;
			this.userinfo.lane = Units.eLANETYPE.CENTER;
			userinfo.isNpc = false;
			userinfo.isMine = false;
			userinfo.totalPower = (uint)data.TotalPower;
			userinfo.friendcode = G.UserInfo.FriendCode;
			userinfo.leader = G.UserInfo.leaderJobCode;

			if (this.userinfo.friendcode == G.UserInfo.FriendCode)	//Me
			{
				userinfo.isMine = true;
			}

		}

		/// <summary>
		/// Replaces this character's current and shuffled skills with fresh dictionaries built from
		/// the protocol's commands and shuffles. Remove comes before Add because Dictionary.Add
		/// throws on an existing key.
		/// </summary>
		private void setSkills(byte localNpcId, ProtoCommandPerCharacter command)
		{
			// CommanndInfo描画
			Skills.Remove(localNpcId);
			Dictionary<Damage.eSKILL_POSITION, PlayerSkill> skills = new Dictionary<Damage.eSKILL_POSITION, PlayerSkill>();

			foreach (KeyValuePair<Damage.eSKILL_POSITION, ProtocolSkill> pair in command.commands) {
				skills.Add(pair.Key, new PlayerSkill(pair.Value.masterSkillId, pair.Value.masterItemId, pair.Value.itemLevel, pair.Value.evolutionStage, pair.Value.skillLevel));
			}
			Skills.Add(localNpcId, skills);

			Shuffles.Remove(localNpcId);
			skills = new Dictionary<Damage.eSKILL_POSITION, PlayerSkill>();
			foreach (KeyValuePair<Damage.eSKILL_POSITION, ProtocolSkill> pair in command.shuffles) {
				skills.Add(pair.Key, new PlayerSkill(pair.Value.masterSkillId, pair.Value.masterItemId, pair.Value.itemLevel, pair.Value.evolutionStage, pair.Value.skillLevel));
			}
			Shuffles.Add(localNpcId, skills);
		}

		/// <summary>
		/// Commands for local NPC ids that are not in characters are skipped, so data for unknown
		/// characters is ignored.
		/// </summary>
		public void setSkills(ProtocolCommandInfo commandInfo)
		{
			foreach (ProtoCommandPerCharacter command in commandInfo.commands) {
				if (this.characters.ContainsKey(command.localNpcId) == false) {
					continue;
				}
				setSkills(command.localNpcId, command);
			}
		}

		/// <summary>
		/// Copies the protocol user into userinfo and creates a model per character on the user's
		/// lane. When isNewcomer is true, the models are kept in characters but not added to the
		/// stage task's unit table.
		/// </summary>
		public void Initialize(ProtocolUserInfo user, bool isNewcomer = false)
		{
			this.userinfo.username = user.name;
			this.userinfo.level = (byte)user.level;
			this.userinfo.totalPower = (uint)user.totalPower;
			this.userinfo.lane = (Units.eLANETYPE)user.lane;
			this.userinfo.isNpc = user.npc;
			this.userinfo.isMine = false;
			this.userinfo.friendcode = user.friendCode;
			this.userinfo.leader = (LANRIVEX.Tables.eCLASS)user.classCode;

			if (this.userinfo.friendcode == G.UserInfo.FriendCode)	//Me
			{
				this.userinfo.isMine = true;
			}

			foreach (var c in user.characters) {
				var Model = new PlayerModel(this.userinfo.lane, c);

				this.characters.Add(Model.LocalNpcID, Model);
				if (isNewcomer == false) {
					G.g_stageTask.m_units.Add(Model.LocalNpcID, Model);
				}
			}
		}

		/// <summary>
		/// Builds the tutorial party from presets. Only presets whose localNpcID leaves remainder 1
		/// when divided by 3 rewrite userinfo, and every model created afterwards uses the lane and
		/// flags set by the most recent such preset.
		/// </summary>
		public void Initialize(eLANETYPE lane, List<TutorialPreset> presets)
		{
			foreach (var preset in presets) {
				// チュートリアルの仮値設定
				if (preset.localNpcID % 3 == 1) {
					this.userinfo.username = preset.player_name;
					this.userinfo.level = 0;
					this.userinfo.totalPower = 0;
					this.userinfo.lane = lane;

					// ローカルで1, 4, 7はすべてleft laneの自分、それ以外を教官レーンが担当
					switch (preset.localNpcID) {
					case 1:
						userinfo.isMine = true;
						userinfo.isNpc = false;
						break;
					case 4:
					case 7:
						userinfo.isMine = false;
						userinfo.isNpc = true;
						break;
					}
					userinfo.friendcode = G.UserInfo.FriendCode;
					userinfo.leader = G.UserInfo.leaderJobCode;
				}

				// Each preset is added to characters, given a deck from its weapon and skill list,
				// and registered with the stage units.
				var Model = new PlayerModel(this.userinfo.lane, preset);

				this.characters.Add(Model.LocalNpcID, Model);

				this.setSkills(Model.LocalNpcID, preset.weapon, preset.skill_lists);

				G.g_stageTask.m_units.Add(Model.LocalNpcID, Model);
			}
		}

		/// <summary>
		/// Builds a deck where every command becomes a skill on the given weapon. A single-command
		/// list is doubled, so commands [5] gives two PlayerSkill(5, weaponid) entries. The deck's
		/// current and shuffled sets are then published to Skills and Shuffles.
		/// </summary>
		public void setSkills(byte npcid, uint weaponid, List<ushort> commands)
		{
			var playerSkills = commands.Select(command => new PlayerSkill(command, weaponid)).ToList();
			if (commands.Count == 1) {
				playerSkills.AddRange(commands.Select(command => new PlayerSkill(command, weaponid)).ToList());
			}
			CharacterDeck deck = new CharacterDeck(playerSkills);
			this.decks.Add(npcid, deck);
			this.Skills[npcid] = deck.Current;
			this.Shuffles[npcid] = deck.Shuffled;
		}

		/// <summary>
		/// Same as the tutorial overload, but each equipped item supplies its own skill, item ids,
		/// level, evolution and skill level; decks.Add throws if this npcid already has a deck.
		/// </summary>
		public void setSkills(byte npcid, CharacterBattleInfo character)
		{
			var playerSkills = character.EquippedItems.Select(item => new PlayerSkill((ushort)item.MasterSkillId, (uint)item.MasterItemId, (byte)item.Level, (byte)item.Evolution, (byte)item.SkillLevel)).ToList();
			CharacterDeck deck = new CharacterDeck(playerSkills);
			this.decks.Add(npcid, deck);
			this.Skills[npcid] = deck.Current;
			this.Shuffles[npcid] = deck.Shuffled;
		}

		/// <summary>
		/// After a reserved command is used, consumes that position in the caster's deck and
		/// republishes its current and shuffled sets. Nothing happens if the caster has no deck or
		/// the reserved position is NORMAL.
		/// </summary>
		public void addRandSkill()
		{
			if (decks.ContainsKey(InputLocalNpcID) == false)
				return;
			if (this.InputPosition == Damage.eSKILL_POSITION.NORMAL)
				return;

			CharacterDeck deck = this.decks[this.InputLocalNpcID];
			deck.Use(InputPosition);
			this.Skills[InputLocalNpcID] = deck.Current;
			Shuffles[InputLocalNpcID] = deck.Shuffled;
		}

		public PlayerSkill getSkill(byte npcid, Damage.eSKILL_POSITION pos)
		{
			// Throws KeyNotFoundException if the character or the position has no entry.
			return this.Skills[npcid][pos];
		}

		/// <summary>
		/// Returns the reserved command as a one-entry map from caster to position, or null when
		/// the reserved caster is not in this party.
		/// </summary>
		public Dictionary<byte, Damage.eSKILL_POSITION> GetDeciedSkill()
		{
			TriLogger.Log("id:" + InputLocalNpcID + "," + InputPosition);
			if (this.characters.ContainsKey(InputLocalNpcID) == false) {
				TriLogger.Log("inputid:" + InputLocalNpcID);
				return null;
			}
			Dictionary<byte, Damage.eSKILL_POSITION> skills = new Dictionary<byte, Damage.eSKILL_POSITION>();
			skills.Add(InputLocalNpcID, InputPosition);
			return skills;
		}

		/// <summary>
		/// Builds a model from battle info, gives it a deck, adds it to the party and the stage
		/// units, and recomputes the UI lane against the stage's own lane. The method returns true
		/// unless an earlier step throws, such as a duplicate id.
		/// </summary>
		public bool addCharacter(CharacterBattleInfo character)
		{
			var Model = new PlayerModel(this.userinfo.lane, new CharacterRecord(character));
			this.setSkills(Model.LocalNpcID, character);
			this.characters.Add(Model.LocalNpcID, Model);
			userinfo.uilane = this.convertUILane(G.g_stageTask.m_myLane, userinfo.lane);

			G.g_stageTask.m_units.Add(Model.LocalNpcID, Model);

			return true;
		}

		/// <summary>
		/// Meant to be polled until it returns true. It fails while any non-null model is not yet
		/// in game, and the setup loop runs only once because m_isInitModel short-circuits later
		/// calls.
		/// </summary>
		public bool initModel()
		{
			if (this.m_isInitModel) {
				return true;
			}

			foreach (var ch in this.characters) {
				if (null == ch.Value) {
					continue;
				}

				//１つでもObjectの動的構築が終わっていなければ失敗（次フレームでもう一度処理）
				if (!ch.Value.IsInGame()) {
					return false;
				}
			}

			//ここから下に来るときにはすべて準備完了している。
			foreach (var ch in this.characters) {
				// Each model is shadowed, parented under this player's lane root, given the normal
				// interval, reset to zero local rotation and then born.
				ch.Value.SetShadow();
				ch.Value.UnitObject.transform.parent = G.g_stageTask.m_playerLaneRoot[this.userinfo.lane].transform;
				ch.Value.ApplyInterval(eINTERVALINDEX.NORMAL);
				ch.Value.UnitObject.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
				ch.Value.Birth();
			}

			this.m_isInitModel = true;
			return true;
		}

		public void InitializeUILane(eLANETYPE center)
		{
			userinfo.uilane = this.convertUILane(center, userinfo.lane);
		}

		/// <summary>
		/// Targets other than 100 are kept as given. For 100, the enemy with that id is kept if it
		/// can be targeted; otherwise the lowest targettable enemy id is chosen, or INVALID_TARGET
		/// if none. Example: with targettable enemies 102 and 101, m_target becomes 101.
		/// </summary>
		public void initTarget(byte mainTarget, List<UnitModel> enemyGroupList, EnemyInfo enemies)
		{
			m_target = mainTarget;
			if (mainTarget != 100) {
				return;
			}
			UnitModel EnemyModel = enemyGroupList.Find(enemy => enemy.LocalNpcID == mainTarget);
			if (IsTargettable(EnemyModel, enemies)) {
				return;
			}

			m_target = INVALID_TARGET;
			foreach (UnitModel model in enemyGroupList) {
				if (IsTargettable(model, enemies)) {
					m_target = (byte)Mathf.Min(m_target, model.LocalNpcID);
				}
			}
		}

		/// <summary>
		/// An enemy qualifies only if it has an entry in enemies.m_parts, can be targeted from this
		/// player's lane and is not dead.
		/// </summary>
		private bool IsTargettable(UnitModel model, EnemyInfo enemies)
		{
			if (enemies.m_parts.ContainsKey(model.LocalNpcID) == false)
				return false;

			if (!model.isTarget(userinfo.lane))
				return false;
			if (model.IsDead())
				return false;
			// A boss or region part whose weakness state is DEAD cannot be targeted.
			if (model.Param.NpcType == eNPCTYPE.BOSS && enemies.m_parts[model.LocalNpcID].m_weaknessStat == eWEAKNESSSTAT.DEAD)
				return false;
			if (model.Param.IsRegion() && enemies.m_parts[model.LocalNpcID].m_weaknessStat == eWEAKNESSSTAT.DEAD)
				return false;

			return true;
		}

		public void setTarget(byte npcid)
		{
			m_target = npcid;
		}

		public void WeaponReady()
		{
			if (InputLocalNpcID == 0)
				return;
			if (this.characters.ContainsKey(InputLocalNpcID) == false)
				return;

			characters[InputLocalNpcID].WeaponReady();
		}

		/// <summary>
		/// Records the player's choice; nothing is sent here, and later calls read these two fields
		/// until clearCommands resets them.
		/// </summary>
		public void ReservedCommand(byte caster, Damage.eSKILL_POSITION pos)
		{
			this.InputLocalNpcID = caster;
			this.InputPosition = pos;
		}

		/// <summary>
		/// A candidate for AutoSkillChoice: a skill position paired with its loaded Skill data.
		/// </summary>
		public class ChoiceSkill
		{
			public Damage.eSKILL_POSITION pos;
			public Skill skillParam;
			public ChoiceSkill(Damage.eSKILL_POSITION pos, Skill skillParam)
			{
				this.pos = pos;
				this.skillParam = skillParam;
			}
		}

		/// <summary>
		/// Compares b with a, so sorting puts the highest skill_cost first.
		/// </summary>
		private int CostSort(ChoiceSkill a, ChoiceSkill b)
		{
			return b.skillParam.skill_cost.CompareTo(a.skillParam.skill_cost);
		}

		/// <summary>
		/// Picks a command for the player automatically. Each character that is alive and not
		/// stunned or asleep has its affordable skills, by NowCost, sorted into three groups by the
		/// first effect: direct damage with at least two hits, other direct damage, and everything
		/// else. The first non-empty group wins, and within a damage group the knight, then the
		/// healer, then the hunter gets the costliest such skill.
		/// </summary>
		public void AutoSkillChoice()
		{
			Dictionary<byte, List<ChoiceSkill>> base_DAMClistList = new Dictionary<byte, List<ChoiceSkill>>();
			Dictionary<byte, List<ChoiceSkill>> base_DAMlistList = new Dictionary<byte, List<ChoiceSkill>>();
			Dictionary<byte, List<ChoiceSkill>> listList = new Dictionary<byte, List<ChoiceSkill>>();
			foreach (PlayerModel model in characters.Values) {
				if (model.IsDead() ||
				    model.Param.IsDeBuff(eEFFECTTYPE.STUN_ON) ||
				    model.Param.IsDeBuff(eEFFECTTYPE.SLEEP_ON)) {
					continue;
				}
				// Costにあった物を入れる
				List<ChoiceSkill> DAMClist = new List<ChoiceSkill>();
				List<ChoiceSkill> DAMlist = new List<ChoiceSkill>();
				List<ChoiceSkill> list = new List<ChoiceSkill>();
				foreach (KeyValuePair<Damage.eSKILL_POSITION, PlayerSkill> pair in Skills[model.LocalNpcID]) {
					// A fresh Skill is loaded from the id rather than using the slot's skillParam;
					// only the first effect entry decides the group.
					Skill skill = new Skill(pair.Value.m_skillid);
					if (skill.skill_cost > NowCost) {
						continue;
					}
					if (skill.effect_param[0].max_hit >= 2 &&
					    skill.effect_param[0].effect_type == eEFFECTTYPE.DIRECT_DAMAGE) {
						DAMClist.Add(
							new ChoiceSkill(pair.Key, skill));
					} else if (skill.effect_param[0].effect_type == eEFFECTTYPE.DIRECT_DAMAGE) {
						DAMlist.Add(
							new ChoiceSkill(pair.Key, skill));
					} else {
						list.Add(
							new ChoiceSkill(pair.Key, skill));
					}
				}
				if (DAMClist.Count > 0) {
					DAMClist.Sort(CostSort);
					base_DAMClistList.Add(model.LocalNpcID, DAMClist);
				}
				if (DAMlist.Count > 0) {
					DAMlist.Sort(CostSort);
					base_DAMlistList.Add(model.LocalNpcID, DAMlist);
				}
				if (list.Count > 0) {
					listList.Add(model.LocalNpcID, list);
				}
			}
			if (base_DAMClistList.Count > 0) {
				if (base_DAMClistList.ContainsKey(Constant.KNIGHT_LOCAL_NPCID)) {
					G.audioManager.PlaySE(Constant.JINGLE_ID_WINDOW_OPEN, eSOUNDPRIORITY.BATTLE_SE);
					G.g_stageTask.OnPushCommand(Constant.KNIGHT_LOCAL_NPCID, base_DAMClistList[Constant.KNIGHT_LOCAL_NPCID][0].pos);
				} else if (base_DAMClistList.ContainsKey(Constant.HEALER_LOCAL_NPCID)) {
					G.audioManager.PlaySE(Constant.JINGLE_ID_WINDOW_OPEN, eSOUNDPRIORITY.BATTLE_SE);
					G.g_stageTask.OnPushCommand(Constant.HEALER_LOCAL_NPCID, base_DAMClistList[Constant.HEALER_LOCAL_NPCID][0].pos);
				} else if (base_DAMClistList.ContainsKey(Constant.HUNTER_LOCAL_NPCID)) {
					G.audioManager.PlaySE(Constant.JINGLE_ID_WINDOW_OPEN, eSOUNDPRIORITY.BATTLE_SE);
					G.g_stageTask.OnPushCommand(Constant.HUNTER_LOCAL_NPCID, base_DAMClistList[Constant.HUNTER_LOCAL_NPCID][0].pos);
				}
				return;
			} else if (base_DAMlistList.Count > 0) {
				if (base_DAMlistList.ContainsKey(Constant.KNIGHT_LOCAL_NPCID)) {
					G.audioManager.PlaySE(Constant.JINGLE_ID_WINDOW_OPEN, eSOUNDPRIORITY.BATTLE_SE);
					G.g_stageTask.OnPushCommand(Constant.KNIGHT_LOCAL_NPCID, base_DAMlistList[Constant.KNIGHT_LOCAL_NPCID][0].pos);
				} else if (base_DAMlistList.ContainsKey(Constant.HEALER_LOCAL_NPCID)) {
					G.audioManager.PlaySE(Constant.JINGLE_ID_WINDOW_OPEN, eSOUNDPRIORITY.BATTLE_SE);
					G.g_stageTask.OnPushCommand(Constant.HEALER_LOCAL_NPCID, base_DAMlistList[Constant.HEALER_LOCAL_NPCID][0].pos);
				} else if (base_DAMlistList.ContainsKey(Constant.HUNTER_LOCAL_NPCID)) {
					G.audioManager.PlaySE(Constant.JINGLE_ID_WINDOW_OPEN, eSOUNDPRIORITY.BATTLE_SE);
					G.g_stageTask.OnPushCommand(Constant.HUNTER_LOCAL_NPCID, base_DAMlistList[Constant.HUNTER_LOCAL_NPCID][0].pos);
				}
				return;
			} else if (listList.Count > 0) {
				int index;
				if (listList.Count == 1) {
					index = 0;
				} else {
					// Random.Next's upper bound is exclusive, so Count lets every character in
					// listList be picked.
					index = G.g_stageTask.m_CurrentTurnInfo.m_Random.Next(0, listList.Count);
				}
				G.audioManager.PlaySE(Constant.JINGLE_ID_WINDOW_OPEN, eSOUNDPRIORITY.BATTLE_SE);
				// The inner Next has the same exclusive bound, so any skill in the chosen list
				// can be picked, and a one-skill list always yields index 0.
				G.g_stageTask.OnPushCommand(listList.ElementAt(index).Key,
				                            listList.ElementAt(index).Value[G.g_stageTask.m_CurrentTurnInfo.m_Random.Next(0, listList.ElementAt(index).Value.Count)].pos);
			}
		}

		/// <summary>
		/// Queues a normal attack, on the current weapon against the target held by the local
		/// lane's player, for every character that can act and is not the reserved caster. The
		/// reserved caster already spends its turn on the chosen skill.
		/// </summary>
		public void ExecGeneralCommand()
		{
			foreach (PlayerModel model in characters.Values) {
				if (model.IsDead()) {				// 死亡時は何もしない
					continue;
				}
				if (model.Param.IsDeBuff(eEFFECTTYPE.STUN_ON)) {	// スタン時は何もしない
					continue;
				}
				if (model.Param.IsDeBuff(eEFFECTTYPE.SLEEP_ON)) {	// 睡眠時も何もしない
					continue;
				}
				if (InputLocalNpcID == model.LocalNpcID) {
					// 入力されている場合はマナも消費されるので何もしない
					continue;
				}

				G.g_stageTask.m_offlineBattleController.
				InputPlayerSkill(model.LocalNpcID, G.g_stageTask.m_players[G.g_stageTask.m_myLane].m_target, new PlayerSkill(model.GetNormalAttackSkillId(), model.NowWeaponId, 0, 0, 1), eLANETYPE.CENTER);
			}
		}

		/// <summary>
		/// Resets bet sending, the reserved caster and position, and every model's current skill to
		/// a default PlayerSkill ahead of the next input.
		/// </summary>
		public void clearCommands()
		{
			this.IsSendBet = false;
			this.InputLocalNpcID = 0;
			this.InputPosition = Damage.eSKILL_POSITION.INVALID;
			foreach (PlayerModel model in characters.Values) {
				model.m_NowSkill = new PlayerSkill();
			}
		}

		/// <summary>
		/// True when at least one character is not dead; an empty party gives false.
		/// </summary>
		public bool isAlive()
		{
			bool result = false;

			foreach (PlayerModel model in this.characters.Values) {
				if (model.IsDead()) {
					continue;
				}

				result = true;
			}

			return result;
		}

		/// <summary>
		/// Returns the first model with that class in dictionary order, or null if none matches.
		/// </summary>
		public PlayerModel GetCharacterForClass(eCLASS classcode)
		{
			foreach (PlayerModel model in characters.Values) {
				if (model.Param.ClassCode == classcode) {
					return model;
				}
			}

			return null;
		}

		/// <summary>
		/// Sets the cost outright rather than adding to it.
		/// </summary>
		public void SupplementationCost(byte cost)
		{
			NowCost = cost;
		}

		/// <summary>
		/// Clamps instead of wrapping the byte: NowCost 2 with cost 3 gives 0, not 255.
		/// </summary>
		public void UseCost(byte cost)
		{
			if (NowCost < cost) {
				NowCost = 0;
			} else {
				NowCost -= cost;
			}
		}

		/// <summary>
		/// A bet is allowed only when no bet is being sent, cost remains, and the centre lane has
		/// fewer than 3 bets.
		/// </summary>
		public bool IsBet()
		{
			if (this.IsSendBet) {
				TriLogger.LogW("Now Bet Sending...");
				return false;
			}
			if (NowCost <= 0) {
				TriLogger.LogW("No Cost...:" + NowCost);
				return false;
			}
			if (G.g_stageTask.CommandInput.GetBetCount(eUILANE.CENTER) >= 3) {
				TriLogger.LogW("Max Bet...:" + G.g_stageTask.CommandInput.GetBetCount(eUILANE.CENTER));
				return false;
			}

			return true;
		}

		/// <summary>
		/// A successful bet updates the footer display from the pre-spend cost, spends 1, and
		/// disables both side bet buttons once the cost hits 0. IsSendBet is cleared on both
		/// success and failure.
		/// </summary>
		public void ResponseBet(eLANETYPE toLane, bool success)
		{
			if (success) {
				G.g_stageTask.BattleFooter.UseCost(NowCost, 1);
				UseCost(1);
				if (NowCost <= 0) {
					G.g_stageTask.CommandInput.SetBetButtonActive(eUILANE.LEFT, false);
					G.g_stageTask.CommandInput.SetBetButtonActive(eUILANE.RIGHT, false);
				}
			} else {
				TriLogger.LogW("---- bet error!!");
			}
			this.IsSendBet = false;
		}

		/// <summary>
		/// Promotes the shuffled skills to current, then reshuffles every deck to prepare the next
		/// set before the UI animation plays. The Dictionary copy constructor copies the outer map
		/// only, so the inner per-character dictionaries are shared with Shuffles until they are
		/// replaced.
		/// </summary>
		public void ShuffleStart()
		{
			// スキルシャッフルSE&VOICE

			G.audioManager.PlaySE(1000, eSOUNDPRIORITY.SYSTEM_SE);

			this.Skills = new Dictionary<byte, Dictionary<Damage.eSKILL_POSITION, PlayerSkill>>(Shuffles);

			foreach (KeyValuePair<byte, CharacterDeck> pair in decks) {
				pair.Value.Shuffle();
				Shuffles[pair.Key] = pair.Value.Shuffled;
			}
			G.g_stageTask.CommandInput.PlaySkillShuffle(this);
		}

		/// <summary>
		/// Despite its name, returns true when at least one character is neither dead, stunned nor
		/// asleep, and false for an empty party.
		/// </summary>
		public bool IsAllCharacterAction()
		{
			List<bool> boolList = new List<bool>();
			foreach (PlayerModel model in this.characters.Values) {
				if (model.IsDead()) {				// 死亡時は何もしない
					boolList.Add(false);
					continue;
				}
				if (model.Param.IsDeBuff(eEFFECTTYPE.STUN_ON)) {	// スタン時は何もしない
					boolList.Add(false);
					continue;
				}
				if (model.Param.IsDeBuff(eEFFECTTYPE.SLEEP_ON)) {	// スリープ時も何もしない
					boolList.Add(false);
					continue;
				}
				boolList.Add(true);
			}
			bool result = false;
			foreach (bool b in boolList) {
				if (b) {
					result = true;
				}
			}

			return result;
		}

		/// <summary>
		/// Applies HP by class from the protocol; models of other classes keep their HP. The NPC
		/// flag is also refreshed.
		/// </summary>
		public void UpdatePartyHp(ProtocolHpAndNpc protocol)
		{
			foreach (PlayerModel model in this.characters.Values) {
				switch (model.Param.ClassCode) {
				case Tables.eCLASS.KNIGHT:
					model.Param.Hp = protocol.knight;
					break;
				case Tables.eCLASS.HEALER:
					model.Param.Hp = protocol.healer;
					break;
				case Tables.eCLASS.HUNTER:
					model.Param.Hp = protocol.hunter;
					break;
				}
			}
			userinfo.isNpc = protocol.isNpc;
		}

		/// <summary>
		/// Counts characters that are not dead; the count is a byte, matching party ids that fit in
		/// a byte.
		/// </summary>
		public byte GetAliveNum()
		{
			byte num = 0;
			foreach (PlayerModel character in characters.Values) {
				if (character.IsDead()) {
					continue;
				}
				num++;
			}
			return num;
		}
	}
}
