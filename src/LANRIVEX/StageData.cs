/*
 * Holds one row of the stage table as a read-only record and provides lookups over all loaded
 * stages. LoadFromCSV parses every row of the "stagedata" table into a dictionary keyed by stage
 * id. Get, GetGroupStages and GetNextStage read G.stageDataHolder, a dictionary of that same type,
 * so it must be filled before they are useful. Get returns a shared empty sentinel instead of null
 * for an unknown id, and IsNull recognises that sentinel. GetGroupStages and GetNextStage together
 * give the play order inside an area and difficulty.
 */
using System.Collections.Generic;

namespace LANRIVEX
{
	namespace Tables
	{
		public class StageData
		{

			/// <summary>
			/// Used only to build the nullData sentinel, whose properties all keep their default
			/// values of 0 or null.
			/// </summary>
			private StageData(){
			}

			/// <summary>
			/// The id argument becomes boss_stage_id, so column 0 of the line is skipped and
			/// parsing starts at column 1. Columns 1 through 44 are read strictly in order, so the
			/// CSV layout must follow these assignments rather than the property declarations below
			/// (lesser_battle_num is read before stamina). Each Parse throws on an empty,
			/// non-numeric or out-of-range cell, and a line with fewer than 45 columns throws
			/// IndexOutOfRangeException.
			/// </summary>
			public StageData(ushort id, string line ){

				// Turns the two-character escape backslash-n into a real newline, so text columns
				// such as name can carry line breaks.
				line = line.Replace( "\\n", "\n" );
				string[] columns = line.Split(',');
				boss_stage_id = id;

				int i = 1;
				this.lesser_stage_id = ushort.Parse( columns[i++] );
				this.boss_model_id = ushort.Parse( columns[i++] );
				this.lesser_model_id = ushort.Parse( columns[i++] );
				this.area_id = byte.Parse( columns[i++] );
				this.name = columns[i++];
				// The byte is cast straight to the enum with no range check, so an undefined
				// number is stored as is; the same holds for stage_difficulty and available_class.
				this.stage_type = (eSTAGETYPE)byte.Parse( columns[i++] );
				sort_order = byte.Parse( columns[i++] );
				this.lesser_battle_num = byte.Parse( columns[i++] );
				this.stamina = byte.Parse( columns[i++] );
				this.limit_turn = byte.Parse( columns[i++] );
				this.limit_level = byte.Parse( columns[i++] );
				this.lesser_bgm = ushort.Parse( columns[i++] );
				this.boss_bgm = ushort.Parse( columns[i++] );
				this.lesser_camera = ushort.Parse( columns[i++] );
				this.boss_camera = ushort.Parse( columns[i++] );
				this.recommend_totalpower = uint.Parse( columns[i++] );
				this.boss_name_str_id = columns[i++]; 
				this.model_npc_id = uint.Parse( columns[i++] );
				this.lesser_pattern_id = byte.Parse( columns[i++] ); 
				this.boss_pattern_id = byte.Parse( columns[i++] ); 
				stage_difficulty = (eSTAGE_DIFFICULTY)byte.Parse( columns[i++] ); 
				this.boss_id1 = byte.Parse( columns[i++] ); 
				this.drop_id1 = byte.Parse( columns[i++] ); 
				drop_max1 = byte.Parse( columns[i++] ); 
				drop_ratio1 = byte.Parse( columns[i++] ); 
				this.boss_id2 = byte.Parse( columns[i++] ); 
				drop_id2 = byte.Parse( columns[i++] ); 
				drop_max2 = byte.Parse( columns[i++] ); 
				drop_ratio2 = byte.Parse( columns[i++] ); 
				this.experience_point_lesser = ushort.Parse( columns[i++] );
				this.experience_point_boss = ushort.Parse( columns[i++] ); 
				this.gold_lesser = ushort.Parse( columns[i++] );
				this.gold_boss = uint.Parse( columns[i++] ); 
				this.first_clear_bonus1 = uint.Parse( columns[i++] ); 
				this.first_clear_bonus2 = uint.Parse( columns[i++] ); 
				this.first_clear_bonus3 = uint.Parse( columns[i++] ); 
				this.drop_stageclear1 = byte.Parse( columns[i++] );	
				this.drop_stageclear2 = byte.Parse( columns[i++] );	
				this.drop_stageclear3 = byte.Parse( columns[i++] );	
				this.drop_gem = byte.Parse( columns[i++] );	
				this.drop_hero_point = ushort.Parse( columns[i++] );	
				this.group_id = byte.Parse( columns[i++] );
				this.available_class = (eCLASS)byte.Parse( columns[i++] );
				this.victory_featureguide_id = byte.Parse( columns[i++] );
			}

			/// <summary>
			/// Shared sentinel returned by Get for unknown ids, so callers test IsNull instead of
			/// comparing with null.
			/// </summary>
			private static StageData nullData = new StageData();


