/*
 * Holds one team's state in a three-lane arena battle, built from server protocol messages: its
 * obelisk, the front NPC id per lane, a PlayerController per lane and a kill count. The protocol
 * constructor creates the three controllers and, as a side effect, records the local player's
 * controller in Mine. All placement methods follow the same pattern. GetConvertLanes maps each
 * member's lane to the lane it is drawn in, and the interval table gives front, backL and backR
 * points for that drawn lane. GetPosition then picks a slot from a character's class compared with
 * the class of its lane's front character.
 */
using UnityEngine;
using System.Collections.Generic;

using LANRIVEX.Protocol;
using LANRIVEX.Tables;
using LANRIVEX.Controller;
using LANRIVEX.Units;

namespace LANRIVEX.Task
{
	/// <summary>
	/// Pairs the latest obelisk protocol with the tier table row built from its tier id. The
	/// default constructor leaves Tier and Param null, so only instances built from a protocol can
	/// be updated.
	/// </summary>
	public class ObeliskInfo
	{
		public ObeliskInfo()
		{
			NpcID = 0;
			Tier = null;
			IsTierChange = false;
			Param = null;
		}
		/// <summary>
		/// Reads the tier table holder from the global stage task, so this can only run once
		/// G.g_stageTask and its holder exist.
		/// </summary>
		public ObeliskInfo(ProtocolObeliskInfo protocol)
		{
			NpcID = protocol.enemy.localNpcId;
			Tier = new LANRIVEX.Tables.Tier(G.g_stageTask.m_tierTableParamHolder, protocol.tierId);
			IsTierChange = false;
			Param = protocol;
		}

		public byte NpcID
		{
			get; private set;
		}


		public Tier Tier
		{
			get; private set;
		}

		public bool IsTierChange
		{
			get; private set;
		}

		public ProtocolObeliskInfo Param
		{
			get; private set;
		}

		public void UpdateObeliskInfo(ProtocolObeliskInfo protocol)
		{
			// The tier row is rebuilt only when the tier id actually changes. IsTierChange
			// reflects only the latest update.
			IsTierChange = false;
			// Compares against the previous Param, so Param must already be set before the first
			// update.
			if(Param.tierId != protocol.tierId)
			{
				IsTierChange = true;
				Tier = new LANRIVEX.Tables.Tier(G.g_stageTask.m_tierTableParamHolder, protocol.tierId);
			}

			Param = protocol;
		}
	}

	/// <summary>
	/// The default constructor gives empty dictionaries and a null Mine. Methods that index Members
	/// or FrontNpcIDs by lane, or that read Mine, expect a team built from a ProtocolTeam.
	/// </summary>
	public class TeamInfo
	{
		public TeamInfo()
		{
			Obelisk = new ObeliskInfo();
			FrontNpcIDs = new Dictionary<eLANETYPE, byte>();
			Members = new Dictionary<eLANETYPE, PlayerController>();
			KillCount = 0;
		}
		/// <summary>
		/// KillCount is not set here and keeps the field default of zero.
		/// </summary>
		public TeamInfo(ProtocolTeam team)
		{
			Obelisk = new ObeliskInfo(team.obelisk);
			FrontNpcIDs = new Dictionary<eLANETYPE, byte>();
			FrontNpcIDs.Add(eLANETYPE.CENTER, team.front.center);
			FrontNpcIDs.Add(eLANETYPE.LEFT, team.front.left);
			FrontNpcIDs.Add(eLANETYPE.RIGHT, team.front.right);

			Members = new Dictionary<eLANETYPE, PlayerController>();
			// Members are created in the order CENTER, LEFT, RIGHT. Because each call may
			// overwrite Mine, the last controller flagged isMine wins.
			Members.Add(eLANETYPE.CENTER, CreatePlayerController(team.centerUserInfo));
			Members.Add(eLANETYPE.LEFT, CreatePlayerController(team.leftUserInfo));
			Members.Add(eLANETYPE.RIGHT, CreatePlayerController(team.rightUserInfo));
		}

		//-------------------------------------------------------------
		// プロパティ
		//-------------------------------------------------------------
		public ObeliskInfo Obelisk
		{
			get; private set;
		}

		public Dictionary<eLANETYPE, byte> FrontNpcIDs
		{
			get; private set;
		}

