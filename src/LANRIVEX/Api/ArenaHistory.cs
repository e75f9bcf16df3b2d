/*
 * Holds the user's record for one arena run as read from the server by key name: participation,
 * rank, rating and win counts.
 */
using System;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
	/// <summary>
	/// アリーナ開催ごとの戦績
	/// </summary>
	[Serializable]
	public class ArenaHistory
	{
		/// <summary>
		/// 開催順（ArenaWeeklyScheduleのOrderNumber）
		/// </summary>
		[SerializeInfo("order_number", false)]
		public int OrderNumber { get; set; }

		/// <summary>
		/// 参加したか
		/// </summary>
		[SerializeInfo("is_assisted", false)]
		public bool IsAssisted { get; set; }

		[SerializeInfo("rank", false)]
		public int Rank { get; set; }

		[SerializeInfo("ranking", false)]
		public int Ranking { get; set; }

		[SerializeInfo("rate", false)]
		public int Rate { get; set; }

		/// <summary>
		/// 勝率（対戦のない開催では無い）
		/// </summary>
		[SerializeInfo("winning_rate", false)]
		public float? WinningRate { get; set; }

		/// <summary>
		/// Battles won, out of TotalBattleCount.
		/// </summary>
		[SerializeInfo("win", false)]
		public int Win { get; set; }

		[SerializeInfo("total_battle_count", false)]
		public int TotalBattleCount { get; set; }
	}
}
