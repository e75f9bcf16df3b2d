/////////////////////////////////////////////////////////////////////////
//
//  すでにシリアライズできるは作ってあるので、PacketにPackとUnpackする処理がかいてある。
/////////////////////////////////////////////////////////////////////////
using System;
using LANRIVEX;
using LANRIVEX.Units;
using LANRIVEX.Protocol;

namespace LANRIVEX.Protocol
{
    #region PvP関連
    /// <summary>
    /// Four MVP flags written and read as bools in declaration order; Pack and Unpack must keep the
    /// same order, or every later value in the stream is read from the wrong position.
    /// </summary>
    public class	ProtocolArenaMvp
	{
		public bool totalDamage;	//総ダメージ
		public bool totalCrush;
		public bool totalRecovery;	//総回復
		public bool totalGuard;	//総防御
		
		public ProtocolArenaMvp(){}
		
		public void Pack(BinaryPacker pack)
		{       
	        pack.PackBool(totalDamage);
	        pack.PackBool(totalCrush);
	        pack.PackBool(totalRecovery);
	        pack.PackBool(totalGuard);
		}
		public void Unpack(BinaryUnpacker unpack)
		{
	        totalDamage = unpack.GetBool();
	        totalCrush = unpack.GetBool();
	        totalRecovery = unpack.GetBool();
	        totalGuard = unpack.GetBool();
		}
	}

	/// <summary>
	/// Arena battle-end message: the win flag, one ProtocolTeamBattleEnd block per team, then
	/// arenaResult as a byte array that Response decodes with the MessagePack serializer.
	/// </summary>
	public class ProtocolArenaPushBattleEnd : ProtocolBase
	{
		public bool win;
		public ProtocolTeamBattleEnd teamA;
		public ProtocolTeamBattleEnd teamB;
		public byte[] arenaResult;

		public ProtocolArenaPushBattleEnd()
		{
			teamA = new ProtocolTeamBattleEnd();
			teamB = new ProtocolTeamBattleEnd();
		}

		/// <summary>
		/// Leaves teamA and teamB null; Unpack creates fresh instances before reading into them.
		/// </summary>
		public ProtocolArenaPushBattleEnd(byte[] pd) : base(pd) { }

		public override void Pack(BinaryPacker pack)
		{
			// pid is assigned inside Pack because ClientSock.Send calls Pack first and reads
			// pb.pid only afterwards for the frame header; each message class sets its own value
			// here.
			pid = 28;
			pack.PackBool(win);
			teamA.Pack(pack);
			teamB.Pack(pack);
			// Written last, so Unpack reads it only after both team blocks.
			pack.PackArray(arenaResult);
		}

		public override void Unpack(BinaryUnpacker unpack)
		{
			win = unpack.GetBool();
			teamA = new ProtocolTeamBattleEnd();
			teamA.Unpack(unpack);
			teamB = new ProtocolTeamBattleEnd();
			teamB.Unpack(unpack);
			arenaResult = unpack.GetArrayByte();
		}

		/// <summary>
		/// Deserializes arenaResult again on every access with a new serializer, so each read
		/// returns a separate ArenaResultResponse.
		/// </summary>
		public LANRIVEX.Api.ArenaResultResponse Response
		{
			get
			{
				Belterio.Serialization.MsgPackSerializer serializer = new Belterio.Serialization.MsgPackSerializer();
				return serializer.Deserialize<LANRIVEX.Api.ArenaResultResponse>(arenaResult);
			}
		}

		public override string ToString()
		{
			// Reading Response here runs the full deserialization each time the message is turned
			// into text.
			return "PushBattleEnd receive. win=" + win + ", response=" + Response.ToString();
		}
	}

	/// <summary>
	/// Bet message: the source and destination lanes as single bytes, followed by the nested bet
	/// info block.
	/// </summary>
	public class ProtocolArenaPushBet : ProtocolBase
	{
		public byte fromLane;
		public byte toLane;
		public ProtocolBetInfo betInfo;

