/*
 * Serializable currency holding made of a free stone count plus a list of ChargedStone entries. It
 * is compared field by field, and the list is compared element by element through ChargedStone's
 * own comparer.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Belterio.Serialization;
using MsgPack;

namespace LANRIVEX.Api
{
	[System.Serializable]
	public class Stones
	{
		public Stones () {}

		[SerializeInfo("free_stone", isMust : false)]	
		public int FreeStone { get; set; }
		
		[SerializeInfo("charged_stones", isMust : false)]	
		public List<ChargedStone> ChargedStones { get; set; }
		
		public bool EqualsValue(Stones stones) {
			if(this.FreeStone != stones.FreeStone) return false;
			// Two null lists match and a null list never matches a non-null one, so an empty list
			// and null compare unequal.
			if(this.ChargedStones == null) {
				if(stones.ChargedStones != null) return false;
			} else {
				if(stones.ChargedStones == null) return false;
				// SequenceEqual is order-sensitive, so the same stones in a different order
				// compare unequal.
				if(!this.ChargedStones.SequenceEqual(stones.ChargedStones, new ChargedStone.ChargedStoneEqualityComparer())) return false;
			}
			return true;
		}
		
		public class StonesEqualityComparer : EqualityComparer<Stones> {
			public override bool Equals(Stones v1, Stones v2) {
				return v1.EqualsValue(v2);
			}
			/// <summary>
			/// Hashes by FreeStone, one of the fields Equals compares.
			/// </summary>
			public override int GetHashCode(Stones stones) {
				return stones.FreeStone;
			}
		}
	}
}
