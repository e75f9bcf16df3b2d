/*
 * Keeps the live SpriteEffect instances under short IDs and expires them by time. AddEffect picks
 * the setup path from m_isGameObjectList and stores the effect only when setup succeeds;
 * LateUpdate must run each frame to count down m_duration and destroy non-looping effects at zero
 * or below.
 */
using UnityEngine;
using System.Collections.Generic;

namespace LANRIVEX.Managers
{
	/// <summary>
	/// 汎用スプライトエフェクト管理クラス。フェードなどに使ってくだされ
	/// </summary>
	public class SpriteEffectManager
	{
		private Dictionary<ushort, SpriteEffect> m_effects;
		private ushort m_effectid;

		public SpriteEffectManager() {
			m_effects = new Dictionary<ushort, SpriteEffect>();
			m_effectid = 0;
		}

		/// <summary>
		/// 発行可能なEffectIDの取得
		/// </summary>
		/// <returns></returns>
		private ushort GetNewEffectID()
		{
			// IDs wrap from 65535 back to 1; 0 is kept as the failure return of AddEffect.
			if( m_effectid >= ushort.MaxValue ) {
				m_effectid = 0;
			}
			m_effectid++;
			return m_effectid;
		}

		/// <summary>
		/// スプライトエフェクトの追加
		/// </summary>
		/// <param name="args">スプライトエフェクトの情報</param>
		/// <returns>エフェクトID</returns>
		public ushort AddEffect( SpriteEffectArgs args ) {
			//アセットバンドル内のオブジェクトのResourcePathを引数argsに入れる。
			if( args.m_resource == string.Empty ) {
				TriLogger.Log( "sprite effect is none" );
				return 0;
			}
			// A new SpriteEffect, with its own UIManager, is created for each call.
			SpriteEffect effect = new SpriteEffect();
			//GameObjectList
			if( args.m_isGameObjectList ) {
				if( !effect.GameObjectListInitialize( args ) ) {
					TriLogger.Log( "sprite effect initialize error:" + args.m_resource );
					return 0;
				}
			} else {
				if( !effect.Initialize( args) ) {
					TriLogger.Log( "sprite effect initialize error:" + args.m_resource );
					return 0;
				}
			}
			ushort id = GetNewEffectID();
			m_effects.Add( id, effect );
			TriLogger.Log( "Play SpriteEffect:" + args.m_resource + "," + id );
			return id;
		}

		/// <summary>
		/// スプライトエフェクトの削除
		/// </summary>
		/// <param name="id">削除するエフェクトのID</param>
		public void RemoveEffect( ushort id ) {
			if( !m_effects.ContainsKey( id ) ) {
				return;
			}
			m_effects[id].Destroy();
			m_effects.Remove( id );
		}

		/// <summary>
		/// 毎フレームの更新
		/// </summary>
		public  void LateUpdate() {
			// 更新
			List<ushort> removelist = new List<ushort>();
			foreach( KeyValuePair<ushort, SpriteEffect> iter in m_effects ) {
				// Looping effects never expire here; only RemoveEffect or CleanUp ends them.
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
				// Deletion waits for this second pass because modifying the dictionary during
				// enumeration throws.
				m_effects[id].Destroy();
				m_effects.Remove( id );
			}
		}

		/// <summary>
		/// 全てのスプライトエフェクトをクリアする
		/// </summary>
		public void CleanUp() {
			foreach( SpriteEffect effect in m_effects.Values ) {
				effect.Destroy();
			}
			m_effects.Clear();
			// Resetting the counter makes the next ID 1 again.
			m_effectid = 0;
		}
	}
}
