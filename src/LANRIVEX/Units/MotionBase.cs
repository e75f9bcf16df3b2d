using UnityEngine;
using System;
using LANRIVEX;

namespace LANRIVEX.Units {
	public abstract class MotionBase {

		protected eUNITMOTION	m_idle;		// アイドルモーション
		protected eUNITMOTION	_motion;		// 現在のモーション
		protected float 		m_motionTime;	// 経過時間
		protected float 		m_motionMax;	// 終了時間
		protected bool			m_isloop;
		protected bool			m_isplaying;
		protected float			m_shotimpactTime;

		protected WeaponMotionCallbacks m_callbacks = new WeaponMotionCallbacks();

		protected WeaponMotionPaths m_paths = new WeaponMotionPaths();

		protected GameObject m_object;
		
		public ExecAtkHitCallback m_atkhit;
		public ExecEffectCallback m_effect;		// ゲームスピードを減速する場合もあるので。対応してくからな
		public ExecShakeCallback m_shake;
		public ExecShotCallback m_shot;
		public ExecShotImpactCallback m_shotimpact;
		
		protected Animation	m_anim;
		
		public abstract void Idle();
		
		//-------------------------------------------------
		
		public MotionBase( GameObject obj ) {
			m_object = obj;	
			m_anim = m_object.GetComponent<Animation> ();
			
			m_motionTime = 0.0f;
			m_motionMax  = 0.0f;
			m_isloop = false;
			m_isplaying = false;
			
			m_idle = eUNITMOTION.MOTION_MAX;
			m_motion = eUNITMOTION.MOTION_MAX;
			m_shotimpactTime = 0.0f;
		}
		
		//--------------------------------------------------------------
		protected eUNITMOTION m_motion {
			get {
				return _motion;
			}
			set {
				ResetCallbackExec( _motion );
				_motion = value;
			}
		}
		
		protected void ResetCallbackExec( eUNITMOTION motion ) {
			if ( !m_callbacks.ContainsKey(motion) ) return;
			MotionCallbacks callbacks = m_callbacks.Get( motion );
			if ( callbacks != null ) {
				foreach ( MotionCallBack cb in callbacks.Callbacks ) {
					cb.isExec = false;
				}
			}

			MotionSoundCallbacks soundCallbacks = m_callbacks.GetSound( motion );
			if ( soundCallbacks != null ) {
				foreach ( MotionSoundCallback cb in soundCallbacks.Callbacks ) {
					cb.isExec = false;
				}
			}
		}
		
		protected void CallBackExec() {
			if ( !m_callbacks.ContainsKey(m_motion) ) return;
			MotionCallbacks callbacks = m_callbacks.Get( m_motion );
			if ( callbacks == null ) return;

			foreach ( MotionCallBack cb in callbacks.Callbacks ) {
				if ( cb.isExec ) continue;
				if ( m_motionMax - cb.m_time >= m_motionTime ) {
					switch ( cb.m_locator ) {
					case eLOCATOR.ATKHIT:
						if ( m_atkhit != null ) m_atkhit();
						break;
					case eLOCATOR.SHAKE:
						if ( m_shake != null ) m_shake((Task.eCAMERASHAKE)cb.id);
						break;
					case eLOCATOR.EFFECT:
						if ( m_effect != null ) m_effect( cb.id, EffectScaleExt.FromByte(cb.effectScale) );
						break;
					case eLOCATOR.SHOT:
						if (m_shot != null) {
							m_shotimpactTime = cb.m_shotimpacttime;
							m_shot(m_shotimpactTime);
							TriLogger.Log("shot impact time:" + m_shotimpactTime);
							}
						break;
					}
					cb.isExec = true;
				}
			}
		}
		
		
		protected void SoundCallBackExec() {
			if ( !m_callbacks.ContainsKey(m_motion) ) return;
			MotionSoundCallbacks callbacks = m_callbacks.GetSound( m_motion );
			if ( callbacks == null ) return;
			
			foreach ( MotionSoundCallback cb in callbacks.Callbacks ) {
				if ( cb.isExec ) continue;
				if ( m_motionMax - cb.Time >= m_motionTime ) {
					if ( cb.IsSE ) {
						G.audioManager.PlaySE(cb.Id, eSOUNDPRIORITY.SKILL_SE);
					}
					else {
						G.audioManager.PlayBattleVoice(cb.Id);
					}
					cb.isExec = true;
				}
			}
		}

