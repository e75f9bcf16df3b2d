/*
 * Serializable stamina snapshot holding a value and its update time, with a field-by-field value
 * comparison and a matching EqualityComparer.
 */
using System.Collections.Generic;
using UnityEngine;
using Belterio.Serialization;
using MsgPack;

namespace LANRIVEX.Api
{
	[System.Serializable]
	public class Stamina
	{
		public Stamina () {}

		[SerializeInfo("value", isMust : false)]	
		public int Value { get; set; }
		
		[SerializeInfo("updated_at", isMust : false)]	
		public int UpdatedAt { get; set; }
		
		/// <summary>
		/// Equal only when Value and UpdatedAt both match; a Value of 50 with two different
		/// UpdatedAt times is unequal.
		/// </summary>
		public bool EqualsValue(Stamina stamina) {
			if(this.Value != stamina.Value) return false;
			if(this.UpdatedAt != stamina.UpdatedAt) return false;
			return true;
		}
		
		public class StaminaEqualityComparer : EqualityComparer<Stamina> {
			public override bool Equals(Stamina v1, Stamina v2) {
				return v1.EqualsValue(v2);
			}
			/// <summary>
			/// Hashes by Value, one of the fields Equals compares.
			/// </summary>
			public override int GetHashCode(Stamina stamina) {
				return stamina.Value;
			}
		}
	}
}
