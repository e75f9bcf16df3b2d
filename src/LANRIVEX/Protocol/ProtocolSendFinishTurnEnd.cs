/*
 * Sends a single turn byte under the finish-turn-end id, written and read as one U8.
 */
namespace LANRIVEX.Protocol
{
	public class ProtocolSendFinishTurnEnd : ProtocolBase
	{

		public byte turn;

		public ProtocolSendFinishTurnEnd () {}
		public ProtocolSendFinishTurnEnd (byte[] pd) : base(pd) {}

		public override void Pack (LANRIVEX.Units.BinaryPacker pack)
		{
			this.pid = (ushort)PID.SendFinishTurnEnd;

			pack.PackU8(this.turn);
		}

		public override void Unpack (LANRIVEX.Units.BinaryUnpacker unpack)
		{

			this.turn = unpack.GetU8();
		}
		

	}
}
