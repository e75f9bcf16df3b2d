// Stand-in for the real-time battle server of an arena match (not rebuilt): the arena's part of the
// battle socket that BattleSocket.cs frames and serves, on the port the arena queue hands out. A room
// is a locked-in queue's group: team A its members in the centre, left and right lanes with NPCs
// playing the owner's party in the rest, team B all NPCs, each character dealt its weapon's skill.
// Every player's first-ready starts the first turn, in which each NPC decides its first character's
// skill. Once every player has decided, the turn ends: lane by lane (centre, left, right), team A's
// seat then team B's, each decided damage skill hits the other team's obelisk for the caster's atk
// times the skill's power (skill.csv) less half the obelisk's def, until an obelisk breaks. When every
// player has shown the turn's end, a broken obelisk or arenadata's limit turn ends the battle (the
// team with the less obelisk hp loses; the result is recorded as the arena's result, rate and points,
// and carried by the battle's end), else the next turn's hp, obelisks, costs and hands follow and the
// next turn starts when all are ready.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MessagePack;

public partial class GameServer
{
	const ushort ArenaSendFirstReady = 12, ArenaPushFirstTurnStart = 13, ArenaSendDecidedCommand = 20, ArenaPushTurnEnd = 25;
	const ushort ArenaSendReady = 26, ArenaPushNextTurn = 27, ArenaPushBattleEnd = 28, ArenaPushTurnStart = 30;
	const ushort ArenaSendFinishTurnEnd = 31, ArenaPushCommandDecided = 32;
	/// <summary>The obelisks' local ids: team A's 100, team B's 101.</summary>
	const byte ArenaObeliskId = 100;
	/// <summary>The obelisks' defence, the stand-in's own figure.</summary>
	const uint ArenaObeliskDef = 40;

	/// <summary>Each obelisk's hp at a room's start, the stand-in's own figure (a test may lower it).</summary>
	public uint ArenaObeliskHp = 100000;

	class ArenaRoom
	{
		public uint GroupId;
		public byte Turn;
		/// <summary>The turn after which the battle ends (arenadata's limit_turn).</summary>
		public int LimitTurn;
		public List<BattleSeat>[] Teams = { new List<BattleSeat>(), new List<BattleSeat>() };
		public uint[] ObeliskHp = new uint[2];
		/// <summary>The damage each seat has dealt, for the battle's MVP.</summary>
		public Dictionary<BattleSeat, uint> Dealt = new Dictionary<BattleSeat, uint>();
		public IEnumerable<BattleSeat> Seats { get { return Teams[0].Concat(Teams[1]); } }
		public IEnumerable<BattleSeat> Players { get { return Seats.Where(s => !s.Npc); } }
	}

	readonly Dictionary<uint, ArenaRoom> m_arenaRooms = new Dictionary<uint, ArenaRoom>();
	readonly Dictionary<BattleConnection, ArenaRoom> m_arenaConnections = new Dictionary<BattleConnection, ArenaRoom>();

	/// <summary>
	/// The arena join: the room of the named group's locked-in queue (formed at its first join). A
	/// joining player whose friend code no seat holds gets the room all the same (the client finds no
	/// team of its own), but no seat. A group with no locked-in queue answers a non-zero result with
	/// the group id alone.
	/// </summary>
	void JoinArenaRoom(BattleConnection connection, BinaryReader reader)
	{
		string friendCode = ReadString(reader);
		uint groupId = reader.ReadUInt32();
		ArenaQueue queue = m_arenaQueues.Values.FirstOrDefault(q => q.GroupId == groupId && q.LockedIn);
		if (queue == null)
		{
			SendBattle(connection, ArenaResponseJoinRoom, w =>
			{
				w.Write((byte)1);
				w.Write(groupId);
			});
			return;
		}
		ArenaRoom room;
		if (!m_arenaRooms.TryGetValue(groupId, out room))
		{
			room = FormArenaRoom(queue);
			m_arenaRooms[groupId] = room;
		}
		BattleSeat mine = room.Players.FirstOrDefault(s => s.Player.FriendCode == friendCode);
		if (mine != null)
		{
			mine.Connection = connection;
			m_arenaConnections[connection] = room;
		}
		mine = mine ?? room.Teams[0][0];

		SendBattle(connection, ArenaResponseJoinRoom, w =>
		{
			w.Write((byte)0);
			w.Write(groupId);
			w.Write((ushort)queue.MasterArenaId);
			w.Write(room.Turn == 0);
			for (int team = 0; team < 2; team++)
			{
				foreach (BattleSeat seat in room.Teams[team]) WriteUserInfo(w, seat, seat.Belongings);
				WriteObelisk(w, room, team);
				foreach (BattleSeat seat in room.Teams[team]) w.Write(seat.Characters[0].LocalNpcId);
			}
			// The joining player's hand, then an empty damage info.
			WriteHand(w, mine);
			for (int block = 0; block < 10; block++) WriteVVal(w, 0);
		});
	}

