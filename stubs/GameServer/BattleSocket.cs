// Stand-in for the real-time battle server of a raid (not rebuilt): a TCP listener on 127.0.0.1 that
// battle/info hands out. Each message is framed as the client's ClientSock writes it: payload size
// and message id as variable-length values, then the payload in the client's binary layout. A room
// is the one battle/start (or a party room, or the training start) made: its members take the lanes
// in their order with the party held here (Items.cs), NPCs the other lanes, each character dealt its
// weapon's skill, a joining player's characters the hp and cards carried on from the lesser waves;
// the boss, local id 100, is its stage's npc table's. First-ready from every player starts
// the first turn; targets and reserved and decided commands are relayed to the room. Once every
// player has decided, the turn ends: each decided damage skill (an NPC plays its first living
// character's card) hits the boss for the caster's atk times the skill's power (skill.csv) less half the
// boss's def, and the boss hits the lane it faces likewise; once all have shown it, a player whose
// lane fell is asked to revive it (paid in a stone; a lane not revived stays down and decides no
// more); then the boss fallen, every player's lane down (a loss) or the stage's limit turn past ends
// the raid with each player's stage result, else the next turn's hp, cost and hands follow, and the
// next turn starts when all are ready. An arena's messages (the
// arena queue's port) are served by its part, ArenaSocket.cs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public partial class GameServer
{
	/// <summary>Message ids of the battle protocol (the client's PID) that the stand-in reads or writes.</summary>
	const ushort RequestJoinRoom = 129, ResponseJoinRoom = 130, SendReservedCommand = 133, PushReservedCommands = 134;
	const ushort SendDecidedCommand = 139, PushDecidedCommands = 140, PushTurnStart = 147, SendFirstReady = 152;
	const ushort PushFirstTurnStart = 153, PushCommandDecided = 166;
	const ushort SendSetTarget = 131, PushChangeTarget = 132, SendDecidedTarget = 159, PushDecidedTarget = 160;
	const ushort PushCommandSelectingStart = 165, PushTurnEnd = 135, SendFinishTurnEnd = 144, PushNextTurn = 145, SendReady = 146, PushBattleEnd = 136;
	const ushort PushRevivalStart = 148, RequestRevival = 149, ResponseRevival = 150, PushRevival = 151;
	const ushort ArenaRequestJoinRoom = 10, ArenaResponseJoinRoom = 11;
	const byte LaneCenter = 1, LaneLeft = 2, LaneRight = 3;
	const byte BossLocalNpcId = 100;
	/// <summary>The boss body's weakness state (the client's eWEAKNESSSTAT): dead, or normal and so a target.</summary>
	const byte WeaknessDead = 1, WeaknessNormal = 4;

	/// <summary>
	/// The raid boss's hp, attack, defence and skill (its attack in skill.csv): the boss (local id
	/// 100) of its stage's npc table (Stages/{stage}/nt{stage}.csv), else these.
	/// </summary>
	const uint RaidBossHp = 100000;
	const uint RaidBossAtk = 300, RaidBossDef = 40;
	const ushort RaidBossSkill = 40961;
	/// <summary>The raid boss's hp at a room's start where a test sets it (ArenaObeliskHp's like), else its table's.</summary>
	public uint? RaidBossStartHp;
	/// <summary>The stones a fallen lane's revival costs: the client offers it to a player holding at least one.</summary>
	const int RevivalStone = 1;
	/// <summary>Each player's cost at the start and what each turn adds, at most RaidMaxCost, as the client's lesser waves count it (ZakoTask: 3 more a turn, 10 at most).</summary>
	const byte RaidStartCost = 3, RaidTurnCost = 3, RaidMaxCost = 10;

	/// <summary>One skill as the protocol carries it.</summary>
	class BattleSkill
	{
		public ushort MasterSkillId;
		public uint MasterItemId;
		public byte ItemLevel;
		public byte EvolutionStage;
		public byte SkillLevel;
	}

	class BattleCharacter
	{
		public byte LocalNpcId;
		public OwnedCharacter Owned;
		public Dictionary<string, object> Attributes;
		public uint Hp;
		public Dictionary<byte, BattleSkill> Dealt = new Dictionary<byte, BattleSkill>();
	}

	class BattleSeat
	{
		public byte Lane;
		public bool Npc;
		public Player Player;
		public int Level;
		public List<BattleCharacter> Characters = new List<BattleCharacter>();
		public BattleConnection Connection;
		public bool FirstReady;
		/// <summary>The commands decided this turn, by character.</summary>
		public Dictionary<byte, BattleSkill> Decided = new Dictionary<byte, BattleSkill>();
		public byte Target = BossLocalNpcId;
		public bool TargetDecided, FinishedTurnEnd, Ready;
		public byte Cost = RaidStartCost;
		/// <summary>The lane has fallen and its player is asked to revive it; the lane not revived stays down.</summary>
		public bool Reviving, Down;
		/// <summary>Whose items the seat's characters wear.</summary>
		public Belongings Belongings;
	}

	class BattleRoom
	{
		public uint Id;
		public int MasterStageId;
		public byte Turn;
		public uint BossHp = RaidBossHp, BossMaxHp = RaidBossHp, BossAtk = RaidBossAtk, BossDef = RaidBossDef;
		public ushort BossSkill = RaidBossSkill;
		public List<BattleSeat> Seats = new List<BattleSeat>();
	}

	class BattleConnection
	{
		public TcpClient Client;
		public BattleRoom Room;
		public BattleSeat Seat;
	}

	TcpListener m_battleListener;
	readonly Dictionary<uint, BattleRoom> m_battleRooms = new Dictionary<uint, BattleRoom>();

	/// <summary>The battle server's port; it starts listening the first time it is asked for.</summary>
	int BattlePort
	{
		get
		{
			lock (m_lock)
			{
				if (m_battleListener == null)
				{
					m_battleListener = new TcpListener(IPAddress.Loopback, 0);
					m_battleListener.Start();
					new Thread(AcceptBattle) { IsBackground = true, Name = "BattleSocket" }.Start();
				}
				return ((IPEndPoint)m_battleListener.LocalEndpoint).Port;
			}
		}
	}

	/// <summary>battle/info: where the player's raid room is served, and its lane.</summary>
	object BattleInfo(Request request)
	{
		Room room = CurrentRoom(PlayerBattle(request));
		var info = new Dictionary<string, object>
		{
			{ "room_id", room.Id },
			{ "master_stage_id", room.MasterStageId },
			{ "drop_num1", 0 },
			{ "drop_num2", 0 },
			{ "ip_address", "127.0.0.1" },
			{ "port", BattlePort },
			// A party room's members take the lanes in their order; a player alone the centre.
			{ "lane", LaneCenter + Math.Max(0, room.Members.IndexOf(Me(request).FriendCode)) },
		};
		return new Dictionary<string, object> { { "battle_start_boss", info } };
	}

	void AcceptBattle()
	{
		while (!m_stopped)
		{
			TcpClient client;
			try
			{
				client = m_battleListener.AcceptTcpClient();
			}
			catch (Exception)
			{
				return;
			}
			var connection = new BattleConnection { Client = client };
			new Thread(() => ServeBattle(connection)) { IsBackground = true, Name = "BattleConnection" }.Start();
		}
	}

	static ushort ReadVVal(Stream stream)
	{
		int first = stream.ReadByte();
		if (first < 0) throw new EndOfStreamException();
		if (first <= 127) return (ushort)first;
		int second = stream.ReadByte();
		if (second < 0) throw new EndOfStreamException();
		return (ushort)((first & 0x7F) + (second << 7) + 128);
	}

	static void WriteVVal(BinaryWriter writer, ushort value)
	{
		if (value <= 127)
		{
			writer.Write((byte)value);
			return;
		}
		value -= 128;
		writer.Write((byte)(128 | (value & 0x7F)));
		writer.Write((byte)(value >> 7));
	}

	static void WriteString(BinaryWriter writer, string value)
	{
		byte[] bytes = Encoding.UTF8.GetBytes(value ?? string.Empty);
		WriteVVal(writer, (ushort)bytes.Length);
		writer.Write(bytes);
	}

	static string ReadString(BinaryReader reader)
	{
		return Encoding.UTF8.GetString(reader.ReadBytes(ReadVVal(reader.BaseStream)));
	}

	static BattleSkill ReadSkill(BinaryReader reader)
	{
		return new BattleSkill { MasterSkillId = reader.ReadUInt16(), MasterItemId = reader.ReadUInt32(), ItemLevel = reader.ReadByte(), EvolutionStage = reader.ReadByte(), SkillLevel = reader.ReadByte() };
	}

	static void WriteSkill(BinaryWriter writer, BattleSkill skill)
	{
		writer.Write(skill.MasterSkillId);
		writer.Write(skill.MasterItemId);
		writer.Write(skill.ItemLevel);
		writer.Write(skill.EvolutionStage);
		writer.Write(skill.SkillLevel);
	}

	/// <summary>Sends one framed message; a closed connection drops it.</summary>
	static void SendBattle(BattleConnection connection, ushort pid, Action<BinaryWriter> write)
	{
		if (connection == null) return;
		var payload = new MemoryStream();
		write(new BinaryWriter(payload));
		var frame = new MemoryStream();
		var writer = new BinaryWriter(frame);
		WriteVVal(writer, (ushort)payload.Length);
		WriteVVal(writer, pid);
		writer.Write(payload.ToArray());
		try
		{
			lock (connection)
			{
				connection.Client.GetStream().Write(frame.ToArray(), 0, (int)frame.Length);
			}
		}
		catch (Exception)
		{
		}
	}

	void ServeBattle(BattleConnection connection)
	{
		try
		{
			NetworkStream stream = connection.Client.GetStream();
			while (!m_stopped)
			{
				ushort size = ReadVVal(stream);
				ushort pid = ReadVVal(stream);
				byte[] payload = new byte[size];
				for (int read = 0; read < size; )
				{
					int n = stream.Read(payload, read, size - read);
					if (n <= 0) throw new EndOfStreamException();
					read += n;
				}
				lock (m_lock)
				{
					HandleBattle(connection, pid, new BinaryReader(new MemoryStream(payload)));
				}
			}
		}
		catch (Exception)
		{
		}
		connection.Client.Close();
	}

	void HandleBattle(BattleConnection connection, ushort pid, BinaryReader reader)
	{
		switch (pid)
		{
			case RequestJoinRoom:
				JoinBattleRoom(connection, reader);
				break;
			case ArenaRequestJoinRoom:
				JoinArenaRoom(connection, reader);
				break;
			default:
				HandleArena(connection, pid, reader);
				break;
			case SendFirstReady:
				if (connection.Seat == null) return;
				connection.Seat.FirstReady = true;
				if (connection.Room.Seats.Any(s => !s.Npc && !s.FirstReady)) return;
				StartFirstTurn(connection.Room);
				break;
			case SendReservedCommand:
			case SendDecidedCommand:
				if (connection.Seat == null) return;
				byte turn = reader.ReadByte();
				byte localNpcId = reader.ReadByte();
				byte position = reader.ReadByte();
				BattleCharacter character = connection.Seat.Characters.FirstOrDefault(c => c.LocalNpcId == localNpcId);
				BattleSkill skill;
				if (turn != connection.Room.Turn || character == null || !character.Dealt.TryGetValue(position, out skill)) return;
				var command = new Dictionary<byte, BattleSkill> { { localNpcId, skill } };
				if (pid == SendReservedCommand)
				{
					foreach (BattleSeat other in connection.Room.Seats.Where(s => s != connection.Seat))
					{
						SendBattle(other.Connection, PushReservedCommands, w => WriteCommands(w, command));
					}
					return;
				}
				connection.Seat.Decided = command;
				var decided = connection.Room.Seats.SelectMany(s => s.Decided).ToDictionary(p => p.Key, p => p.Value);
				SendBattle(connection, PushCommandDecided, w =>
				{
					WriteCommands(w, decided);
					w.Write(localNpcId);
					w.Write(position);
				});
				foreach (BattleSeat other in connection.Room.Seats.Where(s => s != connection.Seat))
				{
					SendBattle(other.Connection, PushDecidedCommands, w => WriteCommands(w, command));
				}
				if (connection.Room.Seats.All(s => s.Npc || s.Down || s.Decided.Count > 0)) EndTurn(connection.Room);
				break;
			case SendSetTarget:
			case SendDecidedTarget:
				if (connection.Seat == null || reader.ReadByte() != connection.Room.Turn) return;
				byte target = reader.ReadByte();
				if (target != BossLocalNpcId) return;
				connection.Seat.Target = target;
				foreach (BattleSeat other in connection.Room.Seats.Where(s => s != connection.Seat))
				{
					SendBattle(other.Connection, pid == SendSetTarget ? PushChangeTarget : PushDecidedTarget, w =>
					{
						w.Write(connection.Seat.Lane);
						w.Write(target);
					});
				}
				if (pid == SendSetTarget) return;
				connection.Seat.TargetDecided = true;
				if (connection.Room.Seats.Any(s => !s.Npc && !s.TargetDecided)) return;
				foreach (BattleSeat seat in connection.Room.Seats) SendBattle(seat.Connection, PushCommandSelectingStart, w => w.Write(false));
				break;
			case SendFinishTurnEnd:
			case SendReady:
				if (connection.Seat == null || reader.ReadByte() != connection.Room.Turn) return;
				if (pid == SendFinishTurnEnd)
				{
					connection.Seat.FinishedTurnEnd = true;
					if (!connection.Room.Seats.All(s => s.Npc || s.FinishedTurnEnd)) return;
					if (connection.Room.BossHp > 0 && StartRevival(connection.Room)) return;
					GoOn(connection.Room);
					return;
				}
				connection.Seat.Ready = true;
				if (connection.Room.Seats.Any(s => !s.Npc && !s.Ready)) return;
				StartTurn(connection.Room);
				break;
			case RequestRevival:
				if (connection.Seat == null || !connection.Seat.Reviving || reader.ReadByte() != connection.Room.Turn) return;
				Revive(connection, reader.ReadBoolean());
				break;
		}
	}

	/// <summary>
	/// After the turn's end (and the revivals asked): every player's lane down ends the raid as a
	/// loss; the boss fallen or the stage's limit turn past ends it; else the next turn.
	/// </summary>
	void GoOn(BattleRoom room)
	{
		int limitTurn = TableInt(TableRow("System/stagedata", room.MasterStageId), "limit_turn");
		if (room.BossHp == 0 || room.Seats.All(s => s.Npc || s.Down) || (limitTurn > 0 && room.Turn >= limitTurn)) EndRaid(room);
		else SendNextTurn(room);
	}

	/// <summary>The players whose lanes fell this turn are asked to revive them: every player is told the fallen lanes.</summary>
	bool StartRevival(BattleRoom room)
	{
		foreach (BattleSeat seat in room.Seats) seat.Reviving = !seat.Npc && !seat.Down && seat.Characters.All(c => c.Hp == 0);
		if (!room.Seats.Any(s => s.Reviving)) return false;
		BattleSeat[] lanes = new[] { LaneCenter, LaneLeft, LaneRight }.Select(l => room.Seats.First(s => s.Lane == l)).ToArray();
		foreach (BattleSeat seat in room.Seats.Where(s => !s.Npc))
		{
			SendBattle(seat.Connection, PushRevivalStart, w =>
			{
				foreach (BattleSeat lane in lanes) w.Write(lane.Reviving);
			});
		}
		return true;
	}

	/// <summary>
	/// A fallen lane's player answers: a revival is paid in RevivalStone free stones (lack of stone
	/// refuses it) and brings the lane's characters back at full hp; a lane not revived stays down.
	/// The player gets the answer with the stones left, every player the lane's revival; once every
	/// fallen lane has answered, the raid goes on.
	/// </summary>
	void Revive(BattleConnection connection, bool revive)
	{
		BattleSeat seat = connection.Seat;
		User user = m_users.Values.First(u => u.FriendCode == seat.Player.FriendCode);
		bool paid = revive && user.FreeStone >= RevivalStone;
		seat.Reviving = false;
		seat.Down = !paid;
		if (paid)
		{
			user.FreeStone -= RevivalStone;
			foreach (BattleCharacter c in seat.Characters) c.Hp = (uint)(int)c.Attributes["max_hp"];
		}
		var response = new Dictionary<string, object>
		{
			{ "error_code", revive && !paid ? ErrorCode("lack_of_stone") : 0 },
			{ "message", string.Empty },
			{ "response", new Dictionary<string, object> { { "stones", StonesMap(user) } } },
		};
		byte[] answer = MessagePack.MessagePackSerializer.Serialize<object>(response, s_options);
		SendBattle(connection, ResponseRevival, w =>
		{
			w.Write(revive);
			WriteVVal(w, (ushort)answer.Length);
			w.Write(answer);
		});
		foreach (BattleSeat other in connection.Room.Seats.Where(s => !s.Npc))
		{
			SendBattle(other.Connection, PushRevival, w =>
			{
				w.Write(seat.Lane);
				w.Write(paid);
			});
		}
		if (!connection.Room.Seats.Any(s => s.Reviving)) GoOn(connection.Room);
	}

	/// <summary>A skill's effect type, power and cost, read from the skill table the client ships.</summary>
	static Dictionary<int, int[]> s_skills;

	static int[] SkillRow(int masterSkillId)
	{
		if (s_skills == null)
		{
			var skills = new Dictionary<int, int[]>();
			string[] lines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources/Data/Tables/skill.csv"));
			int[] columns = new[] { "effect_type1", "power1", "skill_cost" }.Select(c => Array.IndexOf(lines[0].Split(','), c)).ToArray();
			foreach (string line in lines.Skip(1))
			{
				string[] cols = line.Split(',');
				skills[int.Parse(cols[0])] = columns.Select(c => int.Parse(cols[c])).ToArray();
			}
			s_skills = skills;
		}
		int[] row;
		return s_skills.TryGetValue(masterSkillId, out row) ? row : new[] { 0, 0, 0 };
	}

	/// <summary>A turn starts: its per-turn flags clear, each NPC decides its first living character's weapon skill, and every player is told.</summary>
	void StartTurn(BattleRoom room)
	{
		foreach (BattleSeat seat in room.Seats)
		{
			seat.TargetDecided = seat.FinishedTurnEnd = seat.Ready = false;
			seat.Decided = new Dictionary<byte, BattleSkill>();
			BattleCharacter first = seat.Characters.FirstOrDefault(c => c.Hp > 0);
			if (seat.Npc && first != null) seat.Decided[first.LocalNpcId] = first.Dealt[1];
		}
		BattleSeat[] lanes = new[] { LaneCenter, LaneLeft, LaneRight }.Select(l => room.Seats.First(s => s.Lane == l)).ToArray();
		foreach (BattleSeat seat in room.Seats.Where(s => !s.Npc))
		{
			SendBattle(seat.Connection, PushTurnStart, w =>
			{
				w.Write(room.Turn);
				foreach (BattleSeat lane in lanes) w.Write(lane.Npc);
			});
		}
	}

	/// <summary>
	/// Every player has decided: each decided skill of a living caster is paid for and, if it deals
	/// damage, hits the boss for atk * power / 100 less half the boss's def (1 at least); then the
	/// boss, if alive, hits each living character of the lane it faces likewise. The hits go out as
	/// the turn's end, player commands under the attack scene (8), the boss's under its lane.
	/// </summary>
	void EndTurn(BattleRoom room)
	{
		Func<uint, uint, int, uint> damage = (atk, def, power) => (uint)Math.Max(1L, atk * power / 100 - def / 2);
		var attacks = new MemoryStream();
		var attack = new BinaryWriter(attacks);
		int attackCount = 0;
		foreach (BattleSeat seat in room.Seats.OrderBy(s => s.Lane))
		{
			foreach (var command in seat.Decided)
			{
				BattleCharacter caster = seat.Characters.First(c => c.LocalNpcId == command.Key);
				if (caster.Hp == 0) continue;
				int[] skill = SkillRow(command.Value.MasterSkillId);
				seat.Cost = (byte)Math.Max(0, seat.Cost - skill[2]);
				var hits = new Dictionary<byte, uint>();
				if (skill[0] == 1 && room.BossHp > 0)
				{
					uint dealt = damage((uint)(int)caster.Attributes["atk"], room.BossDef, skill[1]);
					room.BossHp -= Math.Min(room.BossHp, dealt);
					hits[BossLocalNpcId] = dealt;
				}
				WriteSkillDamage(attack, caster.LocalNpcId, command.Value.MasterSkillId, hits);
				attackCount++;
			}
		}
		BattleSeat faced = room.Seats.First(s => s.Lane == LaneCenter);
		var bossHits = new Dictionary<byte, uint>();
		if (room.BossHp > 0)
		{
			foreach (BattleCharacter c in faced.Characters.Where(c => c.Hp > 0))
			{
				uint dealt = damage(room.BossAtk, (uint)(int)c.Attributes["def"], SkillRow(room.BossSkill)[1]);
				c.Hp -= Math.Min(c.Hp, dealt);
				bossHits[c.LocalNpcId] = dealt;
			}
		}
		BattleSeat[] lanes = new[] { LaneCenter, LaneLeft, LaneRight }.Select(l => room.Seats.First(s => s.Lane == l)).ToArray();
		foreach (BattleSeat seat in room.Seats.Where(s => !s.Npc))
		{
			SendBattle(seat.Connection, PushTurnEnd, w =>
			{
				w.Write(room.Turn);
				// The commands by scene: the attacks under 8, the other scenes empty.
				WriteVVal(w, 8);
				for (byte scene = 1; scene <= 8; scene++)
				{
					w.Write(scene);
					WriteVVal(w, (ushort)(scene == 8 ? attackCount : 0));
					if (scene == 8) w.Write(attacks.ToArray());
				}
				// No combo, no cancel; the boss's attack on its lane, no charge or tier skill.
				WriteVVal(w, 0);
				w.Write((byte)0);
				WriteVVal(w, (ushort)(bossHits.Count > 0 ? 1 : 0));
				if (bossHits.Count > 0)
				{
					w.Write(faced.Lane);
					WriteSkillDamage(w, BossLocalNpcId, room.BossSkill, bossHits);
				}
				w.Write(false);
				w.Write(false);
				// No counters, damage over time, guards, shields (ends, counters, heals, rebirths,
				// stuns) or lesser enemies' attacks; no faint damage.
				for (int block = 0; block < 9; block++) WriteVVal(w, 0);
				w.Write(0u);
				// No faint; the boss faces the centre; each lane's target and decided skill.
				w.Write(new byte[] { 0, 0, 0, 0, LaneCenter });
				foreach (BattleSeat lane in lanes) w.Write(lane.Target);
				foreach (BattleSeat lane in lanes) WriteSkill(w, lane.Decided.Values.FirstOrDefault() ?? new BattleSkill());
			});
		}
	}

	/// <summary>One caster's skill and its hits, each target taking one direct-damage effect.</summary>
	static void WriteSkillDamage(BinaryWriter w, byte caster, ushort masterSkillId, Dictionary<byte, uint> hits)
	{
		w.Write(caster);
		w.Write(masterSkillId);
		WriteVVal(w, (ushort)hits.Count);
		foreach (var hit in hits)
		{
			w.Write(hit.Key);
			WriteVVal(w, 1);
			w.Write(hit.Value);
			w.Write((byte)1);
			w.Write((byte)0);
			w.Write(0u);
			WriteVVal(w, 0);
		}
		WriteVVal(w, 0);
	}

	/// <summary>
	/// Every player has finished showing the turn's end: the next turn's number, the tier, each
	/// character's hp, the boss, the player's cost, the player's hand and each lane's
	/// target, name, cost and NPC flag. Each player's cost grows by RaidTurnCost, to RaidMaxCost at most.
	/// </summary>
	void SendNextTurn(BattleRoom room)
	{
		BattleSeat[] lanes = new[] { LaneCenter, LaneLeft, LaneRight }.Select(l => room.Seats.First(s => s.Lane == l)).ToArray();
		foreach (BattleSeat seat in lanes) seat.Cost = (byte)Math.Min(RaidMaxCost, seat.Cost + RaidTurnCost);
		foreach (BattleSeat seat in room.Seats.Where(s => !s.Npc))
		{
			SendBattle(seat.Connection, PushNextTurn, w =>
			{
				w.Write(room.Turn);
				w.Write((byte)(room.Turn + 1));
				w.Write((byte)0);
				w.Write((byte)1);
				foreach (BattleCharacter c in lanes.SelectMany(l => l.Characters))
				{
					w.Write(c.LocalNpcId);
					w.Write(c.Hp);
					w.Write((uint)(int)c.Attributes["max_hp"]);
					WriteVVal(w, 0);
					WriteVVal(w, 0);
				}
				WriteEnemyInfo(w, room);
				w.Write(false);
				// An empty damage info: no commands, combo, cancel, boss, charge or tier skill,
				// counters, damage over time, guards, shields or lesser attacks; no faint damage.
				w.Write(new byte[19]);
				w.Write(seat.Cost);
				WriteHand(w, seat);
				foreach (BattleSeat lane in lanes)
				{
					w.Write(lane.Target);
					WriteString(w, lane.Npc ? "CPU" : lane.Player.Name);
					w.Write(lane.Cost);
					w.Write(lane.Npc);
				}
				WriteVVal(w, 0);
			});
		}
		// From here the players name the next turn: their ready and its commands.
		room.Turn++;
	}

	/// <summary>The boss with its hp and weakness state, no lesser enemies, then tiredness, faint, faint scene, faint turns, facing lane, turns to a direction change and the three broken flags.</summary>
	static void WriteEnemyInfo(BinaryWriter w, BattleRoom room)
	{
		WriteVVal(w, 1);
		w.Write(BossLocalNpcId);
		w.Write(room.BossHp);
		w.Write(room.BossMaxHp);
		w.Write(room.BossHp > 0 ? WeaknessNormal : WeaknessDead);
		WriteVVal(w, 0);
		WriteVVal(w, 0);
		WriteVVal(w, 0);
		w.Write(new byte[] { 0, 0, 0, 0, LaneCenter, 0, 0, 0, 0 });
	}

	/// <summary>The skills dealt to a player's three characters, no shuffles.</summary>
	static void WriteHand(BinaryWriter w, BattleSeat seat)
	{
		foreach (BattleCharacter c in seat.Characters)
		{
			w.Write(c.LocalNpcId);
			w.Write((byte)c.Dealt.Count);
			foreach (var dealt in c.Dealt)
			{
				w.Write(dealt.Key);
				WriteSkill(w, dealt.Value);
			}
			w.Write((byte)0);
		}
	}

	static void WriteCommands(BinaryWriter writer, Dictionary<byte, BattleSkill> commands)
	{
		WriteVVal(writer, (ushort)commands.Count);
		foreach (var command in commands)
		{
			writer.Write(command.Key);
			WriteSkill(writer, command.Value);
		}
	}

	/// <summary>
	/// The room battle/start made for the joining player (found by its room id and friend code);
	/// an unknown room or player answers the data-load error with the room id alone.
	/// </summary>
	void JoinBattleRoom(BattleConnection connection, BinaryReader reader)
	{
		string friendCode = ReadString(reader);
		uint roomId = reader.ReadUInt32();
		reader.ReadByte();
		// The hp and the two skills each job carries on from the lesser waves, knight, healer, hunter.
		var inherited = new Dictionary<int, Tuple<uint, BattleSkill, BattleSkill>>();
		for (int job = 1; job <= 3; job++)
		{
			inherited[job] = Tuple.Create(reader.ReadUInt32(), ReadSkill(reader), ReadSkill(reader));
		}

		string loginCode = m_users.Values.Where(u => u.FriendCode == friendCode).Select(u => u.LoginCode).FirstOrDefault();
		BattleState state;
		if (loginCode == null || !m_battles.TryGetValue(loginCode, out state) || state.Room == null || state.Room.Id != roomId)
		{
			SendBattle(connection, ResponseJoinRoom, w =>
			{
				w.Write((byte)1);
				w.Write(roomId);
			});
			return;
		}
		BattleRoom room;
		if (!m_battleRooms.TryGetValue(roomId, out room))
		{
			room = NewBattleRoom(roomId, state.Room, friendCode);
			m_battleRooms[roomId] = room;
		}
		BattleSeat mine = room.Seats.FirstOrDefault(s => !s.Npc && s.Player.FriendCode == friendCode) ?? room.Seats.First(s => s.Lane == LaneCenter);
		// The joining player's characters keep the hp and cards carried on from the lesser waves.
		foreach (BattleCharacter character in mine.Characters)
		{
			Tuple<uint, BattleSkill, BattleSkill> carried;
			if (room.Turn != 1 || mine.FirstReady || !inherited.TryGetValue(character.Owned.ClassCode, out carried) || carried.Item2.MasterSkillId == 0) continue;
			if (carried.Item1 != 0) character.Hp = carried.Item1;
			character.Dealt[1] = carried.Item2;
			character.Dealt[2] = carried.Item3;
		}
		connection.Room = room;
		connection.Seat = mine;
		mine.Connection = connection;

		SendBattle(connection, ResponseJoinRoom, w =>
		{
			w.Write((byte)0);
			w.Write(roomId);
			w.Write((ushort)room.MasterStageId);
			w.Write(mine.Lane);
			w.Write(room.Turn == 1 && !mine.FirstReady);
			w.Write((byte)1);
			foreach (BattleSeat seat in room.Seats) WriteUserInfo(w, seat, seat.Belongings);
			WriteEnemyInfo(w, room);
			WriteHand(w, mine);
			w.Write(new[] { BossLocalNpcId, BossLocalNpcId, BossLocalNpcId });
		});
	}

	/// <summary>
	/// A raid room: the party room's members in the lanes in their order (the joining player alone
	/// in the centre), NPCs playing the first member's party in the others; each character dealt its
	/// weapon's skill (its class's first weapon's where it wears none), as the arena deals; the boss
	/// of the stage's npc table.
	/// </summary>
	BattleRoom NewBattleRoom(uint roomId, Room stageRoom, string friendCode)
	{
		var room = new BattleRoom { Id = roomId, MasterStageId = stageRoom.MasterStageId, Turn = 1 };
		string stage = "Stages/" + StageName(stageRoom.MasterStageId) + "/nt" + StageName(stageRoom.MasterStageId);
		if (File.Exists(Path.Combine(AppContext.BaseDirectory, "Resources/Data/" + stage + ".csv")) && TableRow(stage, BossLocalNpcId) != null)
		{
			Dictionary<string, string> boss = TableRow(stage, BossLocalNpcId);
			room.BossMaxHp = (uint)TableInt(boss, "max_hp");
			room.BossAtk = (uint)TableInt(boss, "atk");
			room.BossDef = (uint)TableInt(boss, "def");
			room.BossSkill = (ushort)TableInt(boss, "skill1");
		}
		room.BossHp = room.BossMaxHp = RaidBossStartHp ?? room.BossMaxHp;
		List<string> members = stageRoom.Members.Count > 0 ? stageRoom.Members : new List<string> { friendCode };
		byte[] lanes = { LaneCenter, LaneLeft, LaneRight };
		for (int i = 0; i < lanes.Length; i++)
		{
			string member = i < members.Count ? members[i] : null;
			string loginCode = m_users.Values.First(u => u.FriendCode == (member ?? members[0])).LoginCode;
			Progress progress = PlayerProgress(loginCode);
			var seat = new BattleSeat { Lane = lanes[i], Npc = member == null, Player = PlayerOf(member ?? members[0]), Level = progress.Level, Belongings = PlayerBelongings(loginCode) };
			foreach (OwnedCharacter owned in seat.Belongings.Characters)
			{
				var character = new BattleCharacter { LocalNpcId = (byte)((seat.Lane - 1) * 3 + owned.ClassCode), Owned = owned, Attributes = CharacterAttributes(progress.Level, owned.ClassCode) };
				character.Hp = (uint)(int)character.Attributes["max_hp"];
				character.Dealt[1] = WeaponSkill(seat.Belongings, owned);
				seat.Characters.Add(character);
			}
			room.Seats.Add(seat);
		}
		return room;
	}

	/// <summary>The skill of the character's weapon, or of its class's first weapon (4096 * class) where it wears none.</summary>
	static BattleSkill WeaponSkill(Belongings belongings, OwnedCharacter owned)
	{
		Worn weapon = owned.Equipment.FirstOrDefault(e => e.Region == RegionWeapon);
		int masterItemId = weapon != null ? belongings.Items.First(it => it.Id == weapon.ItemId).MasterItemId : 4096 * owned.ClassCode;
		return new BattleSkill { MasterSkillId = (ushort)MasterSkillId(masterItemId), MasterItemId = (uint)masterItemId, ItemLevel = 1, SkillLevel = 1 };
	}

	/// <summary>A stage's folder name as the client's NyIDParser.StageStringFromID writes it (8, 3 and 5 bits).</summary>
	static string StageName(int stageId)
	{
		return (stageId >> 8 & 255).ToString("D3") + "_" + (stageId >> 5 & 7) + "_" + (stageId & 31).ToString("D2");
	}

	/// <summary>
	/// The raid is over (the boss fallen, every player's lane down, or its stage's limit turn past): each player's stage result
	/// (StageResult, paid and kept unread as battle/result keeps it), a win if the boss fell, goes out
	/// in the battle's end, as battle/result's answer. The room closes.
	/// </summary>
	void EndRaid(BattleRoom room)
	{
		bool win = room.BossHp == 0;
		foreach (BattleSeat seat in room.Seats.Where(s => !s.Npc))
		{
			string loginCode = m_users.Values.First(u => u.FriendCode == seat.Player.FriendCode).LoginCode;
			BattleState state = m_battles[loginCode];
			var response = new Dictionary<string, object> { { "error_code", 0 }, { "message", string.Empty }, { "response", StageResult(loginCode, state.Room, win) } };
			AddMissionNotice(response, loginCode);
			state.Room.Finished = true;
			byte[] result = MessagePack.MessagePackSerializer.Serialize<object>(response, s_options);
			SendBattle(seat.Connection, PushBattleEnd, w =>
			{
				w.Write(win);
				WriteVVal(w, (ushort)result.Length);
				w.Write(result);
			});
		}
		m_battleRooms.Remove(room.Id);
	}

	/// <summary>One player as the protocol carries it: who, the lane, and each character with its hp, attributes and equipment.</summary>
	static void WriteUserInfo(BinaryWriter w, BattleSeat seat, Belongings belongings)
	{
		WriteString(w, seat.Npc ? "CPU" : seat.Player.Name);
		w.Write((byte)seat.Player.JobCode);
		w.Write((ushort)seat.Level);
		w.Write((uint)(seat.Characters.Count * 100 * seat.Level));
		WriteString(w, seat.Npc ? "npc" + seat.Lane : seat.Player.FriendCode);
		w.Write(seat.Npc);
		w.Write(seat.Lane);
		foreach (BattleCharacter c in seat.Characters)
		{
			w.Write(c.LocalNpcId);
			WriteString(w, c.Owned.Name);
			w.Write((byte)c.Owned.ClassCode);
			w.Write((uint)seat.Player.HairCode);
			w.Write((uint)seat.Player.FaceCode);
			w.Write(c.Hp);
			WriteAttributes(w, c.Attributes);
			var regions = c.Owned.Equipment.GroupBy(e => e.Region).ToList();
			w.Write((byte)regions.Count);
			foreach (var region in regions)
			{
				w.Write((byte)region.Key);
				w.Write((byte)region.Count());
				foreach (Worn worn in region)
				{
					w.Write((byte)worn.Slot);
					w.Write((uint)belongings.Items.First(i => i.Id == worn.ItemId).MasterItemId);
				}
			}
			WriteVVal(w, 0);
			WriteVVal(w, 0);
		}
	}

	/// <summary>Attributes in the protocol's order; those the stand-in does not give are 0.</summary>
	static void WriteAttributes(BinaryWriter writer, Dictionary<string, object> attributes)
	{
		Func<string, int> value = key => attributes.ContainsKey(key) ? (int)attributes[key] : 0;
		foreach (string key in new[] { "max_hp", "atk", "def" }) writer.Write((uint)value(key));
		foreach (string key in new[] { "accuracy", "evasion", "critical", "critical_damage_probability", "technique", "fire", "water", "tree", "light", "dark" }) writer.Write((ushort)value(key));
		foreach (string key in new[] { "bleed", "poison", "taunt", "conversion", "sleep", "stun", "vaporize", "tiredness", "status_down", "element_down", "tiredness_of_time", "block_heal", "lowering_weakness", "vector_tolerance" }) writer.Write((byte)value(key));
	}

	/// <summary>Every player is ready: each lane's hp by job and whether an NPC plays it, then turn 1 starts.</summary>
	void StartFirstTurn(BattleRoom room)
	{
		Func<BattleSeat, int, uint> hp = (seat, job) => seat.Characters.Where(c => c.Owned.ClassCode == job).Select(c => c.Hp).FirstOrDefault();
		BattleSeat[] lanes = new[] { LaneCenter, LaneLeft, LaneRight }.Select(l => room.Seats.First(s => s.Lane == l)).ToArray();
		foreach (BattleSeat seat in room.Seats.Where(s => !s.Npc))
		{
			SendBattle(seat.Connection, PushFirstTurnStart, w =>
			{
				foreach (BattleSeat lane in lanes)
				{
					w.Write(hp(lane, 1));
					w.Write(hp(lane, 2));
					w.Write(hp(lane, 3));
					w.Write(lane.Npc);
				}
			});
		}
		StartTurn(room);
	}
}
