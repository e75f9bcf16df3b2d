/*
 * Runs a chain of tutorial phases, each a Phase.PhaseBase implementing TutorialPhaseBase. In each
 * phase, Awake sets up scene state or UI, and IsFinished is polled until it returns true, doing
 * its cleanup on that call. The first three phases each wait for a coroutine or panel-tween
 * callback to raise a bool. The last three run byte-enum state machines. In those,
 * OnPlayTweenFinished advances the animated steps, while full-screen taps (OnPushButton) and
 * arrow-panel presses (OnClipPushButton) advance the waiting steps. Panels come from
 * G.g_stageTask.m_uiManager.addPanel by prefab path and are tracked by the returned ushort ids,
 * which are later passed to remove.
 */
using UnityEngine;
using System.Collections.Generic;
using LANRIVEX.Task;
using LANRIVEX.Units;

namespace LANRIVEX
{
	/// <summary>
	/// チュートリアルフェーズクラス.
	/// </summary>
	namespace TutorialPhase
	{
		//==========================================================================================
		/// <summary>
		/// チュートリアル中のフェーズの１つ.
		/// </summary>
		public class Tutorial_2_03_1 : Phase.PhaseBase ,TutorialPhaseBase
		{
			/// <summary>
			/// Set only by OnEndDirection once the map-move direction ends; until then IsFinished
			/// returns false without inspecting any enemy unit.
			/// </summary>
			private bool IsMoveEnd;

			//-------------------------------------
			/// <summary>
			///ボタン押下時. 
			/// </summary>
			public void OnPushButton()
			{
				// Taps are ignored here; this phase advances only through the direction
				// coroutine's callback and IsFinished.
				return;
			}

			public void OnPlayTweenFinished()
			{
				return;
			}

			//----------------------------------
			/// <summary>
			/// 初期化.
			/// </summary>
			public void Awake()
			{
				// Reset before the coroutine starts, because OnEndDirection sets it true from that
				// coroutine's completion callback.
				IsMoveEnd = false;
				G.g_stageTask.CreateLesserGroup();
				
				//演出開始処理開始
				G.g_stageTask.m_directionState = eDIRECTIONSTATE.MAP_MOVE_START;

				// m_directionState must still be MAP_MOVE_START when this coroutine calls back,
				// since OnEndDirection acts on no other value; otherwise IsMoveEnd stays false and
				// IsFinished keeps returning false. The coroutine runs on G.dataloadManager, not
				// on this phase object.
				G.dataloadManager.StartCoroutine( G.g_stageTask.MoveDirection( () => { OnEndDirection(); } ) );
		    }

			public void LateUpdate()
			{
			}
	
			//----------------------------------
			/// <summary>
			/// 完了確認.
			/// </summary>
			public bool IsFinished()
			{
				// Returns true only after the move has ended and every unit in m_enemyGroupList
				// reports IDLE; an empty list passes at once. On success it shows the damage UI
				// group and the knight's HP/buff gauge and switches to the command camera.
				if(IsMoveEnd){
					foreach(UnitModel unit in G.g_stageTask.m_enemyGroupList){
						// A single non-idle unit is enough to keep waiting; the whole list is
						// checked again on the next poll.
						if(unit.State != eUNITSTATE.IDLE){
							return false;
						}
					}
					G.g_stageTask.m_uiManager.setActive( G.g_stageTask.m_uiids[ eUIID.GRP_DAMAGES ], true );
					G.g_stageTask.PlayerHpBuffGauge.SetActive(Constant.KNIGHT_LOCAL_NPCID, true);
					G.g_stageTask.CameraChange( eCAMERAINDEX.COMMAND );
					return true;
				}
				return false;
			}

			/// <summary>
			/// 演出終了時の処理.
			/// </summary>
			private void OnEndDirection()
			{
				// Switches on shared stage-task state rather than on a field of this phase, and
				// handles MAP_MOVE_START only.
				switch (G.g_stageTask.m_directionState) {

				//敵の移動終了時
				case eDIRECTIONSTATE.MAP_MOVE_START:
					// Runs before IsMoveEnd is raised, so IsFinished never walks m_enemyGroupList
					// before CreateEnemyGroup has been called. Resetting the state to NONE means a
					// second callback would match no case and do nothing.
					G.g_stageTask.CreateEnemyGroup();
					G.g_stageTask.m_directionState = eDIRECTIONSTATE.NONE;
					IsMoveEnd = true;
					break;
				}
			}
		}

