/*
 * When the turn info asks for a camera-group change, this reloads the current tier's camera group
 * and animations and reapplies the current camera index. The work runs as a coroutine on the
 * data-load manager, with a frame between steps. IsFinished stays false until the coroutine ends,
 * and without a change request the phase finishes at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using LANRIVEX;
using LANRIVEX.Managers;

namespace LANRIVEX.Phase
{
	public class RaidCameraChange : PhaseBase {

		private bool isFinished = false;

		public void Awake() {
			if (G.g_stageTask.m_CurrentTurnInfo.m_IsCameraGroupChange) {
				isFinished = false;
				
				G.dataloadManager.StartCoroutine(this.changeCamera());
				
			} else {
				isFinished = true;
			}
		}

		private System.Collections.IEnumerator changeCamera() {
			// いくつか待たないと大抵エラーが出る。。。。
			yield return null;
			G.g_stageTask.LoadCameraGroup( G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.tier_camera_id );
			yield return null;
			G.g_stageTask.LoadCameraAnimations(G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.tier_camera_id);
			yield return null;
			G.g_stageTask.CameraChange(G.g_stageTask.currentCameraIndex);
			
			this.isFinished = true;
		}

		public void LateUpdate() {
		}

		public bool IsFinished() {
			if(isFinished) {
				return true;
			}
			
			return false;
		}

	}
}
