/*
 * Shows one message at the top while the cutin plays, with the cutin's damage data set up by hand
 * beforehand. A tap in MESSAGE1WAIT closes the message, and its close tween moves m_state to END.
 * IsFinished needs both END and an expired two-second timer. Only then does it end the cutin and
 * remove the message and tap panels.
 */
using UnityEngine;
using LANRIVEX.Controller;
using System.Collections.Generic;

namespace LANRIVEX.TutorialPhase
{
	public class Tutorial_3_10_2 : LANRIVEX.Phase.PhaseBase, TutorialPhaseBase
	{
		private ushort m_uimessage;
		private ushort m_uialltap;
		
		private enum eSTATE : byte
		{
			MESSAGEIN,
			MESSAGE1WAIT,
			MESSAGEOUT,
			END
		}
		
		private TutorialMessageComponent messageComponent;
	
		private eSTATE m_state;
		
		/// <summary>
		/// Seconds left before the phase may finish; LateUpdate counts it down only while it is
		/// above zero.
		/// </summary>
		private float waitTime;
		
		public Tutorial_3_10_2()
		{
		}
		
		public void OnPlayTweenFinished()
		{
			switch(m_state)
			{
				case eSTATE.MESSAGEIN:
					m_state = eSTATE.MESSAGE1WAIT;
					break;
				case eSTATE.MESSAGEOUT:
					m_state = eSTATE.END;
					break;
			}
		}
		
		/// <summary>
		/// Taps count only in MESSAGE1WAIT, which the message's open tween enters, so taps during
		/// the open or close tween are ignored.
		/// </summary>
		public void OnPushButton()
		{
			switch( m_state )
			{
				case eSTATE.MESSAGE1WAIT:
					this.messageComponent.PlayTween( TutorialMessageLabelComponent.eAnimationType.CLOSE, OnPlayTweenFinished );
					m_state = eSTATE.MESSAGEOUT;
					break;
			}
		}
		
		/// <summary>
		/// This phase has no clip panel, so the clip handler is empty.
		/// </summary>
		public void OnClipPushButton()
		{
		}

		public void Awake()
		{
			m_uialltap = G.g_stageTask.m_uiManager.addPanel( "UI/Tutorial/Component/pre_Pnl_Tutorial_tapAll" );
			var tapComponent = G.g_stageTask.m_uiManager.getGameObject( m_uialltap ).AddComponent<TutorialTapAllComponent>();
			tapComponent.SetAction( OnPushButton );
			m_uimessage = G.g_stageTask.m_uiManager.addPanel( "UI/Tutorial/Component/pre_Pnl_Tutorial_Message" );
			this.messageComponent = G.g_stageTask.m_uiManager.getGameObject( m_uimessage ).AddComponent<TutorialMessageComponent>();
			this.messageComponent.SetMessagePos( TutorialMessageComponent.eMessagePos.TOP );
			this.messageComponent.SetMessage( 458865, true);
			this.messageComponent.PlayTween( TutorialMessageLabelComponent.eAnimationType.OPEN, OnPlayTweenFinished );
			
			// The privavan damage data is rebuilt so that only these three casters and one entry on
			// the main target take part in the cutin.
			G.g_stageTask.m_DamageInfo.m_privavanDamage = new Dictionary<byte, Task.PrivavanDamage>();
			G.g_stageTask.m_DamageInfo.m_privavanCasters = new List<byte>();
			G.g_stageTask.m_DamageInfo.m_privavanCasters.Add( (byte)Tables.Scenario.ePLAYER_CID.kakuduka_doctor );
			G.g_stageTask.m_DamageInfo.m_privavanCasters.Add( (byte)Tables.Scenario.ePLAYER_CID.kakuduka_jounin );
			G.g_stageTask.m_DamageInfo.m_privavanCasters.Add( (byte)Tables.Scenario.ePLAYER_CID.kakuduka_jumper );
			
			Task.PrivavanDamage privavanDamage = new Task.PrivavanDamage();
			// The single damage entry is keyed by m_mainTarget; the dictionary is new, so Add
			// cannot hit an existing key.
			privavanDamage.m_damage = 99999;
			privavanDamage.m_effectType = Tables.eEFFECTTYPE.DIRECT_DAMAGE;
			privavanDamage.m_bossdamage = 0;
			privavanDamage.m_turn = 0;
			
			G.g_stageTask.m_DamageInfo.m_privavanDamage.Add( G.g_stageTask.m_mainTarget, privavanDamage );
			// StartCutin is called only after the casters and the damage entry are in place.
			G.g_stageTask.StartCutin();
			waitTime = 2f;
			m_state = eSTATE.MESSAGEIN;
		}
		
		public void LateUpdate()
		{
			if(waitTime > 0f)
	        {
	            waitTime -= Time.deltaTime;
	        }
		}
		
		public bool IsFinished()
		{
            if (waitTime <= 0f && m_state == eSTATE.END)
            {
				G.g_stageTask.EndCutin();
				G.g_stageTask.m_uiManager.remove( m_uimessage );
				G.g_stageTask.m_uiManager.remove( m_uialltap );
				return true;
            }
			return false;
		}
	}
}