		/// <summary>
		/// Waits for the skill-deal rendition coroutine to call back, then reports finished; taps
		/// and tween callbacks do nothing.
		/// </summary>
		public class Tutorial_2_03_2 : Phase.PhaseBase ,TutorialPhaseBase
		{
			private bool IsDealEnd;
			//-------------------------------------
			/// <summary>
			///ボタン押下時. 
			/// </summary>
			public void OnPushButton()
			{
				return;
			}

			public void OnPlayTweenFinished()
			{
				return;
			}

			//----------------------------------
			/// <summary>
			/// 初期化.
			/// </summary>
			public void Awake()
			{
				IsDealEnd = false;
				// The coroutine runs on G.dataloadManager, and its completion callback is the only
				// place IsDealEnd becomes true.
				G.dataloadManager.StartCoroutine(
						G.g_stageTask.SkillDealRendition(
							() => {
								IsDealEnd = true;
							} 
						)
					);
		    }

			public void LateUpdate()
			{
			}
	
			//----------------------------------
			/// <summary>
			/// 完了確認.
			/// </summary>
			public bool IsFinished()
			{
				// Same as returning IsDealEnd; no cleanup happens when the phase finishes.
				if(!IsDealEnd)
				{
					return false;
				}
				return true;
			}
		}

		/// <summary>
		/// Puts the command UI into a neutral state for the current turn, then plays a
		/// tutorial-start panel; the phase ends when that panel's tween finishes.
		/// </summary>
		public class Tutorial_2_03_3 : Phase.PhaseBase ,TutorialPhaseBase
		{
			bool IsEnd;

			//-------------------------------------
			/// <summary>
			///ボタン押下時. 
			/// </summary>
			public void OnPushButton()
			{
				return;
			}

			public void OnPlayTweenFinished()
			{
				return;
			}

			//----------------------------------
			/// <summary>
			/// 初期化.
			/// </summary>
			public void Awake()
			{
				G.audioManager.PlaySE(2000,eSOUNDPRIORITY.BATTLE_SE);
				G.g_stageTask.m_enemies.SetActiveHp(true);
				// Button state is refreshed from the local player's controller, looked up in
				// m_players by m_myLane, before all command buttons are disabled and the
				// skill-command row tweens down.
				G.g_stageTask.CommandInput.UpdateButtonState(G.g_stageTask.m_players[G.g_stageTask.m_myLane]);
				//コマンドボタンを非表示
				G.g_stageTask.CommandInput.SetCommandButtonAllEnable(false);
				G.g_stageTask.CommandInput.PlaySkillCommandsTween(Controller.CommandInputController.eSKILLCOMMAND_TWEEN.DOWN,null);
				// Clears queued commands on every player controller, not only the local one.
				foreach(Controller.PlayerController pcnt in G.g_stageTask.m_players.Values){
					pcnt.clearCommands();
				}
				G.g_stageTask.BattleHeader.UpdateNowTurn(G.g_stageTask.m_CurrentTurnInfo.m_CurrentTurn);
				// Cleared before PlayTutorialStart so that the tween callback registered there is
				// the only thing that can raise it.
				IsEnd = false;
				PlayTutorialStart ();
		    }

			public void LateUpdate()
			{
			}
	
			//----------------------------------
			/// <summary>
			/// 完了確認.
			/// </summary>
			public bool IsFinished()
			{
				if(IsEnd){
					return true;
				}
				return false;
			}

			private void PlayTutorialStart()
			{
				// The panel id stays local: the tween callback captures puiid and removes the
				// panel itself, so the class stores no id.
				ushort puiid = G.g_stageTask.m_uiManager.addPanel("UI/Battle/Component/pre_Pnl_Tutorial_start");

				UnityEngine.Transform tran = G.g_stageTask.m_uiManager.getTransform( puiid );

				// Needs the prefab root to carry an Art_GameObjectList; Unity's GetComponent
				// returns null when it is missing, and the chained call below would then throw.
				Art_GameObjectList clipStateGol = tran.GetComponent<Art_GameObjectList>() as Art_GameObjectList;

				//アニメーションオープンの終了時コールバック呼び出し
				clipStateGol.FindByName("tween0").GetComponent<Art_UIPlayTweens>().Play(
					() => {
						// IsEnd is raised before the panel is removed; IsFinished reads only IsEnd
						// and does no cleanup of its own.
						IsEnd = true;
						G.g_stageTask.m_uiManager.remove(puiid);
					}
				);

			}
		}

