using System.Collections.Generic;
using LANRIVEX.Units;

namespace LANRIVEX.Protocol
{
	/// <summary>
	/// ベット情報
	/// </summary>
	public class ProtocolBetInfo
	{
		// コンストラクタ
		public ProtocolBetInfo(){}

		// key : ベットされている対象
		// value : ベットしている人たち
		public Dictionary<eLANETYPE, List<eLANETYPE>> bets;

		// UNPACK
		public void Unpack( BinaryUnpacker unpack )
		{
			// ベットの内訳を初期化
			bets = new Dictionary<eLANETYPE, List<eLANETYPE>>();
			// The server always sends three lanes times three slots, nine bytes in total, in this
			// lane order.
			eLANETYPE[] lanetypes = {eLANETYPE.CENTER, eLANETYPE.LEFT, eLANETYPE.RIGHT};
			foreach(eLANETYPE key in lanetypes)
			{
				bets[key] = new List<eLANETYPE>();
				for(int i=0; i<3; ++i)
				{
					eLANETYPE lane = (eLANETYPE)unpack.GetU8();
					// NONE marks an empty slot and is dropped, so a list can hold zero to three
					// entries.
					if(lane != eLANETYPE.NONE)
					{
						bets[key].Add(lane);
					}
				}
			}
		}
		public void Pack( BinaryPacker pack )
		{
			// Three slots a lane, an empty slot as NONE, in the order Unpack reads them.
			eLANETYPE[] lanetypes = {eLANETYPE.CENTER, eLANETYPE.LEFT, eLANETYPE.RIGHT};
			foreach(eLANETYPE key in lanetypes)
			{
				for(int i=0; i<3; ++i)
				{
					pack.PackU8((byte)(i < bets[key].Count ? bets[key][i] : eLANETYPE.NONE));
				}
			}
		}
	}
}