	/// <summary>The two teams of the queue's lock-in; team B's characters take local ids from 201.</summary>
	ArenaRoom FormArenaRoom(ArenaQueue queue)
	{
		var room = new ArenaRoom { GroupId = (uint)queue.GroupId, LimitTurn = TableInt(TableRow("Tables/arenadata", queue.MasterArenaId), "limit_turn") };
		byte[] lanes = new[] { LaneCenter, LaneLeft, LaneRight };
		for (int team = 0; team < 2; team++)
		{
			room.ObeliskHp[team] = ArenaObeliskHp;
			for (int i = 0; i < ArenaTeamSize; i++)
			{
				string member = team == 0 && i < queue.Members.Count ? queue.Members[i] : null;
				Player player = PlayerOf(member ?? queue.Owner);
				string loginCode = m_users.Values.First(u => u.FriendCode == player.FriendCode).LoginCode;
				var seat = new BattleSeat { Lane = lanes[i], Npc = member == null, Player = player, Level = member == null ? 1 : PlayerProgress(loginCode).Level };
				seat.Belongings = m_belongings[loginCode];
				foreach (OwnedCharacter owned in seat.Belongings.Characters)
				{
					var character = new BattleCharacter { LocalNpcId = (byte)(team * 200 + (seat.Lane - 1) * 3 + owned.ClassCode), Owned = owned, Attributes = CharacterAttributes(seat.Level, owned.ClassCode) };
					character.Hp = (uint)(int)character.Attributes["max_hp"];
					character.Dealt[1] = WeaponSkill(seat.Belongings, owned);
					seat.Characters.Add(character);
				}
				room.Teams[team].Add(seat);
				room.Dealt[seat] = 0;
			}
		}
		return room;
	}

	/// <summary>A team's obelisk: local id, hp, max hp, weakness, no buffs or debuffs, then tier 1, tiredness, faint, faint turns and the two change flags.</summary>
	void WriteObelisk(BinaryWriter w, ArenaRoom room, int team)
	{
		w.Write((byte)(ArenaObeliskId + team));
		w.Write(room.ObeliskHp[team]);
		w.Write(ArenaObeliskHp);
		w.Write((byte)0);
		WriteVVal(w, 0);
		WriteVVal(w, 0);
		w.Write(new byte[] { 1, 0, 0, 0, 0, 0 });
	}

