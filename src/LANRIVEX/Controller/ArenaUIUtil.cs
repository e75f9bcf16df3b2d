/*
 * Summarizes an arena history list for the UI, and reads crown and clear-count values from
 * ArenaSelectController's static stage info. ArenaRecord does all its work in the constructor. It
 * sorts the list newest first and picks the active and previous entries. It then scans the
 * assisted entries for the best ranking and a count per rank. ArenaUIUtil needs
 * ArenaSelectController.arenaStageInfo to be set before any of its methods is called.
 */
using UnityEngine;
using System.Collections.Generic;

namespace LANRIVEX.Controller 
{
	public class ArenaRecord
	{
		public ArenaRecord( int? activeOrderNumber, List< LANRIVEX.Api.ArenaHistory > historys )
		{
			Tally( activeOrderNumber, historys );
		}

		public LANRIVEX.Api.ArenaHistory	ActiveHistory { get; private set; }
		public LANRIVEX.Api.ArenaHistory	LastHistory { get; private set; }
		public LANRIVEX.Api.ArenaHistory	HiestHistory { get; private set; }
		public Dictionary<int,int>	RankingHonorCount { get; private set; }

		/// <summary>
		/// All results are reset first, so a null or empty list leaves three null histories and an
		/// empty count map.
		/// </summary>
		void Tally( int? arenaOrderNumber, List< LANRIVEX.Api.ArenaHistory > historys )
		{
			RankingHonorCount = new Dictionary<int, int>();
			ActiveHistory = null;
			LastHistory = null;
			HiestHistory = null;

			if( (historys == null) || (historys.Count == 0) )
				return;

			// Sorts the caller's own list in place, newest OrderNumber first, so index i+1 holds
			// the entry just before entry i.
			historys.Sort( SortHistory );

			if( !arenaOrderNumber.HasValue )
				LastHistory = historys[ 0 ];
			else
			{
				// If no entry has the given order number, ActiveHistory and LastHistory both stay
				// null.
				for( int i = 0; i < historys.Count; i++ )
				{
					if( historys[i].OrderNumber == arenaOrderNumber.Value )
					{
						ActiveHistory = historys[i];
						if( i+1 < historys.Count )
							LastHistory = historys[ i+1 ];
						else
							LastHistory = null;

						break;
					}
				}
			}

			// Only assisted entries other than the active one are counted. The lowest Ranking
			// wins, and ties keep the newer entry, so rankings 3 then 1 leave the entry with 1.
			// RankingHonorCount maps each Rank to the number of such entries that had it.
			for( int i = 0;i < historys.Count;i++ )
			{
				LANRIVEX.Api.ArenaHistory history = historys[ i ];
				if( !history.IsAssisted )
					continue;

				//	対象により、ぽんこつ落とす場合
				if( arenaOrderNumber.HasValue && (history.OrderNumber == arenaOrderNumber.Value) )
					continue;

				//	ぽんこつクリア
				//	最大のぽんこつクリア
				if( HiestHistory == null )
					HiestHistory = history;
				else if( history.Ranking < HiestHistory.Ranking )
					HiestHistory = history;

				//	ランキング報酬
				if( RankingHonorCount.ContainsKey( history.Rank ) )
					RankingHonorCount[ history.Rank ] = RankingHonorCount[ history.Rank ] + 1;
				else
					RankingHonorCount.Add( history.Rank, 1 );
			}
		}

		/// <summary>
		/// Returns y minus x, so order 7 sorts ahead of order 5.
		/// </summary>
		static int SortHistory( LANRIVEX.Api.ArenaHistory x, LANRIVEX.Api.ArenaHistory y )
		{
			return  y.OrderNumber - x.OrderNumber;
		}
	}

	public static class ArenaUIUtil
	{
		//	クリア数でアイコン切り替え
		public static string GetNormIconName()
		{
			// A cleared count of 2 gives "ico_crown_2".
			return "ico_crown_" + ArenaSelectController.arenaStageInfo.ClearedNormMissionCount.ToString();
		}

		//	クリア枚数反映のため追加
		public static int GetClearedNormCount()
		{
			return ArenaSelectController.arenaStageInfo.ClearedNormMissionCount;
		}

		public static byte MaxRankingHonor	{ get{ return 5; } }
	}
}
