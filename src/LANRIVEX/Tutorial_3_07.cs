/*
 * Runs a three-clip step as a state machine driven by tween completions and presses. Awake sets up
 * the command camera, reserves and decides skills on lanes 2 and 3, then fades in a black
 * background and a message. The first clip advances on a tap or a clip press. The second clip
 * issues a push command and the third confirms it, with the message text changing as each of these
 * opens. After the third clip closes, the message and background close, and IsFinished activates
 * the HP buff gauges and removes the panels.
 */
using UnityEngine;
using System.Linq;

namespace LANRIVEX
{
	namespace TutorialPhase
	{
		public class Tutorial_3_07 : Phase.PhaseBase, TutorialPhaseBase
		{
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
				MESSAGE3IN,
				MESSAGE3WAIT,
				MESSAGE3OUT,
				MESSAGEOUT,
				FADEOUT,
				END
			}

			private ushort m_uiclip = ushort.MaxValue;
			private ushort m_uimessage = ushort.MaxValue;
			private ushort m_uialltap = ushort.MaxValue;
			private ushort m_uibg = ushort.MaxValue;
			private eSTATE m_state;

			private TutorialBgComponent bgComponent;
			private TutorialMessageComponent messageComponent;
			private TutorialClipComponent clipComponent;


			public Tutorial_3_07()
			{
				
			}


			/// <summary>
			/// Wired to both the tap-all panel and the first clip, so either one closes the first
			/// clip. Taps in any later state are ignored.
			/// </summary>
			public void OnPushButton()
			{
				switch (m_state)
				{
					case eSTATE.MESSAGE1WAIT:
						{
							clipComponent.PlayTween(TutorialClipComponent.eAnimationType.CLOSE, OnPlayTweenFinished);
							m_state = eSTATE.MESSAGE1OUT;
						}
						break;
				}
			}


			public void OnClipPushButton()
			{
				// Only the second and third clips route here. A press while a clip is still
				// opening or closing is ignored.
				switch (m_state)
				{
					case eSTATE.MESSAGE2WAIT:
						{
							G.g_stageTask.OnPushCommand(1, Damage.eSKILL_POSITION.RIGHT);

							clipComponent.PlayTween(TutorialClipComponent.eAnimationType.CLOSE, OnPlayTweenFinished);
							m_state = eSTATE.MESSAGE2OUT;
						}
						break;

						case eSTATE.MESSAGE3WAIT:
						{
							// OK
							G.g_stageTask.OnPushCommandDecided();
							
							clipComponent.PlayTween(TutorialClipComponent.eAnimationType.CLOSE, OnPlayTweenFinished);
							m_state = eSTATE.MESSAGE3OUT;
						}
						break;
				}
			}


			public void OnPlayTweenFinished()
			{
				// Every tween that passes this callback reports here, so only one such tween may
				// be pending at a time. The current state identifies which one ended.
				switch (m_state)
				{
					case eSTATE.FADEIN:
						messageComponent.SetMessagePos(TutorialMessageComponent.eMessagePos.TOP);
						messageComponent.PlayTween(TutorialMessageLabelComponent.eAnimationType.OPEN, OnPlayTweenFinished);
						m_state = eSTATE.MESSAGEIN;
					
						break;

					case eSTATE.MESSAGEIN:
						{
							m_uiclip = G.g_stageTask.m_uiManager.addPanel("UI/Tutorial/Component/pre_Pnl_Tutorial-ClipModel_3_07_01");
							clipComponent = G.g_stageTask.m_uiManager.getGameObject(m_uiclip).AddComponent<TutorialClipComponent>();
							clipComponent.SetAction(OnPushButton);
							clipComponent.PlayTween(TutorialClipComponent.eAnimationType.OPEN, OnPlayTweenFinished);
							m_state = eSTATE.MESSAGE1IN;
						}
						break;

					case eSTATE.MESSAGE1IN:
						m_state = eSTATE.MESSAGE1WAIT;
						break;

					case eSTATE.MESSAGE1OUT:
						{
							G.g_stageTask.m_uiManager.remove(m_uiclip);

							// The previous clip is removed before the next is added, and m_uiclip
							// and clipComponent are overwritten, so only the current clip's handle
							// is kept.
							m_uiclip = G.g_stageTask.m_uiManager.addPanel("UI/Tutorial/Component/pre_Pnl_Tutorial-ClipModel_3_07_02");
							clipComponent = G.g_stageTask.m_uiManager.getGameObject(m_uiclip).AddComponent<TutorialClipComponent>();
							clipComponent.SetAction(OnClipPushButton);
							clipComponent.PlayTween(TutorialClipComponent.eAnimationType.OPEN, OnPlayTweenFinished);

							m_state = eSTATE.MESSAGE2IN;
						}
						break;

					case eSTATE.MESSAGE2IN:
						{
							// CHANGE passes no callback, so the state moves to MESSAGE2WAIT at
							// once rather than after the text change ends.
							messageComponent.SetMessage(458860, false);
							messageComponent.PlayTween(TutorialMessageLabelComponent.eAnimationType.CHANGE, null);
							
							m_state = eSTATE.MESSAGE2WAIT;
						}
						break;
						
					case eSTATE.MESSAGE2OUT:
						{
							G.g_stageTask.m_uiManager.remove(m_uiclip);
							
							m_uiclip = G.g_stageTask.m_uiManager.addPanel("UI/Tutorial/Component/pre_Pnl_Tutorial-ClipModel_3_07_03");
							clipComponent = G.g_stageTask.m_uiManager.getGameObject(m_uiclip).AddComponent<TutorialClipComponent>();
							clipComponent.SetAction(OnClipPushButton);
							clipComponent.PlayTween(TutorialClipComponent.eAnimationType.OPEN, OnPlayTweenFinished);

							m_state = eSTATE.MESSAGE3IN;
						}
						break;

					case eSTATE.MESSAGE3IN:
						{
							messageComponent.SetMessage(458861, false);
							messageComponent.PlayTween(TutorialMessageLabelComponent.eAnimationType.CHANGE, null);
							
							m_state = eSTATE.MESSAGE3WAIT;
						}
						break;
						
					case eSTATE.MESSAGE3OUT:
						{
							G.g_stageTask.m_uiManager.remove(m_uiclip);
							
							messageComponent.PlayTween(TutorialMessageLabelComponent.eAnimationType.CLOSE, OnPlayTweenFinished);
							m_state = eSTATE.MESSAGEOUT;
						}
						break;

					case eSTATE.MESSAGEOUT:
						bgComponent.PlayTween(TutorialBgComponent.eAnimationType.CLOSE, OnPlayTweenFinished);
						m_state = eSTATE.FADEOUT;
						break;

					case eSTATE.FADEOUT:
						m_state = eSTATE.END;
						break;
				}
			}