		public ProtocolArenaPushBet()
		{
			betInfo = new ProtocolBetInfo();
		}

		public ProtocolArenaPushBet(byte[] pd) : base(pd) { }

		public override void Pack(BinaryPacker pack)
		{
			pid = 24;
			pack.PackU8(fromLane);
			pack.PackU8(toLane);
			betInfo.Pack(pack);
		}
		
		public override void Unpack(BinaryUnpacker unpack)
		{
			fromLane = unpack.GetU8();
			toLane = unpack.GetU8();
			// A new ProtocolBetInfo is created before reading, so an instance built through the
			// byte[] constructor, which skips the parameterless constructor, still has an object
			// to fill.
			betInfo = new ProtocolBetInfo();
			betInfo.Unpack(unpack);
		}
	}

	/// <summary>
	/// Chat message whose body is a lane byte, the message string and a 32-bit time value, in that
	/// order.
	/// </summary>
	public class ProtocolArenaPushChat : ProtocolBase
	{
		public byte lane;
		public string message;
		public UInt32 time;
		
		public ProtocolArenaPushChat() { }
		public ProtocolArenaPushChat(byte[] pd) : base(pd) { }

		public override void Pack(BinaryPacker pack)
		{
			pid = 35;
			pack.PackU8(lane);
			pack.PackString(message);
			pack.PackU32(time);
		}
		
		public override void Unpack(BinaryUnpacker unpack)
		{
			lane = unpack.GetU8();
			message = unpack.GetString();
			time = unpack.GetU32();
		}
	}
	
	/// <summary>
	/// The command block comes first and the two bytes follow it, so the reader must consume the
	/// whole command block before localNpcId and position.
	/// </summary>
	public class ProtocolArenaPushCommandDecided : ProtocolBase
	{
		public ProtocolCommands commands;
		public byte localNpcId;
		public byte position;

		public ProtocolArenaPushCommandDecided()
		{
			commands = new ProtocolCommands();
		}

		public ProtocolArenaPushCommandDecided(byte[] pd) : base(pd) { }

		public override void Pack(BinaryPacker pack)
		{
			pid = 32;
			commands.Pack(pack);
			pack.PackU8(localNpcId);
			pack.PackU8(position);
		}
		
		public override void Unpack(BinaryUnpacker unpack)
		{
			commands = new ProtocolCommands();
			commands.Unpack(unpack);
			localNpcId = unpack.GetU8();
			position = unpack.GetU8();
		}
	}
	public class ProtocolArenaPushCommandSelectingStart : ProtocolBase
	{		
		/// <summary>
		/// The body is this single bool; it is packed and unpacked like any other field.
		/// </summary>
		public bool dummy;

		public ProtocolArenaPushCommandSelectingStart() { }

		public ProtocolArenaPushCommandSelectingStart(byte[] pd) : base(pd) { }

		public override void Pack(BinaryPacker pack)
		{
			pid = 39;
			pack.PackBool(dummy);
		}
		public override void Unpack(BinaryUnpacker unpack)
		{
			dummy = unpack.GetBool();
		}
	}

	/// <summary>
	/// The body is only the command block.
	/// </summary>
	public class ProtocolArenaPushDecidedCommands : ProtocolBase
	{
		public ProtocolCommands commands;

		public ProtocolArenaPushDecidedCommands()
		{
			commands = new ProtocolCommands();
		}

		public ProtocolArenaPushDecidedCommands(byte[] pd) : base(pd) { }

		public override void Pack(BinaryPacker pack)
		{
			pid = 21;
			commands.Pack(pack);
		}
		
		public override void Unpack(BinaryUnpacker unpack)
		{
			// Recreated before reading for the same reason as in the other messages built from
			// byte[].
			commands = new ProtocolCommands();
			commands.Unpack(unpack);
		}
	}
	#endregion
}
