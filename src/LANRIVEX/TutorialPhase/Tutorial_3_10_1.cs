/*
 * Scripted command-input step: it fills in two skill inputs for the player, then walks them
 * through two highlighted buttons under a dark overlay and a message. Progress is a state machine
 * in m_state, moved on only by tween-finished callbacks and by the clip button. Each callback
 * starts the next tween with itself as that tween's callback, so the sequence chains from the
 * overlay's open tween in Awake through to END. IsFinished polls for END and then removes the
 * panels Awake added.
 */
using UnityEngine;
using UniLinq;
using LANRIVEX.Controller;
using LANRIVEX.Units;
using LANRIVEX.Tables;

namespace LANRIVEX.TutorialPhase
{
	public class Tutorial_3_10_1 : LANRIVEX.Phase.PhaseBase, TutorialPhaseBase
	{
		/// <summary>
		/// Panel ids returned by m_uiManager.addPanel, kept so each panel can be removed later;
		/// m_uiclip is reused for both clip panels.
		/// </summary>
		private ushort m_uiclip;
		private ushort m_uimessage;
		private ushort m_uialltap;
		private ushort m_uibg;
		
		private enum eSTATE : byte
		{
			FADEIN,
			MESSAGEIN,
			MESSAGE1IN,
			MESSAGE1WAIT,
			MESSAGE1OUT,
			MESSAGE2IN,
			MESSAGE2WAIT,
			MESSAGE2OUT,
			MESSAGEOUT,
			FADEOUT,
			END
		}
		
		private eSTATE m_state;
		
		private TutorialBgComponent bgComponent;
		private TutorialMessageComponent messageComponent;
		private TutorialClipComponent clipComponent;
		
		public Tutorial_3_10_1()
		{
		}
		
		/// <summary>
		/// Taps on the full-screen panel do nothing here; only the clip button moves the steps on.
		/// </summary>
		public void OnPushButton()
		{
		}
		
		public void OnClipPushButton()
		{
			// Acts only in the two WAIT states, so presses while a tween is running are ignored.
			// The first press pushes command 3 on the right skill position, and the second
			// confirms the commands.
			switch(m_state)
			{
				case eSTATE.MESSAGE1WAIT:
					G.g_stageTask.OnPushCommand(3, Damage.eSKILL_POSITION.RIGHT);
					clipComponent.PlayTween( TutorialClipComponent.eAnimationType.CLOSE, OnPlayTweenFinished );
					m_state = eSTATE.MESSAGE1OUT;
					break;
				case eSTATE.MESSAGE2WAIT:
					G.g_stageTask.OnPushCommandDecided();
					clipComponent.PlayTween( TutorialClipComponent.eAnimationType.CLOSE, OnPlayTweenFinished );
					m_state = eSTATE.MESSAGE2OUT;
					break;
			}
		}
		
		public void OnPlayTweenFinished()
		{
			// Each case starts the next tween and advances m_state, and the callback fires again
			// when that tween ends. MESSAGE1IN only moves on to MESSAGE1WAIT, and MESSAGE2IN plays
			// its CHANGE tween with no callback. Both WAIT states are therefore left only through
			// OnClipPushButton.
			switch(m_state)
			{
				case eSTATE.FADEIN:
					messageComponent.SetMessagePos( TutorialMessageComponent.eMessagePos.TOP );
					messageComponent.PlayTween( TutorialMessageLabelComponent.eAnimationType.OPEN, OnPlayTweenFinished );
					m_state = eSTATE.MESSAGEIN;
					break;
				case eSTATE.MESSAGEIN:
					m_uiclip = G.g_stageTask.m_uiManager.addPanel( "UI/Tutorial/Component/pre_Pnl_Tutorial-ClipModel_3_10_01" );
					clipComponent = G.g_stageTask.m_uiManager.getGameObject( m_uiclip ).AddComponent<TutorialClipComponent>();
					clipComponent.SetAction( OnClipPushButton );
					clipComponent.PlayTween( TutorialClipComponent.eAnimationType.OPEN, OnPlayTweenFinished );
					m_state = eSTATE.MESSAGE1IN;
					break;
				case eSTATE.MESSAGE1IN:
					m_state = eSTATE.MESSAGE1WAIT;
					break;
				case eSTATE.MESSAGE1OUT:
					// The first clip panel is removed before the second is added, and
					// clipComponent is rebound to the new panel's component.
					G.g_stageTask.m_uiManager.remove( m_uiclip );
					m_uiclip = G.g_stageTask.m_uiManager.addPanel( "UI/Tutorial/Component/pre_Pnl_Tutorial-ClipModel_3_10_02" );
					clipComponent = G.g_stageTask.m_uiManager.getGameObject( m_uiclip ).AddComponent<TutorialClipComponent>();
					clipComponent.SetAction( OnClipPushButton );
					clipComponent.PlayTween( TutorialClipComponent.eAnimationType.OPEN, OnPlayTweenFinished );
					m_state = eSTATE.MESSAGE2IN;
					break;
				case eSTATE.MESSAGE2IN:
					messageComponent.SetMessage( 458864, false);
					messageComponent.PlayTween( TutorialMessageLabelComponent.eAnimationType.CHANGE, null );
					m_state = eSTATE.MESSAGE2WAIT;
					break;
				case eSTATE.MESSAGE2OUT:
					// The second clip panel is removed here, so IsFinished has only the tap,
					// message and overlay panels left to remove.
					G.g_stageTask.m_uiManager.remove( m_uiclip );
					messageComponent.PlayTween( TutorialMessageLabelComponent.eAnimationType.CLOSE, OnPlayTweenFinished );
					m_state = eSTATE.MESSAGEOUT;
					break;
				case eSTATE.MESSAGEOUT:
					bgComponent.PlayTween( TutorialBgComponent.eAnimationType.CLOSE, OnPlayTweenFinished );
					m_state = eSTATE.FADEOUT;
					break;
				case eSTATE.FADEOUT:
					m_state = eSTATE.END;
					break;
			}
		}
		
