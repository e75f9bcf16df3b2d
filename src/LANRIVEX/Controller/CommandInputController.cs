/*
 * Runs the battle command-input panel for the local player. Initialize loads the panel, builds one
 * CommandButton per character and skill position, and wires each button to the reserve callback
 * and to the press/release handlers for the skill detail. Each turn, SetCommandInputTime opens
 * input. ReserveButton records one selection in NowLocalNpcID/NowPosition and mirrors it to the
 * detail view and the centre bet lane. DecidedButton or EndCommandInput then closes input, and the
 * deal coroutines animate icons flying into the buttons. Initialize must succeed before any other
 * member is used, and CleanUp releases the buttons and the panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using LANRIVEX.Units;
using LANRIVEX.Tables;
using LANRIVEX.Task;

namespace LANRIVEX.Controller
{
	/// <summary>
	/// コマンド入力のfor Stage
	/// </summary>
	public class CommandInputController
	{
		/// <summary>
		/// Panel slide state used by PlaySkillCommandsTween. The NONE default means the first UP or
		/// DOWN request always plays.
		/// </summary>
		public enum eSKILLCOMMAND_TWEEN : byte
		{
			NONE = 0,
			UP = 1,
			DOWN = 2,
		}

		/// <summary>
		/// Handle returned by addPanel, where 0 means the prefab failed to load. CleanUp passes it
		/// back to remove, and PlaySkillShuffle uses it to find the panel object.
		/// </summary>
		ushort					m_PnlCommandInput;
		PnlCommandInputComponent commandInputComponent;
		/// <summary>
		/// Outer key is a character's local NPC ID and inner key is the skill position. A position
		/// is missing when that button's Initialize returned false.
		/// </summary>
		public Dictionary<byte, Dictionary<Damage.eSKILL_POSITION, CommandButton>> m_Buttons;
		/// <summary>
		/// Deal icons currently alive. DeleteDeals destroys and clears them, and SetHide prunes
		/// those of one character.
		/// </summary>
		private List<DealIcon> dealIcons = new List<DealIcon>();

		/// <summary>
		/// Buttons collected by the last UpdateSuggest, kept so ClearSuggest can undo the marks at
		/// the end of input.
		/// </summary>
		private List<CommandButton> m_SuggestButtons = new List<CommandButton>();

		/// <summary>
		/// Current selection. A local ID of 0 or a position of INVALID means nothing is selected,
		/// as IsLastTrunSkillUnselected tests.
		/// </summary>
		byte NowLocalNpcID;
		Damage.eSKILL_POSITION NowPosition;

		BetSkills m_BetSkills;

		SkillDetail m_SkillDetail;
		/// <summary>
		/// True while the detail panel's OPEN tween has played and no CLOSE has followed. It stops
		/// ReserveButton from replaying OPEN on each new selection.
		/// </summary>
		bool IsDetailOpen;
		public eSKILLCOMMAND_TWEEN NowTweenState;
		private eCLASS Front;
		private eCLASS Next;
		/// <summary>
		/// Full input time set by SetupCommandInput and used as the divisor in UpdateGauge.
		/// </summary>
		private float MaxInputTime { get; set; }

		public CommandInputController()
		{
			m_Buttons = new Dictionary<byte, Dictionary<Damage.eSKILL_POSITION, CommandButton>>();
			m_BetSkills = new BetSkills();
		}
		/// <summary>
		/// コマンドボタン作成
		/// </summary>
		public bool Initialize(PlayerController player, System.Action<byte, Damage.eSKILL_POSITION> ReserveDelegate, System.Action DeciedDelegate)
		{
			// A returned handle of 0 means the panel could not be created, and setup stops before
			// any button is built.
			m_PnlCommandInput = G.g_stageTask.m_uiManager.addPanel(
				"UI/Battle/Component/pre_Pnl_CommandInput"
				);

			if (m_PnlCommandInput == 0)
			{
				TriLogger.Log("pre_Pnl_CommandInput prefab none");
				return false;
			}

			if(!m_BetSkills.Initialize(G.RestrictionFeature.IsUnlockBETFeature))
			{
				TriLogger.Log( "betskills error" );
				return false;
			}

			// The component is added at runtime to the loaded panel object, and it also hosts
			// every coroutine this controller starts.
			commandInputComponent 
				= G.g_stageTask.m_uiManager.getGameObject(m_PnlCommandInput)
					.AddComponent<PnlCommandInputComponent>();

			foreach(var toPlayerSkill in player.Skills)
			{
				// The character's class picks the slot transform that each of its buttons is
				// placed under.
				LANRIVEX.Tables.eCLASS ClassCode = player.characters[ toPlayerSkill.Key ].Param.ClassCode;

				Dictionary<Damage.eSKILL_POSITION, CommandButton> Positions 
					= new Dictionary<Damage.eSKILL_POSITION, CommandButton>();

				foreach(var toPosition in toPlayerSkill.Value)
				{
					CommandButton skillButton = new CommandButton();

					if(!skillButton.Initialize(toPlayerSkill.Key
						, toPosition.Key
						, commandInputComponent.GetCommandPosTransform(ClassCode, toPosition.Key)
						, toPosition.Value
						, ReserveDelegate
						, OnPressedShowCommandDetail
						, OnReleaseUnShowCommandDetail
						))
					{
						// A button that fails to initialize is dropped, so its position is absent
						// from the inner dictionary.
						continue;
					}
					Positions.Add( toPosition.Key, skillButton );
				}
				m_Buttons.Add( toPlayerSkill.Key, Positions );
			}

			foreach(var player_value in player.characters.Values)
			{
				// Each class's pointer line targets that character's BODY node and starts hidden.
				// SetCommandInputTime shows the lines once the panel has slid up.
				commandInputComponent.SetLineTarget(player_value.Param.ClassCode, player_value.GetNodeTransform(LANRIVEX.Units.eMODELNODES.BODY).gameObject);
				commandInputComponent.SetActiveLine(player_value.Param.ClassCode, false);
			}

			commandInputComponent.AllDisableExchange();

			commandInputComponent.SetGaugeValue( 1.0f );
			commandInputComponent.SetGaugeColor( PnlCommandInputComponent.eGaugeColor.BLUE );
			commandInputComponent.SetActiveGauge( false );

			// Starts with no selection, so the first ReserveButton has no earlier highlight to
			// clear.
			NowLocalNpcID = 0;
			NowPosition = Damage.eSKILL_POSITION.INVALID;

			commandInputComponent.SetDetailAction( DeciedDelegate );
			// The panel stays hidden until a deal rendition calls SetShowPanel(true).
			SetShowPanel(false);

			m_SkillDetail = new SkillDetail();
			m_SkillDetail.Initialize();
			
			return true;
		}

		public void SetShowPanel( bool flag )
		{
			commandInputComponent.SetActivePanel( flag );
		}

		/// <summary>
		/// コマンドボタン決定
		/// </summary>
		public byte DecidedButton()
		{
			G.audioManager.PlaySE( 2003, eSOUNDPRIORITY.BATTLE_SE );
			commandInputComponent.SetSkillDetailActive(false);
			// 全レーンの賭けの決定
			m_BetSkills.DecidedSkill( eUILANE.CENTER );
			return m_Buttons[NowLocalNpcID][NowPosition].SetSkill.skillParam.skill_cost;
		}

		/// <summary>
		/// Returns only the reserved skill's cost, without the sound, detail or bet changes of
		/// DecidedButton.
		/// </summary>
		public byte DecidedButtonForAuto()
		{
			return m_Buttons[NowLocalNpcID][NowPosition].SetSkill.skillParam.skill_cost;
		}

		/// <summary>
		/// コマンドボタン決定
		/// </summary>
		public void DecidedButton( eUILANE uilane )
		{
			m_BetSkills.DecidedSkill(uilane);
		}

		/// <summary>
		/// コマンドを予約した
		/// </summary>
		public byte ReserveButton( byte LocalNpcID, Damage.eSKILL_POSITION Position )
		{
			// 該当する入力ボタンがない
			if(!m_Buttons.ContainsKey(LocalNpcID))
			{
				return 0;
			}

			G.audioManager.PlaySE( 2002, eSOUNDPRIORITY.BATTLE_SE );

			// 前の予約を解除
			if(NowLocalNpcID != LocalNpcID || NowPosition != Position)
			{
				// Guards the first call and calls after ResetCommand, when no valid earlier
				// selection exists.
				if(m_Buttons.ContainsKey(NowLocalNpcID) && NowPosition != Damage.eSKILL_POSITION.INVALID)
				{
					m_Buttons[NowLocalNpcID][NowPosition].SetState( CommandButton.eBUTTONSTATE.NORMAL );
				}
			}

			// 選んだスキルを記録
			NowLocalNpcID = LocalNpcID;
			NowPosition = Position;

			// 選んだスキルをハイライト
			m_Buttons[NowLocalNpcID][NowPosition].SetState( CommandButton.eBUTTONSTATE.SELECT );

			commandInputComponent.SetSkillDetail(m_Buttons[NowLocalNpcID][NowPosition].SetSkill);

			// The OPEN tween plays once per input phase. SetupCommandInput and PlaySkillShuffle
			// reset the flag.
			if(!IsDetailOpen)
			{
				commandInputComponent.PlayDetailTween(PnlCommandInputComponent.GrpSkillDetail.eAnimationType.OPEN);
				IsDetailOpen = true;
			}

			m_BetSkills.OpenSkill( eUILANE.CENTER, m_Buttons[NowLocalNpcID][NowPosition].SetSkill );

			return m_Buttons[NowLocalNpcID][NowPosition].SetSkill.skillParam.skill_cost;
		}

		/// <summary>
		/// Same selection and highlight logic as ReserveButton, but without the sound, the detail
		/// view or the centre bet lane.
		/// </summary>
		public byte ReserveButtonForAuto( byte LocalNpcID, Damage.eSKILL_POSITION Position )
		{
			// 該当する入力ボタンがない
			if(!m_Buttons.ContainsKey(LocalNpcID))
			{
				return 0;
			}

			// 前の予約を解除
			if(NowLocalNpcID != LocalNpcID || NowPosition != Position)
			{
				if(m_Buttons.ContainsKey(NowLocalNpcID) && NowPosition != Damage.eSKILL_POSITION.INVALID)
				{
					m_Buttons[NowLocalNpcID][NowPosition].SetState( CommandButton.eBUTTONSTATE.NORMAL );
				}
			}

			// 選んだスキルを記録
			NowLocalNpcID = LocalNpcID;
			NowPosition = Position;

			// 選んだスキルをハイライト
			m_Buttons[NowLocalNpcID][NowPosition].SetState( CommandButton.eBUTTONSTATE.SELECT );


			return m_Buttons[NowLocalNpcID][NowPosition].SetSkill.skillParam.skill_cost;
		}

		public void ReserveButton(eUILANE uilane, PlayerSkill skill)
		{
			m_BetSkills.OpenSkill(uilane, skill);
		}

		/// <summary>
		/// Opens the given skill in the centre lane and commits it at once, for a normal attack
		/// chosen without a button reservation.
		/// </summary>
		public void DecidedNormalAttackSkill(PlayerSkill skill)
		{
			commandInputComponent.SetSkillDetailActive(false);
			m_BetSkills.OpenSkill( eUILANE.CENTER, skill );
			m_BetSkills.DecidedSkill( eUILANE.CENTER );
		}

		/// <summary>
		/// ステートを変える
		/// </summary>
		public void SetButtonState( byte LocalNpcID, CommandButton.eBUTTONSTATE state )
		{
			// 該当する入力ボタンがない
			if(!m_Buttons.ContainsKey(LocalNpcID))
			{
				return;
			}

			// Every non-hidden button of that character gets the state, so a hidden button stays
			// hidden.
			foreach(var value in m_Buttons[LocalNpcID].Values)
			{
				// ロックされているボタンは対象外
				if(value.State == CommandButton.eBUTTONSTATE.HIDE) continue;

				value.SetState( state );
			}
		}

		/// <summary>
		/// 足りないコストを判定してボタンステートを変える
		/// </summary>
		public void UpdateButtonState( PlayerController player )
		{
			foreach(var value in player.characters.Values)
			{
				if(!m_Buttons.ContainsKey(value.LocalNpcID))
				{
					continue;
				}

				if(value.IsDead() || value.Param.IsDeBuff( LANRIVEX.Tables.eEFFECTTYPE.STUN_ON ) || value.Param.IsDeBuff( LANRIVEX.Tables.eEFFECTTYPE.SLEEP_ON ))
				{
					SetButtonState(value.LocalNpcID, CommandButton.eBUTTONSTATE.DISABLE);
					continue;
				}

				// 足りない判定
				foreach(var val in m_Buttons[value.LocalNpcID].Values)
				{
					// ロックされているボタンは対象外
					if(val.State == CommandButton.eBUTTONSTATE.HIDE) continue;

					if(val.SetSkill.skillParam.skill_cost > player.NowCost)
					{
						val.SetState( CommandButton.eBUTTONSTATE.DISABLE );
					}
					else
					{
						val.SetState( CommandButton.eBUTTONSTATE.NORMAL );
					}
				}


			}
		}

		/// <summary>
		/// 情報を更新
		/// </summary>
		public void UpdateButton( PlayerController player )
		{
			foreach(var value in player.Skills)
			{
				foreach(var skill in value.Value)
				{
					// Expects the same character and position keys that Initialize built from
					// player.Skills, because the indexer lookups do not check for them.
					m_Buttons[value.Key][skill.Key].UpdateButton(skill.Value);
				}
			}
		}

		/// <summary>
		/// アクティブ状態のコマンドボタンを取得
		/// </summary>
		public List<CommandButton> GetActiveCommandButton()
		{
			List<CommandButton> buttons = new List<CommandButton>();

			foreach(var key in m_Buttons.Keys)
			{
				foreach(var button in m_Buttons[key].Values)
				{
					// Selected, disabled, hidden and other non-NORMAL buttons are left out.
					if(button.State != CommandButton.eBUTTONSTATE.NORMAL)
					{
						continue;
					}

					buttons.Add(button);
				}
			}

			return buttons;
		}

		/// <summary>
		/// リセット
		/// </summary>
		public void ResetCommand()
		{
			if(!m_Buttons.ContainsKey(NowLocalNpcID))
			{
				return;
			}

			if(NowPosition == Damage.eSKILL_POSITION.INVALID)
			{
				return;
			}

			NowLocalNpcID = 0;
			NowPosition = Damage.eSKILL_POSITION.INVALID;
		}

		/// <summary>
		/// コマンドボタンの有効/無効を全て切り替える
		/// </summary>
		public void SetCommandButtonAllEnable( bool flag )
		{
			foreach(var buttons in m_Buttons.Keys)
			{
				foreach(var button in m_Buttons[buttons].Values)
				{
					// Disabled and hidden buttons keep their current enable setting, so this
					// cannot make them pressable.
					if(button.State == CommandButton.eBUTTONSTATE.DISABLE || button.State == CommandButton.eBUTTONSTATE.HIDE)
					{
						continue;
					}

					button.SetButtonEnable( flag );
				}
			}
		}

		/// <summary>
		/// Prepares one input phase: full blue gauge, detail area on, buttons enabled, and an empty
		/// skill in the centre bet lane. Visible buttons are put into their up state.
		/// </summary>
		private void SetupCommandInput(float InputTime)
		{
			// コマンド入力ゲージ
			MaxInputTime = InputTime;
			commandInputComponent.SetActiveGauge( true );
			commandInputComponent.SetGaugeValue( 1.0f );
			commandInputComponent.SetGaugeColor( PnlCommandInputComponent.eGaugeColor.BLUE );
			commandInputComponent.SetSkillDetailActive(true);
			SetCommandButtonAllEnable(true);
			// Resetting the flag makes the next ReserveButton play the detail OPEN tween again.
			IsDetailOpen = false;

			m_BetSkills.OpenSkill( eUILANE.CENTER, new PlayerSkill() );

			// コマンド入力ボタン
			foreach(var key in m_Buttons.Keys)
			{
				foreach(var value in m_Buttons[key].Values)
				{
					if(value.State == CommandButton.eBUTTONSTATE.HIDE)
					{
						continue;
					}

					value.SetUpState();
				}
			}
		}
		/// <summary>
		/// コマンド入力時間設定
		/// </summary>
		public void SetCommandInputTime( bool IsAuto, float InputTime = 12.0f )
		{
			// Lines are shown only outside arena battles, and suggestions only when input is not
			// automatic. Both happen in the callback, after the panel has slid up.
			SetupCommandInput(InputTime);

			PlaySkillCommandsTween(eSKILLCOMMAND_TWEEN.UP, () =>
			{
				if(!G.g_stageTask.IsArena)
				{
					commandInputComponent.AllActiveLine(true);
				}

				if(!IsAuto)
				{
					UpdateSuggest();
				}
			});
		}

		/// <summary>
		/// Tutorial version: only the classes in shows get their pointer lines, and suggestions are
		/// always refreshed.
		/// </summary>
		public void SetCommandInputTimeForTutorial( List<eCLASS> shows, float InputTime = 12.0f )
		{
			SetupCommandInput(InputTime);

			PlaySkillCommandsTween(eSKILLCOMMAND_TWEEN.UP, () =>
			{
				foreach (var client in shows)
				{
					commandInputComponent.SetActiveLine(client, true);
				}

				UpdateSuggest();
			});
		}

		/// <summary>
		/// Colours the gauge by the fraction of time left. With MaxInputTime 12: time 3 gives 0.25
		/// and RED, time 6 gives 0.5 and YELLOW, and time 9 gives BLUE with a fill of 0.75. Zero or
		/// negative time empties the gauge without changing its colour.
		/// </summary>
		public void UpdateGauge( float time )
		{
			if(time <= 0.0f)
			{
				commandInputComponent.SetGaugeValue( 0.0f );
				return;
			}

			if((time / MaxInputTime) <= 0.25f)
			{
				commandInputComponent.SetGaugeColor( PnlCommandInputComponent.eGaugeColor.RED );
			}
			else if((time / MaxInputTime) <= 0.50f)
			{
				commandInputComponent.SetGaugeColor( PnlCommandInputComponent.eGaugeColor.YELLOW );
			}
			else
			{
				commandInputComponent.SetGaugeColor( PnlCommandInputComponent.eGaugeColor.BLUE );
			}

			commandInputComponent.SetGaugeValue( time / MaxInputTime );
		}

		public void SetSkillDetailAllEnable( bool flag )
		{
			foreach(var buttons in m_Buttons.Keys)
			{
				foreach(var button in m_Buttons[buttons].Values)
				{
					if(button.State == CommandButton.eBUTTONSTATE.HIDE)
					{
						continue;
					}

					button.SetSkillDetailEnable( flag );
				}
			}
		}

		public void PlaySkillCommandsTween( eSKILLCOMMAND_TWEEN tween, System.Action action = null )
		{
			// When the panel is already in the requested state, nothing plays and the action
			// callback is not run.
			if( NowTweenState == tween)
			{
				return;
			}

			switch( tween )
			{
			case eSKILLCOMMAND_TWEEN.UP:
				// Sliding up closes any open skill detail and turns off detail-on-press for the
				// buttons during input.
				OnReleaseUnShowCommandDetail();
				SetSkillDetailAllEnable( false );
				commandInputComponent.PlaySkillCommandsTween( PnlCommandInputComponent.GrpSkillCommands.eAnimationType.OPEN, action );
				break;
			case eSKILLCOMMAND_TWEEN.DOWN:
				// Sliding down turns detail-on-press back on and moves every visible button to its
				// down state before the CLOSE animation.
				SetSkillDetailAllEnable( true );
				foreach(var key in m_Buttons.Keys)
				{
					foreach(var button in m_Buttons[key].Values)
					{
						if(button.State == CommandButton.eBUTTONSTATE.HIDE) continue;

						button.SetDownState();
					}
				}
				commandInputComponent.PlaySkillCommandsTween( PnlCommandInputComponent.GrpSkillCommands.eAnimationType.CLOSE, action );
				break;
			}
			NowTweenState = tween;
		}

		/// <summary>
		/// コマンド入力終了タイミング
		/// </summary>
		public void EndCommandInput(System.Action action = null)
		{
			if(IsDetailOpen)
			{
				commandInputComponent.PlayDetailTween(PnlCommandInputComponent.GrpSkillDetail.eAnimationType.CLOSE, action );
			}

			commandInputComponent.SetActiveGauge( false );
			commandInputComponent.SetSkillDetailActive(false);
			SetCommandButtonAllEnable( false );
			m_BetSkills.CloseSkill(LANRIVEX.Task.eUILANE.CENTER);
			m_BetSkills.CloseSkill(LANRIVEX.Task.eUILANE.LEFT);
			m_BetSkills.CloseSkill(LANRIVEX.Task.eUILANE.RIGHT);

			commandInputComponent.AllActiveLine(false);
			PlaySkillCommandsTween( eSKILLCOMMAND_TWEEN.DOWN, () =>
			{
				ClearSuggest();
			});
		}

		/// <summary>
		/// 選択中のコマンドを発動
		/// </summary>
		public void LaunchCommand()
		{
			if(!m_Buttons.ContainsKey( NowLocalNpcID ))
			{
				return;
			}

			if(NowPosition == Damage.eSKILL_POSITION.INVALID)
			{
				return;
			}

			m_Buttons[NowLocalNpcID][NowPosition].SetState( CommandButton.eBUTTONSTATE.TOSS );

			OnReleaseUnShowCommandDetail();
		}

		/// <summary>
		/// Releases the detail view, the bet lanes and every button, and then removes the panel by
		/// its handle.
		/// </summary>
		public void CleanUp()
		{
			m_SkillDetail.CleanUp();

			m_BetSkills.CleanUp();

			foreach(var buttons in m_Buttons.Values)
			{
				foreach(var button in buttons.Values)
				{
					button.CleanUp();
				}
			}

			G.g_stageTask.m_uiManager.remove(m_PnlCommandInput);
		}

		/// <summary>
		/// Hides all of a character's buttons and its command frame, and destroys its deal icons.
		/// Only icons reporting IsDeleted are then dropped from the list.
		/// </summary>
		public void SetHide(byte LocalNpcID, eCLASS classcode)
		{
			if(!m_Buttons.ContainsKey(LocalNpcID))
			{
				return;
			}

			foreach(var button in m_Buttons[LocalNpcID].Values)
			{
				button.SetHide();
			}

			commandInputComponent.SetActiveCommand(classcode, false); // コマンドを閉じる

			foreach(var icon in dealIcons)
			{
				if(icon.LocalNpcId == LocalNpcID)
				{
					icon.Destroy();
				}
			}
			dealIcons.RemoveAll((item) =>
			{
				return item.IsDeleted;
			});
		}

		public void HideForTutorial(byte LocalNpcID, eCLASS classcode)
		{
			SetHide(LocalNpcID, classcode);
		}

		public void ShowForTutorial(byte LocalNpcID, eCLASS classcode)
		{
			if (!m_Buttons.ContainsKey(LocalNpcID))
			{
				return;
			}

			foreach (var button in m_Buttons[LocalNpcID].Values)
			{
				button.SetShow();
			}
			
			commandInputComponent.SetActiveCommand(classcode, true); // コマンドを開く
		}

		/// <summary>
		/// Shows or hides the command frames of every class at once.
		/// </summary>
		private void ShowFrame(bool isShow)
		{
			commandInputComponent.AllActiveCommand(isShow);
		}

		public void ShowButtons(bool isShow)
		{
			// Every button is set, including hidden ones. Showing uses SHOW and hiding uses
			// HIDE_SE rather than HIDE.
			CommandButton.eBUTTONSTATE state = isShow ? CommandButton.eBUTTONSTATE.SHOW : CommandButton.eBUTTONSTATE.HIDE_SE;

			foreach(var LocalNpcId in m_Buttons.Keys)
			{
				foreach(var skillButton in m_Buttons[LocalNpcId].Values)
				{
					skillButton.SetState(state);
				}
			}
		}

		/// <summary>
		/// True when no skill was left selected at the end of the last turn, judged by the same
		/// 0/INVALID markers that ResetCommand writes.
		/// </summary>
		private bool IsLastTrunSkillUnselected
		{
			get
			{
				return (NowLocalNpcID == 0 || NowPosition == Damage.eSKILL_POSITION.INVALID);
			}
		}

		private Dictionary<eCLASS, Transform> dealIconStartPositions;
		/// <summary>
		/// Builds the start points once, for the KNIGHT, HEALER and HUNTER classes. The class
		/// lookups in the deal methods expect each character to be one of these three.
		/// </summary>
		private void MakeDealIconStartPositions()
		{
			if ((dealIconStartPositions == null))
			{
				dealIconStartPositions = new Dictionary<eCLASS, Transform>();
				dealIconStartPositions.Add(eCLASS.KNIGHT, commandInputComponent.GetDealTransform(eCLASS.KNIGHT));
				dealIconStartPositions.Add(eCLASS.HEALER, commandInputComponent.GetDealTransform(eCLASS.HEALER));
				dealIconStartPositions.Add(eCLASS.HUNTER, commandInputComponent.GetDealTransform(eCLASS.HUNTER));
			}
		}

		private void MakeAndRegesterDealIconObject(UnityEngine.Object prefab
			, Transform parent
			, byte localNpcId
			, CommandButton skillButton
			, Transform startPosition)
		{
			// Hidden buttons get no icon.
			if (skillButton.State == CommandButton.eBUTTONSTATE.HIDE)
			{
				return;
			}

			GameObject dealObject = GameObject.Instantiate(prefab) as GameObject;
			dealObject.transform.SetParentAndReset(parent);
			Art_GameObjectList view = dealObject.GetComponent<Art_GameObjectList>();
			// The icon flies from the class start point to the button's parent transform. When its
			// hide ends, the button is shown again through SetShowForDeal.
			DealIcon icon = new DealIcon(localNpcId, skillButton.SetSkill, view, startPosition, skillButton.GetParentTransform());
			icon.onHideEndAction = skillButton.SetShowForDeal;
			dealIcons.Add(icon);
		}

		private void MakeDealIcons()
		{
			// Any earlier icons are destroyed first, so a repeat call does not stack icons.
			DeleteDeals();

			UnityEngine.Object dealIconPrefab = Resources.Load("UI/Battle/Component/Pre_Grp_ItemSkill3D");
			
			Transform parent = commandInputComponent.GetNodeTransform(PnlCommandInputComponent.eNode.DEAL_POS);
			PlayerController player = G.g_stageTask.GetMyPlayerController();
			MakeDealIconStartPositions();

			foreach(var localNpcId in m_Buttons.Keys)
			{
				Transform startPosition = dealIconStartPositions[player.characters[localNpcId].Param.ClassCode];

				foreach(var skillButton in m_Buttons[localNpcId].Values)
				{
					MakeAndRegesterDealIconObject(dealIconPrefab, parent, localNpcId, skillButton, startPosition);
				}
			}
		}

		private void MakeDealIcon()
		{
			DeleteDeals();

			UnityEngine.Object dealIconPrefab = Resources.Load("UI/Battle/Component/Pre_Grp_ItemSkill3D");

			Transform parent = commandInputComponent.GetNodeTransform(PnlCommandInputComponent.eNode.DEAL_POS);
			PlayerController player = G.g_stageTask.GetMyPlayerController();
			// Uses the current selection, so both NowLocalNpcID and NowPosition must be valid.
			eCLASS classCode = player.characters[NowLocalNpcID].Param.ClassCode;
			MakeDealIconStartPositions();

			MakeAndRegesterDealIconObject(dealIconPrefab, parent, NowLocalNpcID, m_Buttons[NowLocalNpcID][NowPosition], dealIconStartPositions[classCode]);
		}

		/// <summary>
		/// Starts each icon's deal with pitch seconds between them. The second loop is one pass
		/// that yields a frame for each icon still reporting IsDealEnd false.
		/// </summary>
		private IEnumerator PlayDealsTimeLag(float pitch)
		{
			foreach (var icon in dealIcons)
			{
				icon.PlayDeal();
				yield return new WaitForSeconds(pitch);
			}

			foreach (var icon in dealIcons)
			{
				if (icon.IsDealEnd == false)
				{
					yield return null;
				}
			}
		}

		/// <summary>
		/// One pass over all buttons, yielding a frame for each one whose IsDealShowEnd is still
		/// false.
		/// </summary>
		private IEnumerator WaitDealsHide()
		{
			foreach (var posButtons in m_Buttons.Values)
			{
				foreach (var button in posButtons.Values)
				{
					if (button.IsDealShowEnd == false)
					{
						yield return null;
					}
				}
			}
		}

		private void DeleteDeals()
		{
			foreach (var icon in dealIcons)
			{
				icon.Destroy();
			}
			dealIcons.Clear();
		}
		/// <summary>
		/// ディールの演出。ディールアイコンを飛ばしていく。最初のターンにしか呼ばれない。
		/// </summary>
		public IEnumerator FirstTurnDealRendition()
		{
			SetShowPanel(true);

			ShowButtons(false);
			MakeDealIcons();

			// Unity's overloaded null check is true for a destroyed component, so the coroutine
			// stops if the panel went away.
			if (commandInputComponent == null)
			{
				yield break;
			}

			// Sequence: deal all icons 0.1 s apart, show the frames, wait 1 s, wait for the
			// buttons to finish showing, wait 0.5 s, then remove the icons.
			yield return commandInputComponent.StartCoroutine(PlayDealsTimeLag(0.1f));

			ShowFrame(true);
			yield return new WaitForSeconds(1);

			if (commandInputComponent == null)
			{
				yield break;
			}

			yield return commandInputComponent.StartCoroutine(WaitDealsHide());
			yield return new WaitForSeconds(0.5f);

			DeleteDeals();

			yield break;
		}

		/// <summary>
		/// ディールの演出。ディールアイコンを飛ばしていく。最初以外のターンに呼ばれる。
		/// </summary>
		public IEnumerator AfterSecondTurnDealRendition()
		{
			OnReleaseUnShowCommandDetail();
			UpdateButton(G.g_stageTask.GetMyPlayerController());
			SetShowPanel(true);

			// Only the skill used last turn is re-dealt. With nothing selected, the method just
			// waits 0.5 s before clearing the selection.
			if (IsLastTrunSkillUnselected == false)
			{
				MakeDealIcon();
				yield return commandInputComponent.StartCoroutine(PlayDealsTimeLag(0.1f));
				yield return new WaitForSeconds(1);
				yield return commandInputComponent.StartCoroutine(WaitDealsHide());
				DeleteDeals();
			}
			yield return new WaitForSeconds(0.5f);

			ResetCommand();
		}

		/// <summary>
		/// Plays the BIRTH state on a visible button, which the auto flow uses in place of a flying
		/// icon.
		/// </summary>
		private void BirthForAuto(byte localNpcId, CommandButton skillButton)
		{
			if (skillButton.State == CommandButton.eBUTTONSTATE.HIDE)
			{
				return;
			}

			skillButton.SetState(CommandButton.eBUTTONSTATE.BIRTH);
		}

		/// <summary>
		/// スキル発動ボタンのタイムラグ演出
		/// </summary>
		private IEnumerator PlayDealsTimeLagForAuto(float pitch)
		{
			foreach (var id in m_Buttons.Keys)
			{
				foreach(var button in m_Buttons[id].Values)
				{
					// Every button is switched to DEAL_SHOW in turn, 0.1 s apart, with no icons
					// created.
					button.SetState(CommandButton.eBUTTONSTATE.DEAL_SHOW);
					yield return new WaitForSeconds(0.1f);
				}
			}
		}
		/// <summary>
		/// オート用のディールの演出。ディールアイコンを飛ばしていく。最初のターンにしか呼ばれない。
		/// </summary>
		public IEnumerator FirstTurnDealRenditionForAuto()
		{
			// The panel is slid down first, so auto battles start with the commands lowered.
			PlaySkillCommandsTween( eSKILLCOMMAND_TWEEN.DOWN );
			SetShowPanel(true);

			ShowButtons(false);

			if (commandInputComponent == null)
			{
				yield break;
			}

			yield return commandInputComponent.StartCoroutine(PlayDealsTimeLagForAuto(0.1f));

			ShowFrame(true);
			yield break;
		}

		/// <summary>
		/// ディールの演出。ディールアイコンを飛ばしていく。最初以外のターンに呼ばれる。
		/// </summary>
		public IEnumerator AfterSecondTurnDealRenditionForAuto()
		{
			OnReleaseUnShowCommandDetail();
			UpdateButton(G.g_stageTask.GetMyPlayerController());
			SetShowPanel(true);

			// Same selection test as IsLastTrunSkillUnselected. When it passes, only the last used
			// button plays BIRTH, and then the selection is cleared.
			if (NowLocalNpcID != 0 && NowPosition != Damage.eSKILL_POSITION.INVALID)
			{
				BirthForAuto(NowLocalNpcID, m_Buttons[NowLocalNpcID][NowPosition]);
			}

			ResetCommand();
			yield break;
		}

		public int GetBetCount(eUILANE uilane)
		{
			return m_BetSkills.GetBetCount(uilane);

		}

		public void SetBetButtonActive(eUILANE uilane, bool flag)
		{
			m_BetSkills.SetBetButtonActive(uilane, flag);
		}

		// コマンドの賭けレーンの移動
		public void ToBet(eUILANE from, eUILANE to)
		{
			m_BetSkills.ToBet(from, to);
		}

		public void UpdateBet(Dictionary<eLANETYPE, List<eLANETYPE>> bets)
		{
			m_BetSkills.UpdateBet(bets);
		}

		private void OnPressedShowCommandDetail(byte LocalNpcID, Damage.eSKILL_POSITION Position, PlayerSkill skill)
		{
			m_SkillDetail.ShowSkillDetail(LocalNpcID, Position, skill);
		}

		private void OnReleaseUnShowCommandDetail()
		{
			m_SkillDetail.CloseSkillDetail();
		}

		public void PlayCutinOpen()
		{
			m_BetSkills.PlayCutinOpen();
		}

		public void PlayCutinClose()
		{
			m_BetSkills.PlayCutinClose();
		}

		public void CloseSkill(eUILANE uilane)
		{
			m_BetSkills.CloseSkill(uilane);
		}

		/// <summary>
		/// Clears the selection, closes the centre lane and the detail, and disables the buttons.
		/// It then runs a ShuffleCoroutine on the panel, which is destroyed and lowers
		/// IsPlayingShuffle when it completes.
		/// </summary>
		public void PlaySkillShuffle(PlayerController player)
		{
			// コマンド詳細 非表示
			NowLocalNpcID = 0;
			NowPosition = Damage.eSKILL_POSITION.INVALID;

			CloseSkill(eUILANE.CENTER);
			commandInputComponent.PlayDetailTween(PnlCommandInputComponent.GrpSkillDetail.eAnimationType.CLOSE);
			IsDetailOpen = false;

			OnReleaseUnShowCommandDetail();

			SetCommandButtonAllEnable(false);

			// 何度か 抽選ボタン演出のループ
			ShuffleCoroutine shuffle = G.g_stageTask.m_uiManager.getTransform(m_PnlCommandInput).gameObject.AddComponent<ShuffleCoroutine>();
			shuffle.PlayTween(this, player, () =>
			{
				GameObject.Destroy(G.g_stageTask.m_uiManager.getTransform(m_PnlCommandInput).GetComponent<ShuffleCoroutine>());
				G.g_stageTask.IsPlayingShuffle = false;
			});
		}

		public void SetDead(eCLASS classcode, bool flag)
		{
			commandInputComponent.SetActiveCharacterStatus(classcode, PnlCommandInputComponent.eCharacterStatus.DIE, flag);
			// A dead character's ABNORMAL marker is cleared so only DIE shows. Clearing death
			// leaves ABNORMAL untouched.
			if (flag == true)
			{
				commandInputComponent.SetActiveCharacterStatus(classcode, PnlCommandInputComponent.eCharacterStatus.ABNORMAL, false);
			}
		}

		public void SetAbnormal(eCLASS classcode, bool flag)
		{
			commandInputComponent.SetActiveCharacterStatus(classcode, PnlCommandInputComponent.eCharacterStatus.ABNORMAL, flag);
		}

		public void SetBetSkillHide(eUILANE uilane, bool flag)
		{
			m_BetSkills.SetBetSkillHide(uilane, flag);
		}

		/// <summary>
		/// Orders by ascending m_SuggestPriority, then by descending cost. For two equal priorities
		/// with costs 3 and 5, the cost-5 button sorts first because b's cost is compared with a's.
		/// </summary>
		private int SortSuggestPriority(CommandButton a, CommandButton b)
		{
			if(a.m_SuggestPriority == b.m_SuggestPriority)
			{
				PlayerSkill skill = b.SetSkill;
				byte cost = skill.skillParam.skill_cost;
				return cost.CompareTo( a.SetSkill.skillParam.skill_cost );
			}
			return a.m_SuggestPriority.CompareTo( b.m_SuggestPriority );
		}

		/// <summary>
		/// Builds a new list from every button and sorts it. It then marks the leading run of
		/// buttons that share both the first button's priority and its cost, for example two cost-5
		/// buttons at the top priority.
		/// </summary>
		public void UpdateSuggest()
		{
			if (G.g_stageTask.IsArena)
			{
				return;
			}

			if(!G.g_stageTask.IsSuggest())
			{
				return;
			}

			m_SuggestButtons = new List<CommandButton>();
			foreach(var key in m_Buttons.Keys)
			{
				foreach(var button in m_Buttons[key].Values)
				{
					button.SetSuggestPriority();
					m_SuggestButtons.Add(button);
				}
			}

			if(m_SuggestButtons.Count <= 0)
			{
				return;
			}

			m_SuggestButtons.Sort(SortSuggestPriority);

			CommandButton.eCOMMANDSUGGEST_PRIORITY firstPriority = m_SuggestButtons[0].m_SuggestPriority;
			byte cost = m_SuggestButtons[0].SetSkill.skillParam.skill_cost;
			foreach(var toPush in m_SuggestButtons)
			{
				if(firstPriority != toPush.m_SuggestPriority) break;
				if(cost != toPush.SetSkill.skillParam.skill_cost) break;
				toPush.SetSuggest();
			}
		}

		/// <summary>
		/// Uses the same arena and suggest guards as UpdateSuggest, so it clears only a list built
		/// under the same conditions.
		/// </summary>
		private void ClearSuggest()
		{
			if (G.g_stageTask.IsArena)
			{
				return;
			}

			if(!G.g_stageTask.IsSuggest())
			{
				return;
			}

			foreach(var item in m_SuggestButtons)
			{
				item.ClearSuggest();
			}
		}

		public void ResetExchange()
		{
			Front = eCLASS.NONE;
			Next = eCLASS.NONE;

			commandInputComponent.AllDisableExchange();
		}

		/// <summary>
		/// Moves the FRONT marker: turns it off on the old class and on for the new one. Repeating
		/// the same class does nothing.
		/// </summary>
		public void SetExchangeFront(LANRIVEX.Tables.eCLASS classcode)
		{
			if(Front == classcode)
			{
				return;
			}

			if(Front != eCLASS.NONE && Front != classcode)
			{
				commandInputComponent.SetActiveExchange(Front, PnlCommandInputComponent.eExchangeType.FRONT, false);
			}

			Front = classcode;
			commandInputComponent.SetActiveExchange(Front, PnlCommandInputComponent.eExchangeType.FRONT, true);
		}

		public void SetExchangeNext(LANRIVEX.Tables.eCLASS classcode)
		{
			if(Next == classcode)
			{
				return;
			}

			// When the Next class equals Front, the FRONT marker is hidden. Otherwise it is turned
			// back on, which restores it after Next moves off the front class.
			if(Front == classcode)
			{
				commandInputComponent.SetActiveExchange(Front, PnlCommandInputComponent.eExchangeType.FRONT, false);
			}
			else
			{
				commandInputComponent.SetActiveExchange(Front, PnlCommandInputComponent.eExchangeType.FRONT, true);
			}

			if(Next != eCLASS.NONE && Next != classcode)
			{
				commandInputComponent.SetActiveExchange(Next, PnlCommandInputComponent.eExchangeType.NEXT, false);
			}

			Next = classcode;
			commandInputComponent.SetActiveExchange(Next, PnlCommandInputComponent.eExchangeType.NEXT, true);
		}
	}
}