	void HandleArena(BattleConnection connection, ushort pid, BinaryReader reader)
	{
		ArenaRoom room;
		if (!m_arenaConnections.TryGetValue(connection, out room)) return;
		BattleSeat seat = room.Players.First(s => s.Connection == connection);
		switch (pid)
		{
			case ArenaSendFirstReady:
				seat.FirstReady = true;
				if (room.Turn != 0 || room.Players.Any(s => !s.FirstReady)) return;
				room.Turn = 1;
				StartArenaTurn(room);
				break;
			case ArenaSendDecidedCommand:
			{
				byte turn = reader.ReadByte();
				byte localNpcId = reader.ReadByte();
				byte position = reader.ReadByte();
				BattleCharacter character = seat.Characters.FirstOrDefault(c => c.LocalNpcId == localNpcId);
				BattleSkill skill;
				// A command for another turn, another seat's character or a position not dealt is ignored.
				if (turn != room.Turn || character == null || character.Hp == 0 || !character.Dealt.TryGetValue(position, out skill) || seat.Decided.Count > 0) return;
				seat.Decided[localNpcId] = skill;
				if (room.Players.Any(s => s.Decided.Count == 0)) return;
				var decided = room.Seats.SelectMany(s => s.Decided).ToDictionary(p => p.Key, p => p.Value);
				foreach (BattleSeat player in room.Players)
				{
					SendBattle(player.Connection, ArenaPushCommandDecided, w =>
					{
						WriteCommands(w, decided);
						w.Write(player.Decided.Keys.First());
						w.Write(player.Decided.Keys.First() == localNpcId ? position : (byte)1);
					});
				}
				EndArenaTurn(room);
				break;
			}
			case ArenaSendFinishTurnEnd:
				if (reader.ReadByte() != room.Turn) return;
				seat.FinishedTurnEnd = true;
				if (room.Players.Any(s => !s.FinishedTurnEnd)) return;
				if (room.ObeliskHp.Any(hp => hp == 0) || (room.LimitTurn > 0 && room.Turn >= room.LimitTurn)) EndArenaBattle(room);
				else SendArenaNextTurn(room);
				break;
			case ArenaSendReady:
				if (reader.ReadByte() != room.Turn) return;
				seat.Ready = true;
				if (room.Players.Any(s => !s.Ready)) return;
				StartArenaTurn(room);
				break;
		}
	}

	/// <summary>A turn starts: its per-turn flags clear, each NPC decides its first living character's skill, and every player is told (the first turn by its own message).</summary>
	void StartArenaTurn(ArenaRoom room)
	{
		foreach (BattleSeat seat in room.Seats)
		{
			seat.FinishedTurnEnd = seat.Ready = false;
			seat.Decided = new Dictionary<byte, BattleSkill>();
			BattleCharacter first = seat.Characters.FirstOrDefault(c => c.Hp > 0);
			if (seat.Npc && first != null) seat.Decided[first.LocalNpcId] = first.Dealt[1];
		}
		foreach (BattleSeat player in room.Players)
		{
			SendBattle(player.Connection, room.Turn == 1 ? ArenaPushFirstTurnStart : ArenaPushTurnStart, w =>
			{
				if (room.Turn != 1) w.Write(room.Turn);
				foreach (BattleSeat seat in room.Seats) w.Write(seat.Npc);
			});
		}
	}

	/// <summary>Every player has decided: the decided skills hit the obelisks in lane order, team A's seat first, until one breaks; every player is told the turn's end.</summary>
	void EndArenaTurn(ArenaRoom room)
	{
		Func<uint, uint, int, uint> damage = (atk, def, power) => (uint)Math.Max(1L, atk * power / 100 - def / 2);
		var attacks = new MemoryStream();
		var attack = new BinaryWriter(attacks);
		int attackCount = 0;
		for (int lane = 0; lane < ArenaTeamSize; lane++)
		{
			for (int team = 0; team < 2; team++)
			{
				BattleSeat seat = room.Teams[team][lane];
				foreach (var command in seat.Decided)
				{
					BattleCharacter caster = seat.Characters.First(c => c.LocalNpcId == command.Key);
					int[] skill = SkillRow(command.Value.MasterSkillId);
					seat.Cost = (byte)Math.Max(0, seat.Cost - skill[2]);
					var hits = new Dictionary<byte, uint>();
					if (skill[0] == 1 && room.ObeliskHp.All(hp => hp > 0))
					{
						uint dealt = damage((uint)(int)caster.Attributes["atk"], ArenaObeliskDef, skill[1]);
						room.ObeliskHp[1 - team] -= Math.Min(room.ObeliskHp[1 - team], dealt);
						room.Dealt[seat] += dealt;
						hits[(byte)(ArenaObeliskId + 1 - team)] = dealt;
					}
					WriteSkillDamage(attack, caster.LocalNpcId, command.Value.MasterSkillId, hits);
					attackCount++;
				}
			}
		}
		foreach (BattleSeat player in room.Players)
		{
			SendBattle(player.Connection, ArenaPushTurnEnd, w =>
			{
				w.Write(room.Turn);
				WriteVVal(w, (ushort)attackCount);
				w.Write(attacks.ToArray());
				// No shields, guards, combos, damage over time or tiredness.
				for (int block = 0; block < 9; block++) WriteVVal(w, 0);
				for (int team = 0; team < 2; team++)
				{
					// No faint; each lane's target (the other obelisk) and decided skill; no bets or kills.
					w.Write(false);
					foreach (BattleSeat seat in room.Teams[team])
					{
						w.Write((byte)(ArenaObeliskId + 1 - team));
						WriteSkill(w, seat.Decided.Values.FirstOrDefault() ?? new BattleSkill());
					}
					w.Write(new byte[9 + 3]);
				}
			});
		}
	}