		public void Awake()
		{
			G.g_stageTask.CameraChange( Task.eCAMERAINDEX.COMMAND );
			G.g_stageTask.CommandInput.SetCommandInputTime( false, 12f );
			m_uialltap = G.g_stageTask.m_uiManager.addPanel( "UI/Tutorial/Component/pre_Pnl_Tutorial_tapAll" );
			var tapComponent = G.g_stageTask.m_uiManager.getGameObject( m_uialltap ).AddComponent<TutorialTapAllComponent>();
			tapComponent.SetAction( OnPushButton );
			m_uibg = G.g_stageTask.m_uiManager.addPanel( "UI/Tutorial/Component/pre_Pnl_Tutorial_Black" );
			this.bgComponent = G.g_stageTask.m_uiManager.getGameObject( m_uibg ).AddComponent<TutorialBgComponent>();
			m_uimessage = G.g_stageTask.m_uiManager.addPanel( "UI/Tutorial/Component/pre_Pnl_Tutorial_Message" );
			this.messageComponent = G.g_stageTask.m_uiManager.getGameObject( m_uimessage ).AddComponent<TutorialMessageComponent>();
			// The first message text is set now, but it is shown only when the overlay's open
			// tween finishes and the FADEIN case opens the message box.
			messageComponent.SetMessage( 458863, false);
			
			// The center UI lane is reserved and decided with a skill built from the current
			// weapon of a character of the left player, and the same skill is fed to the offline
			// battle controller. The right lane repeats this for a character of the right player.
			G.g_stageTask.CommandInput.ReserveButton( Task.eUILANE.CENTER, new LANRIVEX.Controller.PlayerSkill( 32784, G.g_stageTask.m_players[eLANETYPE.LEFT].characters[(byte)Scenario.ePLAYER_CID.kakuduka_jounin].NowWeaponId, 0, 0, 1 ) );
			G.g_stageTask.CommandInput.DecidedButton( Task.eUILANE.CENTER );

			// Each input is filed under the lane its button was reserved on.
			G.g_stageTask.m_offlineBattleController.InputPlayerSkill( (byte)Scenario.ePLAYER_CID.kakuduka_jounin, G.g_stageTask.m_players[eLANETYPE.LEFT].m_target, new LANRIVEX.Controller.PlayerSkill( 32784, G.g_stageTask.m_players[eLANETYPE.LEFT].characters[(byte)Scenario.ePLAYER_CID.kakuduka_jounin].NowWeaponId, 0, 0, 1 ), eLANETYPE.CENTER );
			
			G.g_stageTask.CommandInput.ReserveButton( Task.eUILANE.RIGHT, new LANRIVEX.Controller.PlayerSkill( 32784, G.g_stageTask.m_players[eLANETYPE.RIGHT].characters[(byte)Scenario.ePLAYER_CID.kakuduka_jumper].NowWeaponId, 0, 0, 1 ) );
			G.g_stageTask.CommandInput.DecidedButton( Task.eUILANE.RIGHT );
			
			G.g_stageTask.m_offlineBattleController.InputPlayerSkill( (byte)Scenario.ePLAYER_CID.kakuduka_jumper, G.g_stageTask.m_players[eLANETYPE.RIGHT].m_target, new LANRIVEX.Controller.PlayerSkill( 32784, G.g_stageTask.m_players[eLANETYPE.RIGHT].characters[(byte)Scenario.ePLAYER_CID.kakuduka_jumper].NowWeaponId, 0, 0, 1 ), eLANETYPE.RIGHT );

			// m_state is set to FADEIN after this tween starts; OnPlayTweenFinished expects FADEIN
			// when the overlay's open tween ends.
			this.bgComponent.PlayTween( TutorialBgComponent.eAnimationType.OPEN, OnPlayTweenFinished );
			m_state = eSTATE.FADEIN;
		}
		
		public void LateUpdate()
		{
		}
		
		public bool IsFinished()
		{
			if( m_state == eSTATE.END )
			{
				// Turns back on the HP buff gauge that Tutorial_BossTargetSelect hid, then removes
				// the remaining panels.
				G.g_stageTask.PlayerHpBuffGauge.SetActive( G.g_stageTask.GetMyPlayerController().characters.Keys.ToList(), true );
				G.g_stageTask.m_uiManager.remove( m_uialltap );
				G.g_stageTask.m_uiManager.remove( m_uimessage );
				G.g_stageTask.m_uiManager.remove( m_uibg );
				return true;
			}
			return false;
		}
	}
}
