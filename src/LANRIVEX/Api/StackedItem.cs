/*
 * Serializable record of a stacked item's master id and count, both read from optional fields. It
 * provides a value comparison and an EqualityComparer so instances can be matched inside hashed
 * collections or SequenceEqual.
 */
using System.Collections.Generic;
using UnityEngine;
using Belterio.Serialization;
using MsgPack;

namespace LANRIVEX.Api
{
	[System.Serializable]
	public class StackedItem
	{
		public StackedItem () {}

		[SerializeInfo("master_stacked_item_id", isMust : false)]	
		public int MasterStackedItemId { get; set; }
		
		[SerializeInfo("count", isMust : false)]	
		public int Count { get; set; }
		
		/// <summary>
		/// Equal only when both MasterStackedItemId and Count match; the argument is dereferenced,
		/// so it must not be null.
		/// </summary>
		public bool EqualsValue(StackedItem stackedItem) {
			if(this.MasterStackedItemId != stackedItem.MasterStackedItemId) return false;
			if(this.Count != stackedItem.Count) return false;
			return true;
		}
		
		public class StackedItemEqualityComparer : EqualityComparer<StackedItem> {
			public override bool Equals(StackedItem v1, StackedItem v2) {
				return v1.EqualsValue(v2);
			}
			/// <summary>
			/// Hashes by MasterStackedItemId, one of the fields Equals compares.
			/// </summary>
			public override int GetHashCode(StackedItem stackedItem) {
				return stackedItem.MasterStackedItemId;
			}
		}
	}
}
