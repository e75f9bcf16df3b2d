/*
 * Serializable battle view of a user: name, level, login code, total power, per-character battle
 * info and stamina. Here stamina is a plain integer, not the Stamina object that UserInfo holds.
 * EqualsValue compares the scalar fields with == and strings ordinally. It compares the character
 * list element by element and checks stamina last, returning false at the first difference.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Belterio.Serialization;
using MsgPack;

namespace LANRIVEX.Api
{
	[System.Serializable]
	public class UserBattleInfo
	{
		public UserBattleInfo () {}

		[SerializeInfo("name", isMust : false)]	
		public string Name { get; set; }
		
		[SerializeInfo("level", isMust : false)]	
		public int Level { get; set; }
		
		[SerializeInfo("login_code", isMust : false)]	
		public string LoginCode { get; set; }
		
		[SerializeInfo("total_power", isMust : false)]	
		public int TotalPower { get; set; }
		
		[SerializeInfo("character_battle_infos", isMust : false)]	
		public List<CharacterBattleInfo> CharacterBattleInfos { get; set; }
		
		[SerializeInfo("stamina", isMust : false)]	
		public int Stamina { get; set; }
		
		public bool EqualsValue(UserBattleInfo userBattleInfo) {
			if(this.Name != userBattleInfo.Name) return false;
			if(this.Level != userBattleInfo.Level) return false;
			if(this.LoginCode != userBattleInfo.LoginCode) return false;
			if(this.TotalPower != userBattleInfo.TotalPower) return false;
			// The character lists must both be null, or both be non-null with equal elements in
			// the same order, so [a, b] and [b, a] differ.
			if(this.CharacterBattleInfos == null) {
				if(userBattleInfo.CharacterBattleInfos != null) return false;
			} else {
				if(userBattleInfo.CharacterBattleInfos == null) return false;
				if(!this.CharacterBattleInfos.SequenceEqual(userBattleInfo.CharacterBattleInfos, new CharacterBattleInfo.CharacterBattleInfoEqualityComparer())) return false;
			}
			if(this.Stamina != userBattleInfo.Stamina) return false;
			return true;
		}
		
		public class UserBattleInfoEqualityComparer : EqualityComparer<UserBattleInfo> {
			public override bool Equals(UserBattleInfo v1, UserBattleInfo v2) {
				return v1.EqualsValue(v2);
			}
			/// <summary>
			/// Hashes by Level, one of the fields Equals compares.
			/// </summary>
			public override int GetHashCode(UserBattleInfo userBattleInfo) {
				return userBattleInfo.Level;
			}
		}
	}
}