			public ushort boss_stage_id { get; protected set; }
			public ushort lesser_stage_id { get; protected set; }
			public ushort boss_model_id { get; protected set; }
			public ushort lesser_model_id { get; protected set; }
			public byte area_id { get; protected set; }
			public string name { get; protected set; }
			public eSTAGETYPE stage_type { get; protected set; }
			public byte sort_order { get; protected set; }
			public byte stamina { get; protected set; }
			public byte lesser_battle_num { get; protected set; }
			public byte limit_turn { get; protected set; }
			public byte limit_level { get; protected set; }
			public ushort lesser_bgm { get; protected set; }
			public ushort boss_bgm { get; protected set; }
			public ushort lesser_camera { get; protected set; }
			public ushort boss_camera { get; protected set; }
			public uint recommend_totalpower { get; protected set; }
			public string boss_name_str_id { get; protected set; }
			public uint model_npc_id { get; protected set; }
			public byte lesser_pattern_id { get; protected set; }
			public byte boss_pattern_id { get; protected set; }
			public eSTAGE_DIFFICULTY stage_difficulty { get; protected set; }
			public byte boss_id1 { get; protected set; }
			public byte drop_id1 { get; protected set; }
			public byte drop_max1 { get; protected set; }
			public byte drop_ratio1 { get; protected set; }
			public byte boss_id2 { get; protected set; }
			public byte drop_id2 { get; protected set; }
			public byte drop_max2 { get; protected set; }
			public byte drop_ratio2 { get; protected set; }
			public ushort experience_point_lesser { get; protected set; }
			public ushort experience_point_boss { get; protected set; }
			public ushort gold_lesser { get; protected set; }
			public uint gold_boss { get; protected set; }
			public uint first_clear_bonus1 { get; protected set; }
			public uint first_clear_bonus2 { get; protected set; }
			public uint first_clear_bonus3 { get; protected set; }
			public byte drop_stageclear1 { get; protected set; }
			public byte drop_stageclear2 { get; protected set; }
			public byte drop_stageclear3 { get; protected set; }
			public byte drop_gem { get; protected set; }
			public ushort drop_hero_point { get; protected set; }
			public byte group_id { get; protected set; }
			public eCLASS available_class { get; protected set; }
			public byte victory_featureguide_id { get; protected set; }

			/// <summary>
			/// Builds a new dictionary on every call. Keys come from the holder's lineDict, so each
			/// id appears once, and the capacity is preset to the row count.
			/// </summary>
			public static Dictionary<ushort, StageData> LoadFromCSV(){

				var stageDataParams = new ParamHolder<ushort>();
				stageDataParams.LoadFromCSV("stagedata");

				var ret = new Dictionary<ushort, StageData>( stageDataParams.lineDict.Count);
				foreach( var e in stageDataParams.lineDict )
				{
					ret.Add( e.Key, new StageData( e.Key, e.Value ) );
				}
				return ret; 
			}

			/// <summary>
			/// Returns nullData, never null, when the holder is not loaded yet or the id is absent.
			/// </summary>
			public static StageData Get( ushort id )
			{
				if ( G.stageDataHolder != null &&  G.stageDataHolder.ContainsKey( id ) )
				{
					return G.stageDataHolder[ id ];
				}
				return nullData;
			}

			public bool IsNull
			{
				// This is a reference comparison, so only the sentinel itself counts, not a parsed
				// stage whose fields happen to be zero.
				get{ return nullData == this; }
			}

			public bool IsBossStage
			{
				// Both raid types count as boss stages; every other stage type does not.
				get { return stage_type == eSTAGETYPE.ZAKO_RAID || stage_type == eSTAGETYPE.RAID_ONLY; }
			}

			/// <summary>
			/// Boss and raid stages, and TRAINING stages, end on boss_stage_id; any other type ends
			/// on lesser_stage_id. For example, a normal stage with boss_stage_id 10 and
			/// lesser_stage_id 11 returns 11.
			/// </summary>
			public ushort GetLastStageId()
			{
				if ( IsBossStage || stage_type == eSTAGETYPE.TRAINING ) return boss_stage_id;
				return lesser_stage_id;
			}

			/// <summary>
			/// Convenience overload that searches nowStage's own area and difficulty group, ordered
			/// by sort_order.
			/// </summary>
			public static StageData GetNextStage( StageData nowStage )
			{
				return GetNextStage( nowStage, GetGroupStages( nowStage ) );
			}

			/// <summary>
			/// Returns the entry right after nowStage, matched by reference. For example, in the
			/// list A, B, C, passing B gives C, while passing C, or a stage not in the list, gives
			/// null.
			/// </summary>
			public static StageData GetNextStage( StageData nowStage, List<StageData> stageList )
			{
				bool next = false;
				foreach( var e in stageList )
				{
					if ( next )
					{
						return e;
					}
					else if ( e == nowStage )
					{
						next = true;
					}
				}
				return null;
			}

			/// <summary>
			/// Collects stages sharing area and difficulty, sorted by sort_order ascending (play order,
			/// boss last), e.g. orders 1, 3, 2 become 1, 2, 3. Throws if no stages are loaded.
			/// </summary>
			public static List<StageData> GetGroupStages( StageData nowStage )
			{
				var ret = new List<StageData>();
				foreach( var e in G.stageDataHolder.Values )
				{
					if ( e.area_id == nowStage.area_id && e.stage_difficulty == nowStage.stage_difficulty )
					{
						ret.Add( e );
					}
				}
				// List.Sort is not stable, so stages with equal sort_order may come back in any
				// relative order.
				ret.Sort((StageData x, StageData y) => {
					return x.sort_order.CompareTo( y.sort_order);
				});
				return ret;
			}

			public static bool IsNextStageUntrampled( StageData nextStage)
			{
				// With no next stage, or with no user stage data loaded, the stage is reported as
				// untrampled.
				if ( nextStage == null ||  G.UserInfo.ActiveStages == null) {
					return true;
				}
				// active_stagesにstage_idがあり、未討伐
				return ! G.UserInfo.ActiveStages.ContainsKey ( nextStage.boss_stage_id ) 
				    || G.UserInfo.ActiveStages [nextStage.boss_stage_id ] == eSTAGE_USERSTATUS.NEW;

			}
		}
	}
}
