/*
 * Holds an arena event's schedule as read from the server: its period, boss stage, weekly
 * schedules and open time zones, with times in Unix seconds. GetActiveWeeklySchedule and
 * GetNearestOpenTimeZone compare these against the game clock's current time.
 */
using System;
using System.Collections.Generic;
using Belterio.Serialization;
using LANRIVEX.Tables;

namespace LANRIVEX.Api
{
	/// <summary>
	/// アリーナ開催情報
	/// </summary>
	[Serializable]
	public class ArenaInfo
	{
		/// <summary>
		/// 開催開始日時（ユニクスタイム）
		/// </summary>
		[SerializeInfo("start_at", false)]
		public int StartAt { get; set; }

		/// <summary>
		/// 開催終了日時（ユニクスタイム）
		/// </summary>
		[SerializeInfo("end_at", false)]
		public int EndAt { get; set; }

		/// <summary>
		/// ArenaDataのID
		/// </summary>
		[SerializeInfo("boss_stage_id", false)]
		public int BossStageId { get; set; }

		[SerializeInfo("playable", false)]
		public bool Playable { get; set; }

		[SerializeInfo("appeal_message", false)]
		public string AppealMessage { get; set; }

		[SerializeInfo("detail_url", false)]
		public string DetailUrl { get; set; }

		[SerializeInfo("weekly_schedules", false)]
		public List<ArenaWeeklySchedule> WeeklySchedules { get; set; }

		/// <summary>
		/// 対戦できる時間帯（開始・終了のユニクスタイムの組）
		/// </summary>
		[SerializeInfo("time_zones", false)]
		public List<List<int>> TimeZones { get; set; }

		public ArenaData Master
		{
			get { return ArenaData.Get((ushort)BossStageId); }
		}

		/// <summary>
		/// 今の週のスケジュール。無ければnull
		/// </summary>
		public ArenaWeeklySchedule GetActiveWeeklySchedule()
		{
			if (WeeklySchedules == null)
			{
				return null;
			}
			var now = (int)G.gameDateTime.Now.DateTimeToUnixTime();
			foreach (var weekly in WeeklySchedules)
			{
				// Start is inclusive and end exclusive, so at the exact end second the next week's
				// schedule applies if it starts then.
				if (weekly.StartAt <= now && now < weekly.EndAt)
				{
					return weekly;
				}
			}
			return null;
		}

		/// <summary>
		/// 今開いているか次に開く時間帯の開始と終了。無ければnull
		/// </summary>
		public DateTime[] GetNearestOpenTimeZone()
		{
			if (TimeZones == null)
			{
				return null;
			}
			var now = (int)G.gameDateTime.Now.DateTimeToUnixTime();
			List<int> nearest = null;
			foreach (var zone in TimeZones)
			{
				// A zone whose end is at or before now is over and skipped; a zone still open has
				// its start at or before now and so wins the earliest-start pick over any later
				// one.
				if (zone[1] <= now)
				{
					continue;
				}
				if (nearest == null || zone[0] < nearest[0])
				{
					nearest = zone;
				}
			}
			if (nearest == null)
			{
				return null;
			}
			// Each zone is read as [start, end], so a zone needs at least two entries.
			return new DateTime[] { nearest[0].UnixTimeToDateTime(), nearest[1].UnixTimeToDateTime() };
		}
	}
}
