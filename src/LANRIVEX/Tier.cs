/*
 * Builds one tier's battle parameters from a row of a tier table keyed by tier id, reading the
 * columns strictly by position rather than by name. The constructor walks a single index from
 * column 1 to column 91, so the table layout must match the order of the reads. One checkpoint
 * compares the position of turn_pattern with the header and logs an error if they differ. All
 * values are exposed as read-only properties, with three 12-entry byte arrays at the end.
 */
using UnityEngine;


namespace LANRIVEX
{
	namespace Tables
	{
		public class Tier
		{
			/// <summary>
			/// Column 0 is the row key passed in as id, so reading starts at index 1, and every
			/// Param call consumes the next column in turn.
			/// </summary>
			public Tier( ParamHolder<byte> table, byte id ){
				
				int index = 1;
				tier_id = id;
				tier_type = table.Param<byte>( tier_id, index++ );
				idle_animation_id = table.Param<byte>( tier_id, index++ );
				change_animation_id = table.Param<byte>( tier_id, index++ );
				faint_animation_id = table.Param<byte>( tier_id, index++ );
				leadlog_string_id = table.Param<uint>( tier_id, index++ );
				tier_camera_position_id = table.Param<byte>( tier_id, index++ );
				tier_camera_id = table.Param<ushort>( tier_id, index++ );
				// After the seven reads above, index is 8, so this checks that turn_pattern really
				// sits in column 8. On a mismatch it only logs and keeps reading by position, so
				// every later field comes from wherever index points.
				if( table.ColumnIndexOf("turn_pattern") != index ) {
					TriLogger.LogError("Tier turn_pattern is invalid: " + table.m_dataPath);
				}
				turn_pattern = table.Param<byte>( tier_id, index++ );
				turn_interval = table.Param<byte>( tier_id, index++ );
				// Enum casts like this one apply no range check, so an undefined byte is stored as
				// is; the counter_mark_category and counter_element casts below behave the same
				// way.
				skill_target_pattern = (eTARGETPATTERN)table.Param<byte>( tier_id, index++ );
				skill_id1 = table.Param<ushort>( tier_id, index++ );
				skill_id1_region = table.Param<byte>( tier_id, index++ );
				skill_id2 = table.Param<ushort>( tier_id, index++ );
				skill_id2_region = table.Param<byte>( tier_id, index++ );
				skill_id3 = table.Param<ushort>( tier_id, index++ );
				skill_id3_region = table.Param<byte>( tier_id, index++ );
				tier_skill_id = table.Param<ushort>( tier_id, index++ );
				tier_skill_condition = table.Param<byte>( tier_id, index++ );
				tier_skill_probability = table.Param<byte>( tier_id, index++ );
				uv_effect_id = table.Param<byte>( tier_id, index++ );
				tier_loop_effect_id = table.Param<ushort>( tier_id, index++ );
				// The scale is read through the holder's generic Param as EffectScale, taking
				// column 22.
				tier_loop_effect_scale = table.Param<EffectScale>( tier_id, index++ );
				charge_skill_id = table.Param<ushort>( tier_id, index++ );
				charge_turn = table.Param<byte>( tier_id, index++ );
				idle_flag = table.Param<byte>( tier_id, index++ );
				charge_skill_region_id = table.Param<byte>( tier_id, index++ );
				cancel_region_id1 = table.Param<byte>( tier_id, index++ );
				cancel_region_id2 = table.Param<byte>( tier_id, index++ );
				cancel_region_id3 = table.Param<byte>( tier_id, index++ );
				cancel_condition = table.Param<byte>( tier_id, index++ );
				cancel_param = table.Param<uint>( tier_id, index++ );
				attack_after_charge_probability = table.Param<byte>( tier_id, index++ );
				faint_probability = table.Param<byte>( tier_id, index++ );
				charge_skill_reach_lane = table.Param<byte>( tier_id, index++ );
				charge_skill_region_hide = table.Param<byte>( tier_id, index++ );

				// Columns 36 to 40 hold the faint and tiredness values read here.
				faint_chance = table.Param<byte>( tier_id, index++ );
				faint_damage = table.Param<byte>( tier_id, index++ );
				faint_recover = table.Param<byte>( tier_id, index++ );
				tiredness_ratio = table.Param<byte>( tier_id, index++ );

				tiredness_after_faint  = table.Param<byte>( tier_id, index++ );

				// The region-break faint values take columns 41 to 46, and guard_faint_pattern
				// takes column 47.
				region_break_faint_recover = table.Param<byte>( tier_id, index++ );
				region_break_faint_pattern = table.Param<byte>( tier_id, index++ );
				region_break_faint_id1 = table.Param<byte>( tier_id, index++ );
				region_break_faint_id2 = table.Param<byte>( tier_id, index++ );
				region_break_faint_id3 = table.Param<byte>( tier_id, index++ );
				region_break_faint_probability = table.Param<byte>( tier_id, index++ );
				guard_faint_pattern = table.Param<byte>( tier_id, index++ );
				// The counter settings occupy columns 48 to 55.
				counter_skill_id = table.Param<ushort>( tier_id, index++ );
				counter_condition = table.Param<byte>( tier_id, index++ );
				counter_mark_category = (eMARKCATEGORY)table.Param<byte>( tier_id, index++ );
				counter_element = (eSUBATTRIBUTE)table.Param<byte>( tier_id, index++ );
				counter_probability = table.Param<byte>( tier_id, index++ );
				counter_region_id1 = table.Param<byte>( tier_id, index++ );
				counter_region_id2 = table.Param<byte>( tier_id, index++ );
				counter_region_id3 = table.Param<byte>( tier_id, index++ );
				// caution_region takes columns 56 to 67, weakness_stat takes 68 to 79 and
				// skill_target takes 80 to 91. Each array always has exactly 12 entries, and index
				// keeps running across all three loops.
				caution_region = new byte[12];
				for ( int i = 0; i < 12; ++i ){
					caution_region[i] = table.Param<byte>( tier_id, index++ );
				}
				weakness_stat = new byte[12];
				for ( int i = 0; i < 12; ++i ){
					weakness_stat[i] = table.Param<byte>( tier_id, index++ );
				}
				skill_target = new byte[12];
				for ( int i = 0; i < 12; ++i ){
					skill_target[i] = table.Param<byte>( tier_id, index++ );
				}
			}