	/// <summary>
	/// An obelisk is broken, or the limit turn has passed: the team whose obelisk has the less hp
	/// left loses (both at even). Each player's result is recorded (rate and arena points)
	/// and carried by the battle's end instead of waiting unread; the lane that dealt a team's most
	/// damage is its MVP. The room closes.
	/// </summary>
	void EndArenaBattle(ArenaRoom room)
	{
		int winner = room.ObeliskHp[0] > room.ObeliskHp[1] ? 0 : room.ObeliskHp[1] > room.ObeliskHp[0] ? 1 : -1;
		foreach (BattleSeat player in room.Players)
		{
			string loginCode = m_users.Values.First(u => u.FriendCode == player.Player.FriendCode).LoginCode;
			bool win = winner >= 0 && room.Teams[winner].Contains(player);
			AddArenaResult(loginCode, win);
			BattleState state = m_battles[loginCode];
			var response = new Dictionary<string, object> { { "error_code", 0 }, { "message", string.Empty }, { "response", state.UnreadArenaResult } };
			state.UnreadArenaResult = null;
			byte[] result = MessagePackSerializer.Serialize<object>(response, s_options);
			SendBattle(player.Connection, ArenaPushBattleEnd, w =>
			{
				w.Write(win);
				for (int team = 0; team < 2; team++)
				{
					uint most = room.Teams[team].Max(s => room.Dealt[s]);
					foreach (BattleSeat seat in room.Teams[team])
					{
						w.Write(most > 0 && room.Dealt[seat] == most);
						w.Write(new byte[3]);
					}
					w.Write((byte)0);
				}
				WriteVVal(w, (ushort)result.Length);
				w.Write(result);
			});
			m_arenaConnections.Remove(player.Connection);
		}
		m_arenaRooms.Remove(room.GroupId);
	}

	/// <summary>Every player has shown the turn's end and both obelisks stand: the next turn's characters, players, obelisks, fronts, the cost each turn adds and the player's hand.</summary>
	void SendArenaNextTurn(ArenaRoom room)
	{
		foreach (BattleSeat seat in room.Seats) seat.Cost = (byte)Math.Min(RaidMaxCost, seat.Cost + RaidTurnCost);
		foreach (BattleSeat player in room.Players)
		{
			SendBattle(player.Connection, ArenaPushNextTurn, w =>
			{
				w.Write(room.Turn);
				w.Write((byte)(room.Turn + 1));
				for (int team = 0; team < 2; team++)
				{
					foreach (BattleCharacter c in room.Teams[team].SelectMany(s => s.Characters))
					{
						w.Write(c.LocalNpcId);
						w.Write(c.Hp);
						w.Write((uint)(int)c.Attributes["max_hp"]);
						WriteVVal(w, 0);
						WriteVVal(w, 0);
					}
					WriteVVal(w, (ushort)room.Teams[team].Count);
					foreach (BattleSeat seat in room.Teams[team])
					{
						w.Write((byte)(ArenaObeliskId + 1 - team));
						WriteString(w, seat.Npc ? "CPU" : seat.Player.Name);
						w.Write(seat.Cost);
						w.Write(seat.Npc);
					}
					WriteObelisk(w, room, team);
					foreach (BattleSeat seat in room.Teams[team]) w.Write(seat.Characters[0].LocalNpcId);
					w.Write(new byte[3]);
				}
				for (int block = 0; block < 10; block++) WriteVVal(w, 0);
				// The player's cost for the next turn, which the client takes as its cost (ArenaWaitPushTurnStart).
				w.Write(player.Cost);
				WriteHand(w, player);
			});
		}
		// The players say they are ready for the turn the push names.
		room.Turn++;
	}
}
