/*
 * Holds the nine per-turn character entries grouped into center, left and right lanes. Unpack
 * reads a fixed nine entries with no count and files each one under the lane that ToLane derives
 * from its localNpcId. Pack writes the lanes back in the order center, left, right.
 */
using System.Collections.Generic;
using LANRIVEX.Units;

namespace LANRIVEX.Protocol
{
	public class ProtocolCharacterInfo
	{
		public Dictionary<eLANETYPE, List<ProtoCharacterForTurnEnd>> characters;
		public ProtocolCharacterInfo()
		{
		}
		public void Unpack(BinaryUnpacker unpack)
		{
            // Only the three lane lists are created, so an entry whose id ToLane maps to NONE has
            // no list, and the lookup below throws KeyNotFoundException.
            this.characters = new Dictionary<eLANETYPE, List<ProtoCharacterForTurnEnd>>();
            this.characters[eLANETYPE.CENTER] = new List<ProtoCharacterForTurnEnd>();
            this.characters[eLANETYPE.LEFT] = new List<ProtoCharacterForTurnEnd>();
            this.characters[eLANETYPE.RIGHT] = new List<ProtoCharacterForTurnEnd>();
			for (int i = 1; i < 1 + 9; i += 1)
			{
				var item = new ProtoCharacterForTurnEnd();
				item.Unpack(unpack);
                this.characters[this.ToLane(item.localNpcId)].Add(item);
			}
		}
		/// <summary>
		/// No count is written, so the three lists must hold nine entries in total for Unpack to
		/// read the stream back in step.
		/// </summary>
		public void Pack(BinaryPacker pack)
		{
		    // The nine characters, lane by lane; Unpack sorts them back by their ids.
		    foreach (var lane in new[] { eLANETYPE.CENTER, eLANETYPE.LEFT, eLANETYPE.RIGHT })
		    {
		        foreach (var item in this.characters[lane])
		        {
		            item.Pack(pack);
		        }
		    }
		}
        /// <summary>
        /// Ids come in blocks of three per lane, in two ranges: 1 to 9 and 201 to 209. For example,
        /// 5 falls in 4 to 6 and gives LEFT, and 208 falls in 207 to 209 and gives RIGHT; 0 or 10
        /// gives NONE.
        /// </summary>
        private eLANETYPE ToLane(byte localNpcId)
        {
            if (1 <= localNpcId && localNpcId<=3) return eLANETYPE.CENTER;
            if (4 <= localNpcId && localNpcId <= 6) return eLANETYPE.LEFT;
            if (7 <= localNpcId && localNpcId <= 9) return eLANETYPE.RIGHT;

            if (201 <= localNpcId && localNpcId <= 203) return eLANETYPE.CENTER;
            if (204 <= localNpcId && localNpcId <= 206) return eLANETYPE.LEFT;
            if (207 <= localNpcId && localNpcId <= 209) return eLANETYPE.RIGHT;

            return eLANETYPE.NONE;
        }
	}
}
