/*
 * Packages the data needed to spawn one effect and resolves which model node it attaches to. The
 * constructors build one of three shapes: a stationary effect on a caster, a projectile from
 * caster to target, or an effect on a given transform. For the unit-based forms, the effect ID is
 * split into bytes, and the type and part bytes choose a node on the unit, with the projectile and
 * target types overriding the part choice. EffectManager later reads the public fields to decide
 * which effect class to build.
 */
using LANRIVEX;
using LANRIVEX.Units;
using UnityEngine;

namespace LANRIVEX.Managers {
	/// <summary>
	/// エフェクトの生成時に利用するargs
	/// </summary>
	public class EffectArgs {
		/// <summary>
		/// Values match byte index 3 of the parsed effect ID; any other value falls back to the
		/// body node.
		/// </summary>
		public enum eEFFECTID_TO_PARENT : int {
			REGION = 0,///＜マーカーの解放部位を表す。
			HEAD = 1,///＜頭
			FOOT = 2,///＜足
			BODY = 3,///＜胴
		}

		//スキルエフェクトの種類
		public enum eSKILL_EFFECTTYPE : int {
			/// <summary>
			/// Values match byte index 2 of the parsed effect ID; only PROJECTILE and TARGET change
			/// the chosen node.
			/// </summary>
			LAUNCH = 0,///＜発生
			PROJECTILE = 1,///＜移動
			TARGET = 2,///＜着弾
			IMPACT = 3,///＜後隙
			LOOP = 4,///＜ループ
			INSTANT = 5,///＜即時
		}

		public ushort m_effectid;
		public Transform m_parent;
		/// <summary>
		/// Set only by the projectile constructor; the other forms leave it null.
		/// </summary>
		public Transform m_target;
		public Vector3 m_angle;
		/// <summary>
		/// Flight time for a projectile; zero in the non-projectile forms.
		/// </summary>
		public float m_time;
		public bool m_isprojectile;
		public EffectScale m_scale;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="effectid">エフェクトのID</param>
		/// <param name="caster">発動者</param>
		/// <param name="angle">角度</param>
		public EffectArgs(ushort effectid, UnitModel caster, Vector3 angle, EffectScale scale = EffectScale.SCALE_M) {
			// The caster is resolved with isCaster false, so a projectile-type ID still attaches
			// to the part named by byte 3 rather than the launch node.
			Transform parent = GetEffectIDToTransform( effectid, caster, false );
			m_effectid = effectid;
			m_parent = parent;
			m_angle = angle;
			m_time = 0.0f;
			m_isprojectile = false;
			m_scale = scale;
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="effectid">エフェクトのID</param>
		/// <param name="caster">発動者</param>
		/// <param name="target">ターゲット</param>
		/// <param name="time">軌道のタイミング</param>
		/// <param name="angle">角度</param>
		public EffectArgs(ushort effectid, UnitModel caster, UnitModel target, float time, Vector3 angle, EffectScale scale = EffectScale.SCALE_M) {
			// Example: for a projectile-type ID, the caster side resolves to the launch node and
			// the target side to the part named by byte 3.
			Transform parent = GetEffectIDToTransform( effectid, caster, true );
			Transform targetparent = GetEffectIDToTransform( effectid, target, false );
			m_effectid = effectid;
			m_parent = parent;
			m_angle = angle;
			m_target = targetparent;
			m_time = time;
			m_isprojectile = true;
			m_scale = scale;
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="effectid">エフェクトのID</param>
		/// <param name="target">Transform親</param>
		/// <param name="angle">角度</param>
		public EffectArgs(ushort effectid, Transform target, Vector3 angle, EffectScale scale = EffectScale.SCALE_M) {
			m_effectid = effectid;
			m_parent = target;
			m_angle = angle;
			m_time = 0.0f;
			m_isprojectile = false;
			m_scale = scale;
		}

		/// <summary>
		/// エフェクト用のIDから受け取ったパーツのパーツNodeのTransformを返す
		/// </summary>
		/// <param name="eparent"></param>
		/// <param name="unit"></param>
		/// <returns></returns>
		Transform GetEffectTypeToTransform( eEFFECTID_TO_PARENT eparent, UnitModel unit ) {
			// Body is the default so an out-of-range part value still yields a node.
			Transform parent = unit.GetNodeTransform( eMODELNODES.BODY );
			switch( eparent ) {
				case eEFFECTID_TO_PARENT.REGION: parent = unit.GetNodeTransform( eMODELNODES.REGION ); break;
				case eEFFECTID_TO_PARENT.HEAD: parent = unit.GetNodeTransform( eMODELNODES.HEAD ); break;
				case eEFFECTID_TO_PARENT.BODY: parent = unit.GetNodeTransform( eMODELNODES.BODY ); break;
				case eEFFECTID_TO_PARENT.FOOT: parent = unit.GetNodeTransform( eMODELNODES.FOOT ); break;
			}
			return parent;
		}

		/// <summary>
		/// エフェクト用のIDから受け取ったユニットのトランスフォームを返す
		/// </summary>
		/// <param name="effectid"></param>
		/// <param name="unit"></param>
		/// <param name="isCaster">true=キャスターのプロジェクタイル用/false=ターゲット用</param>
		/// <returns></returns>
		Transform GetEffectIDToTransform( ushort effectid, UnitModel unit, bool isCaster ) {
			byte[] bytes = NyIDParser.EffectBytesFromID( effectid );
			eSKILL_EFFECTTYPE skilleffecttype = (eSKILL_EFFECTTYPE)bytes[2];
			eEFFECTID_TO_PARENT eparent = (eEFFECTID_TO_PARENT)bytes[3];
			Transform parent = this.GetEffectTypeToTransform( eparent, unit );
			
			switch( skilleffecttype ) {
				case eSKILL_EFFECTTYPE.PROJECTILE: if( isCaster == true ) parent = unit.GetNodeTransform( eMODELNODES.PROJECTILE_LAUNCH ); break;
				// The target type overrides the part for caster and target alike.
				case eSKILL_EFFECTTYPE.TARGET: parent = unit.GetNodeTransform( eMODELNODES.REGION_TARGET ); break;
			}
			return parent;
		}
	}
}