			/// <summary>
			/// Reserves and decides a skill button for one lane and feeds the same skill to the
			/// offline battle controller. The lane byte is cast to both eUILANE and eLANETYPE, so
			/// the UI button and the battle input use the same numeric lane. For example,
			/// ReserveTutorialSkill(2, 4) builds a skill from the current weapon of character 4 on
			/// lane 2's player and aims it at that player's m_target.
			/// </summary>
			private void ReserveTutorialSkill(byte lane, byte character)
			{
				G.g_stageTask.CommandInput.ReserveButton((Task.eUILANE)lane, new Controller.PlayerSkill(
					32769,
					G.g_stageTask.m_players[(Units.eLANETYPE)lane].characters[character].NowWeaponId,
					0, 0, 1));
				// Decided follows Reserve, so the lane's button is confirmed with the skill just
				// reserved.
				G.g_stageTask.CommandInput.DecidedButton((Task.eUILANE)lane);

				G.g_stageTask.m_offlineBattleController.InputPlayerSkill(
					character,
					G.g_stageTask.m_players[(Units.eLANETYPE)lane].m_target,
					new Controller.PlayerSkill(
						32769,
						G.g_stageTask.m_players[(Units.eLANETYPE)lane].characters[character].NowWeaponId,
						0, 0, 1),
					(Units.eLANETYPE)lane
					);
			}


			public void Awake()
			{
				G.g_stageTask.CameraChange(Task.eCAMERAINDEX.COMMAND);
				G.g_stageTask.CommandInput.SetCommandInputTime(false, 12f);
				
				m_uialltap = G.g_stageTask.m_uiManager.addPanel("UI/Tutorial/Component/pre_Pnl_Tutorial_tapAll");
				G.g_stageTask.m_uiManager.getGameObject(m_uialltap).AddComponent<TutorialTapAllComponent>().SetAction(OnPushButton);
				
				m_uibg = G.g_stageTask.m_uiManager.addPanel("UI/Tutorial/Component/pre_Pnl_Tutorial_Black");
				bgComponent = G.g_stageTask.m_uiManager.getGameObject(m_uibg).AddComponent<TutorialBgComponent>();
				
				m_uimessage = G.g_stageTask.m_uiManager.addPanel("UI/Tutorial/Component/pre_Pnl_Tutorial_Message");
				messageComponent = G.g_stageTask.m_uiManager.getGameObject(m_uimessage).AddComponent<TutorialMessageComponent>();
				messageComponent.SetMessage(458859, true);

				// Both skills are queued before the fade-in starts, so they are in place before
				// any press is handled.
				ReserveTutorialSkill(2, 4);
				ReserveTutorialSkill(3, 7);

				bgComponent.PlayTween(TutorialBgComponent.eAnimationType.OPEN, OnPlayTweenFinished);
				m_state = eSTATE.FADEIN;
			}


			public void LateUpdate()
			{
				
			}


			public bool IsFinished()
			{
				// On END the gauges are activated before the panels are removed.
				if (m_state == eSTATE.END)
				{
					G.g_stageTask.PlayerHpBuffGauge.SetActive(G.g_stageTask.GetMyPlayerController().characters.Keys.ToList(), true);
					
					G.g_stageTask.m_uiManager.remove(m_uialltap);
					G.g_stageTask.m_uiManager.remove(m_uimessage);
					G.g_stageTask.m_uiManager.remove(m_uibg);

					return true;
				}
				return false;
			}
		}
	}
}