		/// <summary>
		/// Target-selection lesson: a message, a black fade and two arrow panels in turn walk the
		/// player through changing and then confirming a target.
		/// </summary>
		public class Tutorial_2_03_4 : Phase.PhaseBase ,TutorialPhaseBase
		{
			/// <summary>
			/// Naming pattern: each IN state waits for an opening tween, each WAIT state for player
			/// input, and each OUT state for a closing tween.
			/// </summary>
			private enum eSTATE:byte
			{
				MESSAGE1IN,
				MESSAGE1WAIT,
				FADEIN,
				MESSAGE2IN,
				MESSAGE2WAIT,
				MESSAGE2OUT,
				MESSAGE3IN,
				MESSAGE3WAIT,
				MESSAGE3OUT,
				MESSAGEOUT,
				FADEOUT,
				END,
			};
			
			/// <summary>
			/// Panel ids from addPanel, kept so the panels can be removed later. m_uiclip is reused
			/// for whichever arrow panel is current, and the old one is removed before the id is
			/// overwritten.
			/// </summary>
			private ushort m_uiclip;
			private ushort m_uimessage;
			private ushort m_uialltap;
			private ushort m_uibg;
			private eSTATE m_state;
			/// <summary>
			/// 黒の背景
			/// </summary>
			private TutorialBgComponent bgComponent;
			/// <summary>
			/// メッセージ
			/// </summary>
			private TutorialMessageComponent	messageComponent;
			/// <summary>
			/// 矢印
			/// </summary>
			private TutorialClipComponent	clipComponent;

			//-------------------------------------
			/// <summary>
			///トゥイーン再生終了時. 
			/// </summary>
			public void OnPlayTweenFinished()
			{

				// Full order: MESSAGE1IN →(tap) FADEIN → MESSAGE2IN → MESSAGE2WAIT →(clip)
				// MESSAGE2OUT → MESSAGE3IN → MESSAGE3WAIT →(clip) MESSAGE3OUT → MESSAGEOUT →
				// FADEOUT → END. Each arrow below is one callback into this method.
				switch(m_state){
				case eSTATE.MESSAGE1IN:
					m_state = eSTATE.MESSAGE1WAIT;
					break;
				case eSTATE.FADEIN:
					// The first arrow panel appears only after the black background has finished
					// fading in, and its button is wired to OnClipPushButton.
					m_uiclip = G.g_stageTask.m_uiManager.addPanel("UI/Tutorial/Component/pre_Pnl_Tutorial-ClipModel_2_03_01");
					clipComponent = G.g_stageTask.m_uiManager.getGameObject(m_uiclip).AddComponent<TutorialClipComponent>();
					clipComponent.SetAction(OnClipPushButton);
					clipComponent.PlayTween(TutorialClipComponent.eAnimationType.OPEN,OnPlayTweenFinished);
					m_state = eSTATE.MESSAGE2IN;
					break;
				case eSTATE.MESSAGE2IN:
					// The text change is given a null callback, so the state becomes MESSAGE2WAIT
					// at once and the arrow button responds without waiting for the text
					// animation.
					messageComponent.SetMessage(458754, false);
					messageComponent.PlayTween(TutorialMessageLabelComponent.eAnimationType.CHANGE, null);
					m_state = eSTATE.MESSAGE2WAIT;
					break;
				case eSTATE.MESSAGE2OUT:
					// The previous arrow panel is removed only after its CLOSE tween has finished,
					// then replaced by the second arrow panel.
					G.g_stageTask.m_uiManager.remove(m_uiclip);
					m_uiclip = G.g_stageTask.m_uiManager.addPanel("UI/Tutorial/Component/pre_Pnl_Tutorial-ClipModel_2_03_02");
					clipComponent = G.g_stageTask.m_uiManager.getGameObject(m_uiclip).AddComponent<TutorialClipComponent>();
					clipComponent.SetAction(OnClipPushButton);
					clipComponent.PlayTween(TutorialClipComponent.eAnimationType.OPEN,OnPlayTweenFinished);
					m_state = eSTATE.MESSAGE3IN;
					break;
				case eSTATE.MESSAGE3IN:
					messageComponent.SetMessage(458755, false);
					messageComponent.PlayTween(TutorialMessageLabelComponent.eAnimationType.CHANGE, null);
					m_state = eSTATE.MESSAGE3WAIT;
					break;
				case eSTATE.MESSAGE3OUT:
					// The last arrow panel is dropped here, so IsFinished removes only the
					// message, tap and background panels.
					G.g_stageTask.m_uiManager.remove(m_uiclip);
					messageComponent.PlayTween(TutorialMessageLabelComponent.eAnimationType.CLOSE,OnPlayTweenFinished);
					m_state = eSTATE.MESSAGEOUT;
					break;
				case eSTATE.MESSAGEOUT:
					bgComponent.PlayTween(TutorialBgComponent.eAnimationType.CLOSE, OnPlayTweenFinished);
					m_state = eSTATE.FADEOUT;
					break;
				// The background's CLOSE tween has finished; IsFinished now does the cleanup.
				case eSTATE.FADEOUT:
					m_state = eSTATE.END;
                    break;
				}
			}


