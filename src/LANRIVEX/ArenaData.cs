/*
 * Two lookup tables for arena play, each loaded from a CSV resource through ParamHolder. ArenaData
 * holds one boss setup per stage id, read by fixed column position, and Get returns a shared empty
 * instance when an id is absent. ArenaRankData reads rank rows by header name, sorts them from
 * highest to lowest minimum rate and links each rank to the one above it. PickupUpperRankList and
 * ArenaRankData.Get scan G.arenaRankDataHolder in its stored order, so their results follow that
 * order.
 */
using System;
using System.Collections.Generic;

namespace LANRIVEX
{
	namespace Tables 
	{
		/// <summary>
		/// アリーナのモンスター情報を管理する.
		/// </summary>
		public class ArenaData 
		{
			/// <summary>
			/// Built with the private constructor, so all its values are defaults (zeros and a null
			/// name). Get hands out this same object for every unknown id.
			/// </summary>
			private static ArenaData nullData = new ArenaData();
			private ArenaData(){}
			
			/// <summary>
			/// csv 1行で初期化
			/// </summary>
			public ArenaData(ushort id,string line)
			{
				line.Replace("\\n","\n");
				string[] codes = line.Split(',');// カンマで分割する
				int index = 1;//先頭はIDなのでskip
				// The stage id comes from the caller's key and is not parsed again from the line.
				boss_stage_id = id;
				// From here on fields are read by position, so the CSV column order must match
				// this sequence. A non-numeric cell or a short row throws.
				boss_model_id = ushort.Parse(codes[index++]);
				limit_turn = byte.Parse(codes[index++]);
				boss_bgm= ushort.Parse(codes[index++]);
				boss_camera = ushort.Parse(codes[index++]);
				boss_name_str_id = codes[index++];
				model_npc_id = uint.Parse( codes[index++]) ;
				group_id = byte.Parse( codes[index++]) ;
				victory_featureguide_id = byte.Parse( codes[index++]) ;
				// The parsed byte is cast to the enum without a range check, so any value from 0
				// to 255 is kept.
				species = ( eSPECIES )byte.Parse(codes[index++]);
				sub_attribute = ( eSUBATTRIBUTE )byte.Parse(codes[index++]);
			}
			
			public ushort boss_stage_id { get; protected set; }
			public ushort boss_model_id { get; protected set; }
			public byte	limit_turn { get; protected set; }
			public ushort boss_bgm{ get; protected set; }
			public ushort boss_camera{ get; protected set; }
			public string boss_name_str_id{ get; protected set; }
			public uint model_npc_id{ get; protected set; }
			public byte group_id{ get; protected set; }
			public byte victory_featureguide_id{ get; protected set; }
			public eSPECIES species { get; protected set; }
			public eSUBATTRIBUTE sub_attribute { get; protected set; }
			// ================================= public methods ===================================
			/// <summary>
			/// Unityのリソースからlineを全部読み込む.
			/// </summary>
			public static Dictionary<ushort, ArenaData> LoadFromCSV()
			{
				ParamHolder<ushort> paramHolder = new ParamHolder<ushort>();
				paramHolder.LoadFromCSV("arenadata");
				// Capacity is presized from the line count. Keys come from the holder's own
				// dictionary, so they are unique and Add cannot collide.
				Dictionary<ushort,ArenaData> datas = new Dictionary<ushort, ArenaData>(paramHolder.lineDict.Count);
				foreach( var line in paramHolder.lineDict ){
					datas.Add( line.Key, new ArenaData( line.Key, line.Value) );
				}
				return datas;
			}
			
			/// <summary>
			/// IDからデータを取得する.
			/// </summary>
			public static ArenaData Get(ushort id)
			{
				// Missing ids return the shared empty instance, never null, so callers must
				// recognise zeroed data themselves.
				if( G.arenaDataHolder.ContainsKey(id)){
					return G.arenaDataHolder[id];
				}else{
					return nullData;
				}
			}
			
		}
		
		/// <summary>
		/// 対人戦のランキングのテーブル.
		/// </summary>
		public class ArenaRankData
		{
			public byte	rank_id;
			public uint	rate_min;
			public short	rate_win;
			public short	rate_lose;
			public ushort	rate_reset;
			public ushort	point_win;
			public ushort	point_entry;
			public ushort	point_mvp;
			public ushort	point_event_end;
			public ushort	stone_event_end;
			public byte	group_id;
			
