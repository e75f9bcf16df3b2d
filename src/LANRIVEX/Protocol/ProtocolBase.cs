/*
 * Abstract base for network protocol messages: it holds a protocol id and serialized bytes, and
 * subclasses define Pack and Unpack over binary buffers.
 */
using LANRIVEX.Units;

namespace LANRIVEX.Protocol
{
	/// <summary>
	/// プロトコル基底
	/// </summary>
	public abstract class ProtocolBase
	{
		// プロトコルのID
		public ushort pid ;

		// シリアライズされた状態のProtocol
		public byte[] data ;

		// コンストラクタ
		public ProtocolBase(){}

		// デシリアライズ状態からのコンストラクタ
		public ProtocolBase( byte[] pd )
		{
			Unpack( new BinaryUnpacker(pd) ) ;
		}

		public abstract void Pack( BinaryPacker pack ) ;

		// UNPACK
		public abstract void Unpack( BinaryUnpacker unpack ) ;
	}
}