			public void OnPushButton()
			{
				// Only MESSAGE1WAIT reacts to the full-screen tap; every later wait is advanced by
				// the arrow button instead.
				switch(m_state){
				case eSTATE.MESSAGE1WAIT:
					bgComponent.PlayTween(TutorialBgComponent.eAnimationType.OPEN, OnPlayTweenFinished);
					m_state = eSTATE.FADEIN;
					break;
				}
			}

			public void OnClipPushButton()
			{
				switch(m_state){
				case eSTATE.MESSAGE2WAIT:
					// Changes the target, then closes the arrow; MESSAGE2OUT waits for that close
					// tween before showing the next arrow.
					G.g_stageTask.OnChangeTarget(12);
					clipComponent.PlayTween(TutorialClipComponent.eAnimationType.CLOSE,OnPlayTweenFinished);
					m_state = eSTATE.MESSAGE2OUT;
					break;
				case eSTATE.MESSAGE3WAIT:
					// Confirms the target; after the arrow closes, the message and background
					// close in sequence.
					G.g_stageTask.OnDecidedTarget();
					clipComponent.PlayTween(TutorialClipComponent.eAnimationType.CLOSE,OnPlayTweenFinished);
					m_state = eSTATE.MESSAGE3OUT;
					break;
				}
			}

			//----------------------------------
			/// <summary>
			/// 初期化.
			/// </summary>
			public void Awake()
			{
				// Switches to the target camera and shows the enemy part buttons for the current
				// enemy group before any tutorial UI is built.
				G.g_stageTask.CameraChange( eCAMERAINDEX.TARGET );

				//パーツボタンの表示
				G.g_stageTask.m_enemies.SetActivePartsSelect( true );
				G.g_stageTask.m_enemies.UpdatePartsButton( G.g_stageTask.m_enemyGroupList );

				//プレイヤーHPを非表示
				G.g_stageTask.PlayerHpBuffGauge.SetActive(Constant.KNIGHT_LOCAL_NPCID, false);

				//全タップ生成
				m_uialltap = G.g_stageTask.m_uiManager.addPanel("UI/Tutorial/Component/pre_Pnl_Tutorial_tapAll");
				// The full-screen tap layer is created first and routes every tap to OnPushButton,
				// which ignores taps outside MESSAGE1WAIT.
				var tap = G.g_stageTask.m_uiManager.getGameObject(m_uialltap).AddComponent<TutorialTapAllComponent>();
				tap.SetAction(OnPushButton);
				
				//黒背景生成
				m_uibg = G.g_stageTask.m_uiManager.addPanel("UI/Tutorial/Component/pre_Pnl_Tutorial_Black");
				bgComponent = G.g_stageTask.m_uiManager.getGameObject(m_uibg).AddComponent<TutorialBgComponent>();
				
				//メッセージ生成
				m_uimessage = G.g_stageTask.m_uiManager.addPanel("UI/Tutorial/Component/pre_Pnl_Tutorial_Message");
				messageComponent = G.g_stageTask.m_uiManager.getGameObject(m_uimessage).AddComponent<TutorialMessageComponent>();
				messageComponent.SetMessagePos(TutorialMessageComponent.eMessagePos.TOP);
				messageComponent.SetMessage(458753, true);
				messageComponent.PlayTween(TutorialMessageLabelComponent.eAnimationType.OPEN, OnPlayTweenFinished);
				// Set after the tween starts, as in every branch here. Each tween callback must
				// arrive after this call returns; otherwise this assignment would overwrite the
				// state the callback had set.
				m_state = eSTATE.MESSAGE1IN;
				
			}

