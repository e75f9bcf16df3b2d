/*
 * Owns the live particle effects of a scene under one root object, handing out a short ID for
 * each. AddEffect builds a projectile or stationary effect from EffectArgs and stores it only if
 * initialisation succeeds; LateUpdate must be called each frame to count down lifetimes and
 * destroy expired, non-looping effects. Callers use the returned ID with RemoveEffect and
 * SetActive, and CleanUp destroys everything.
 */
using UnityEngine;
using System.Collections.Generic;

namespace LANRIVEX.Managers
{
	/// <summary>
	/// エフェクト全体のマネージャークラス
	/// シーン固有のため、エフェクトマネージャーの生成はシーンの描画クラスで生成するように
	/// </summary>
	public class EffectManager
	{
		private Dictionary<ushort, EffectBase> m_effects;
		private ushort m_effectid;
		private GameObject m_EffectRoot;

		public EffectManager( Transform parent )
		{
			m_effects = new Dictionary<ushort, EffectBase>();
			m_effectid = 0;
			
			// All effects are grouped under this root, which is reset to an identity local
			// transform under the given parent.
			m_EffectRoot = new GameObject( "EffectGroupRoot" );
			m_EffectRoot.transform.parent = parent;
			m_EffectRoot.transform.localPosition = Vector3.zero;
			m_EffectRoot.transform.localRotation = Quaternion.Euler( Vector3.zero );
			m_EffectRoot.transform.localScale = Vector3.one;
		}

		/// <summary>
		/// 発行可能なEffectIDの取得
		/// </summary>
		/// <returns></returns>
		private ushort GetNewEffectID()
		{
			// IDs run from 1 to 65535 and wrap: after 65535 the counter resets so the next ID is
			// 1, keeping 0 free as the failure value.
			if( m_effectid >= ushort.MaxValue ) {
				m_effectid = 0;
			}
			m_effectid++;
			return m_effectid;
		}

		/// <summary>
		/// エフェクトの追加
		/// </summary>
		/// <param name="args">エフェクトの情報</param>
		/// <returns>エフェクトID</returns>
		public ushort AddEffect( EffectArgs args )
		{
			if( args.m_effectid == 0 ) {
				TriLogger.Log( "effectid is 0" );
				return 0;
			}
			EffectBase effect = null;
			if( args.m_isprojectile ) {
				ProjectileEffect projectile = new ProjectileEffect( args.m_effectid );
				if( !projectile.Initialize( m_EffectRoot.transform, args.m_parent, args.m_angle, args.m_scale ) ) {
					TriLogger.Log( "effect initialize error:" + args.m_effectid );
					return 0;
				}
				// The tween sets the effect lifetime to the flight time, so the manager removes it
				// when it arrives.
				projectile.MoveToEffect( args.m_target, args.m_time );
				effect = projectile;
			} else {
				NormalEffect normal = new NormalEffect( args.m_effectid );
				if( !normal.Initialize( args.m_parent, args.m_angle, args.m_scale ) ) {
					TriLogger.Log( "effect initialize error:" + args.m_effectid );
					return 0;
				}
				effect = normal;
			}
			if( effect == null ) {
				return 0;
			}
			ushort id = GetNewEffectID();
			// Dictionary.Add throws if a wrapped ID is still held by a live effect.
			m_effects.Add( id, effect );
			TriLogger.Log( "Play Effect:" + args.m_effectid + "," + id );
			return id;
		}

		/// <summary>
		/// エフェクトの削除
		/// </summary>
		/// <param name="id">削除するエフェクトのID</param>
		public void RemoveEffect( ushort id )
		{
			if( !m_effects.ContainsKey( id ) ) {
				return;
			}
			m_effects[id].Destroy();
			m_effects.Remove( id );
		}

		/// <summary>
		/// エフェクトオブジェクトの表示切替
		/// </summary>
		/// <param name="id"></param>
		/// <param name="flag"></param>
		public void SetActive( ushort id, bool flag ) {
			if( !m_effects.ContainsKey( id ) ) {
				return;
			}
			m_effects[id].SetActive( flag );
		}

		/// <summary>
		/// 毎フレームの更新
		/// </summary>
		public  void LateUpdate()
		{
			// 更新
			List<ushort> removelist = new List<ushort>();
			// Example: a 2-second effect at 60 frames per second reaches zero after about 120
			// frames.
			foreach( KeyValuePair<ushort, EffectBase> iter in m_effects ) {
				if( iter.Value.m_isloop ) {
					continue;
				}
				iter.Value.m_duration -= Time.deltaTime;
				if( iter.Value.m_duration <= 0.0f ) {
					removelist.Add( iter.Key );
				}
			}
			// 消滅
			foreach( ushort id in removelist ) {
				// Removal happens in this second pass because changing the dictionary while
				// enumerating it throws.
				m_effects[id].Destroy();
				m_effects.Remove( id );
			}
		}

		/// <summary>
		/// 全てのエフェクトをクリアする
		/// </summary>
		public void CleanUp()
		{
			foreach( EffectBase effect in m_effects.Values ) {
				effect.Destroy();
			}
			m_effects.Clear();
			m_effectid = 0;
		}
	}
}
