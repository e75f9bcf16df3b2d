/*
 * Base for effects backed by a particle prefab: it loads and instantiates the prefab for an ID and
 * scale, takes duration and loop from the first particle system found, and starts playback.
 * Subclasses call CommonInitialize and then place the object, while the manager counts m_duration
 * down.
 */
using UnityEngine;

namespace LANRIVEX.Managers
{
	/// <summary>
	/// AbstractClass Effectの定義、基本的な動作を定める。継承先でそれぞれ詳細な動作を定義する
	/// </summary>
	public abstract class EffectBase
	{
		protected ushort m_effectid;
		protected GameObject m_object;
		protected ParticleSystem m_particle;
		/// <summary>
		/// Remaining lifetime in seconds; EffectManager subtracts frame time from it and removes
		/// the effect at zero or below unless m_isloop is set.
		/// </summary>
		public float m_duration;
		public bool m_isloop;
		public bool m_isplay;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="effectid">エフェクトID</param>
		public EffectBase( ushort effectid ) {
			m_effectid = effectid;
			m_object = null;
			m_duration = 0;
			m_isloop = false;
			m_isplay = false;
		}

		/// <summary>
		/// 共通初期化処理
		/// </summary>
		protected bool CommonInitialize( EffectScale scale ) {
			GameObject res = (GameObject)Resources.Load( NyIDParser.EffectPathFromID( m_effectid, scale ) );
			if( res == null ) {
				TriLogger.LogWarning( "None Effect Resource:" + m_effectid + ", " + scale );
				return false;
			}
			m_object = GameObject.Instantiate( res ) as GameObject;
			if( m_object == null )
			{
				TriLogger.LogWarning( "Effect Instantiate Error:" + m_effectid + ", " + scale );
				return false;
			}
			m_particle = m_object.GetComponentInChildren<ParticleSystem>();
			// A prefab without any particle system counts as a failure, so the caller discards the
			// effect.
			if( m_particle == null )
			{
				TriLogger.Log( "None Particle System:" + m_effectid + ", " + scale );
				return false;
			}
			m_duration = m_particle.duration;
			m_isloop = m_particle.loop;
			m_isplay = false;
			// m_particle is set by this point, so Play reaches the particle system.
			Play();
			return true;
		}

		/// <summary>
		/// パーティクルの再生
		/// </summary>
		public void Play() {
			if( m_particle == null ) return;
			m_particle.Play();
		}

		/// <summary>
		/// 個別エフェクトオブジェクトの削除処理
		/// </summary>
		public virtual void Destroy() {
			if( m_object != null ) {
				GameObject.Destroy( m_object );
			}
		}

		/// <summary>
		/// エフェクトの表示切替
		/// </summary>
		/// <param name="flag"></param>
		public void SetActive( bool flag ) {
			if( m_object != null ) {
				m_object.SetActive( flag );
			}
		}
	}
}