			public void LateUpdate()
			{
			}
	
			//----------------------------------
			/// <summary>
			/// 完了確認.
			/// </summary>
			public bool IsFinished()
			{
				// At END this hides part selection and points the target line's END node at the
				// BODY node of the unit the local controller targets. It then shows that line and
				// removes the remaining three panels.
				if(m_state == eSTATE.END){
					G.g_stageTask.m_enemies.SetActivePartsSelect(false);
					// m_units is indexed by the local controller's m_target, so that target must
					// name an existing unit by the time END is reached.
					G.g_stageTask.TargetLine.SetNode(G.g_stageTask.m_myLane,
						TargetLineComponent.eObject.END,G.g_stageTask.m_units[G.g_stageTask.GetMyPlayerController().m_target].GetNodeTransform(eMODELNODES.BODY).gameObject);
					G.g_stageTask.TargetLine.SetActive(G.g_stageTask.m_myLane ,true);
					
					G.g_stageTask.m_uiManager.remove(m_uimessage);
					G.g_stageTask.m_uiManager.remove(m_uialltap);
					G.g_stageTask.m_uiManager.remove(m_uibg);
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Skill-command lesson: messages and five arrow panels guide the player to pick the
		/// knight's right-side skill and then confirm the command, with extra command input time.
		/// </summary>
		public class Tutorial_2_04 : Phase.PhaseBase , TutorialPhaseBase
		{
			private enum eSTATE:byte
			{
				MESSAGE1IN,
				MESSAGE1WAIT,
				FADEIN,
				MESSAGE2IN,
				MESSAGE2WAIT,
				MESSAGE3IN,
				MESSAGE3WAIT,
				MESSAGE4IN,
				MESSAGE4WAIT,
				MESSAGE4OUT,
				MESSAGE5IN,
				MESSAGE5WAIT,
				MESSAGE5OUT,
				MESSAGE6IN,
				MESSAGE6WAIT,
				MESSAGE6OUT,
				MESSAGEOUT,
				FADEOUT,
				END,
			};
			
			private ushort m_uiclip;
			private ushort m_uimessage;
			private ushort m_uialltap;
			private ushort m_uibg;
			private eSTATE m_state;
			/// <summary>
			/// 黒の背景
			/// </summary>
			private TutorialBgComponent bgComponent;
			/// <summary>
			/// メッセージ
			/// </summary>
			private TutorialMessageComponent	messageComponent;
			/// <summary>
			/// 矢印
			/// </summary>
			private TutorialClipComponent	clipComponent;
			
			//-------------------------------------
			/// <summary>
			///ボタン押下時. 
			/// </summary>
			public void OnPushButton()
			{
				// MESSAGE2WAIT, MESSAGE3WAIT and MESSAGE5WAIT are advanced here by a full-screen
				// tap; OnClipPushButton has no case for them, and their arrow panels get no
				// SetAction.
				switch(m_state){
				case eSTATE.MESSAGE1WAIT:
					bgComponent.PlayTween(TutorialBgComponent.eAnimationType.OPEN, OnPlayTweenFinished);
					m_state = eSTATE.FADEIN;
					break;
				case eSTATE.MESSAGE2WAIT:
					// The old arrow panel is removed at once, without a CLOSE tween; the new
					// panel's OPEN tween ending moves the state on to MESSAGE3IN.
					G.g_stageTask.m_uiManager.remove(m_uiclip);
					m_uiclip = G.g_stageTask.m_uiManager.addPanel("UI/Tutorial/Component/pre_Pnl_Tutorial-ClipModel_2_04_02");
					clipComponent = G.g_stageTask.m_uiManager.getGameObject(m_uiclip).AddComponent<TutorialClipComponent>();
					clipComponent.PlayTween(TutorialClipComponent.eAnimationType.OPEN,OnPlayTweenFinished);
					m_state = eSTATE.MESSAGE3IN;
					break;
				case eSTATE.MESSAGE3WAIT:
					G.g_stageTask.m_uiManager.remove(m_uiclip);
					m_uiclip = G.g_stageTask.m_uiManager.addPanel("UI/Tutorial/Component/pre_Pnl_Tutorial-ClipModel_2_04_03");
					clipComponent = G.g_stageTask.m_uiManager.getGameObject(m_uiclip).AddComponent<TutorialClipComponent>();
					clipComponent.SetAction(OnClipPushButton);
					clipComponent.PlayTween(TutorialClipComponent.eAnimationType.OPEN,OnPlayTweenFinished);
					m_state = eSTATE.MESSAGE4IN;
					break;
				case eSTATE.MESSAGE5WAIT:
					// Unlike the two earlier tap-driven steps, this arrow closes with a tween, and
					// MESSAGE5OUT removes it once that tween ends.
					clipComponent.PlayTween(TutorialClipComponent.eAnimationType.CLOSE,OnPlayTweenFinished);
					m_state = eSTATE.MESSAGE5OUT;
					break;
				}
			}

			/// <summary>
			/// スキル選択.
			/// </summary>
			public void OnClipPushButton()
			{
				switch(m_state){
				case eSTATE.MESSAGE4WAIT:

					// Pushes the knight's RIGHT-position skill command, as a press on the real
					// command button would.
					G.g_stageTask.OnPushCommand(Constant.KNIGHT_LOCAL_NPCID,Damage.eSKILL_POSITION.RIGHT);
					clipComponent.PlayTween(TutorialClipComponent.eAnimationType.CLOSE,OnPlayTweenFinished);
					m_state = eSTATE.MESSAGE4OUT;
					break;
				case eSTATE.MESSAGE6WAIT:
					// Confirms the chosen command; the closing tweens then lead through
					// MESSAGE6OUT, MESSAGEOUT and FADEOUT to END.
					G.g_stageTask.OnPushCommandDecided();
					clipComponent.PlayTween(TutorialClipComponent.eAnimationType.CLOSE,OnPlayTweenFinished);
					m_state = eSTATE.MESSAGE6OUT;
					break;
				}
			}
			//-------------------------------------
			/// <summary>
			///トゥイーン再生終了時. 
			/// </summary>
			public void OnPlayTweenFinished()
			{
				// Full order: MESSAGE1IN →(tap) FADEIN → MESSAGE2IN →(tap) MESSAGE3IN →(tap)
				// MESSAGE4IN →(clip) MESSAGE4OUT → MESSAGE5IN →(tap) MESSAGE5OUT → MESSAGE6IN
				// →(clip) MESSAGE6OUT → MESSAGEOUT → FADEOUT → END.
				switch(m_state){
				case eSTATE.MESSAGE1IN:
					m_state = eSTATE.MESSAGE1WAIT;
					break;
				case eSTATE.FADEIN:
					// The first arrow panel has no button action, so leaving MESSAGE2WAIT relies
					// on the full-screen tap.
					m_uiclip = G.g_stageTask.m_uiManager.addPanel("UI/Tutorial/Component/pre_Pnl_Tutorial-ClipModel_2_04_01");
					clipComponent = G.g_stageTask.m_uiManager.getGameObject(m_uiclip).AddComponent<TutorialClipComponent>();
					clipComponent.PlayTween(TutorialClipComponent.eAnimationType.OPEN,OnPlayTweenFinished);
					m_state = eSTATE.MESSAGE2IN;
					break;
				case eSTATE.MESSAGE2IN:
					// As in the other text changes, a null callback moves the state to its WAIT
					// value at once instead of after the text animation.
					messageComponent.SetMessage(458757, true);
					messageComponent.PlayTween(TutorialMessageLabelComponent.eAnimationType.CHANGE, null);
					m_state = eSTATE.MESSAGE2WAIT;
					break;
				case eSTATE.MESSAGE3IN:
					messageComponent.SetMessage(458758, true);
					messageComponent.PlayTween(TutorialMessageLabelComponent.eAnimationType.CHANGE, null);
					m_state = eSTATE.MESSAGE3WAIT;
					break;
				case eSTATE.MESSAGE4IN:
					messageComponent.SetMessage(458759, false);
					messageComponent.PlayTween(TutorialMessageLabelComponent.eAnimationType.CHANGE, null);
					m_state = eSTATE.MESSAGE4WAIT;
					break;
				case eSTATE.MESSAGE4OUT:
					// Replaces the skill-selection arrow with one that has no button action, so
					// MESSAGE5WAIT is left by a tap.
					G.g_stageTask.m_uiManager.remove(m_uiclip);
					m_uiclip = G.g_stageTask.m_uiManager.addPanel("UI/Tutorial/Component/pre_Pnl_Tutorial-ClipModel_2_04_04");
					clipComponent = G.g_stageTask.m_uiManager.getGameObject(m_uiclip).AddComponent<TutorialClipComponent>();
					clipComponent.PlayTween(TutorialClipComponent.eAnimationType.OPEN,OnPlayTweenFinished);
					m_state = eSTATE.MESSAGE5IN;
					break;
				case eSTATE.MESSAGE5IN:
					messageComponent.SetMessage(458760, true);
					messageComponent.PlayTween(TutorialMessageLabelComponent.eAnimationType.CHANGE, null);
					m_state = eSTATE.MESSAGE5WAIT;
					break;
				case eSTATE.MESSAGE5OUT:
					G.g_stageTask.m_uiManager.remove(m_uiclip);
					m_uiclip = G.g_stageTask.m_uiManager.addPanel("UI/Tutorial/Component/pre_Pnl_Tutorial-ClipModel_2_04_05");
					clipComponent = G.g_stageTask.m_uiManager.getGameObject(m_uiclip).AddComponent<TutorialClipComponent>();
					clipComponent.SetAction(OnClipPushButton);
					clipComponent.PlayTween(TutorialClipComponent.eAnimationType.OPEN,OnPlayTweenFinished);
					m_state = eSTATE.MESSAGE6IN;
					break;
				case eSTATE.MESSAGE6IN:
					messageComponent.SetMessage(458761, false);
					messageComponent.PlayTween(TutorialMessageLabelComponent.eAnimationType.CHANGE, null);
					m_state = eSTATE.MESSAGE6WAIT;
					break;
				case eSTATE.MESSAGE6OUT:
					// The last arrow panel is dropped here, so IsFinished removes only the tap,
					// message and background panels.
					G.g_stageTask.m_uiManager.remove(m_uiclip);
					messageComponent.PlayTween(TutorialMessageLabelComponent.eAnimationType.CLOSE,OnPlayTweenFinished);
					m_state = eSTATE.MESSAGEOUT;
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
			
			//----------------------------------
			/// <summary>
			/// 初期化.
			/// </summary>
			public void Awake()
			{
				// Command camera plus the per-class input time set below; both must be in place
				// before the player is asked to act.
				G.g_stageTask.CameraChange( eCAMERAINDEX.COMMAND );

				//コマンド入力の入力猶予を設定
				var commandInput = G.g_stageTask.CommandInput;
				// Only the KNIGHT class gets a 12-second command input window for this tutorial.
				List<Tables.eCLASS> classes = new List<Tables.eCLASS> ();
				classes.Add ( Tables.eCLASS.KNIGHT );
				commandInput.SetCommandInputTimeForTutorial(classes, 12f);

				//全タップ生成
				m_uialltap = G.g_stageTask.m_uiManager.addPanel("UI/Tutorial/Component/pre_Pnl_Tutorial_tapAll");
				var tap = G.g_stageTask.m_uiManager.getGameObject(m_uialltap).AddComponent<TutorialTapAllComponent>();
				tap.SetAction(OnPushButton);
				
				//黒背景生成
				m_uibg = G.g_stageTask.m_uiManager.addPanel("UI/Tutorial/Component/pre_Pnl_Tutorial_Black");
				bgComponent = G.g_stageTask.m_uiManager.getGameObject(m_uibg).AddComponent<TutorialBgComponent>();
				
				//メッセージ生成
				m_uimessage = G.g_stageTask.m_uiManager.addPanel("UI/Tutorial/Component/pre_Pnl_Tutorial_Message");
				messageComponent = G.g_stageTask.m_uiManager.getGameObject(m_uimessage).AddComponent<TutorialMessageComponent>();
				messageComponent.SetMessagePos(TutorialMessageComponent.eMessagePos.TOP);
				messageComponent.SetMessage(458756, true);
				messageComponent.PlayTween(TutorialMessageLabelComponent.eAnimationType.OPEN, OnPlayTweenFinished);
				m_state = eSTATE.MESSAGE1IN;
				
			}

			public void LateUpdate()
			{
			}
	
			//----------------------------------
			/// <summary>
			/// 完了確認.
			/// </summary>
			public bool IsFinished()
			{
				// At END this ends command input and shows the knight HP gauge again, which
				// Tutorial_2_03_4.Awake had hidden. It then removes the remaining three panels.
				if(m_state == eSTATE.END){
					G.g_stageTask.CommandInput.EndCommandInput(null);
					G.g_stageTask.PlayerHpBuffGauge.SetActive(Constant.KNIGHT_LOCAL_NPCID, true);
					G.g_stageTask.m_uiManager.remove(m_uialltap);
					G.g_stageTask.m_uiManager.remove(m_uimessage);
					G.g_stageTask.m_uiManager.remove(m_uibg);
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Single-message step: one text panel opens, a tap closes it, and the phase finishes;
		/// there is no background fade or arrow panel.
		/// </summary>
		public class Tutorial_2_05 : Phase.PhaseBase , TutorialPhaseBase
		{
			private enum eSTATE:byte
			{
				MESSAGE1IN,
				MESSAGE1WAIT,
				MESSAGEOUT,
				END,
			};
			
			private ushort m_uiclip;
			private ushort m_uimessage;
			private ushort m_uialltap;
			private eSTATE m_state;
			/// <summary>
			/// メッセージ
			/// </summary>
			private TutorialMessageComponent	messageComponent;
			/// <summary>
			/// 矢印
			/// </summary>
			private TutorialClipComponent	clipComponent;
			
			//-------------------------------------
			/// <summary>
			///トゥイーン再生終了時. 
			/// </summary>
			public void OnPlayTweenFinished()
			{

				// MESSAGE1IN becomes MESSAGE1WAIT when the open tween ends; MESSAGEOUT becomes END
				// when the close tween ends.
				switch(m_state){
				case eSTATE.MESSAGE1IN:
					m_state = eSTATE.MESSAGE1WAIT;
					break;
				case eSTATE.MESSAGEOUT:
					m_state = eSTATE.END;
					break;
				}
			}
			
			
			public void OnPushButton()
			{
				switch(m_state){
				case eSTATE.MESSAGE1WAIT:
					// A tap is honoured only once the open tween is done; taps during MESSAGE1IN
					// fall through the switch.
					messageComponent.PlayTween(TutorialMessageLabelComponent.eAnimationType.CLOSE,OnPlayTweenFinished);
					m_state = eSTATE.MESSAGEOUT;
					break;
				}
			}
			
			public void OnClipPushButton()
			{
			}
			
			//----------------------------------
			/// <summary>
			/// 初期化.
			/// </summary>
			public void Awake()
			{
				//全タップ生成
				m_uialltap = G.g_stageTask.m_uiManager.addPanel("UI/Tutorial/Component/pre_Pnl_Tutorial_tapAll");
				var tap = G.g_stageTask.m_uiManager.getGameObject(m_uialltap).AddComponent<TutorialTapAllComponent>();
				tap.SetAction(OnPushButton);
				
				
				//メッセージ生成
				m_uimessage = G.g_stageTask.m_uiManager.addPanel("UI/Tutorial/Component/pre_Pnl_Tutorial_Message");
				messageComponent = G.g_stageTask.m_uiManager.getGameObject(m_uimessage).AddComponent<TutorialMessageComponent>();
				messageComponent.SetMessagePos(TutorialMessageComponent.eMessagePos.TOP);
				messageComponent.SetMessage(458762, true);
				messageComponent.PlayTween(TutorialMessageLabelComponent.eAnimationType.OPEN, OnPlayTweenFinished);
				m_state = eSTATE.MESSAGE1IN;
				
			}

			public void LateUpdate()
			{
			}
	
			
			//----------------------------------
			/// <summary>
			/// 完了確認.
			/// </summary>
			public bool IsFinished()
			{
				// At END this removes the message and tap panels; no other panel was created in
				// this phase.
				if(m_state == eSTATE.END){
					
					G.g_stageTask.m_uiManager.remove(m_uimessage);
					G.g_stageTask.m_uiManager.remove(m_uialltap);
					return true;
				}
				return false;
			}
		}


	}//TutorialPhase
}// namespace LANRIVEX