			public byte next_rank_id;//次のランク.一番上は0.
			
			public ArenaRankData(Dictionary<string, int> headerColumns, string[] codes)
			{
				// Columns are found by header name, and a missing header throws. next_rank_id
				// starts at 0 and is set later by LoadFromCsv.
				rank_id = byte.Parse(codes[headerColumns[""]]);
				rate_min = uint.Parse(codes[headerColumns["rate_min"]]);
				rate_win = short.Parse(codes[headerColumns["rate_win"]]);
				rate_lose = short.Parse(codes[headerColumns["rate_lose"]]);
				rate_reset = ushort.Parse(codes[headerColumns["rate_reset"]]);
				point_win = ushort.Parse(codes[headerColumns["point_win"]]);
				point_entry	= ushort.Parse(codes[headerColumns["point_entry"]]);
				point_mvp = ushort.Parse(codes[headerColumns["point_mvp"]]);
				point_event_end = ushort.Parse(codes[headerColumns["point_event_end"]]);
				stone_event_end = ushort.Parse(codes[headerColumns["stone_event_end"]]);
				group_id = byte.Parse(codes[headerColumns["group_id"]]);
				next_rank_id = 0;
			}
			
			public static List<ArenaRankData> LoadFromCsv()
			{
				ParamHolder<byte> paramHolder = new ParamHolder<byte>();
				paramHolder.LoadFromCSV("arenarank");
		
				List<ArenaRankData> datas = new List<ArenaRankData>();
		
				char[] separators = { ',' };
				foreach (KeyValuePair<byte, string> data in paramHolder.lineDict)
				{
					string[] codes = data.Value.Split(separators);
					datas.Add(new ArenaRankData(paramHolder.headerColumns, codes));
				}
		
				// Sorts by rate_min from highest to lowest: the comparer returns 1 when y's rate
				// is larger, placing x after y. Ties compare equal, and List.Sort is unstable, so
				// ranks with the same rate may come out in any order.
				datas.Sort((x,y)=>(y.rate_min>=x.rate_min) ? (y.rate_min==x.rate_min)?0:1 : -1 );
				// After the sort, each rank but the first takes the id of the rank just above it
				// in rate. With rate_min 2000 (id 5), 1000 (id 4) and 0 (id 3), the next ids are
				// 0, 5 and 4.
				for( int i=0;i<datas.Count;i++){
					if( 0==i ){
						continue;
					}
					datas[i].next_rank_id = datas[i-1].rank_id;
				}
		
				return datas;
	    	}
		
			/// <summary>
			/// ランキングをピックアップして[pickLevelCount]件取得
			/// </summary>
			/// <param name="pickLevelCount">Pick level count.</param>
			public static List<byte> PickupUpperRankList( byte pickLevelCount )
			{
				List<byte> list = new List<byte>((int)pickLevelCount);
				List<byte> tips = new List<byte>();
				// Walks the ranks in stored order and groups them by rank_id / 10, so ids 35 and
				// 31 share group 3. New groups are taken until pickLevelCount are found, and the
				// next new group ends the loop. The result holds the rank ids seen before the
				// stop, not the groups. With count 2 and ids 35, 34, 25, 24, 15 it is 35, 34, 25,
				// 24; with count 0 it is empty.
				for(int i =0;i <G.arenaRankDataHolder.Count; i++ ){
					ArenaRankData rankData = G.arenaRankDataHolder[i];
					byte level = (byte)(rankData.rank_id /10);
					if( !list.Exists((byte item)=>{return item ==level;})){
						if( list.Count < pickLevelCount ){
							list.Add( level );							
						}else{
							break;
						}
					}
					tips.Add( rankData.rank_id );
				}
				return tips;			
			}
		
			/// <summary>
			/// IDからデータを取得する.
			/// </summary>
			public static ArenaRankData Get(byte id)
			{
				// Returns null when the holder is null or no rank has this id. If ids repeat, the
				// first in list order is returned.
				if( null != G.arenaRankDataHolder && G.arenaRankDataHolder.Exists((ArenaRankData tmp)=>{return tmp.rank_id==id;})){
					return G.arenaRankDataHolder.Find((ArenaRankData tmp)=>{return tmp.rank_id==id;});
				}else{
					return null;
				}
			}
		}
	}
}