		public Dictionary<eLANETYPE, PlayerController> Members
		{
			get; private set;
		}

		public PlayerController Mine
		{
			get; private set;
		}

		/// <summary>
		/// Public field that this class only initialises; other code keeps the count.
		/// </summary>
		public ushort KillCount;

		//-------------------------------------------------------------
		// メソッド
		//-------------------------------------------------------------
		public void UpdateObelisk(ProtocolObeliskInfo obelisk)
		{
			Obelisk.UpdateObeliskInfo(obelisk);
		}

		/// <summary>
		/// Builds and initialises a controller and, if it belongs to the local user, stores it in
		/// Mine as a side effect.
		/// </summary>
		PlayerController CreatePlayerController(ProtocolUserInfo protocol)
		{
			PlayerController p = new PlayerController();
			p.Initialize(protocol, false);

			if(p.userinfo.isMine == true)
			{
				Mine = p;
			}

			return p;
		}

		/// <summary>
		/// Returns true only if every non-null character model of every member reports IsInGame.
		/// Null entries are skipped, so a team with no models counts as ready.
		/// </summary>
		public bool IsStandbyArenaCharacters()
		{
			foreach(PlayerController p in Members.Values)
			{
				foreach(PlayerModel model in p.characters.Values)
				{
					if(model == null)
					{
						continue;
					}
					
					if(false == model.IsInGame())
					{
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Returns the slot for a character. The class matching the front character's class always
		/// gets FRONT. A knight otherwise goes LEFT and a hunter RIGHT, while a healer goes LEFT
		/// under a knight front and RIGHT under a hunter front. For example, with front HUNTER, a
		/// HEALER maps to RIGHT. Any pair not listed falls through to FRONT.
		/// </summary>
		eARENA_INTERVAL GetPosition(eCLASS classcode, eCLASS front)
		{
			// テーブル定義に準じて初期位置を計算する
			switch(front)
			{
			case eCLASS.KNIGHT:
				switch(classcode)
				{
				case eCLASS.KNIGHT:
					return eARENA_INTERVAL.FRONT;
				case eCLASS.HEALER:
					return eARENA_INTERVAL.LEFT;
				case eCLASS.HUNTER:
					return eARENA_INTERVAL.RIGHT;
				}
				break;
			case eCLASS.HEALER:
				switch(classcode)
				{
				case eCLASS.KNIGHT:
					return eARENA_INTERVAL.LEFT;
				case eCLASS.HEALER:
					return eARENA_INTERVAL.FRONT;
				case eCLASS.HUNTER:
					return eARENA_INTERVAL.RIGHT;
				}
				break;
			case eCLASS.HUNTER:
				switch(classcode)
				{
				case eCLASS.KNIGHT:
					return eARENA_INTERVAL.LEFT;
				case eCLASS.HEALER:
					return eARENA_INTERVAL.RIGHT;
				case eCLASS.HUNTER:
					return eARENA_INTERVAL.FRONT;
				}
				break;
			}
			
			return eARENA_INTERVAL.FRONT;
		}

		/// <summary>
		/// Keys are logical lanes used to index Members and FrontNpcIDs, and values are the lanes
		/// the members are drawn in. Enemy lanes map to themselves. The own team is rotated so the
		/// local player is drawn in the centre, which requires Mine to be set.
		/// </summary>
		Dictionary<eLANETYPE, eLANETYPE> GetConvertLanes(bool isMyTeam)
		{
			Dictionary<eLANETYPE, eLANETYPE> lanes = new Dictionary<eLANETYPE, eLANETYPE>();
			if(isMyTeam == false)
			{
				// 敵チームは自身の位置
				foreach(PlayerController p in Members.Values)
				{
					// Keys come from userinfo.lane, so each member's lane is expected to be unique
					// and to equal its Members key. A repeated lane makes Add throw.
					lanes.Add(p.userinfo.lane, p.userinfo.lane);
				}
			}
			else
			{
				// 自チームが左側にいる場合は左と真ん中の場所を入れ替えて描画
				switch(Mine.userinfo.lane)
				{
				case eLANETYPE.LEFT:
					lanes.Add(eLANETYPE.LEFT, eLANETYPE.CENTER);	// 左レーンのプレイヤーを中央に描画する
					lanes.Add(eLANETYPE.RIGHT, eLANETYPE.LEFT);		// 右レーンのプレイヤーを左に描画する
					lanes.Add(eLANETYPE.CENTER, eLANETYPE.RIGHT);	// 中央レーンのプレイヤーを右に描画する
					break;
				case eLANETYPE.RIGHT:
					lanes.Add(eLANETYPE.RIGHT, eLANETYPE.CENTER);	// 右レーンのプレイヤーを中央に描画する
					lanes.Add(eLANETYPE.CENTER, eLANETYPE.LEFT);		// 中央レーンのプレイヤーを左に描画する
					lanes.Add(eLANETYPE.LEFT, eLANETYPE.RIGHT);		// 左レーンのプレイヤーを右に描画する
					break;
				default:
					// 自チームは自身の位置
					lanes.Add(eLANETYPE.CENTER, eLANETYPE.CENTER);
					lanes.Add(eLANETYPE.LEFT, eLANETYPE.LEFT);
					lanes.Add(eLANETYPE.RIGHT, eLANETYPE.RIGHT);
					break;
				}
			}


			return lanes;
		}

		/// <summary>
		/// Places every character and name plate for the first arena layout, intervals[0]. Each
		/// Vector4 holds a local position in xyz and a yaw in degrees in w. It returns the plates
		/// keyed by each member's logical lane.
		/// </summary>
		public Dictionary<eLANETYPE, UserNamePlate> SetArenaPosition(Dictionary<eLANETYPE, GameObject> positionRoots, Dictionary<eLANETYPE, GameObject> usernameRoots, Art_CharacterArenaIntervalInfoStages interval, bool isMyTeam)
		{
			Dictionary<eLANETYPE, UserNamePlate> plate = new Dictionary<eLANETYPE, UserNamePlate>();
			foreach(var lane in GetConvertLanes(isMyTeam))
			{
				// キャラクターの初期位置を設定
				Dictionary<eARENA_INTERVAL,Vector4> posdic = new Dictionary<eARENA_INTERVAL, Vector4>();
				switch(lane.Value)
				{
				case eLANETYPE.CENTER:
					posdic.Add(eARENA_INTERVAL.FRONT, interval.intervals[0].center_front);
					posdic.Add(eARENA_INTERVAL.LEFT, interval.intervals[0].center_backL);
					posdic.Add(eARENA_INTERVAL.RIGHT, interval.intervals[0].center_backR);
					// Assigning the Vector4 to localPosition drops w. The plate sits at the drawn
					// lane's front point, turned by that point's yaw.
					usernameRoots[lane.Value].transform.localPosition = interval.intervals[0].center_front;
					usernameRoots[lane.Value].transform.localRotation = Quaternion.Euler(new Vector3(0f, interval.intervals[0].center_front.w, 0f));
					break;
				case eLANETYPE.LEFT:
					posdic.Add(eARENA_INTERVAL.FRONT, interval.intervals[0].left_front);
					posdic.Add(eARENA_INTERVAL.LEFT, interval.intervals[0].left_backL);
					posdic.Add(eARENA_INTERVAL.RIGHT, interval.intervals[0].left_backR);
					usernameRoots[lane.Value].transform.localPosition = interval.intervals[0].left_front;
					usernameRoots[lane.Value].transform.localRotation = Quaternion.Euler(new Vector3(0f, interval.intervals[0].left_front.w, 0f));
					break;
				case eLANETYPE.RIGHT:
					posdic.Add(eARENA_INTERVAL.FRONT, interval.intervals[0].right_front);
					posdic.Add(eARENA_INTERVAL.LEFT, interval.intervals[0].right_backL);
					posdic.Add(eARENA_INTERVAL.RIGHT, interval.intervals[0].right_backR);
					usernameRoots[lane.Value].transform.localPosition = interval.intervals[0].right_front;
					usernameRoots[lane.Value].transform.localRotation = Quaternion.Euler(new Vector3(0f, interval.intervals[0].right_front.w, 0f));
					break;
				}

				foreach(PlayerModel m in Members[lane.Key].characters.Values)
				{
					// Finds the lane's front character by its npc id in the member's characters.
					// That id must be present, or the lookup throws.
					eARENA_INTERVAL position = GetPosition(m.Param.ClassCode, Members[lane.Key].characters[FrontNpcIDs[lane.Key]].Param.ClassCode);
					m.SetShadow();
					// Parents the unit under the drawn lane's root so that every later local
					// position and tween is relative to that lane.
					m.UnitObject.transform.parent = positionRoots[lane.Value].transform;
					m.UnitObject.transform.localPosition = posdic[position];
					m.UnitObject.transform.localRotation = Quaternion.Euler(new Vector3(0f, posdic[position].w, 0f));
					// ArenaPosition is read back as a world position only after parenting and
					// local placement.
					m.ArenaPosition = m.UnitObject.transform.position;
					m.Birth();
					m.Fighting();
					// The stored slot is what PlayPathArenaPosition later compares against to
					// decide how to turn.
					m.ArenaInterval = position;
				}

				UserNamePlate userNamePlate = new UserNamePlate(usernameRoots[lane.Value].transform);
				userNamePlate.SetUserName(Members[lane.Key].userinfo.username);
				plate.Add(Members[lane.Key].userinfo.lane, userNamePlate);
			}

			return plate;
		}

		/// <summary>
		/// Animates characters whose slot point in intervals[0] differs from their current local
		/// position, for example after the lane's front character changes. It does not update
		/// ArenaInterval or ArenaPosition, which UpdateArenaPosition sets.
		/// </summary>
		public void PlayPathArenaPosition(Art_CharacterArenaIntervalInfoStages interval, bool isMyTeam)
		{
			foreach(var lane in GetConvertLanes(isMyTeam))
			{
				Dictionary<eARENA_INTERVAL,Vector4> posdic = new Dictionary<eARENA_INTERVAL, Vector4>();
				switch(lane.Value)
				{
				case eLANETYPE.CENTER:
					posdic.Add(eARENA_INTERVAL.FRONT, interval.intervals[0].center_front);
					posdic.Add(eARENA_INTERVAL.LEFT, interval.intervals[0].center_backL);
					posdic.Add(eARENA_INTERVAL.RIGHT, interval.intervals[0].center_backR);
					break;
				case eLANETYPE.LEFT:
					posdic.Add(eARENA_INTERVAL.FRONT, interval.intervals[0].left_front);
					posdic.Add(eARENA_INTERVAL.LEFT, interval.intervals[0].left_backL);
					posdic.Add(eARENA_INTERVAL.RIGHT, interval.intervals[0].left_backR);
					break;
				case eLANETYPE.RIGHT:
					posdic.Add(eARENA_INTERVAL.FRONT, interval.intervals[0].right_front);
					posdic.Add(eARENA_INTERVAL.LEFT, interval.intervals[0].right_backL);
					posdic.Add(eARENA_INTERVAL.RIGHT, interval.intervals[0].right_backR);
					break;
				}

				foreach(PlayerModel m in Members[lane.Key].characters.Values)
				{
					eARENA_INTERVAL position = GetPosition(m.Param.ClassCode, Members[lane.Key].characters[FrontNpcIDs[lane.Key]].Param.ClassCode);
					Vector3 pos = posdic[position];
					// Unity's Vector3 equality is approximate, so characters already at their
					// point are left untouched.
					if(pos != m.UnitObject.transform.localPosition)
					{
						// Turns the unit before walking to a back slot. From FRONT it turns 180
						// degrees; between back slots it turns 90 degrees toward the target. With
						// current x=1 and target x=3, dif.x is -2, so it turns -90. Moving into
						// FRONT gets no pre-turn.
						if(position != eARENA_INTERVAL.FRONT)
						{
							if(m.ArenaInterval == eARENA_INTERVAL.FRONT)
							{
								m.UnitObject.transform.Rotate(new Vector3(0f, 180f, 0f));
							}
							else
							{
								Vector3 dif = m.UnitObject.transform.localPosition - pos;
								if(dif.x < 0)
								{
									m.UnitObject.transform.Rotate(new Vector3(0f, -90f, 0f));
								}
								else
								{
									m.UnitObject.transform.Rotate(new Vector3(0f, 90f, 0f));
								}
							}
						}
						// The walk lasts 1s to match the 1s MoveTo. The final yaw is then applied
						// over 0.2s after a 1s delay, so the unit faces its slot direction only on
						// arrival.
						m.Walk(eUNITMOTION.IDLE, 1f);
						iTween.MoveTo(m.UnitObject, iTween.Hash("position", pos, "time", 1f, "easetype", iTween.EaseType.easeInOutQuart, "islocal", true));
						iTween.RotateTo(m.UnitObject, iTween.Hash("rotation", new Vector3(0f, posdic[position].w, 0f), "time", 0.2f, "easetype", iTween.EaseType.easeInOutQuart, "islocal", true, "delay", 1f));
					}
				}
			}
		}

		/// <summary>
		/// Entry walk into the intervals[0] points, staggered by drawn lane: centre 0s, left 0.3s
		/// and right 0.6s. A right-lane character starts at 0.6s, arrives at 2.6s and has its final
		/// yaw by 2.8s.
		/// </summary>
		public void PlayPathArenaEntryPosition(Art_CharacterArenaIntervalInfoStages interval, bool isMyTeam)
		{
			float delay = 0f;
			foreach(var lane in GetConvertLanes(isMyTeam))
			{
				Dictionary<eARENA_INTERVAL,Vector4> posdic = new Dictionary<eARENA_INTERVAL, Vector4>();
				switch(lane.Value)
				{
				case eLANETYPE.CENTER:
					posdic.Add(eARENA_INTERVAL.FRONT, interval.intervals[0].center_front);
					posdic.Add(eARENA_INTERVAL.LEFT, interval.intervals[0].center_backL);
					posdic.Add(eARENA_INTERVAL.RIGHT, interval.intervals[0].center_backR);
					delay = 0f;
					break;
				case eLANETYPE.LEFT:
					posdic.Add(eARENA_INTERVAL.FRONT, interval.intervals[0].left_front);
					posdic.Add(eARENA_INTERVAL.LEFT, interval.intervals[0].left_backL);
					posdic.Add(eARENA_INTERVAL.RIGHT, interval.intervals[0].left_backR);
					delay = 0.3f;
					break;
				case eLANETYPE.RIGHT:
					posdic.Add(eARENA_INTERVAL.FRONT, interval.intervals[0].right_front);
					posdic.Add(eARENA_INTERVAL.LEFT, interval.intervals[0].right_backL);
					posdic.Add(eARENA_INTERVAL.RIGHT, interval.intervals[0].right_backR);
					delay = 0.6f;
					break;
				}

				foreach(PlayerModel m in Members[lane.Key].characters.Values)
				{
					eARENA_INTERVAL position = GetPosition(m.Param.ClassCode, Members[lane.Key].characters[FrontNpcIDs[lane.Key]].Param.ClassCode);
					Vector3 pos = posdic[position];
					
					// The walk motion covers the delay plus the 2s move, so it lasts until the
					// RotateTo starts.
					m.Walk(eUNITMOTION.IDLE, 2f + delay);
					iTween.MoveTo(m.UnitObject, iTween.Hash("position", pos, "time", 2f, "easetype", iTween.EaseType.easeInOutQuart, "islocal", true, "delay", delay));
					iTween.RotateTo(m.UnitObject, iTween.Hash("rotation", new Vector3(0f, posdic[position].w, 0f), "time", 0.2f, "easetype", iTween.EaseType.easeInOutQuart, "islocal", true, "delay", 2f + delay));

				}
			}
		}

		/// <summary>
		/// Snaps every character to its slot in intervals[0] at once, refreshes the battle header
		/// icons and nodes by each member's uilane, and records ArenaPosition and ArenaInterval.
		/// </summary>
		public void UpdateArenaPosition(Art_CharacterArenaIntervalInfoStages interval, bool isMyTeam)
		{
			foreach(var lane in GetConvertLanes(isMyTeam))
			{
				Dictionary<eARENA_INTERVAL,Vector4> posdic = new Dictionary<eARENA_INTERVAL, Vector4>();
				switch(lane.Value)
				{
				case eLANETYPE.CENTER:
					posdic.Add(eARENA_INTERVAL.FRONT, interval.intervals[0].center_front);
					posdic.Add(eARENA_INTERVAL.LEFT, interval.intervals[0].center_backL);
					posdic.Add(eARENA_INTERVAL.RIGHT, interval.intervals[0].center_backR);
					break;
				case eLANETYPE.LEFT:
					posdic.Add(eARENA_INTERVAL.FRONT, interval.intervals[0].left_front);
					posdic.Add(eARENA_INTERVAL.LEFT, interval.intervals[0].left_backL);
					posdic.Add(eARENA_INTERVAL.RIGHT, interval.intervals[0].left_backR);
					break;
				case eLANETYPE.RIGHT:
					posdic.Add(eARENA_INTERVAL.FRONT, interval.intervals[0].right_front);
					posdic.Add(eARENA_INTERVAL.LEFT, interval.intervals[0].right_backL);
					posdic.Add(eARENA_INTERVAL.RIGHT, interval.intervals[0].right_backR);
					break;
				}

				foreach(PlayerModel m in Members[lane.Key].characters.Values)
				{
					// Stops running tweens first, so an unfinished MoveTo or RotateTo cannot pull
					// the unit away from the position set below.
					iTween.Stop(m.UnitObject);
					
					eARENA_INTERVAL position = GetPosition(m.Param.ClassCode, Members[lane.Key].characters[FrontNpcIDs[lane.Key]].Param.ClassCode);
					// キャラクターのアイコンと名前
					if(isMyTeam == true)
					{
						G.g_stageTask.BattleHeader.BattleStatus.SetSmallIcon(Members[lane.Key].userinfo.uilane, m);
					}
					else
					{
						G.g_stageTask.BattleHeader.BattleStatus.SetEnemySmallIcon(Members[lane.Key].userinfo.uilane, m);
					}

					// キャラクターをアリーナに配置する
					m.UnitObject.transform.localPosition = posdic[position];
					m.UnitObject.transform.localRotation = Quaternion.Euler(new Vector3(0f, posdic[position].w, 0f));
					m.ArenaPosition = m.UnitObject.transform.position;
					m.ArenaInterval = position;
					
					// Each slot passes a fixed class to the header node: FRONT passes KNIGHT, LEFT
					// passes HEALER and RIGHT passes HUNTER. Only the FRONT character also gets
					// the large icon.
					switch(position)
					{
					case eARENA_INTERVAL.FRONT:
						if(isMyTeam == true)
						{
							G.g_stageTask.BattleHeader.BattleStatus.ChangeCharacterNode(Members[lane.Key].userinfo.uilane, m.Param.ClassCode, eCLASS.KNIGHT);
							G.g_stageTask.BattleHeader.BattleStatus.SetLargeIcon(Members[lane.Key].userinfo.uilane, m);
						}
						else
						{
							G.g_stageTask.BattleHeader.BattleStatus.ChangeEnemyCharacterNode(Members[lane.Key].userinfo.uilane, m.Param.ClassCode, eCLASS.KNIGHT);
							G.g_stageTask.BattleHeader.BattleStatus.SetEnemyLargeIcon(Members[lane.Key].userinfo.uilane, m);
						}
						break;
					case eARENA_INTERVAL.LEFT:
						if(isMyTeam == true)
						{
							G.g_stageTask.BattleHeader.BattleStatus.ChangeCharacterNode(Members[lane.Key].userinfo.uilane, m.Param.ClassCode, eCLASS.HEALER);
						}
						else
						{
							G.g_stageTask.BattleHeader.BattleStatus.ChangeEnemyCharacterNode(Members[lane.Key].userinfo.uilane, m.Param.ClassCode, eCLASS.HEALER);
						}
						break;
					case eARENA_INTERVAL.RIGHT:
						if(isMyTeam == true)
						{
							G.g_stageTask.BattleHeader.BattleStatus.ChangeCharacterNode(Members[lane.Key].userinfo.uilane, m.Param.ClassCode, eCLASS.HUNTER);
						}
						else
						{
							G.g_stageTask.BattleHeader.BattleStatus.ChangeEnemyCharacterNode(Members[lane.Key].userinfo.uilane, m.Param.ClassCode, eCLASS.HUNTER);
						}
						break;
					}

					// DYINGなら座らせる
					if(m.IsDead() == true)
					{
						m.Dying();
					}
				}
			}
		}

		/// <summary>
		/// Reads the isMine flags from the members each time instead of relying on Mine.
		/// </summary>
		public bool IsMyTeam()
		{
			foreach(PlayerController mem in Members.Values)
			{
				if(mem.userinfo.isMine == true)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Character dictionaries are keyed by npc id, so this checks whether any member owns a
		/// character with that id.
		/// </summary>
		public bool IsMyTeamMember(byte npcid)
		{
			foreach(PlayerController mem in Members.Values)
			{
				if(mem.characters.ContainsKey(npcid) == true)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Needs Mine and an entry in FrontNpcIDs for Mine's lane, and that front id must be among
		/// Mine's characters.
		/// </summary>
		public eCLASS GetMyFrontClassCode()
		{
			return Mine.characters[FrontNpcIDs[Mine.userinfo.lane]].Param.ClassCode;
		}

		/// <summary>
		/// Adds each member's alive count into a byte.
		/// </summary>
		public byte GetAliveNum()
		{
			byte count = 0;

			foreach(PlayerController player in Members.Values)
			{
				count += player.GetAliveNum();
			}

			return count;
		}
		
		/// <summary>
		/// Snaps characters to layout row index without re-parenting, stopping tweens or storing
		/// ArenaInterval. The index must be within interval.intervals.
		/// </summary>
		public void SetPosition(Art_CharacterArenaIntervalInfoStages interval, int index, bool IsMyTeam)
		{
			foreach(var lane in GetConvertLanes(IsMyTeam))
			{
				// キャラクターの初期位置を設定
				Dictionary<eARENA_INTERVAL,Vector4> posdic = new Dictionary<eARENA_INTERVAL, Vector4>();
				switch(lane.Value)
				{
				case eLANETYPE.CENTER:
					posdic.Add(eARENA_INTERVAL.FRONT, interval.intervals[index].center_front);
					posdic.Add(eARENA_INTERVAL.LEFT, interval.intervals[index].center_backL);
					posdic.Add(eARENA_INTERVAL.RIGHT, interval.intervals[index].center_backR);
					break;
				case eLANETYPE.LEFT:
					posdic.Add(eARENA_INTERVAL.FRONT, interval.intervals[index].left_front);
					posdic.Add(eARENA_INTERVAL.LEFT, interval.intervals[index].left_backL);
					posdic.Add(eARENA_INTERVAL.RIGHT, interval.intervals[index].left_backR);
					break;
				case eLANETYPE.RIGHT:
					posdic.Add(eARENA_INTERVAL.FRONT, interval.intervals[index].right_front);
					posdic.Add(eARENA_INTERVAL.LEFT, interval.intervals[index].right_backL);
					posdic.Add(eARENA_INTERVAL.RIGHT, interval.intervals[index].right_backR);
					break;
				}

				foreach(PlayerModel m in Members[lane.Key].characters.Values)
				{
					eARENA_INTERVAL position = GetPosition(m.Param.ClassCode, Members[lane.Key].characters[FrontNpcIDs[lane.Key]].Param.ClassCode);
					m.UnitObject.transform.localPosition = posdic[position];
					m.UnitObject.transform.localRotation = Quaternion.Euler(new Vector3(0f, posdic[position].w, 0f));
				}
			}
		}

		/// <summary>
		/// Builds a one-line debug string, for example
		/// "ObeliskNpcID:3,FrontNpcIDs:[Lane:CENTER,NpcID:1,],Members:[Lane:CENTER,Player:name,],".
		/// Each entry keeps a trailing comma.
		/// </summary>
		public override string ToString()
		{
			var str = string.Empty;
			str += "ObeliskNpcID:" + Obelisk.NpcID + ",";
			
			str += "FrontNpcIDs:[";
			foreach(KeyValuePair<eLANETYPE, byte> pair in FrontNpcIDs)
			{
				str += "Lane:" + pair.Key + ",NpcID:" + pair.Value + ",";
			}
			str += "],";
			
			str += "Members:[";
			foreach(KeyValuePair<eLANETYPE, PlayerController> pair in Members)
			{
				str += "Lane:" + pair.Key + ",Player:" + pair.Value.userinfo.username + ",";
			}
			str += "]";
			
			return str;
		}

		/// <summary>
		/// Overwrites each lane's isNpc flag from the turn-start message, so all three lanes must
		/// exist in Members.
		/// </summary>
		public void UpdateTurnStart(ProtocolTeamTurnStart protocol)
		{
			Members[eLANETYPE.CENTER].userinfo.isNpc = protocol.center;
			Members[eLANETYPE.LEFT].userinfo.isNpc = protocol.left;
			Members[eLANETYPE.RIGHT].userinfo.isNpc = protocol.right;
		}
	}
}
