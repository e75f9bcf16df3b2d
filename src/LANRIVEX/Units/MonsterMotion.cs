/*
 * Plays a monster's animations through MotionBase. Clip names are built from two bytes taken from
 * the model id, and motion callbacks and paths are loaded from the object's MotionLinkComponent.
 */
using UnityEngine;
using LANRIVEX;
using LANRIVEX.Units;

namespace LANRIVEX.Units {
	public class MonsterMotion : MotionBase {

		private uint m_modelid;
		private byte motionType;
		private byte motionModelNumber;
		private MotionLinkComponent motionLink;

		public MonsterMotion( GameObject obj, uint modelid ) : base(obj) {
			m_modelid = modelid;

			byte[] bytes = NyIDParser.PcNpcBytesFromID(m_modelid);
			motionType = bytes[0];
			motionModelNumber = bytes[1];

			// モーション情報を持っているモーションリンクを取得する
			this.motionLink = obj.GetComponent<MotionLinkComponent>();
			// Without a MotionLinkComponent, the base class keeps its empty callback and path
			// sets. Motions still play, but no callbacks or sounds fire.
			if (this.motionLink == null)
			{
				TriLogger.LogError("MonnsterMotion : MotionLinkComponent not found id(" + NyIDParser.PcNpcStringFromID(modelid));
				return;
			}

			m_callbacks = motionLink.GetMotionCallback(0);
			m_paths = motionLink.GetMotionPath(0);
		}

		private string MotionName( eUNITMOTION motionid ) {
			return DataPathManager.NpcMotionName( motionType, motionModelNumber, motionid );
		}

		public void Play( eUNITMOTION motionid, float cftime = 0.25f ) {

			string name = MotionName(motionid);
			PlayAnimation( name, motionid, cftime );
		}

		public AnimationState GetAnimationState(eUNITMOTION motionid) {
			string name = MotionName(motionid);
			if (m_object.GetComponent<Animation> ().GetClip (name) == null) {
				return null;
			}

			return m_object.GetComponent<Animation> ()[name];
		}
		

		public void PlayIdle( eUNITMOTION motionid, float cftime = 0.25f ) {
			string name = MotionName(motionid);
			PlayIdleAnimation( name, motionid, cftime );
		}

		/// <summary>
		/// Only crossfades the idle clip. Setting m_motion to MOTION_MAX also clears the isExec
		/// flags of the motion being left, through the m_motion setter.
		/// </summary>
		public override void Idle() {
			PlayIdle( m_idle, 0.25f );

			// 念のため
			m_motion = eUNITMOTION.MOTION_MAX;
			m_isplaying = false;
		}
	}
}