			public byte tier_id { get; protected set; }
			public byte tier_type { get; protected set; }
			public byte idle_animation_id { get; protected set; }
			public byte change_animation_id { get; protected set; }
			public byte faint_animation_id { get; protected set; }
			public uint leadlog_string_id { get; protected set; }
			public byte tier_camera_position_id { get; protected set; }
			public ushort tier_camera_id { get; protected set; }
			public byte turn_pattern { get; protected set; }
			public byte turn_interval { get; protected set; }
			public eTARGETPATTERN skill_target_pattern { get; protected set; }
			public ushort skill_id1 { get; protected set; }
			public byte skill_id1_region { get; protected set; }
			public ushort skill_id2 { get; protected set; }
			public byte skill_id2_region { get; protected set; }
			public ushort skill_id3 { get; protected set; }
			public byte skill_id3_region { get; protected set; }
			public ushort tier_skill_id { get; protected set; }
			public byte tier_skill_condition { get; protected set; }

			//probability。確率。
			public byte tier_skill_probability { get; protected set; }
			public byte uv_effect_id { get; protected set; }
			public ushort tier_loop_effect_id { get; protected set; }
			public EffectScale tier_loop_effect_scale { get; protected set; }
			public ushort charge_skill_id { get; protected set; }
			public byte charge_turn { get; protected set; }
			public byte idle_flag { get; protected set; }
			public byte charge_skill_region_id { get; protected set; }
			public byte cancel_region_id1 { get; protected set; }
			public byte cancel_region_id2 { get; protected set; }
			public byte cancel_region_id3 { get; protected set; }
			public byte cancel_condition { get; protected set; }
			public uint cancel_param { get; protected set; }
			public byte attack_after_charge_probability { get; protected set; }
			public byte faint_probability { get; protected set; }
			public byte charge_skill_reach_lane { get; protected set; }
			public byte charge_skill_region_hide { get; protected set; }
			public byte faint_chance { get; protected set; }
			public byte faint_damage { get; protected set; }
			public byte faint_recover { get; protected set; }
			public byte tiredness_ratio { get; protected set; }
			public byte tiredness_after_faint { get; protected set; }
			public byte region_break_faint_recover { get; protected set; }
			public byte region_break_faint_pattern { get; protected set; }
			public byte region_break_faint_id1 { get; protected set; }
			public byte region_break_faint_id2 { get; protected set; }
			public byte region_break_faint_id3 { get; protected set; }
			public byte region_break_faint_probability { get; protected set; }
			public byte guard_faint_pattern { get; protected set; }
			public ushort counter_skill_id { get; protected set; }
			public byte counter_condition { get; protected set; }
			public eMARKCATEGORY counter_mark_category { get; protected set; }
			public eSUBATTRIBUTE counter_element { get; protected set; }
			public byte counter_probability { get; protected set; }
			public byte counter_region_id1 { get; protected set; }
			public byte counter_region_id2 { get; protected set; }
			public byte counter_region_id3 { get; protected set; }
			/// <summary>
			/// The setter is protected, but the array elements can still be written by any code
			/// holding the reference.
			/// </summary>
			public byte[] caution_region { get; protected set; }
			public byte[] weakness_stat { get; protected set; }
			public byte[] skill_target { get; protected set; }
		}
	}
}
