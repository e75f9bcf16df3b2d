/*
 * Holds only the StoreType enum for the two app stores; with no fields, every Store compares equal
 * and every instance hashes to 0.
 */
using System.Collections.Generic;
using UnityEngine;
using Belterio.Serialization;
using MsgPack;

namespace LANRIVEX.Api
{
	[System.Serializable]
	public class Store
	{
		public Store () {
      
    }

		public enum StoreType
    {
        AppStore,

        GooglePlay,
    }
		
		public bool EqualsValue(Store store) {
			return true;
		}
		
		public class StoreEqualityComparer : EqualityComparer<Store> {
			public override bool Equals(Store v1, Store v2) {
				return v1.EqualsValue(v2);
			}
			public override int GetHashCode(Store store) {
				return 0;
			}
		}
	}
}
