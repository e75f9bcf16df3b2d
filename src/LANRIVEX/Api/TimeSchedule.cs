/*
 * Serializable start/end time pair kept as raw strings and compared with ordinal string equality,
 * so the same moment written in two formats counts as different.
 */
using System.Collections.Generic;
using UnityEngine;
using Belterio.Serialization;
using MsgPack;

namespace LANRIVEX.Api
{
	[System.Serializable]
	public class TimeSchedule
	{
		public TimeSchedule () {}

		[SerializeInfo("start_time", isMust : false)]	
		public string StartTime { get; set; }
		
		[SerializeInfo("end_time", isMust : false)]	
		public string EndTime { get; set; }
		
		/// <summary>
		/// Both strings must match exactly, and two nulls count as a match.
		/// </summary>
		public bool EqualsValue(TimeSchedule timeSchedule) {
			if(this.StartTime != timeSchedule.StartTime) return false;
			if(this.EndTime != timeSchedule.EndTime) return false;
			return true;
		}
		
		public class TimeScheduleEqualityComparer : EqualityComparer<TimeSchedule> {
			public override bool Equals(TimeSchedule v1, TimeSchedule v2) {
				return v1.EqualsValue(v2);
			}
			/// <summary>
			/// Hashes by StartTime, one of the fields Equals compares.
			/// </summary>
			public override int GetHashCode(TimeSchedule timeSchedule) {
				// A null StartTime hashes to 0, in line with != treating two null StartTimes as
				// equal.
				return timeSchedule.StartTime == null ? 0 : timeSchedule.StartTime.GetHashCode();
			}
		}
	}
}