		//--------------------------------------------------------------
		// モーションが切り替わる時、必ずコールしてるわけだが、、
		protected void PlayAnimation( string name, eUNITMOTION motion, float cftime ) {
			#if UNITY_EDITOR
			if ( m_anim == null ) {
				throw new ArgumentException( "Animation is null" );
			}
			#endif
			if (m_anim == null) return;

			if ( m_anim.GetClip( name ) == null ) {
				TriLogger.LogWarning("motion not found : " + name);
				return;
			}
			
			AnimationState ans = m_anim[name];
			if ( cftime == 0.0f ) {
				m_anim.Stop();
				m_anim.Play(name);
			}
			else {
				m_anim.CrossFade( name, cftime );
			}
			
			m_motion = motion;
			m_motionTime = ans.length;
			m_motionMax = ans.length;
			m_isloop = false;
			
			if ( ans.wrapMode == WrapMode.Loop ) m_isloop = true;
			m_isplaying = true;
			
			TriLogger.Log( "Play Motion:" + m_motion + "," + m_motionTime + "," + m_isloop );
		}
		
		protected void PlayIdleAnimation( string name, eUNITMOTION motion, float cftime ) {
			#if UNITY_EDITOR
			if ( m_anim == null ) {
				throw new ArgumentException( "Animation is null" );
			}
			#endif
			if (m_anim == null) return;
			
			if ( m_anim.GetClip( name ) == null ) return;
			if ( cftime == 0.0f ) {
				m_anim.Stop();
				m_anim.Play(name);
			}
			else {
				m_anim.CrossFade( name, cftime );
			}
		}
		
		//--------------------------------------------------------------
		public bool IsPlaying() {
			return m_isplaying;
		}
		
		public float GetProgress() {
			if ( m_motionTime <= 0.0f ) return 1.0f;
			return 1.0f - m_motionTime / m_motionMax;
		}
		
		public void LateUpdate() {
			if (m_shotimpactTime > 0.0f) {
				m_shotimpactTime -= Time.deltaTime;
				if (m_shotimpactTime <= 0.0f) {
					m_shotimpactTime = 0.0f;
					if (m_shotimpact != null) {
						m_shotimpact();
						}
					}
				}

			if ( !m_isplaying ) return;
			
			if ( m_motionTime <= 0.0f ) {
				m_motionTime = 0.0f;
				if ( !m_isloop && m_shotimpactTime <= 0.0f ) {
					m_isplaying = false;
					}
				return;
			}

			m_motionTime -= Time.deltaTime;
			
			CallBackExec();

			SoundCallBackExec();
		}
		//--------------------------------------------------------------
		
		public eUNITMOTION GetNowMotion() {
			return m_motion;
		}
		
		public virtual void SetIdleMotion( eUNITMOTION motion ) {
			m_idle = motion;
		}
		
		public bool IsIdleMotion( eUNITMOTION motionid = eUNITMOTION.FIGHTING ) {
			return m_idle == motionid;
		}
		
		public eUNITMOTION GetIdleMotion() {
			return m_idle;
		}
		
		protected float GetAnimationTime( string name, eUNITMOTION motion ) {
			#if UNITY_EDITOR
			if ( m_anim == null ) {
				throw new ArgumentException( "Animation is null" );
			}
			#endif
			if (m_anim == null) return 0.0f ;
			
			if ( m_anim.GetClip( name ) == null ) {
				TriLogger.LogWarning("motion not found : " + name);
				return 0f;
			}
			
			AnimationState ans = m_anim[name];
			return ans.length;
		}
	}
}
