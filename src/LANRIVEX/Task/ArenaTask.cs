/*
 * Runs one arena match between two teams, each with three player lanes and an obelisk unit. A load
 * state machine (LoadStageData) reads tables, connects through m_pear, joins or rejoins a room,
 * and then builds lane roots, obelisks, characters and UI in that order. Server messages arrive in
 * DelivaryProtocol, which fills the Teams dictionary, the per-turn flags on m_CurrentTurnInfo, and
 * the damage and next-turn info that the playback methods read. OnLateUpdateEvent ticks the
 * connection and moves m_stageState from waiting for the first or next turn, through playing, to
 * the result screen and back to the quest lobby. Staged presentations run as coroutines that set
 * m_directionState and hand control back to OnEndDirection, which chooses the next step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LANRIVEX.Protocol;
using LANRIVEX.Tables;
using LANRIVEX.Controller;
using LANRIVEX.Api;
using LANRIVEX.Units;
using LANRIVEX.Managers;
using System.Linq;

namespace LANRIVEX.Task
{
	/// <summary>
	/// Every team-dependent lookup goes through the Teams dictionary and the myTeam and enemyTeam
	/// keys that ReadJoinProtocol chooses. Until the join response arrives, Teams is null, which is
	/// why most getters below first return null or 0. CreateArenaHierarchie fills the per-lane
	/// marker dictionaries once with Add, and CreateCharacters fills UserNamePlates once the same
	/// way, so those load steps must not run twice on one instance.
	/// </summary>
	public class ArenaTask : StageTaskBase
	{
		// 演出コンポーネント
		protected BattleCutinComponent component;
		// ワイプ用GameObjectList
		private Art_GameObjectList WipeObjectList;

		// ワイプ用UI
		private System.UInt16 PnlWipe;
		// カットイン用UI
		private System.UInt16 PnlCutin;

		//　<summary> 味方のチーム ID </summary>
		private eTEAM myTeam;
		//　<summary> 敵のチーム ID </summary>
		private eTEAM enemyTeam;
		//　<summary> チーム情報 ID </summary>
		private Dictionary<eTEAM,TeamInfo> Teams;

		//　<summary> プレイヤーグループ位置へのマーカーオブジェクト </summary>
		private Dictionary<eLANETYPE, UnityEngine.GameObject> PlayerRoots = new Dictionary<eLANETYPE, UnityEngine.GameObject>();
        //　<summary> プレイヤーグループ位置のユーザVIEWへの親オブジェクト </summary>
        private Dictionary<eLANETYPE, UnityEngine.GameObject> PlayerUserNameRoots = new Dictionary<eLANETYPE, UnityEngine.GameObject>();
		//　<summary> プレイヤーグループ位置へのターゲット矢印表示位置のマーカーオブジェクト </summary>
        private Dictionary<eLANETYPE, UnityEngine.GameObject> PlayerTargetNodes = new Dictionary<eLANETYPE, UnityEngine.GameObject>();

		//　<summary> 敵グループ位置へのマーカーオブジェクト </summary>
        private Dictionary<eLANETYPE, UnityEngine.GameObject> EnemyRoots = new Dictionary<eLANETYPE, UnityEngine.GameObject>();
		//　<summary> 敵グループ位置のユーザVIEWへの親オブジェクト </summary>
        private Dictionary<eLANETYPE, UnityEngine.GameObject> EnemyUserNameRoots = new Dictionary<eLANETYPE, UnityEngine.GameObject>();
		//　<summary> 敵グループ位置へのターゲット矢印表示位置のマーカーオブジェクト </summary>
        private Dictionary<eLANETYPE, UnityEngine.GameObject> EnemyTargetNodes = new Dictionary<eLANETYPE, UnityEngine.GameObject>();

		//　<summary> ユーザ名プレート </summary>
        private Dictionary<eTEAM, Dictionary<eLANETYPE, UserNamePlate>> UserNamePlates = new Dictionary<eTEAM, Dictionary<eLANETYPE, UserNamePlate>>();

		/// <summary>
		/// The result screen data and its controller are built together in the
		/// WAITING_FOR_RESULT_ARENA state, and only when a result is known. The controller is then
		/// ticked until IsDone and cleaned up in OnReleaseEvent.
		/// </summary>
		LANRIVEX.Controller.UIArenaBattleResultData arenaBattleResultData = null;
		LANRIVEX.Controller.ArenaBattleResultController arenaResultControl = null;

		/// <summary>
		/// Connection to the battle server. OnAddEvent routes its received protocols to
		/// DelivaryProtocol, OnLateUpdateEvent ticks it while it is connected, and every Send in
		/// this class goes through it.
		/// </summary>
		private ServerPear m_pear = new ServerPear();

		public ArenaTask(ushort stageid, bool isStageChange, StageChangeArgs args) : base(stageid, isStageChange, args)
		{
			// Both flags are set for every arena task. DropFaintBallsForArena, for one, returns
			// early unless IsArena holds.
			IsArena = true;
			IsBoss = true;
		}

		private void OnEndDirection()
		{
			// Continuation shared by every direction coroutine. Each coroutine sets
			// m_directionState when it starts and calls this method when it ends, so the state
			// seen here names the step that just finished. The entry runs BOSS_SPAWN, wipe close,
			// wipe open, then the total-power deal and the first-ready send. An ending runs
			// BOSS_DEAD, then the win or lose direction, then the WIN step that hands over to the
			// result state.
			switch (m_directionState)
			{
			case eDIRECTIONSTATE.BOSS_SPAWN:
				G.dataloadManager.StartCoroutine(WipeCloseDirection(OnEndDirection));
				break;
			case eDIRECTIONSTATE.BOSS_SPAWN_WIPE_CLOSE:
				// Idle and guard poses are refreshed while the wipe still covers the field, before
				// WipeOpenDirection reveals it.
				UpdateNextTurnReady();
				G.dataloadManager.StartCoroutine(WipeOpenDirection(OnEndDirection));
				break;
			case eDIRECTIONSTATE.BOSS_SPAWN_WIPE_OPEN:
				// The ground UI goes back to full opacity here; ClearBattleData dims it to 0.5
				// when a battle ends.
				groundUIController.SetAlpha(1.0f);
				G.dataloadManager.StartCoroutine(SkillDealRendition(OnEndDirection));
				break;
			case eDIRECTIONSTATE.BOSS_SKILL_DEAL:
				// The first ready is sent only here, once the entry presentation is over. Setting
				// m_IsSendFirstReady keeps the ArenaPushFirstTurnStart handler from switching to
				// the waiting screen, and WAITING_PUSH_FIRSTTURN lets OnLateUpdateEvent start the
				// phase controller once that push has arrived.
				m_directionState = eDIRECTIONSTATE.NONE;
				m_pear.Send(new ProtocolArenaSendFirstReady());
				m_CurrentTurnInfo.m_IsSendFirstReady = true;
				m_stageState = eSTAGESTATE.WAITING_PUSH_FIRSTTURN;
				break;
			case eDIRECTIONSTATE.BOSS_DEAD:
				// m_stageResult is filled from ArenaPushBattleEnd. On a win, SetWinLose clears the
				// losing side before the win direction; on a loss, LoseDirection calls SetWinLose
				// itself.
				if (m_stageResult == eSTAGERESULT.WIN)
				{
					G.audioManager.PlayBGM(5, 1.0f);
					SetWinLose();
					G.dataloadManager.StartCoroutine(WinDirection(OnEndDirection));
				}
				else
				{
					G.audioManager.PlaySE(3006, eSOUNDPRIORITY.JINGLE_SE);
					G.audioManager.StopBGM();
					G.dataloadManager.StartCoroutine(LoseDirection(OnEndDirection));
				}
				break;
			// Both WinDirection and LoseDirection set the state to WIN, so either ending finishes
			// here. The team moves to interval 5, the camera switches, and OnLateUpdateEvent takes
			// over through WAITING_FOR_RESULT_ARENA.
			case eDIRECTIONSTATE.WIN:
				GetMyTeam().SetPosition(m_arenaIntervalGroup, 5, true);
				ArenaCameraChange(eARENACAMERAINDEX.LIKE);
				m_stageState = eSTAGESTATE.WAITING_FOR_RESULT_ARENA;
				m_directionState = eDIRECTIONSTATE.NONE;
				break;
			}
		}

		//　<summary> 総合力演出 </summary>
		public override IEnumerator SkillDealRendition(System.Action action = null)
		{
			// Shows the total-power panel with every player of both teams placed by UI lane and
			// holds it open for 3 seconds. It then starts the close tween without waiting for it;
			// the tween callback removes the panel while this coroutine is already waiting on the
			// command input's first-turn deal.
			m_directionState = eDIRECTIONSTATE.BOSS_SKILL_DEAL;

			ArenaCameraChange(eARENACAMERAINDEX.DEFAULT);

			System.UInt16 ui = m_uiManager.addPanel("UI/Battle/Component/Pre_Pnl_arenaTotalPower");
			var component = m_uiManager.getGameObject(ui).AddComponent<ArenaTotalPowerComponent>();

            foreach (var player in GetMyTeam().Members.Values)
            {
                component.SetFriendUserInfo(player.userinfo.uilane, player.userinfo);
            }
            foreach (var player in GetEnemyTeam().Members.Values)
            {
                component.SetEnemyUserInfo(player.userinfo.uilane, player.userinfo);
            }

			component.PlayTween(ArenaTotalPowerComponent.eAnimationType.OPEN, null);

			yield return new WaitForSeconds(3.0f);

			component.PlayTween(ArenaTotalPowerComponent.eAnimationType.CLOSE, () =>
			{
				m_uiManager.remove(ui);
			});

			// This runs on the global stage task's CommandInput and waits for it, so action fires
			// only after the first deal presentation has ended.
			yield return G.dataloadManager.StartCoroutine(G.g_stageTask.CommandInput.FirstTurnDealRendition());

			if(action != null)
			{
				action();
			}
		}

		//　<summary> カットイン開始 </summary>
		public override bool StartCutin()
		{
			// Enters every character that has a decided command into the cut-in and decides
			// whether the one-shot version plays. BaseMark takes the first entered skill's mark,
			// and any later different mark clears IsSameMark. Characters whose skill id is 0, or
			// that have no controller, are skipped and do not affect the mark test.
			eMARKCATEGORY BaseMark = eMARKCATEGORY.NONE;
			bool IsSameMark = true;
			foreach(byte key in GetCommandLocalNpcIDList())
			{
				// Each key of DecidedCommands must be a PlayerModel in m_units, or the cast
				// throws.
				PlayerModel player = (PlayerModel)m_units[key];
				if(player.m_NowSkill.m_skillid == 0)
				{
					continue;
				}
				PlayerController playerController = GetPlayerController(key);
				if(playerController == null)
				{
					continue;
				}
				player.WeaponReady();
				component.Entry(playerController, player);
				if (IsSameMark)
				{
					// If the first entered skill's mark is NONE, BaseMark stays NONE and the next
					// entered skill becomes the base. A NONE mark met after the base is set counts
					// as different.
					if (BaseMark != eMARKCATEGORY.NONE)
					{
						if (player.m_NowSkill.skillParam.SameMark != BaseMark)
						{
							IsSameMark = false;
						}
					}
					else
					{
						BaseMark = player.m_NowSkill.skillParam.SameMark;
					}
				}
			}
			bool IsPlayOneShot = false;
			// One-shot needs four things: the enemy obelisk fainted, one shared mark among the
			// entered skills, that mark being SLASH, SPEAR or SMASH, and exactly three decided
			// commands. Example: three SPEAR skills on a fainted enemy obelisk give true. The
			// count comes from DecidedCommands, so a skipped zero-id skill still counts toward the
			// three.
			if(m_units[Teams[enemyTeam].Obelisk.NpcID].IsFaint())
			{
				if(IsSameMark)
				{
					if(BaseMark == eMARKCATEGORY.SLASH || BaseMark == eMARKCATEGORY.SPEAR || BaseMark == eMARKCATEGORY.SMASH)
					{
						if(m_CurrentTurnInfo.DecidedCommands.Count == 3)
						{
							IsPlayOneShot = true;
						}
					}
				}
			}
			// Target lines on both sides are hidden for the cut-in. The returned flag tells the
			// caller which variant played.
			TargetLine.SetAllActive(false);
			TargetLine.SetEnemyAllActive(false);
			CommandInput.PlayCutinOpen();
			component.WipeIn(IsPlayOneShot);
			return IsPlayOneShot;
		}

		//　<summary> カットイン終了 </summary>
		public override void EndCutin()
		{
			// Undoes StartCutin in reverse order: the wipe goes out first, then command input is
			// ended and its cut-in close plays.
			component.WipeOut();
			CommandInput.EndCommandInput();
			CommandInput.PlayCutinClose();
		}

		public override void PlayBossDieDirection()
		{
			// Picks the ending presentation and records the result summary. For the side that
			// lost, a zero obelisk HP ratio plays the obelisk break; otherwise no living players
			// plays the player kill; otherwise the judgement compares both sides. A win by break
			// or by kill counts as perfect.
			BattleHeader.BattleStatus.ForceClose();
			BattleHeader.SetMenuActive(false);
			bool IsPefect = false;
			if (m_stageResult == eSTAGERESULT.WIN)
			{
				// ボス撃破音に変更
				G.audioManager.StopBGM();
				G.audioManager.PlaySE(3005, eSOUNDPRIORITY.JINGLE_SE);
				// Example: enemy obelisk at a 0.0 HP ratio gives ObeliskBreakDirection and
				// perfect. Enemy obelisk at 0.4 with no enemy alive gives PlayerKillDirection and
				// perfect. Enemy obelisk at 0.4 with one enemy alive gives the judgement, not
				// perfect.
				if(m_units[GetEnemyObelisk()].Param.LeftHpRatio() <= 0.0f)
				{
					IsPefect = true;
					G.dataloadManager.StartCoroutine(ObeliskBreakDirection(GetEnemyObelisk(), OnEndDirection));
				}
				else
				{
					if(GetEnemyTeam().GetAliveNum() <= 0)
					{
						IsPefect = true;
						G.dataloadManager.StartCoroutine(PlayerKillDirection(OnEndDirection));
					}
					else
					{
						G.dataloadManager.StartCoroutine(JudgementDirection(OnEndDirection));
					}
				}
			}
			else
			{
				if(m_units[GetFriendObelisk()].Param.LeftHpRatio() <= 0.0f)
				{
					G.dataloadManager.StartCoroutine(ObeliskBreakDirection(GetFriendObelisk(), OnEndDirection));
				}
				else
				{
					if(GetMyTeam().GetAliveNum() <= 0)
					{
						G.dataloadManager.StartCoroutine(PlayerKillDirection(OnEndDirection));
					}
					else
					{
						G.dataloadManager.StartCoroutine(JudgementDirection(OnEndDirection));
					}
				}
			}
			// Both obelisk HP ratios and the perfect flag go into the result. arenaResult exists
			// only after ArenaPushBattleEnd has arrived; otherwise a warning is logged and the
			// info is dropped.
			ArenaResultInfo resultInfo = new ArenaResultInfo();
			resultInfo.Set(m_units[GetFriendObelisk()].Param.LeftHpRatio(), m_units[GetEnemyObelisk()].Param.LeftHpRatio(), m_stageResult == eSTAGERESULT.WIN, IsPefect);
			if(arenaResult != null)
			{
				arenaResult.SetInfo(resultInfo);
			}
			else
			{
				TriLogger.LogW("result data none");
			}
		}

		private IEnumerator ClearBattleData()
		{
			// Clean up.
			m_fieldModel.ResetColor();
			// Resets the field for an ending presentation. It cleans every character, drops guard
			// poses, and clears effects, target markers, the no-layout panel, HP gauges and
			// command input. It then closes the header and dims the ground UI. It waits 1 second
			// only when some character left a guard pose; otherwise it ends at once.
			foreach (PlayerController player in m_players.Values)
			{
				foreach (PlayerModel character in player.characters.Values)
				{
					character.AllClean();
				}
			}
			bool IsGuardOut = false;
			// A second pass over the same players runs after cleaning and records whether anyone
			// was still in a guard pose.
			foreach (PlayerController player in m_players.Values)
			{
				foreach (PlayerModel character in player.characters.Values)
				{
					if (character.IsGuardPose())
					{
						character.GuardOut();
						IsGuardOut = true;
					}
				}
			}
			m_effectManager.CleanUp();
			m_spriteEffectManager.CleanUp();
			m_enemies.CleanupTarget();
			// The damage popup group was created under this panel in CreateArenaHierarchie.
			m_uiManager.remove(m_uiids[eUIID.PNL_NONELAYOUT]);
			PlayerHpBuffGauge.CleanUp();
			CommandInput.CleanUp();
			BattleHeader.PlayTween(BattleHeaderComponent.eAnimationType.CLOSE, null);
			groundUIController.SetAlpha(0.5f);
			if(IsGuardOut)
			{
				yield return new WaitForSeconds(1.0f);
			}
			yield break;
		}

		private IEnumerator ObeliskBreakDirection(byte DieObeliskID, System.Action action)
		{
			// Plays the obelisk break ending for whichever side's obelisk broke. Setting BOSS_DEAD
			// makes OnEndDirection continue to the win or lose direction. The perfect panel opens
			// only on a win and is closed after the 5 second hold. A broken friendly obelisk also
			// adds a lead log line.
			m_directionState = eDIRECTIONSTATE.BOSS_DEAD;
			yield return G.dataloadManager.StartCoroutine(ClearBattleData());

			System.UInt16 perfect = 0;
			ArenaPerfectComponent perfectComponent = null;
			if (m_stageResult == eSTAGERESULT.WIN)
			{
				perfect = m_uiManager.addPanel("UI/Battle/Component/Pre_Pnl_Perfect");
				perfectComponent = m_uiManager.getGameObject(perfect).AddComponent<ArenaPerfectComponent>();
				perfectComponent.PlayTween(ArenaPerfectComponent.eAnimationType.OPEN, null);
			}

			// The containment check guards the Dying call when the unit is missing from m_units.
			if (m_units.ContainsKey(DieObeliskID))
			{
				m_units[DieObeliskID].Dying();
			}
			if (GetFriendObelisk() == DieObeliskID)
			{
				// リードログ
				m_LeadLog.Add(new LeadLogArgs(String.ConvertString(75780), null));
			}

			if (m_stageResult == eSTAGERESULT.WIN)
			{
				ArenaCameraChange(eARENACAMERAINDEX.PERFECTBREAK);
			}
			else
			{
				ArenaCameraChange(eARENACAMERAINDEX.LOSE);
			}
			yield return new WaitForSeconds (5.0f);

			// perfectComponent was created under the same win condition above, so it is set here.
			if (m_stageResult == eSTAGERESULT.WIN)
			{
				perfectComponent.PlayTween(ArenaPerfectComponent.eAnimationType.CLOSE, () =>
				{
					m_uiManager.remove(perfect);
				});
			}
			
			if(action != null)
			{
				action();
			}
			yield break;
		}

		private IEnumerator PlayerKillDirection(System.Action action)
		{
			// Plays the all-players-down ending. It shares BOSS_DEAD and the perfect panel
			// handling with ObeliskBreakDirection, but it writes its lead log line on a loss
			// rather than on a friendly obelisk break, and it uses the ALLDIE camera on a win.
			m_directionState = eDIRECTIONSTATE.BOSS_DEAD;
			yield return G.dataloadManager.StartCoroutine(ClearBattleData());

			System.UInt16 perfect = 0;
			ArenaPerfectComponent perfectComponent = null;
			if (m_stageResult == eSTAGERESULT.WIN)
			{
				perfect = m_uiManager.addPanel("UI/Battle/Component/Pre_Pnl_Perfect");
				perfectComponent = m_uiManager.getGameObject(perfect).AddComponent<ArenaPerfectComponent>();
				perfectComponent.PlayTween(ArenaPerfectComponent.eAnimationType.OPEN, null);
			}

			if (m_stageResult == eSTAGERESULT.LOSE)
			{
				// リードログ
				m_LeadLog.Add(new LeadLogArgs(String.ConvertString(75781), null));
			}

			if (m_stageResult == eSTAGERESULT.WIN)
			{
				ArenaCameraChange(eARENACAMERAINDEX.ALLDIE);
			}
			else
			{
				ArenaCameraChange(eARENACAMERAINDEX.LOSE);
			}
			yield return new WaitForSeconds (5.0f);
			if (m_stageResult == eSTAGERESULT.WIN)
			{
				perfectComponent.PlayTween(ArenaPerfectComponent.eAnimationType.CLOSE, () =>
				{
					m_uiManager.remove(perfect);
				});
			}
			if(action != null)
			{
				action();
			}
			yield break;
		}

		private IEnumerator JudgementDirection(System.Action action)
		{
			// Plays the judgement ending, used when neither obelisk broke and both sides still
			// have players. Both teams move to interval 4, and the panel gets each side's obelisk
			// HP ratio and alive count. Three tween groups then play in turn, with pauses of 0.5,
			// 0.5 and 1.0 seconds, before the panel is removed and action runs.
			m_directionState = eDIRECTIONSTATE.BOSS_DEAD;
			yield return G.dataloadManager.StartCoroutine(ClearBattleData());

			GetMyTeam().SetPosition(m_arenaIntervalGroup, 4, true);
			GetEnemyTeam().SetPosition(m_arenaIntervalGroup, 4, false);

			System.UInt16 judgement = 0;
			ArenaJudgementComponent judgementComponent = null;
			judgement = m_uiManager.addPanel("UI/Battle/Component/Pre_Pnl_Judgement");
			// A zero handle means addPanel produced nothing. The coroutine then ends without
			// invoking action.
			if(judgement == 0) yield break;

			judgementComponent = m_uiManager.getGameObject(judgement).AddComponent<ArenaJudgementComponent>();
			if(judgementComponent == null) yield break;

			judgementComponent.SetJudgementInfo(ArenaJudgementComponent.eTeam.FRIEND, m_units[GetFriendObelisk()].Param.LeftHpRatio(), GetMyTeam().GetAliveNum());
			judgementComponent.SetJudgementInfo(ArenaJudgementComponent.eTeam.ENEMY, m_units[GetEnemyObelisk()].Param.LeftHpRatio(), GetEnemyTeam().GetAliveNum());

			ArenaCameraChange(eARENACAMERAINDEX.JUDGMENT);

			// Each tween group is awaited by polling this flag once per frame. The tween's
			// completion callback sets the flag, and it is cleared before the next group starts.
			bool IsTweenEnd = false;
			judgementComponent.PlayTweens(ArenaJudgementComponent.eAnimationType.OPEN, () =>
			{
				IsTweenEnd = true;
			});
			while(!IsTweenEnd)
				yield return null;
			
			yield return new WaitForSeconds(0.5f);

			IsTweenEnd = false;
			judgementComponent.PlayTweens(ArenaJudgementComponent.eAnimationType.GAUGEIN, () =>
			{
				IsTweenEnd = true;
			});
			while(!IsTweenEnd)
				yield return null;

			yield return new WaitForSeconds(0.5f);

			IsTweenEnd = false;
			judgementComponent.PlayTweens(ArenaJudgementComponent.eAnimationType.KILLIN, () =>
			{
				IsTweenEnd = true;
			});

			while(!IsTweenEnd)
				yield return null;
			
			yield return new WaitForSeconds(1.0f);
			m_uiManager.remove(judgement);

			if(action != null)
			{
				action();
			}

			yield break;
		}

		private void SetWinLose()
		{
			// Prepares the field for the win and lose scenes. Both obelisks, every enemy character
			// and the ground UI are hidden, the enemy name plates are destroyed, and my team moves
			// to interval 2.
			m_units[GetFriendObelisk()].Hide();
			m_units[GetEnemyObelisk()].Hide();
			foreach(PlayerController player in GetEnemyTeam().Members.Values)
			{
				foreach(PlayerModel character in player.characters.Values)
				{
					character.Hide();
				}
			}
			groundUIController.SetActive(false);
			foreach(UserNamePlate component in UserNamePlates[enemyTeam].Values)
			{
				component.Destroy();
			}
			GetMyTeam().SetPosition(m_arenaIntervalGroup, 2, true);
		}

		public override IEnumerator WinDirection(System.Action action)
		{
			// Holds the win scene for 6 seconds under the win camera and panel, with my characters
			// set to idle and fighting. The panel is removed before action runs.
			m_directionState = eDIRECTIONSTATE.WIN;
			foreach (PlayerController player in GetMyTeam().Members.Values)
			{
				foreach (PlayerModel character in player.characters.Values)
				{
					character.SetIdleMotion(eUNITMOTION.IDLE);
					character.Fighting();
				}
			}

			ArenaCameraChange(eARENACAMERAINDEX.WIN);

			System.UInt16 ui = m_uiManager.addPanel("UI/Battle/Component/Pre_Pnl_arenaWin");
			var component = m_uiManager.getGameObject(ui).AddComponent<ArenaWinLoseComponent>();
			component.PlayTween(null);

			yield return new WaitForSeconds(6.0f);
			m_uiManager.remove(ui);

			if(action != null)
			{
				action();
			}
			yield break;
		}

		public IEnumerator LoseDirection(System.Action action)
		{
			// The lose scene also sets the WIN direction state, so its callback reaches the same
			// final step in OnEndDirection as a win. My characters play the DIE motion, and the
			// lose panel is held for 3 seconds.
			m_directionState = eDIRECTIONSTATE.WIN;
            SetWinLose();
			foreach (PlayerController player in GetMyTeam().Members.Values)
			{
				foreach (PlayerModel character in player.characters.Values)
				{
					character.m_motion.Play(eUNITMOTION.DIE, 0.25f);
				}
			}
			ArenaCameraChange(eARENACAMERAINDEX.LOSE);

			System.UInt16 ui = m_uiManager.addPanel("UI/Battle/Component/Pre_Pnl_arenaLose");
			var component = m_uiManager.getGameObject(ui).AddComponent<ArenaWinLoseComponent>();
			component.PlayTween(null);

			yield return new WaitForSeconds(3.0f);
			m_uiManager.remove(ui);

			if(action != null)
			{
				action();
			}
			yield break;
		}

		public IEnumerator EntryDirection(System.Action action)
		{
			// Opening presentation on the first turn, started from StartPlaying. The friendly
			// obelisk is hidden and the header closed here; both come back in the
			// WipeCloseDirection callback. Timeline: fade in, wait 1.5 s, my team walks its entry
			// path, wait 3 s, both teams snap to their arena positions and the enemy obelisk
			// starts, wait 2 s, then action.
			m_directionState = eDIRECTIONSTATE.BOSS_SPAWN;

			m_units[GetFriendObelisk()].Hide();
			GetMyTeam().SetPosition(m_arenaIntervalGroup, 3, true);
			BattleHeader.PlayTween(BattleHeaderComponent.eAnimationType.CLOSE, null);

			ArenaCameraChange(eARENACAMERAINDEX.SPAWN);
			LoadTaskManager.FadeIn();

			yield return new WaitForSeconds(1.5f);

			GetMyTeam().PlayPathArenaEntryPosition(m_arenaIntervalGroup, true);
			yield return new WaitForSeconds(3.0f);
			GetMyTeam().UpdateArenaPosition(m_arenaIntervalGroup, true);
			GetEnemyTeam().UpdateArenaPosition(m_arenaIntervalGroup, false);
			m_units[GetEnemyObelisk()].BattleStart();
			yield return new WaitForSeconds(2.0f);

			if(action != null)
			{
				action();
			}
			yield break;
		}

		public override IEnumerator WipeCloseDirection(System.Action action)
		{
			// Covers the field with the wipe panel and plays its tween0; the completion callback
			// reopens the header and shows the friendly obelisk. The panel and WipeObjectList stay
			// alive because WipeOpenDirection plays tween1 on the same list and removes the panel,
			// so close must run before open.
			m_directionState = eDIRECTIONSTATE.BOSS_SPAWN_WIPE_CLOSE;
			PnlWipe = m_uiManager.addPanel("UI/Battle/Component/pre_Pnl_battleWipe_00");
			if (PnlWipe == 0)
			{
				Debug.Log("pre_Pnl_battleWipe_00 resource none");
				yield return null;
			}
			WipeObjectList = m_uiManager.getTransform(PnlWipe).GetComponent<Art_GameObjectList>();
			if (WipeObjectList == null)
			{
				Debug.Log("pre_Pnl_battleWipe_00 GameObjectList none");
				yield return null;
			}
			bool IsWipeEnd = false;
			WipeObjectList.FindByName("tween0").GetComponent<Art_UIPlayTweens>().Play(() =>
			{
				BattleHeader.PlayTween(BattleHeaderComponent.eAnimationType.OPEN, null);
				m_units[GetFriendObelisk()].Show();
				IsWipeEnd = true;
			});
			// Polls at each frame end until the tween callback sets the flag, then waits another
			// 0.5 s before continuing.
			while (!IsWipeEnd)
				yield return new WaitForEndOfFrame();
			
			yield return new WaitForSeconds(0.5f);

			if(action != null)
			{
				action();
			}
			yield break;
		}

		public override IEnumerator WipeOpenDirection(System.Action action)
		{
			// Second half of the wipe. tween1 reveals the field, and its callback removes the
			// panel and clears WipeObjectList, so a later close starts from a new panel.
			m_directionState = eDIRECTIONSTATE.BOSS_SPAWN_WIPE_OPEN;
			if (WipeObjectList == null)
			{
				Debug.Log("pre_Pnl_battleWipe_00 GameObjectList none");
				yield return null;
			}
			bool IsWipeEnd = false;
			WipeObjectList.FindByName("tween1").GetComponent<Art_UIPlayTweens>().Play(() =>
			{
				m_uiManager.remove(PnlWipe);
				WipeObjectList = null;
				IsWipeEnd = true;
			});
			while (!IsWipeEnd)
				yield return new WaitForEndOfFrame();
			
			yield return new WaitForSeconds(0.5f);

			if(action != null)
			{
				action();
			}
			yield break;
		}

		/**	ロード **/
		//　<summary> ステージロード </summary>
		protected override void LoadStageData()
		{
			// Called repeatedly while loading; each call handles only the current m_loadState.
			// Order: data, server connect, join request, hierarchy, field, obelisk spawn, obelisk
			// model wait, enemy model wait, players, UI. States with no case here, such as waiting
			// for the connect or join response, are advanced by HandleNetworkEvent and
			// DelivaryProtocol.
			switch (m_loadState)
			{
			case eSTAGELOADSTATE.WAITING_LOAD_DATA:
				CheckDataReady();
				break;
			case eSTAGELOADSTATE.WAITING_REQUEST_SERVER_CONNECT:
				CheckServerConnect();
				break;
			case eSTAGELOADSTATE.WAITING_REQUEST_JOIN_ROOM:
				CheckRequestJoinRoom();
				break;
			case eSTAGELOADSTATE.WAITING_LOAD_HIERARCHIE:
				// Hierarchy creation finishes in one call, so camera animations are attached in
				// the same tick, under the camera group root it has just registered.
				CreateArenaHierarchie();
				LoadCameraAnimations(arenaData.boss_camera);
				break;
			case eSTAGELOADSTATE.WAITING_LOAD_FIELD:
				CheckFieldReady(arenaData.boss_model_id);
				ArenaCameraChange(eARENACAMERAINDEX.DEFAULT);
				break;
			case eSTAGELOADSTATE.WAITING_LOAD_ENEMY:
				// 敵モデルに必要なプレハブ準備
				foreach(TeamInfo team in Teams.Values)
				{
					// One obelisk per team is spawned in the BOSS lane. The state moves on
					// immediately, and CheckObeliskReady polls until every spawned enemy model has
					// arrived.
					SpawnObelisk(eLANETYPE.BOSS, team.Obelisk.NpcID);
				}
				m_loadState = eSTAGELOADSTATE.WAITING_LOAD_ENEMY_MODEL_LOAD;
				break;
			case eSTAGELOADSTATE.WAITING_LOAD_ENEMY_MODEL_LOAD:
				CheckObeliskReady();
				break;
			case eSTAGELOADSTATE.WAITING_LOAD_ENEMY_MODEL:
				CheckEnemyModelReady();
				break;
			case eSTAGELOADSTATE.WAITING_LOAD_PLAYER:
				// プレイヤーモデルに必要なプレハブ準備
				CreateCharacters();
				// CreateCharactersの方でステートを変えています
				break;
			case eSTAGELOADSTATE.WAITING_LOAD_UI:
				// Once the UI exists, each obelisk's starting info is pushed to the header and its
				// layers are set. CreateArenaUI has already marked the load complete.
				CreateArenaUI();
				foreach(TeamInfo team in Teams.Values)
				{
					UpdateObeliskInfo(team.Obelisk, team.Obelisk.Param);
					m_units[team.Obelisk.NpcID].SetLayerForArena(ChangeLayer.eLAYER.CUTIN, ChangeLayer.eLAYER.ENEMY);
				}
				break;
			}
		}


		private void CheckDataReady()
		{
			// LoadFiles as written always returns true, so this step moves on to the server
			// connect unless LoadFiles throws.
			if(m_loadState != eSTAGELOADSTATE.WAITING_LOAD_DATA)
				return;
			if(!LoadFiles())
			{
				m_loadState = eSTAGELOADSTATE.LOAD_ERROR;
				return;
			}
			m_loadState = eSTAGELOADSTATE.WAITING_REQUEST_SERVER_CONNECT;
		}

		//　<summary> ステージロード </summary>
		private bool LoadFiles()
		{
			// Loads the npc and tier tables for the arena stage and copies colour, shake, mask,
			// target offset and arc height data from the ArtParams scene object. Example: for a
			// stage string S, the npc table is read from "Arena/S/ntS". CreateArenaHierarchie
			// reads the target offsets copied here, so this step must come first. The scene must
			// contain a GameObject named ArtParams that carries Art_GParams.
			m_dbNpcTable = Npc.LoadFromCsv("Arena/" + NyIDParser.StageStringFromID(arenaData.boss_stage_id) + "/nt" + NyIDParser.StageStringFromID(arenaData.boss_stage_id));
			m_tierTableParamHolder = new ParamHolder<byte>();
			m_tierTableParamHolder.LoadFromCSV("Data/", "Arena/" + NyIDParser.StageStringFromID(arenaData.boss_stage_id) + "/tt" + NyIDParser.StageStringFromID(arenaData.boss_stage_id), 0);
			LoadArenaCameraGroup(arenaData.boss_camera);

			Art_GParams gParams = GameObject.Find("ArtParams").GetComponent<Art_GParams>();
			m_colorData = gParams.OtherColor;
			m_chatColorData = gParams.ChatColor;
			m_charnameColorData = gParams.CharacterNameColor;
			m_backGroundColorData = gParams.BackGroundColor;
			m_shakeData = gParams.ShakeInfo;
			m_maskData = gParams.CharacterMask;
			m_enemyMaskData = gParams.EnemyMask;
			myTeamTargetStartPos = gParams.ArenaCameraOffset_targetBlue;
			enemyTeamTargetStartPos = gParams.ArenaCameraOffset_targetRed;
			myTeamTargetArcHeight = gParams.ArenaArcHeightBlue;
			enemyTeamTargetArcHeight = gParams.ArenaArcHeightRed;

			return true;
		}
		public void LoadArenaCameraGroup(ushort cameraGroupId) {
			// The interval group is looked up through the id stored on the camera group, so the
			// camera group must load first. m_arenaIntervalGroup supplies every team and obelisk
			// position used later.
			m_cameraInfoStages = PrefabLoader.loadArenaCameraGroup(cameraGroupId);
			m_arenaIntervalGroup = PrefabLoader.loadArenaIntervalGroup(m_cameraInfoStages.arenaIntervalGroupId);
		}

		private void CreateArenaHierarchie()
		{
			// Builds the world objects once. Missing roots are created, or taken from the main
			// camera group; a null camera group fails the load. Then, for every lane from CENTER
			// through BOSS (this relies on that enum order), a player root and a rotated enemy
			// root are made, each with a name-plate parent and a target node. Only the CENTER,
			// LEFT and RIGHT nodes get offsets; the others stay at the local origin.
			if(m_loadState != eSTAGELOADSTATE.WAITING_LOAD_HIERARCHIE)
				return;
			if(!m_objs.ContainsKey(eGOBJID.WORLD_ROOT))
			{
				m_objs.Add(eGOBJID.WORLD_ROOT, new GameObject("WorldRoot"));
			}
			if(!m_objs.ContainsKey(eGOBJID.CAMERA_GROUP_ROOT))
			{
				m_objs.Add(eGOBJID.CAMERA_GROUP_ROOT, GameMainObject.GetInstance().MainCameraGroup);
				if(m_objs[eGOBJID.CAMERA_GROUP_ROOT] == null)
				{
					m_loadState = eSTAGELOADSTATE.LOAD_ERROR;
					return;
				}
				// The camera group and interval group are reparented only when the camera root is
				// first registered.
				if(m_cameraInfoStages != null)
				{
					m_cameraInfoStages.gameObject.transform.parent = m_objs[eGOBJID.CAMERA_GROUP_ROOT].transform;
					m_arenaIntervalGroup.gameObject.transform.parent = m_objs[eGOBJID.CAMERA_GROUP_ROOT].transform;
				}
			}
			for (eLANETYPE lane = eLANETYPE.CENTER; lane <= eLANETYPE.BOSS; lane++)
			{
				var laneGroup = new GameObject("PlayerGroupRoot" + lane);
				laneGroup.transform.parent = m_objs[eGOBJID.WORLD_ROOT].transform;
				var laneUserNameRoot = new GameObject("PlayerUserNameRoot");
				laneUserNameRoot.transform.parent = laneGroup.transform;
				var laneTargetNode = new GameObject("PlayerTargetNode");
				laneTargetNode.transform.parent = laneGroup.transform;
				switch(lane)
				{
					case eLANETYPE.CENTER:
						laneTargetNode.transform.localPosition = myTeamTargetStartPos.center;
						break;
					case eLANETYPE.LEFT:
						laneTargetNode.transform.localPosition = myTeamTargetStartPos.left;
						break;
					case eLANETYPE.RIGHT:
						laneTargetNode.transform.localPosition = myTeamTargetStartPos.right;
						break;
				}
				// Add throws on a duplicate lane, so this method must run only once per task
				// instance.
				PlayerRoots.Add(lane, laneGroup);
				PlayerUserNameRoots.Add(lane, laneUserNameRoot);
				PlayerTargetNodes.Add(lane, laneTargetNode);
			}
			m_objs.Add(eGOBJID.ENEMY_GROUP_ROOT, new GameObject("EnemyGroupRoot"));
			m_objs[eGOBJID.ENEMY_GROUP_ROOT].transform.parent = m_objs[eGOBJID.WORLD_ROOT].transform;
			for (eLANETYPE lane = eLANETYPE.CENTER; lane <= eLANETYPE.BOSS; lane++)
			{
				var laneGroup = new GameObject("EnemyGroupRoot" + lane);
				laneGroup.transform.parent = m_objs[eGOBJID.WORLD_ROOT].transform;
				// Enemy lane roots are turned 180 degrees about Y, so units placed under them face
				// the opposite way from the player side. Their target-node offsets are therefore
				// in the rotated frame.
				laneGroup.transform.eulerAngles = new Vector3(0, 180, 0);
				var laneUserNameRoot = new GameObject("EnemyUserNameRoot");
				laneUserNameRoot.transform.parent = laneGroup.transform;
				var laneTargetNode = new GameObject("EnemyTargetNode");
				laneTargetNode.transform.parent = laneGroup.transform;
				switch(lane)
				{
					case eLANETYPE.CENTER:
						laneTargetNode.transform.localPosition = enemyTeamTargetStartPos.center;
						break;
					case eLANETYPE.LEFT:
						laneTargetNode.transform.localPosition = enemyTeamTargetStartPos.left;
						break;
					case eLANETYPE.RIGHT:
						laneTargetNode.transform.localPosition = enemyTeamTargetStartPos.right;
						break;
				}
				EnemyRoots.Add(lane, laneGroup);
				EnemyUserNameRoots.Add(lane, laneUserNameRoot);
				EnemyTargetNodes.Add(lane, laneTargetNode);
			}
			// The no-layout panel is created here, with the damage popup group under it. m_trans
			// GRP_DAMAGES is the parent that every Play*Score popup uses.
			m_uiids.Add((eUIID)((byte)eUIID.PNL_NONELAYOUT), m_uiManager.addPanel(UI.BATTLE.PNL_NONELAYOUT.PANEL));
			m_uiids.Add((eUIID)((byte)eUIID.GRP_DAMAGES), m_uiManager.addEmptyGroup(UI.BATTLE.PNL_NONELAYOUT.GRP_DAMAGES, m_uiManager.getTransform(m_uiids[eUIID.PNL_NONELAYOUT])));
			m_trans[(eTRANSID)((byte)eTRANSID.GRP_DAMAGES)] = m_uiManager.getTransform(m_uiids[eUIID.GRP_DAMAGES]);
			HeaderFooterTask.SetTask(new HeaderFooterTask.HeaderFooterSetting(this, false, false));
			m_effectManager = new EffectManager(m_objs[eGOBJID.WORLD_ROOT].transform);
			groundUIController = new ArenaGroundUIController();
			groundUIController.Initialize(m_objs[eGOBJID.WORLD_ROOT].transform);
			m_loadState = eSTAGELOADSTATE.WAITING_LOAD_FIELD;
		}

		private void CheckObeliskReady()
		{
			// The obelisk model check is retried on every tick until CreateObelisk succeeds, and
			// only then does loading move to the enemy model step.
			if(m_loadState != eSTAGELOADSTATE.WAITING_LOAD_ENEMY_MODEL_LOAD)
				return;
			if(!CreateObelisk())
				return;
			
			m_loadState = eSTAGELOADSTATE.WAITING_LOAD_ENEMY_MODEL;
		}

		/** オベリスク **/
		private bool CreateObelisk()
		{
			// Places boss-type enemy units once their models are ready. Null slots are skipped.
			// Any other unit not in WAITING makes the method return false, and CheckObeliskReady
			// retries on a later tick.
			foreach(UnitModel enemy in m_enemyUnits)
			{
				if(enemy == null)
				{
					continue;
				}
				if(enemy.State == eUNITSTATE.WAITING)
				{
					if(enemy.Param.NpcType == eNPCTYPE.BOSS)
					{
						// The Exists check keeps retries from placing a unit twice: units added on
						// an earlier tick are not reparented again.
						if(!m_enemyGroupList.Exists((tmp) => { return tmp.LocalNpcID == enemy.LocalNpcID; }))
						{
							m_enemyGroupList.Add(enemy);
							// The unit whose id is my team's obelisk goes under my BOSS lane root,
							// and any other boss goes under the enemy BOSS root. Both use interval
							// 0.
							if(Teams[myTeam].Obelisk.NpcID == enemy.LocalNpcID)
							{
								enemy.UnitObject.transform.parent = PlayerRoots[eLANETYPE.BOSS].transform;
							}
							else
							{
								enemy.UnitObject.transform.parent = EnemyRoots[eLANETYPE.BOSS].transform;
							}
							// obelisk has four components: x, y and z become the local position,
							// and w is used as the yaw in degrees. Example: (0, 0, 4, 180) places
							// the obelisk 4 units along local Z, turned half round.
							enemy.UnitObject.transform.localPosition	= m_arenaIntervalGroup.intervals[0].obelisk;
							enemy.UnitObject.transform.localRotation	= Quaternion.Euler(new Vector3(0, m_arenaIntervalGroup.intervals[0].obelisk.w, 0));
						}
					}
				}
				else
				{
					// 来てないモデルがあるので失敗
					return false;
				}
			}
			return true;
		}
		
		/** ステージ情報取得 **/
		private void CheckServerConnect()
		{
			// Opens the connection with the address, port and lane from the stage args. A false
			// return fails the load. Success only moves to WAITING_RESPONSE_SERVER_CONNECT; the
			// GlobalMessage_Connected event in HandleNetworkEvent is what advances to the join
			// request.
			if(m_loadState != eSTAGELOADSTATE.WAITING_REQUEST_SERVER_CONNECT)
				return;
			m_serverInfo = new ServerInfo(m_args.m_ipaddress, m_args.m_port, m_args.m_lane);
			//　<summary> 決められたポートにアクセスする </summary>
			if(!m_pear.Conenct(m_serverInfo.m_ipaddress, m_serverInfo.m_port, m_serverInfo.m_timeout))
			{
				TriLogger.Log("connect error");
				m_loadState = eSTAGELOADSTATE.LOAD_ERROR;
				return;
			}
			m_loadState = eSTAGELOADSTATE.WAITING_RESPONSE_SERVER_CONNECT;
		}
		
		/** ユーザー情報取得 **/
		private void CheckRequestJoinRoom()
		{
			// Sends either a rejoin, when the args say the battle is already in progress, or a
			// join; both carry the local friend code and arena group id. It then waits in
			// WAITING_RESPONSE_JOIN_ROOM, and DelivaryProtocol handles either response and moves
			// on to the hierarchy step. If m_pear.IsSend is false, the load fails.
			if(m_loadState != eSTAGELOADSTATE.WAITING_REQUEST_JOIN_ROOM)
				return;
			if(!m_pear.IsSend)
			{
				TriLogger.Log("connection error");
				m_loadState = eSTAGELOADSTATE.LOAD_ERROR;
				return;
			}

            TriLogger.Log("request:" + m_args.m_arenaGroupId);

            if(m_args.m_isBattleProgress)
            {
                ProtocolArenaRequestRejoinRoom rejoinRequest = new ProtocolArenaRequestRejoinRoom();
                rejoinRequest.friendCode = G.UserInfo.FriendCode;
                rejoinRequest.groupId = (uint)m_args.m_arenaGroupId;
                m_pear.Send(rejoinRequest);
            }
            else
            {
                ProtocolArenaRequestJoinRoom joinRoomRequest = new ProtocolArenaRequestJoinRoom();
                joinRoomRequest.friendCode = G.UserInfo.FriendCode;
                joinRoomRequest.groupId = (uint)m_args.m_arenaGroupId;
                m_pear.Send(joinRoomRequest);
            }

            m_loadState = eSTAGELOADSTATE.WAITING_RESPONSE_JOIN_ROOM;
		}

		private void CreateCharacters()
		{
			if(m_loadState != eSTAGELOADSTATE.WAITING_LOAD_PLAYER)
			{
				return;
			}
			// Waits until every team reports its arena characters ready. Until then it returns
			// without a state change, so the next tick retries.
			foreach(TeamInfo team in Teams.Values)
			{
				if(!team.IsStandbyArenaCharacters())
				{
					// キャラ情報が取れてない
					return;
				}
			}
			foreach(var team in Teams)
			{
				// Each team is placed under its own side's lane and name-plate roots; the last
				// argument and the choice of root dictionaries use the same my-team test. The
				// returned name plates are stored by team.
				var usernames = team.Value.SetArenaPosition(team.Key != myTeam ? EnemyRoots : PlayerRoots, team.Key != myTeam ? EnemyUserNameRoots : PlayerUserNameRoots, m_arenaIntervalGroup, team.Key == myTeam);
				UserNamePlates.Add(team.Key, usernames);
			}
			m_loadState = eSTAGELOADSTATE.WAITING_LOAD_UI;
		}

		private void CreateArenaUI()
		{
			// Builds every in-battle controller and panel, then marks the load complete. The
			// boss-wait panel is created hidden; SetWaiting shows it.
			m_uiids.Add((eUIID)((byte)eUIID.PNL_BOSSWAIT), m_uiManager.addPanel(UI.BATTLE.PNL_STARTBOSSWAIT.PANEL));
			m_uiManager.setActive(m_uiids[eUIID.PNL_BOSSWAIT], false);
			// ドロップ演出
			m_regionBreakDropController	= new Controller.RegionBreakDropController();
			m_faintBallController		= new FaintBallController();
			m_LeadLog					= new LANRIVEX.Controller.LeadLogController();
			// 上画面UI
			BattleHeader				= new BattleHeaderController();	
			BattleHeader.Initialize(m_CurrentTurnInfo.m_CurrentTurn, LimitTurn, 0, 0, 0);
			BattleHeader.SetBattleHeader(BattleHeaderComponent.eHeaderType.PVP);
			// 下画面UI
			BattleFooter				= new BattleFooterController();
			BattleFooter.Initialize(3);
			BattleFooter.AutoDisable();
			ArenaObeliskHpBuff			= new ArenaObeliskHpBuffController();
			ArenaObeliskHpBuff.Initialize();
		
			// Every player on both teams starts with a cost of 3, alongside the footer initialized
			// with 3 above.
			foreach(TeamInfo team in Teams.Values)
			{
				foreach(PlayerController player in team.Members.Values)
				{
					player.NowCost = 3;
				}
			}
			PlayerHpBuffGauge = new PlayerHpBuffGaugeController();
			// My teammates' UI lanes are initialized from the local player's own lane, and every
			// enemy player from CENTER. HP gauges are registered per team.
			foreach(eTEAM team in Teams.Keys)
			{
				foreach(PlayerController player in Teams[team].Members.Values)
				{
					if(myTeam == team)
						player.InitializeUILane(Teams[myTeam].Mine.userinfo.lane);
					else
						player.InitializeUILane(eLANETYPE.CENTER);
				}
				PlayerHpBuffGauge.Initialize(Teams[team].Members);
			}
			// 上画面UI
			BattleHeader.AddBattleStatus(GetMyTeam().Members);
			BattleHeader.BattleStatus.AddEnemyStatus(GetEnemyTeam().Members);
			// ドロップ演出
			ArenaFaintBallController	= new Dictionary<byte, FaintBallController>();
			foreach(TeamInfo team in Teams.Values)
			{
				var tmp = new FaintBallController();
				tmp.MakeFaintBalls();
				ArenaFaintBallController.Add(team.Obelisk.NpcID, tmp);
			}

			// The cut-in panel and its component back StartCutin and EndCutin, so cut-ins cannot
			// run before this point.
			PnlCutin = m_uiManager.addPanel("UI/Battle/Component/Pre_Pnl_comboCharacter");
			Transform trans = m_uiManager.getTransform(PnlCutin);
			component = trans.gameObject.AddComponent<BattleCutinComponent>();
			// 選択用マーカー
			m_enemies.CreateTargetSelect(OnChangeTarget);

			// My target lines end at the per-lane target nodes; enemy lines use the enemy lane
			// roots.
			TargetLine.AddTargetLine(PlayerTargetNodes);
			TargetLine.AddEnemyTargetLine(EnemyRoots);

			CommandInput = new CommandInputController();
			CommandInput.Initialize(Teams[myTeam].Mine, OnPushCommand, OnPushCommandDecided);
			CommandInput.ResetExchange();
            CommandInput.SetExchangeFront(GetMyTeam().GetMyFrontClassCode());
            ArenaEnemyCommandSelect = new ArenaEnemyCommandSelectController();
            ArenaEnemyCommandSelect.Initialize();
            arenaSubCamera = new ArenaSubCameraController();
			arenaSubCamera.Initialize(m_objs[eGOBJID.WORLD_ROOT].transform);
			ArenaSurvive = new ArenaSurviveController();
			ArenaSurvive.Initialize();

			// Ground markers are placed only for the local player's characters, keyed by class
			// code, and they start hidden.
			foreach (var unit in GetMyPlayerController().characters.Values)
			{
				groundUIController.SetPosition(unit.Param.ClassCode, unit.UnitObject);
			}
			groundUIController.SetActiveParty(false);

			// #050(PvP) 中でチャット通信するか
			m_raidBattleChat = new RaidBattleChatController();
			m_raidBattleChat.Initialize();

			// A chat connection is requested only when the stage args ask for it. The battle-chat
			// settings below are sent to ChatTask either way.
			if(m_args.m_isTryChatConnect)
			{
				// チャット通信入場
				G.taskScheduler.SendMessage( TaskType.ChatTask, ChatTask.MessageID_ChatConnect, null);
			}

			// チャットウィンドウの更新要求
			G.taskScheduler.SendMessage(TaskType.ChatTask, ChatTask.MessageID_SetBattleChatMode, null);
			G.taskScheduler.PostMessage(TaskType.ChatTask, ChatTask.MessageID_ChangeChatTab, eCHAT_MESSAGE_TYPE.BATTLE);
			// 入退場演出中のイベント処理はここで待たなければいけません
			G.taskScheduler.SendMessage(TaskType.ChatTask, ChatTask.MessageID_SetActiveChat, true);
			// プリセットボタン通知
			G.taskScheduler.SendMessage(TaskType.ChatTask, ChatTask.MessageID_ChangePresetChatMode, ePRESETTYPE.PVP);

			// From here on, HandleMessageEvent and the ArenaPushChat handler accept messages.
			m_loadState = eSTAGELOADSTATE.LOAD_COMPLETE;
		}

		/** ステージ情報取得 **/
		private void ReadJoinProtocol(ProtocolTeam teamA, ProtocolTeam teamB, ProtocolCommandInfo command, ProtocolDamageInfoArena damage)
		{
			// Rebuilds Teams from the two protocol teams and picks the local side by IsMyTeam. If
			// both teams report true, B wins because its check runs second. If neither does,
			// myTeam keeps its previous value, and a NONE value fails the load. The local player's
			// skills then come from the command info, and the starting next-turn info from the
			// damage info.
			Teams = new Dictionary<eTEAM, TeamInfo>();
			Teams.Add(eTEAM.A, new TeamInfo(teamA));
			Teams.Add(eTEAM.B, new TeamInfo(teamB));
			if(Teams[eTEAM.A].IsMyTeam())
			{
				myTeam = eTEAM.A;
				enemyTeam = eTEAM.B;
			}
			if(Teams[eTEAM.B].IsMyTeam())
			{
				myTeam = eTEAM.B;
				enemyTeam = eTEAM.A;
			}
			if(myTeam == eTEAM.NONE)
			{
				m_loadState = eSTAGELOADSTATE.LOAD_ERROR;
				return;
			}
			Teams[myTeam].Mine.setSkills(command);

			// Debug
			TriLogger.Log("--- myTeam:" + myTeam);
			foreach(var key in Teams)
            {
                TriLogger.Log("--- " + key.Key + ":" + key.Value.ToString());
            }
			// ~Debug
			arenaNextTurnInfo = new ArenaNextTurnInfo(damage);
		}
		
		private void ReadResponseJoinRoom(ProtocolArenaResponseJoinRoom protocol)
		{
			// Join and rejoin responses carry the same four parts, so both go through
			// ReadJoinProtocol.
			ReadJoinProtocol(protocol.teamA, protocol.teamB, protocol.commandInfo, protocol.damageInfo);
		}

		private void ReadResponseRejoinRoom(ProtocolArenaResponseRejoinRoom protocol)
		{
			ReadJoinProtocol(protocol.teamA, protocol.teamB, protocol.commandInfo, protocol.damageInfo);
		}

		private bool IsFormationPrivaVanCombo(byte Obelisk, ProtocolTeamTurnEnd info)
		{
			// True only when the given obelisk is fainted and all three lanes' skills share SLASH,
			// SPEAR or SMASH. Example: a fainted obelisk with SPEAR in center, left and right
			// gives true. SPEAR, SPEAR, SLASH gives false. Any mix gives false when the obelisk is
			// not fainted.
			if(m_units[Obelisk].IsFaint())
			{
				var center = new Skill(info.targetAndSkills.center.skill.masterSkillId);
				var left = new Skill(info.targetAndSkills.left.skill.masterSkillId);
				var right = new Skill(info.targetAndSkills.right.skill.masterSkillId);
				if((center.SameMark == eMARKCATEGORY.SLASH && left.SameMark == eMARKCATEGORY.SLASH && right.SameMark == eMARKCATEGORY.SLASH) ||
					(center.SameMark == eMARKCATEGORY.SPEAR && left.SameMark == eMARKCATEGORY.SPEAR && right.SameMark == eMARKCATEGORY.SPEAR) ||
					(center.SameMark == eMARKCATEGORY.SMASH && left.SameMark == eMARKCATEGORY.SMASH && right.SameMark == eMARKCATEGORY.SMASH))
				{
					return true;
				}
			}
			return false;
		}

		private void DelivaryProtocol(ushort protocolid, byte[] data)
		{
			// Decodes each server message by protocol id. In-battle pushes are dropped unless
			// m_stageState is PLAYING. Most handlers only store data or raise flags on
			// m_CurrentTurnInfo, for the phase controller and OnLateUpdateEvent to act on.
			// Next-turn, battle-end and first-turn pushes are accepted in any stage state.
			TriLogger.LogW("Received:" + protocolid + "," + data);
			switch (protocolid)
			{
				case (ushort) PID.ArenaResponseJoinRoom:
				{
					var response = new ProtocolArenaResponseJoinRoom(data);
					ReadResponseJoinRoom(response);
					m_CurrentTurnInfo.Initialize(response);
					// m_CurrentTurnInfo is initialised from the response before the error check. A
					// LOAD_ERROR set by ReadJoinProtocol stops the load state from advancing.
					if(m_loadState == eSTAGELOADSTATE.LOAD_ERROR)
					{
						return;
					}
					m_loadState = eSTAGELOADSTATE.WAITING_LOAD_HIERARCHIE;
					break;
				}
				case (ushort) PID.ArenaPushFirstTurnStart:
				{
					var protocol = new ProtocolArenaPushFirstTurnStart(data);
					// The message carries team A and team B. Mapping through myTeam and enemyTeam
					// hands each TeamInfo its own half.
					var protocols = new Dictionary<eTEAM, ProtocolTeamTurnStart>();
					protocols.Add(eTEAM.A, protocol.teamA);
					protocols.Add(eTEAM.B, protocol.teamB);
					Teams[myTeam].UpdateTurnStart(protocols[myTeam]);
					Teams[enemyTeam].UpdateTurnStart(protocols[enemyTeam]);
					// If this push arrives before OnEndDirection has sent the first ready, the
					// task switches to the waiting screen and WAITING_FOR_NEXT_TURN and sets the
					// sent flag, so this branch runs at most once.
					if(m_CurrentTurnInfo.m_IsFirstTurn && !m_CurrentTurnInfo.m_IsSendFirstReady)
					{
						SetWaiting();
						m_stageState = eSTAGESTATE.WAITING_FOR_NEXT_TURN;
						m_CurrentTurnInfo.m_IsSendFirstReady = true;
					}
					// WAITING_PUSH_FIRSTTURN in OnLateUpdateEvent waits for this flag.
					m_CurrentTurnInfo.m_IsPushFirstTurnStartReceive = true;
					break;
				}
				case (ushort) PID.ArenaPushTurnStart:
				{
					if (m_stageState != eSTAGESTATE.PLAYING)
					{
						return;
					}
					var protocol = new ProtocolArenaPushTurnStart(data);
					var protocols = new Dictionary<eTEAM, ProtocolTeamTurnStart>();
					protocols.Add(eTEAM.A, protocol.teamA);
					protocols.Add(eTEAM.B, protocol.teamB);
					Teams[myTeam].UpdateTurnStart(protocols[myTeam]);
					Teams[enemyTeam].UpdateTurnStart(protocols[enemyTeam]);
					m_CurrentTurnInfo.m_IsPushTurnStartReceive = true;
					break;
				}
				case (ushort) PID.ArenaPushReservedTarget:
				{
					if (m_stageState != eSTAGESTATE.PLAYING)
					{
						return;
					}
					var protocol = new ProtocolArenaPushReservedTarget(data);
					// For my teammates, the target marker is moved away from the previous target
					// before setTarget below overwrites it. The target line is drawn only for
					// teammates other than the local player. Enemy reservations always draw an
					// enemy target line.
					if(Teams[myTeam].IsMyTeamMember(protocol.fromLocalNpcId))
					{
						m_enemies.ChangeTarget(GetPlayerController(protocol.fromLocalNpcId).userinfo.uilane, GetPlayerController(protocol.fromLocalNpcId).m_target, protocol.toLocalNpcId);
						if(!GetPlayerController(protocol.fromLocalNpcId).userinfo.isMine)
						{
							TargetLine.SetNode(GetPlayerController(protocol.fromLocalNpcId).userinfo.lane, TargetLineComponent.eObject.END, m_units[protocol.toLocalNpcId].GetNodeTransform(eMODELNODES.BODY).gameObject);
							TargetLine.SetActive(GetPlayerController(protocol.fromLocalNpcId).userinfo.lane, true);
						}
					}
					else
					{
						TargetLine.SetEnemyNode(GetPlayerController(protocol.fromLocalNpcId).userinfo.lane, TargetLineComponent.eObject.END, m_units[protocol.toLocalNpcId].GetNodeTransform(eMODELNODES.BODY).gameObject);
						TargetLine.SetEnemyActive(GetPlayerController(protocol.fromLocalNpcId).userinfo.lane, true);
					}
					GetPlayerController(protocol.fromLocalNpcId).setTarget(protocol.toLocalNpcId);
					break;
				}
				case (ushort) PID.ArenaPushDecidedTarget:
				{
					if (m_stageState != eSTAGESTATE.PLAYING)
					{
						return;
					}
					var protocol = new ProtocolArenaPushDecidedTarget(data);
					if(Teams[myTeam].IsMyTeamMember(protocol.fromLocalNpcId))
					{
						// Only my side shows a fixed target marker; the controller's target is
						// updated for either side.
						m_enemies.FixedTarget(GetPlayerController(protocol.fromLocalNpcId).userinfo.uilane, protocol.toLocalNpcId);
					}
					GetPlayerController(protocol.fromLocalNpcId).setTarget(protocol.toLocalNpcId);
					break;
				}
				case (ushort) PID.ArenaPushReservedCommands:
				{
					if (m_stageState != eSTAGESTATE.PLAYING)
					{
						return;
					}
					var protocol = new ProtocolArenaPushReservedCommands(data);
					foreach(var skill in protocol.commands.characterSkills)
					{
						PlayerController player = GetPlayerController(skill.localNpcId);
						TriLogger.Log("key:" + skill.localNpcId + "," + player.userinfo.uilane + "," + skill.skill.masterSkillId);
						if(Teams[myTeam].IsMyTeamMember(skill.localNpcId))
						{
							// Reserved skills show on my command buttons by UI lane, or open in
							// the enemy command display for the other side.
							CommandInput.ReserveButton(player.userinfo.uilane, new PlayerSkill(skill.skill.masterSkillId, skill.skill.masterItemId, skill.skill.itemLevel, skill.skill.evolutionStage, skill.skill.skillLevel));
						}
						else
						{
                            ArenaEnemyCommandSelect.OpenSkill(player.userinfo.uilane, new PlayerSkill(skill.skill.masterSkillId, skill.skill.masterItemId, skill.skill.itemLevel, skill.skill.evolutionStage, skill.skill.skillLevel));
						}
					}
					break;
				}
				case (ushort) PID.ArenaPushDecidedCommands:
				{
					if (m_stageState != eSTAGESTATE.PLAYING)
					{
						return;
					}
					var protocol = new ProtocolArenaPushDecidedCommands(data);
					foreach(var skill in protocol.commands.characterSkills)
					{
						PlayerController player = GetPlayerController(skill.localNpcId);
						TriLogger.Log("key:" + skill.localNpcId + "," + player.userinfo.uilane + "," + skill.skill.masterSkillId);
						if(Teams[myTeam].IsMyTeamMember(skill.localNpcId))
						{
							CommandInput.DecidedButton(player.userinfo.uilane);
						}
						else
						{
							ArenaEnemyCommandSelect.DecidedSkill(player.userinfo.uilane);
						}
						// Decided skills become each character's m_NowSkill.
						player.characters[skill.localNpcId].m_NowSkill = new PlayerSkill(skill.skill.masterSkillId, skill.skill.masterItemId, skill.skill.itemLevel, skill.skill.evolutionStage, skill.skill.skillLevel);
					}
					break;
				}
				case (ushort) PID.ArenaPushCommandDecided:
				{
					if (m_stageState != eSTAGESTATE.PLAYING)
					{
						return;
					}
					var protocol = new ProtocolArenaPushCommandDecided(data);
					foreach(var skill in protocol.commands.characterSkills)
					{
						PlayerController player = GetPlayerController(skill.localNpcId);
						TriLogger.Log("key:" + skill.localNpcId + "," + player.userinfo.uilane + "," + skill.skill.masterSkillId);
						if(Teams[myTeam].IsMyTeamMember(skill.localNpcId))
						{
							CommandInput.DecidedButton(player.userinfo.uilane);
							// DecidedCommands and EnemyDecidedCommands are recreated each turn in
							// UpdateNextTurnInfo, and Add throws if one npc id is decided twice in
							// a turn. StartCutin walks DecidedCommands, reads m_NowSkill set just
							// below, and uses its count for the one-shot test.
							m_CurrentTurnInfo.DecidedCommands.Add(skill.localNpcId, skill.skill);
						}
						else
						{
							ArenaEnemyCommandSelect.DecidedSkill(player.userinfo.uilane);
							m_CurrentTurnInfo.EnemyDecidedCommands.Add(skill.localNpcId, skill.skill);
						}
						player.characters[skill.localNpcId].m_NowSkill = new PlayerSkill(skill.skill.masterSkillId, skill.skill.masterItemId, skill.skill.itemLevel, skill.skill.evolutionStage, skill.skill.skillLevel);
					}
					// Signals the phase change from command input to cut-in.
					m_CurrentTurnInfo.PhaseTransition = ePHASE_TRANSITION.COMMAND_TO_CUTIN;
					break;
				}
				case (ushort) PID.ArenaPushTurnEnd:
				{
					if (m_stageState != eSTAGESTATE.PLAYING)
					{
						return;
					}
					var protocol = new ProtocolArenaPushTurnEnd(data);
					// Damage info for this turn is kept for CommandExec, GuardExec, ShieldExec and
					// the privavan methods, which read it during playback.
					arenaDamageInfo = new ArenaDamageInfo(protocol.damageInfo, false);
					Dictionary<eTEAM, ProtocolTeamTurnEnd> teamsInfo = new Dictionary<eTEAM, ProtocolTeamTurnEnd>();
					teamsInfo.Add(eTEAM.A, protocol.teamA);
					teamsInfo.Add(eTEAM.B, protocol.teamB);
					// Each lane's final target on both teams is taken from the turn-end record.
					// The bet tables are copied into the turn info, where GetBetInfo and the bet
					// display read them.
					GetPlayerFromLane(eLANETYPE.CENTER).setTarget(teamsInfo[myTeam].targetAndSkills.center.target);
					GetPlayerFromLane(eLANETYPE.LEFT).setTarget(teamsInfo[myTeam].targetAndSkills.left.target);
					GetPlayerFromLane(eLANETYPE.RIGHT).setTarget(teamsInfo[myTeam].targetAndSkills.right.target);
					m_CurrentTurnInfo.CurrentBets = new Dictionary<eLANETYPE, List<eLANETYPE>>(teamsInfo[myTeam].betInfo.bets);
					GetEnemyPlayerFromLane(eLANETYPE.CENTER).setTarget(teamsInfo[enemyTeam].targetAndSkills.center.target);
					GetEnemyPlayerFromLane(eLANETYPE.LEFT).setTarget(teamsInfo[enemyTeam].targetAndSkills.left.target);
					GetEnemyPlayerFromLane(eLANETYPE.RIGHT).setTarget(teamsInfo[enemyTeam].targetAndSkills.right.target);
					m_CurrentTurnInfo.EnemyBets = new Dictionary<eLANETYPE, List<eLANETYPE>>(teamsInfo[enemyTeam].betInfo.bets);
					m_CurrentTurnInfo.IsPrivaVanCombo = new Dictionary<eTEAM, bool>();
					// Each team's privavan is checked against the opposing obelisk's faint state:
					// mine against the enemy obelisk, and theirs against mine.
					m_CurrentTurnInfo.IsPrivaVanCombo.Add(myTeam, IsFormationPrivaVanCombo(GetEnemyObelisk(), teamsInfo[myTeam]));
					m_CurrentTurnInfo.IsPrivaVanCombo.Add(enemyTeam, IsFormationPrivaVanCombo(GetFriendObelisk(), teamsInfo[enemyTeam]));

					// ベット表現
					foreach (List<Command> commands in arenaDamageInfo.arenaCommands.Values)
					{
						foreach (Command command in commands)
						{
							// For each command caster, the bets on that caster's lane are counted
							// on its own side. Example: CurrentBets[LEFT] listing two lanes makes
							// every character of the left player call Bet(2). A zero count shows
							// nothing.
							PlayerController player = GetPlayerController(command.m_casterid);
							int count = 0;
							if(Teams[myTeam].IsMyTeamMember(command.m_casterid))
							{
								count = m_CurrentTurnInfo.CurrentBets[player.userinfo.lane].Count;
							}
							else
							{
								count = m_CurrentTurnInfo.EnemyBets[player.userinfo.lane].Count;
							}
							if(count <= 0)
							{
								continue;
							}
							foreach (PlayerModel player_model in player.characters.Values)
							{
								player_model.Bet((byte) count);
							}
						}
					}
					var faints = new Dictionary<eTEAM, bool>();
					faints.Add(eTEAM.A, protocol.teamA.isFaintOccurred);
					faints.Add(eTEAM.B, protocol.teamB.isFaintOccurred);
					// arenaFaints lists the obelisk ids whose team reported a faint this turn,
					// with my team's first.
					arenaFaints = new List<byte>();
					if(faints[myTeam])
					{
						arenaFaints.Add(Teams[myTeam].Obelisk.NpcID);
					}
					if(faints[enemyTeam])
					{
						arenaFaints.Add(Teams[enemyTeam].Obelisk.NpcID);
					}
					m_CurrentTurnInfo.m_IsPushTurnEndReceive = true;
					break;
				}
				case (ushort) PID.ArenaPushNextTurn:
				{
					var protocol = new ProtocolArenaPushNextTurn(data);
					// Stored for UpdateNextTurnInfo. WAITING_FOR_NEXT_TURN in OnLateUpdateEvent
					// waits for this flag.
					arenaNextTurnInfo = new ArenaNextTurnInfo(protocol);
					m_CurrentTurnInfo.m_IsPushNextTurnReceive = true;
					break;
				}
				case (ushort) PID.ArenaPushBattleEnd:
				{
					// Records the outcome, registers the mission notifications and builds
					// arenaResult from my half and the enemy's half. m_IsPushGameEndReceive then
					// stops later command-select, give-up and room-deleted handling, and it lets
					// the WAITING_FOR_NEXT_TURN branch of OnLateUpdateEvent open the result
					// dialog.
					ProtocolArenaPushBattleEnd protocol = new ProtocolArenaPushBattleEnd(data);
					if(protocol.win)
					{
						m_stageResult = eSTAGERESULT.WIN;
					}
					else
					{
						m_stageResult = eSTAGERESULT.LOSE;
					}
					ArenaResultResponse arenaResultResponse = protocol.Response;
					Dictionary<eTEAM, ProtocolTeamBattleEnd> info = new Dictionary<eTEAM, ProtocolTeamBattleEnd>();
					info.Add(eTEAM.A, protocol.teamA);
					info.Add(eTEAM.B, protocol.teamB);
					G.UserInfo.AddMissionClearedIds(arenaResultResponse.Notifications);
					arenaResult = new ArenaResultData(arenaResultResponse.Value, info[myTeam], info[enemyTeam]);
					m_IsPushGameEndReceive = true;
					break;
				}
				case (ushort) PID.ArenaResponseBet:
				{
					if (m_stageState != eSTAGESTATE.PLAYING)
					{
						return;
					}
					var protocol = new ProtocolArenaResponseBet(data);
                    // Answer to this client's own bet request, applied to the local player's
                    // controller by lane.
                    GetMyPlayerController().ResponseBet((eLANETYPE)protocol.lane, protocol.success);
                    break;
				}
				case (ushort) PID.ArenaPushBet:
				{
					if (m_stageState != eSTAGESTATE.PLAYING)
					{
						return;
					}
					ProtocolArenaPushBet protocol = new ProtocolArenaPushBet(data);
					// A bet from my lane to my lane is the local player's own, so it is ignored
					// here. Other bets update the bet UI by UI lane and refresh the whole bet
					// table.
					if(protocol.fromLane == (byte)GetMyPlayerController().userinfo.lane
						&& protocol.toLane == (byte)GetMyPlayerController().userinfo.lane)
					{
						TriLogger.LogW("mine bet !!!");
						return;
					}
					CommandInput.ToBet(GetPlayerFromLane((eLANETYPE)protocol.fromLane).userinfo.uilane, GetPlayerFromLane((eLANETYPE)protocol.toLane).userinfo.uilane);
					CommandInput.UpdateBet(protocol.betInfo.bets);
					break;
				}
				case (ushort) PID.ArenaPushShuffle:
				{
					if (m_stageState != eSTAGESTATE.PLAYING)
					{
						return;
					}
					var protocol = new ProtocolArenaPushShuffle(data);
					// A shuffle closes the shuffling player's skill display on whichever side that
					// player belongs to.
					if(Teams[myTeam].IsMyTeamMember(protocol.localNpcId))
					{
						CommandInput.CloseSkill(GetPlayerController(protocol.localNpcId).userinfo.uilane);
					}
					else
					{
						ArenaEnemyCommandSelect.CloseSkill(GetPlayerController(protocol.localNpcId).userinfo.uilane);
					}
					break;
				}
				case (ushort) PID.ArenaPushChat:
				{
					if(m_loadState != eSTAGELOADSTATE.LOAD_COMPLETE)
					{
						return;
					}
					ProtocolArenaPushChat protocol = new ProtocolArenaPushChat(data);
					// Chat is forwarded as message 10003, the id that HandleMessageEvent turns
					// into a battle chat line and a speech bubble.
					G.taskScheduler.PostMessage(TaskType.StageTask, 10003, new ReceiveChatMessageArgument(protocol.lane, protocol.message, protocol.time));
					break;
				}
				case (ushort) PID.ArenaPushCommandSelectingStart:
				{
					if (m_IsPushGameEndReceive)
					{
						return;
					}
					if (m_stageState != eSTAGESTATE.PLAYING)
					{
						return;
					}
					// Signals the move from target selection to command selection; dropped once
					// the battle has ended.
					m_CurrentTurnInfo.PhaseTransition = ePHASE_TRANSITION.TARGET_TO_COMMAND;
					break;
				}
				case (ushort) PID.ArenaResponseRejoinRoom:
				{
					// During loading, a rejoin response is treated like a join response. In battle
					// it is accepted only after RejoinRequest has set WAITING_FOR_REJOIN_REQUEST,
					// and then it only returns to WAITING_FOR_NEXT_TURN, where the next-turn push
					// resumes play.
					if(m_loadState == eSTAGELOADSTATE.WAITING_RESPONSE_JOIN_ROOM)
					{
						
						var response = new ProtocolArenaResponseRejoinRoom(data);
						ReadResponseRejoinRoom(response);
						m_CurrentTurnInfo.Initialize(response);
						if(m_loadState == eSTAGELOADSTATE.LOAD_ERROR)
						{
							return;
						}
						m_loadState = eSTAGELOADSTATE.WAITING_LOAD_HIERARCHIE;
					}
					else
					{
						if(m_stageState != eSTAGESTATE.WAITING_FOR_REJOIN_REQUEST)
							return;
						var response = new ProtocolArenaResponseRejoinRoom(data);
						m_stageState = eSTAGESTATE.WAITING_FOR_NEXT_TURN;
					}
					break;
				}
				case (ushort) PID.PushGiveUp:
				{
					if (m_IsPushGameEndReceive)
					{
						return;
					}
					// This test relies on eSTAGESTATE ordering: WAITING_FOR_RESULT_ARENA and every
					// later value count as already finished.
					if(m_stageState >= eSTAGESTATE.WAITING_FOR_RESULT_ARENA)
					{
						return;
					}
					// The retire API is sent only if the join response has not yet arrived. The
					// battle then ends, and the message's callback goes to the lobby.
					if(m_loadState == eSTAGELOADSTATE.WAITING_RESPONSE_JOIN_ROOM)
					{
						ApiArenaForceRetire forcereitax = new ApiArenaForceRetire();
						forcereitax.Initialize(ApiErrorConfig.eSCREENID.UNSUPPORTED, null, null);
						WebRequestManager.WebRequest(forcereitax);
					}
                    m_stageState = eSTAGESTATE.BATTLE_ENDS;
					G.ShowSystemMessage(String.ConvertString(330684), GotoLobby);
					break;
				}
				case (ushort) PID.PushRoomDeleted:
				{
					if (m_IsPushGameEndReceive)
					{
						return;
					}
					if(m_stageState >= eSTAGESTATE.WAITING_FOR_RESULT_ARENA)
					{
						return;
					}
					// Unlike a give-up, a deleted room always sends the retire API before ending
					// the battle.
					ApiArenaForceRetire forcereitax = new ApiArenaForceRetire();
					forcereitax.Initialize(ApiErrorConfig.eSCREENID.UNSUPPORTED, null, null);
					WebRequestManager.WebRequest(forcereitax);
					m_stageState = eSTAGESTATE.BATTLE_ENDS;
					G.ShowSystemMessage(String.ConvertString(3), GotoLobby);
					break;
				}
				case (ushort) PID.PushRoomError:
				{
					// ロード後に来させたくない
					break;
				}
			}
		}

		//　<summary> ダメージスコア表示 </summary>
		public override void PlayDamageScore(byte targetid, eEFFECTTYPE effecttype, eSUBATTRIBUTE element, eMARKCATEGORY mark, uint damage, bool issub, float delay, bool isovk = false)
		{
			// Every Play*Score method follows the same path. It checks that the unit exists and
			// adds a popup group under the damage group, then fills it. The popup then goes to the
			// obelisk HP buff display (for the friendly obelisk while IsTier is false) or is
			// positioned at the unit. It is removed in the tween's completion callback.
			if(!m_units.ContainsKey(targetid))
			{
				TriLogger.LogWarning("target unit none:" + targetid);
				return;
			}
			System.UInt16 ScorePanel = 0;
			string prefab = "UI/Battle/Component/pre_Grp_newScore-normal";
			// Targets with id 100 or above get a larger popup based on unit 100's DamageRatio for
			// the damage: 0.3 or more uses the sp prefab, 0.1 or more uses big, anything less uses
			// normal. Example: a ratio of 0.25 picks big. Targets below 100 always use normal.
			if(targetid >= 100)
			{
				if(m_units[100].Param.DamageRatio(damage) >= 0.3f)
				{
					prefab = "UI/Battle/Component/pre_Grp_newScore-sp";
				}
				else if(m_units[100].Param.DamageRatio(damage) >= 0.1f)
				{
					prefab = "UI/Battle/Component/pre_Grp_newScore-big";
				}
			}
			ScorePanel = m_uiManager.addGroup(prefab, m_trans[(eTRANSID)eTRANSID.GRP_DAMAGES], string.Empty);
			// A zero group handle means the prefab could not be added, so nothing is shown.
			if(ScorePanel == 0)
			{
				TriLogger.Log(prefab + " prefab none");
				return;
			}
			DamageScoreComponent component = SetDamageScore(ScorePanel, targetid, effecttype, element, mark, damage, delay, isovk);
			if(targetid == GetFriendObelisk() && !ArenaObeliskHpBuff.IsTier)
			{
				ArenaObeliskHpBuff.AddDamageScore(m_uiManager.getGameObject(ScorePanel), issub);
				component.PlayTween(0.5f, () =>
				{
					m_uiManager.remove(ScorePanel);
				}, delay);
			}
			else
			{
				SetScorePosition(ScorePanel, targetid, issub);
				component.PlayTween(0.5f, () =>
				{
					m_uiManager.remove(ScorePanel);
				}, delay);
			}
		}

		//　<summary> 無効演出スコア表示 </summary>
		protected override void PlayInvalidScore(byte targetid, eMARKCATEGORY mark, bool issub, float delay)
		{
			// Same flow as PlayDamageScore, using the normal popup prefab filled through
			// SetInvalidScore.
			if(!m_units.ContainsKey(targetid))
			{
				TriLogger.LogWarning("target unit none:" + targetid);
				return;
			}
			ushort ScorePanel = m_uiManager.addGroup("UI/Battle/Component/pre_Grp_newScore-normal", m_trans[(eTRANSID)eTRANSID.GRP_DAMAGES], string.Empty);
			if(ScorePanel == 0)
			{
				TriLogger.Log("pre_Grp_newScore-heal  prefab none");
				return;
			}
			DamageScoreComponent component = SetInvalidScore(ScorePanel, targetid, mark, delay);
			if(targetid == GetFriendObelisk() && !ArenaObeliskHpBuff.IsTier)
			{
				ArenaObeliskHpBuff.AddDamageScore(m_uiManager.getGameObject(ScorePanel), issub);
				component.PlayTween(0.5f, () =>
				{
					m_uiManager.remove(ScorePanel);
				}, delay);
			}
			else
			{
				SetScorePosition(ScorePanel, targetid, issub);
				component.PlayTween(0.5f, () =>
				{
					m_uiManager.remove(ScorePanel);
				}, delay);
			}
		}

		//　<summary> 継続ダメージスコア表示 </summary>
		protected override void PlayDotScore(byte targetid, uint damage, bool issub, float delay, bool isovk = false)
		{
			// Same flow with the poison popup; isovk is passed through to SetDotScore.
			if(!m_units.ContainsKey(targetid))
			{
				TriLogger.LogWarning("target unit none:" + targetid);
				return;
			}
			ushort ScorePanel = m_uiManager.addGroup("UI/Battle/Component/pre_Grp_newScore-poison", m_trans[(eTRANSID)eTRANSID.GRP_DAMAGES], string.Empty);
			if(ScorePanel == 0)
			{
				TriLogger.Log("pre_Grp_newScore-poison" + " prefab none");
				return;
			}
			DamageScoreComponent component = SetDotScore(ScorePanel, targetid, damage, delay, isovk);
			if(targetid == GetFriendObelisk() && !ArenaObeliskHpBuff.IsTier)
			{
				ArenaObeliskHpBuff.AddDamageScore(m_uiManager.getGameObject(ScorePanel), issub);
				component.PlayTween(0.5f, () =>
				{
					m_uiManager.remove(ScorePanel);
				}, delay);
			}
			else
			{
				SetScorePosition(ScorePanel, targetid, issub);
				component.PlayTween(0.5f, () =>
				{
					m_uiManager.remove(ScorePanel);
				}, delay);
			}
		}

		//　<summary> 回復スコア表示 </summary>
		protected override void PlayHealScore(byte targetid, uint damage, bool issub, float delay)
		{
			// Same flow with the heal popup, filled through SetHealScore.
			if(!m_units.ContainsKey(targetid))
			{
				TriLogger.LogWarning("target unit none:" + targetid);
				return;
			}
			ushort ScorePanel = m_uiManager.addGroup("UI/Battle/Component/pre_Grp_newScore-heal", m_trans[(eTRANSID)eTRANSID.GRP_DAMAGES], string.Empty);
			if(ScorePanel == 0)
			{
				TriLogger.Log("pre_Grp_newScore-heal  prefab none");
				return;
			}
			DamageScoreComponent component = SetHealScore(ScorePanel, targetid, damage, delay);
			if(targetid == GetFriendObelisk() && !ArenaObeliskHpBuff.IsTier)
			{
				ArenaObeliskHpBuff.AddDamageScore(m_uiManager.getGameObject(ScorePanel), issub);
				component.PlayTween(0.5f, () =>
				{
					m_uiManager.remove(ScorePanel);
				}, delay);
			}
			else
			{
				SetScorePosition(ScorePanel, targetid, issub);
				component.PlayTween(0.5f, () =>
				{
					m_uiManager.remove(ScorePanel);
				}, delay);
			}
		}

		//　<summary> ミススコア表示 </summary>
		protected override void PlayMissScore(byte targetid, bool issub, float delay)
		{
			// The miss popup carries no value, so it only attaches a DamageScoreComponent before
			// the shared placement step.
			if(!m_units.ContainsKey(targetid))
			{
				TriLogger.LogWarning("target unit none:" + targetid);
				return;
			}
			ushort ScorePanel = m_uiManager.addGroup("UI/Battle/Component/pre_Grp_newScore-miss", m_trans[(eTRANSID)eTRANSID.GRP_DAMAGES], string.Empty);
			if(ScorePanel == 0)
			{
				TriLogger.Log("pre_Grp_newScore-heal  prefab none");
				return;
			}
			var component = m_uiManager.getGameObject(ScorePanel).AddComponent<DamageScoreComponent>();
			if(targetid == GetFriendObelisk() && !ArenaObeliskHpBuff.IsTier)
			{
				ArenaObeliskHpBuff.AddDamageScore(m_uiManager.getGameObject(ScorePanel), issub);
				component.PlayTween(0.5f, () =>
				{
					m_uiManager.remove(ScorePanel);
				}, delay);
			}
			else
			{
				SetScorePosition(ScorePanel, targetid, issub);
				component.PlayTween(0.5f, () =>
				{
					m_uiManager.remove(ScorePanel);
				}, delay);
			}
		}

		/// <summary>
		/// Plays one part of a skill (main or sub) on every target. It applies each damage entry's
		/// effect and staggers the popups by 0.1 s per entry. It returns the damage dealt to the
		/// main target, with any overflow taken out, for the privavan count.
		/// </summary>
		private uint SkillDamagePlay(byte target, byte caster, CommandSkill skill, ushort power, ushort effectid, ushort impacteffect, ushort subtargeteffect, EffectScale scale, bool buffuncancel, eSUBATTRIBUTE element, eMARKCATEGORY mark, eEFFECTTYPE orgeffecttype, bool issub)
		{
			// An empty skill only logs here; the loops below then do nothing and 0 is returned.
			if(skill.m_skillinfos.Count <= 0)
			{
				TriLogger.Log("skill exec none");
			}
			float delay = 0.0f;
			uint privavancount = 0;
			foreach(CommandSkillInfo skillinfo in skill.m_skillinfos)
			{
				foreach(CommandSkillDamageInfo damageInfo in skillinfo.m_skilldamageinfos)
				{
					// INVALID entries get no effect, icon or popup in this method, and zero-damage
					// REBIRTH entries are skipped the same way.
					if(damageInfo.m_effecttype == eEFFECTTYPE.INVALID)
					{
						continue;
					}
					else if(damageInfo.m_effecttype == eEFFECTTYPE.REBIRTH && damageInfo.m_damage == 0)
					{
						TriLogger.Log("not rebirth");
						continue;
					}
					// Every remaining entry plays the skill's target effect on its target. It adds
					// an element effect when element is set, and the impact and sub-target effects
					// when their ids are non-zero; those two use the caster's rotation.
					G.g_stageTask.m_effectManager.AddEffect(new EffectArgs(effectid, m_units[skillinfo.m_targetid], m_units[skillinfo.m_targetid].UnitObject.transform.eulerAngles, scale));
					if(element != eSUBATTRIBUTE.NONE)
					{
						G.g_stageTask.m_effectManager.AddEffect(new EffectArgs(GetElementEffectID(element), m_units[skillinfo.m_targetid], Vector3.zero, scale));
					}
					if(impacteffect != 0)
					{
						G.g_stageTask.m_effectManager.AddEffect(new EffectArgs(impacteffect, m_units[skillinfo.m_targetid], m_units[caster].UnitObject.transform.eulerAngles, scale));
					}
					if(subtargeteffect != 0)
					{
						G.g_stageTask.m_effectManager.AddEffect(new EffectArgs(subtargeteffect, m_units[skillinfo.m_targetid], m_units[caster].UnitObject.transform.eulerAngles, scale));
					}
					// Shield entries of the PERFECT, DOT and ABNORMAL kinds each add the same
					// extra effect on the target.
					foreach(CommandSkillShieldInfo shieldInfo in damageInfo.m_shieldinfo)
					{
						switch(shieldInfo.m_effecttype)
						{
							case eEFFECTTYPE.SHIELD_PERFECT:
							{
								G.g_stageTask.m_effectManager.AddEffect(new EffectArgs(20500, m_units[skillinfo.m_targetid], m_units[caster].UnitObject.transform.eulerAngles, EffectScale.SCALE_M));
								break;
							}
							case eEFFECTTYPE.SHIELD_DOT:
							{
								G.g_stageTask.m_effectManager.AddEffect(new EffectArgs(20500, m_units[skillinfo.m_targetid], m_units[caster].UnitObject.transform.eulerAngles, EffectScale.SCALE_M));
								break;
							}
							case eEFFECTTYPE.SHIELD_ABNORMAL:
							{
								G.g_stageTask.m_effectManager.AddEffect(new EffectArgs(20500, m_units[skillinfo.m_targetid], m_units[caster].UnitObject.transform.eulerAngles, EffectScale.SCALE_M));
								break;
							}
						}
					}

					PlayEffectIcon(skillinfo.m_targetid, damageInfo.m_effecttype, buffuncancel);

					switch(damageInfo.m_effecttype)
					{
						case eEFFECTTYPE.REBIRTH:
						{
							m_units[skillinfo.m_targetid].Rebirth(damageInfo.m_damage, damageInfo.m_bossdamage);
							PlayHealScore(skillinfo.m_targetid, damageInfo.m_damage, issub, delay);
							break;
						}
						case eEFFECTTYPE.HEAL_OVER_TIME:
						case eEFFECTTYPE.MAX_HP_UP:
						case eEFFECTTYPE.ATK_UP:
						case eEFFECTTYPE.DEF_UP:
						case eEFFECTTYPE.ACCURACY_UP:
						case eEFFECTTYPE.EVASION_UP:
						case eEFFECTTYPE.CRITICAL_UP:
						case eEFFECTTYPE.CRITICAL_DAMAGE_PROBABILITY_UP:
						case eEFFECTTYPE.TECHNIQUE_UP:
						case eEFFECTTYPE.TECHNIQUE_ACCURACY_UP:
						case eEFFECTTYPE.FIRE_UP:
						case eEFFECTTYPE.WATER_UP:
						case eEFFECTTYPE.TREE_UP:
						case eEFFECTTYPE.LIGHT_UP:
						case eEFFECTTYPE.DARK_UP:
						case eEFFECTTYPE.RUSHBOAR_ANGER:
						case eEFFECTTYPE.TWIN_SWORD:
						{
							// The third argument is true only when this entry's target is the
							// command's main target; debuffs below use the same test.
							m_units[skillinfo.m_targetid].AddBuff(damageInfo.m_effecttype, damageInfo.m_turn, target == skillinfo.m_targetid, buffuncancel);
							break;
						}
						case eEFFECTTYPE.SHIELD_PERFECT:
						case eEFFECTTYPE.SHIELD_REBIRTH:
						case eEFFECTTYPE.SHIELD_COUNTER:
						case eEFFECTTYPE.SHIELD_HEAL:
						case eEFFECTTYPE.SHIELD_DOT:
						case eEFFECTTYPE.SHIELD_ABNORMAL:
						case eEFFECTTYPE.SHIELD_STUN:
						{
							// サーバから来た順番で積んでいくので上から始末していく
							// これでシールド効果が切れる場合もある
							m_units[skillinfo.m_targetid].AddShield(damageInfo.m_effecttype, damageInfo.m_turn, buffuncancel);
							break;
						}
						case eEFFECTTYPE.TAUNT_ON:
						case eEFFECTTYPE.TIREDNESS_DEBUFF:
						case eEFFECTTYPE.MAX_HP_DOWN:
						case eEFFECTTYPE.ATK_DOWN:
						case eEFFECTTYPE.DEF_DOWN:
						case eEFFECTTYPE.ACCURACY_DOWN:
						case eEFFECTTYPE.EVASION_DOWN:
						case eEFFECTTYPE.CRITICAL_DOWN:
						case eEFFECTTYPE.CRITICAL_DAMAGE_PROBABILITY_DOWN:
						case eEFFECTTYPE.TECHNIQUE_DOWN:
						case eEFFECTTYPE.TECHNIQUE_ACCURACY_DOWN:
						case eEFFECTTYPE.FIRE_DOWN:
						case eEFFECTTYPE.WATER_DOWN:
						case eEFFECTTYPE.TREE_DOWN:
						case eEFFECTTYPE.LIGHT_DOWN:
						case eEFFECTTYPE.DARK_DOWN:
						case eEFFECTTYPE.BLOCK_HEAL:
						case eEFFECTTYPE.WEAKNESS_DOWN:
						{
							m_units[skillinfo.m_targetid].AddDeBuff(damageInfo.m_effecttype, damageInfo.m_turn, target == skillinfo.m_targetid, buffuncancel);
							break;
						}
						case eEFFECTTYPE.SLEEP_ON:
						case eEFFECTTYPE.STUN_ON:
						{
							m_units[skillinfo.m_targetid].AddDeBuff(damageInfo.m_effecttype, damageInfo.m_turn, target == skillinfo.m_targetid, buffuncancel);
							break;
						}
						case eEFFECTTYPE.VAPORIZE:
						{
							// Vaporize damages the target, shows a poison-style popup and strips
							// the listed buffs. For the main target, it adds the damage minus the
							// removed amount to the privavan count: 500 damage with 120 removed
							// adds 380, and with nothing removed it adds 500.
							uint removedamage = m_units[skillinfo.m_targetid].Damaged(damageInfo.m_damage);
							PlayDotScore(skillinfo.m_targetid, damageInfo.m_damage, issub, delay, removedamage != 0);
							m_units[skillinfo.m_targetid].BuffOff(damageInfo.m_shieldinfo);
							if(target == skillinfo.m_targetid)
							{
								privavancount += (removedamage <= 0 ? damageInfo.m_damage : (damageInfo.m_damage - removedamage));
							}
							break;
						}
						case eEFFECTTYPE.TIREDNESS:
						{
							// Tiredness also drops faint balls between the target and the caster,
							// through the controller of the target side's obelisk.
							m_units[skillinfo.m_targetid].AddTired(damageInfo.m_turn);
							DropFaintBallsForArena(caster, skillinfo.m_targetid, damageInfo.m_turn);
							break;
						}
						case eEFFECTTYPE.DOT_OFF:
						case eEFFECTTYPE.ABNORMAL_OFF:
						case eEFFECTTYPE.STATUS_DEBUFF_OFF:
						case eEFFECTTYPE.ELEMENT_DEBUFF_OFF:
						case eEFFECTTYPE.ALL_DEBUFF_OFF:
						case eEFFECTTYPE.STATUS_BUFF_OFF:
						case eEFFECTTYPE.ELEMENT_BUFF_OFF:
						case eEFFECTTYPE.HOT_OFF:
						case eEFFECTTYPE.ALL_BUFF_OFF:
						{
							m_units[skillinfo.m_targetid].BuffOff(damageInfo.m_shieldinfo);
							break;
						}
						case eEFFECTTYPE.ERASURE:
						{
							byte npcid = skillinfo.m_targetid;
							if(m_units.ContainsKey(npcid))
							{
								// Erasure checks the id first; the other cases index m_units
								// directly.
								m_units[npcid].Escape();
							}
							break;
						}
						case eEFFECTTYPE.INVALID:
						{
							PlayInvalidScore(skillinfo.m_targetid, mark, false, delay);
							break;
						}
						case eEFFECTTYPE.MISS:
						{
							PlayMissScore(skillinfo.m_targetid, issub, delay);
							break;
						}
						case eEFFECTTYPE.CRITICAL:
						case eEFFECTTYPE.DIRECT_DAMAGE:
						{
							// removedamage is non-zero when part of the damage was removed, and
							// that is passed on as the popup's isovk flag; a hit also wakes a
							// sleeping target.
							uint removedamage = m_units[skillinfo.m_targetid].Damaged(damageInfo.m_damage);
							if(m_units[skillinfo.m_targetid].Param.IsDeBuff(eEFFECTTYPE.SLEEP_ON))
							{
								m_units[skillinfo.m_targetid].DeBuffOff(eEFFECTTYPE.SLEEP_ON);;
							}
							PlayDamageScore(skillinfo.m_targetid, damageInfo.m_effecttype, element, mark, damageInfo.m_damage, issub, delay, removedamage != 0);
							if(target == skillinfo.m_targetid)
							{
								privavancount += (removedamage <= 0 ? damageInfo.m_damage : (damageInfo.m_damage - removedamage));
							}
							break;
						}
						case eEFFECTTYPE.DIRECT_HEAL:
						{
							m_units[skillinfo.m_targetid].Healed(damageInfo.m_damage);
							PlayHealScore(skillinfo.m_targetid, damageInfo.m_damage, issub, delay);
							break;
						}
						case eEFFECTTYPE.BLEED:
						case eEFFECTTYPE.POISON:
						{
							m_units[skillinfo.m_targetid].AddDeBuff(damageInfo.m_effecttype, damageInfo.m_turn, target == skillinfo.m_targetid, buffuncancel);
							break;
						}
					}
					string text = string.Empty;
					text += "exec skill:" + skillinfo.m_targetid + "," + damageInfo.ToString() + ",";
					foreach(CommandSkillShieldInfo shield in damageInfo.m_shieldinfo)
					{
						text += shield.ToString() + ",";
					}
					TriLogger.Log(text);
					// Each entry delays the next popup by 0.1 s, so the third entry of a skill
					// shows at 0.2 s.
					delay += 0.1f;
				}
			}
			return privavancount;
		}

		private void PlayWeaponTargetEffect(byte caster, ushort skillid, CommandSkill skill, EffectScale scale)
		{
			// Plays the caster's weapon-specific effect on every target entry. An effect id of 0
			// means the weapon has none, and nothing plays. Zero-damage rebirth entries are
			// skipped.
			ushort effect = m_units[caster].WeaponTargetEffecId();
			if(effect == 0)
			{
				return;
			}
			foreach(CommandSkillInfo skillinfo in skill.m_skillinfos)
			{
				foreach(CommandSkillDamageInfo damageInfo in skillinfo.m_skilldamageinfos)
				{
					if(damageInfo.m_effecttype == eEFFECTTYPE.REBIRTH && damageInfo.m_damage == 0)
					{
						continue;
					}
					G.g_stageTask.m_effectManager.AddEffect(new EffectArgs(effect, m_units[skillinfo.m_targetid], m_units[skillinfo.m_targetid].UnitObject.transform.eulerAngles, scale));
				}
			}
		}

		//　<summary> スキル実行 </summary>
		public override void CommandExec(Command command, byte target = 0)
		{
			// Plays one command. Sound, camera shake and weapon effects come first. Next comes the
			// main part (m_skill[0]) with element and mark, then the sub part (m_skill[1]) without
			// them, so command.m_skill and the skill's effect_param must both have two entries.
			// Tier commands take shields from the next-turn info. Other commands play guards,
			// guard breaks and shields from this turn's damage info. Tiredness records are applied
			// last.
			if(!m_units.ContainsKey(command.m_casterid))
			{
				return;
			}
			Skill skill = new Skill(command.m_skillid);
			skill.DebugLog();
			G.audioManager.PlaySE(skill.sound_id, eSOUNDPRIORITY.SKILL_SE);
			// 攻撃時のカメラ演出
			CameraShake(skill.shake_type_impact);
			// 武器依存の攻撃演出
			PlayWeaponTargetEffect(command.m_casterid, command.m_skillid, command.m_skill[0], skill.skill_effect_scaling);

			// 武器依存の発動音
			m_units[command.m_casterid].WeaponLaunchSE();
			SkillDamagePlay(target, command.m_casterid, command.m_skill[0], skill.effect_param[0].power, skill.skill_effect_id_target, skill.skill_effect_id_impact, 0, skill.skill_effect_scaling, skill.effect_param[0].buff_uncancel, skill.sub_attribute, skill.mark_category, skill.effect_param[0].effect_type, false);
			m_units[command.m_casterid].GetWeaponFeature(skill.effect_param[0].effect_type, command.m_skill[0]);
			SkillDamagePlay(target, command.m_casterid, command.m_skill[1], skill.effect_param[1].power, skill.skill_effect_id_sub_target, skill.skill_effect_id_impact, skill.skill_effect_id_sub_target, skill.skill_effect_scaling, skill.effect_param[0].buff_uncancel, eSUBATTRIBUTE.NONE, eMARKCATEGORY.NONE, skill.effect_param[1].effect_type, true);
			m_units[command.m_casterid].GetWeaponFeature(skill.effect_param[1].effect_type, command.m_skill[1]);
			if(command.m_tier)
			{
				ShieldExec(command.m_casterid, true);
				// Shield endings are keyed by caster id, so only the shields ended by this
				// caster's action are removed here.
				if(arenaNextTurnInfo.tierCommands.shieldEnds.m_shieldEnds.ContainsKey(command.m_casterid))
				{
					foreach(ShieldEndDetail info in arenaNextTurnInfo.tierCommands.shieldEnds.m_shieldEnds[command.m_casterid])
					{
						m_units[info.m_npcid].ShieldOff(info.m_effecttype);
						TriLogger.LogW("shield end:" + info.m_npcid);
					}
				}
			}
			else
			{
				// ガード案演出 & 挑発
				GuardExec(command.m_casterid, command.m_skillid);
				// Guard poses are rechecked on both sides after the guard play, because sleep or
				// stun may have landed.
				GuardContinueCheck(GetPlayersController());
				GuardContinueCheck(GetEnemiesController());
				ShieldExec(command.m_casterid, false);
				if(arenaDamageInfo.shieldEnds.m_shieldEnds.ContainsKey(command.m_casterid))
				{
					foreach(ShieldEndDetail info in arenaDamageInfo.shieldEnds.m_shieldEnds[command.m_casterid])
					{
						m_units[info.m_npcid].ShieldOff(info.m_effecttype);
						TriLogger.LogW("shield end:" + info.m_npcid);
					}
				}
			}
			//疲弊
			if(arenaDamageInfo.tiredness.ContainsKey(command.m_casterid))
			{
				foreach(ProtocolTirednessRecord info in arenaDamageInfo.tiredness[command.m_casterid])
				{
					// リードログ
					m_LeadLog.Add(new LeadLogArgs(GetPlayerController(info.dead).userinfo.username + String.ConvertString(332181), null));
					// When the caster is the one recorded as down, the balls come from the
					// command's target instead of the caster.
					if((byte)command.m_casterid == info.dead)
					{
						DropFaintBallsForArena(target, info.dead, info.increment);
					}
					else
					{
						DropFaintBallsForArena(command.m_casterid, info.dead, info.increment);
					}
					// Tiredness goes to the obelisk opposite the caster. My caster tires the enemy
					// obelisk and updates the RED header; an enemy caster tires mine and updates
					// BLUE.
					if(Teams[myTeam].IsMyTeamMember(command.m_casterid))
					{
						m_units[GetEnemyObelisk()].AddTired(info.increment);
						BattleHeader.UpdateTired(BattleHeaderPvPComponent.eTeamColor.RED, m_units[GetEnemyObelisk()].Param.LeftTiredRatio());
						BattleHeader.BattleStatus.UpdateEnemyObeliskTired(m_units[GetEnemyObelisk()].Param.LeftTiredRatio());
					}
					else
					{
						m_units[GetFriendObelisk()].AddTired(info.increment);
						BattleHeader.UpdateTired(BattleHeaderPvPComponent.eTeamColor.BLUE, m_units[GetFriendObelisk()].Param.LeftTiredRatio());
						BattleHeader.BattleStatus.UpdateObeliskTired(m_units[GetFriendObelisk()].Param.LeftTiredRatio());
					}
				}
			}
		}

		protected override List<ShieldBase> GetSceneShieldListForNextTurn(byte code)
		{
			// Returns the next-turn tier shields whose scene code matches. ShieldExec passes the
			// caster id as the code.
			List<ShieldBase> shieldBases = new List<ShieldBase>();
			foreach(ShieldBase sb in arenaNextTurnInfo.tierCommands.shields)
			{
				if(sb.m_scene == code)
				{
					shieldBases.Add(sb);
				}
			}
			return shieldBases;
		}

		protected override List<ShieldBase> GetSceneShieldList(byte code)
		{
			// Same filter, over the shields in this turn's damage info.
			List<ShieldBase> shieldBases = new List<ShieldBase>();
			foreach(ShieldBase sb in arenaDamageInfo.shields)
			{
				if(sb.m_scene == code)
				{
					shieldBases.Add(sb);
				}
			}
			return shieldBases;
		}

		public override void ShieldExec(byte code, bool isTier)
		{
			// Plays every shield triggered by the given caster code: from the next-turn info for
			// tier commands, otherwise from this turn's damage info. Each shield restarts its
			// popup delay at 0 and adds 0.1 s per entry.
			List<ShieldBase> shieldList = new List<ShieldBase>();
			if(isTier)
			{
				shieldList = GetSceneShieldListForNextTurn(code);
			}
			else
			{
				shieldList = GetSceneShieldList(code);
			}
			if(shieldList.Count <= 0)
			{
				return;
			}

			foreach(ShieldBase sb in shieldList)
			{
				switch(sb.m_seffecttype)
				{
					case eEFFECTTYPE.SHIELD_COUNTER:
					{
						// カウンターシールド演出
						CounterShield counter = (CounterShield)sb;
						// Each counter entry damages its target and shows the popup that matches
						// its effect type. Effect types without a case take the damage with no
						// popup.
						float delay = 0.0f;

						foreach(CounterShield.CounterInfo ci in counter.m_infos)
						{
							m_effectManager.AddEffect(new EffectArgs(20564, m_units[ci.m_actionid], m_units[ci.m_actionid].UnitObject.transform.eulerAngles, EffectScale.SCALE_M));
							m_effectManager.AddEffect(new EffectArgs(41000, m_units[ci.m_targetid], m_units[ci.m_actionid].UnitObject.transform.eulerAngles, EffectScale.SCALE_M));
							PlayEffectIcon(ci.m_targetid, eEFFECTTYPE.SHIELD_COUNTER, true);
							uint removedamage = m_units[ci.m_targetid].Damaged(ci.m_damage);
							switch(ci.m_effecttype)
							{
								case eEFFECTTYPE.CRITICAL:
								case eEFFECTTYPE.DIRECT_DAMAGE:
									PlayDamageScore(ci.m_targetid, ci.m_effecttype, eSUBATTRIBUTE.NONE, eMARKCATEGORY.NONE, ci.m_damage, false, delay, removedamage != 0);
									break;
								case eEFFECTTYPE.INVALID:
									PlayInvalidScore(ci.m_targetid, eMARKCATEGORY.NONE, false, delay);
									break;
								case eEFFECTTYPE.MISS:
									PlayMissScore(ci.m_targetid, false, delay);
									break;
							}
							delay += 0.1f;
						}
					}
					break;
					case eEFFECTTYPE.SHIELD_HEAL:
					{
						// ヒールシールド演出
						HealShield heal = (HealShield)sb;
						float delay = 0.0f;
						// Heal shields heal the shield's own action unit, not a target.
						foreach(HealShield.HealInfo hi in heal.m_infos)
						{
							m_effectManager.AddEffect(new EffectArgs(20500, m_units[hi.m_actionid], m_units[hi.m_actionid].UnitObject.transform.eulerAngles, EffectScale.SCALE_M));
							m_effectManager.AddEffect(new EffectArgs(8200, m_units[hi.m_actionid], m_units[hi.m_actionid].UnitObject.transform.eulerAngles, EffectScale.SCALE_M));
							m_units[hi.m_actionid].Healed(hi.m_heal);
							PlayHealScore(hi.m_actionid, hi.m_heal, false, delay);
							delay += 0.1f;
						}
					}
					break;
					case eEFFECTTYPE.SHIELD_REBIRTH:
					{
						RebirthShield rebirth = (RebirthShield)sb;
						float delay = 0.0f;
						// Rebirth shields revive the target with the recorded heal and max HP.
						foreach(RebirthShield.RebirthInfo ri in rebirth.m_infos)
						{
							m_effectManager.AddEffect(new EffectArgs(20500, m_units[ri.m_actionid], m_units[ri.m_actionid].UnitObject.transform.eulerAngles, EffectScale.SCALE_M));
							m_effectManager.AddEffect(new EffectArgs(8330, m_units[ri.m_targetid], m_units[ri.m_actionid].UnitObject.transform.eulerAngles, EffectScale.SCALE_M));
							m_units[ri.m_targetid].Rebirth(ri.m_heal, ri.m_maxhp);
							PlayHealScore(ri.m_targetid, ri.m_heal, false, delay);
							delay += 0.1f;
						}
					}
					break;
					case eEFFECTTYPE.SHIELD_STUN:
					{
						StunShield stun = (StunShield)sb;
						foreach(StunShield.StunInfo si in stun.m_infos)
						{
							m_effectManager.AddEffect(new EffectArgs(20596, m_units[si.m_actionid], m_units[si.m_actionid].UnitObject.transform.eulerAngles, EffectScale.SCALE_M));
							m_effectManager.AddEffect(new EffectArgs(12392, m_units[si.m_targetid], m_units[si.m_actionid].UnitObject.transform.eulerAngles, EffectScale.SCALE_M));
							PlayEffectIcon(si.m_targetid, si.m_effecttype, true);
							// The extra stun icon shows only when the acting unit is on my lane
							// and the target is still alive.
							if(m_units[si.m_actionid].Lane == m_myLane && !m_units[si.m_targetid].IsDead())
							{
								PlayEffectIcon(si.m_targetid, eEFFECTTYPE.SHIELD_STUN, true);
							}
							m_units[si.m_targetid].AddDeBuff(si.m_effecttype, si.m_turn, false, true);
						}
					}
					break;
				}
			}
		}

		private void GuardContinueCheck(List<PlayerController> players)
		{
			// Drops the guard pose of any guarding character that is asleep or stunned.
			foreach(PlayerController player in players)
			{
				foreach(PlayerModel unit in player.characters.Values)
				{
					if(unit.IsGuardPose())
					{
						if(unit.Param.IsDeBuff(eEFFECTTYPE.SLEEP_ON) || 
							unit.Param.IsDeBuff(eEFFECTTYPE.STUN_ON))
						{
							unit.GuardOut();
						}
					}
				}
			}
		}

		//　<summary> ガーディアンパーティのみスキル実行 </summary>
		public override void GuardSkillExec(Command command, byte target)
		{
			// Plays only the sub part (m_skill[1]) of the command, without element or mark.
			if(!m_units.ContainsKey(command.m_casterid))
			{
				return;
			}
			Skill skill = new Skill(command.m_skillid);
			skill.DebugLog();

			G.audioManager.PlaySE(skill.sound_id, eSOUNDPRIORITY.SKILL_SE);
			// 攻撃時のカメラ演出
			CameraShake(skill.shake_type_impact);
			SkillDamagePlay(target, command.m_casterid, command.m_skill[1], skill.effect_param[1].power, skill.skill_effect_id_sub_target, skill.skill_effect_id_impact, skill.skill_effect_id_sub_target, skill.skill_effect_scaling, skill.effect_param[0].buff_uncancel, eSUBATTRIBUTE.NONE, eMARKCATEGORY.NONE, skill.effect_param[1].effect_type, true);
			m_units[command.m_casterid].GetWeaponFeature(skill.effect_param[1].effect_type, command.m_skill[1]);
		}

		private void GuardDamagePlay(GuardDamageInfo guarddamage, bool buffuncancel, ref Dictionary<byte, uint> guarddamages, ref Dictionary<byte, uint> supportdamages)
		{
			// Collects the guard results for one guard entry. Hit damage is summed per guard id
			// and per support id into the caller's dictionaries instead of being applied, so
			// several hits show as one popup. Debuffs and buff removals apply at once. Invalid and
			// miss popups are spaced 0.3 s apart per entry. Example: hits of 100 and 50 on guard 3
			// leave guarddamages[3] = 150.
			float delay = 0.0f;
			foreach(CommandSkillDamageInfo g in guarddamage.m_guardDamage)
			{
				switch(g.m_effecttype)
				{
					case eEFFECTTYPE.CRITICAL:
					case eEFFECTTYPE.DIRECT_DAMAGE:
					{
						if(guarddamages.ContainsKey(guarddamage.m_guardid))
						{
							guarddamages[guarddamage.m_guardid] += g.m_damage;
						}
						else
						{
							guarddamages.Add(guarddamage.m_guardid, g.m_damage);
						}
						break;
					}
					case eEFFECTTYPE.MAX_HP_DOWN:
					case eEFFECTTYPE.ATK_DOWN:
					case eEFFECTTYPE.DEF_DOWN:
					case eEFFECTTYPE.ACCURACY_DOWN:
					case eEFFECTTYPE.EVASION_DOWN:
					case eEFFECTTYPE.CRITICAL_DOWN:
					case eEFFECTTYPE.CRITICAL_DAMAGE_PROBABILITY_DOWN:
					case eEFFECTTYPE.TECHNIQUE_DOWN:
					case eEFFECTTYPE.TECHNIQUE_ACCURACY_DOWN:
					case eEFFECTTYPE.FIRE_DOWN:
					case eEFFECTTYPE.WATER_DOWN:
					case eEFFECTTYPE.TREE_DOWN:
					case eEFFECTTYPE.LIGHT_DOWN:
					case eEFFECTTYPE.DARK_DOWN:
					case eEFFECTTYPE.BLOCK_HEAL:
					case eEFFECTTYPE.BLEED:
					case eEFFECTTYPE.POISON:
					{
						m_units[guarddamage.m_guardid].AddDeBuff(g.m_effecttype, g.m_turn, true, buffuncancel);
						PlayEffectIcon(guarddamage.m_guardid, g.m_effecttype, buffuncancel);
						break;
					}
					case eEFFECTTYPE.SLEEP_ON:
					case eEFFECTTYPE.STUN_ON:
					{
						m_units[guarddamage.m_guardid].AddDeBuff(g.m_effecttype, g.m_turn, true, buffuncancel);
						PlayEffectIcon(guarddamage.m_guardid, g.m_effecttype, buffuncancel);
						break;
					}
					case eEFFECTTYPE.STATUS_BUFF_OFF:
					case eEFFECTTYPE.ELEMENT_BUFF_OFF:
					case eEFFECTTYPE.HOT_OFF:
					{
						m_units[guarddamage.m_guardid].BuffOff(g.m_shieldinfo);
						PlayEffectIcon(guarddamage.m_guardid, g.m_effecttype, buffuncancel);
						break;
					}
					case eEFFECTTYPE.ALL_DEBUFF_OFF:
					case eEFFECTTYPE.ALL_BUFF_OFF:
					{
						m_units[guarddamage.m_guardid].BuffOff(g.m_shieldinfo);
						break;
					}
					case eEFFECTTYPE.INVALID:
					{
						PlayInvalidScore(guarddamage.m_guardid, eMARKCATEGORY.NONE, false, delay);
						PlayEffectIcon(guarddamage.m_guardid, g.m_effecttype, buffuncancel);
						break;
					}
					case eEFFECTTYPE.MISS:
					{
						PlayMissScore(guarddamage.m_guardid, false, delay);
						PlayEffectIcon(guarddamage.m_guardid, g.m_effecttype, buffuncancel);
						break;
					}
				}
				delay += 0.3f;
			}

			delay = 0.0f;
			foreach(CommandSkillDamageInfo support in guarddamage.m_supportDamage)
			{
				switch(support.m_effecttype)
				{
					case eEFFECTTYPE.CRITICAL:
					case eEFFECTTYPE.DIRECT_DAMAGE:
					{
						if(supportdamages.ContainsKey(guarddamage.m_supportid))
						{
							supportdamages[guarddamage.m_supportid] += support.m_damage;
						}
						else
						{
							supportdamages.Add(guarddamage.m_supportid, support.m_damage);
						}
						break;
					}
					case eEFFECTTYPE.INVALID:
					{
						PlayInvalidScore(guarddamage.m_supportid, eMARKCATEGORY.NONE, false, delay);
						PlayEffectIcon(guarddamage.m_supportid, support.m_effecttype, buffuncancel);
						break;
					}
					case eEFFECTTYPE.MISS:
					{
						PlayMissScore(guarddamage.m_supportid, false, delay);
						PlayEffectIcon(guarddamage.m_supportid, support.m_effecttype, buffuncancel);
						break;
					}
				}
				delay += 0.3f;
			}
		}

		private void GuardExec(byte attackid, ushort skillid)
		{
			// Plays guard results only when this turn's damage info has a guard record for the
			// attacker whose attack skill matches the current skill id. Main-part guards use the
			// first effect parameter's buff_uncancel, and sub-part guards use the second.
			if(!arenaDamageInfo.guardDamages.ContainsKey(attackid))
			{
				return;
			}
			GuardSkillInfo guard = arenaDamageInfo.guardDamages[attackid];
			if(guard == null)
			{
				return;
			}
			if(guard.m_attackskillid != skillid)
			{
				return;
			}
			Skill skill = new Skill(skillid);
			Dictionary<byte, uint> guarddamages = new Dictionary<byte, uint>();
			Dictionary<byte, uint> supportdamages = new Dictionary<byte, uint>();
			// 初撃攻撃者への処理
			foreach(GuardDamageInfo g in guard.m_main)
			{
				GuardDamagePlay(g, skill.effect_param[0].buff_uncancel, ref guarddamages, ref supportdamages);
			}
			// 付帯効果付与者への処理
			foreach(GuardDamageInfo g in guard.m_sub)
			{
				GuardDamagePlay(g, skill.effect_param[1].buff_uncancel, ref guarddamages, ref supportdamages);
			}

			float delay = 0.0f;
			// The summed damage is applied once per unit. Entries of 0 are skipped, and guard
			// popups are spaced 0.1 s apart.
			foreach(var list in guarddamages)
			{
				if(list.Value <= 0)
				{
					continue;
				}
				m_units[list.Key].GuardDamage(list.Value);
				PlayDamageScore(list.Key, eEFFECTTYPE.DIRECT_DAMAGE, eSUBATTRIBUTE.NONE, eMARKCATEGORY.NONE, list.Value, false, delay);
				PlayEffectIcon(list.Key, eEFFECTTYPE.DIRECT_DAMAGE, true);
				delay += 0.1f;
			}
			foreach(var list in supportdamages)
			{
				if(list.Value <= 0)
				{
					continue;
				}
				m_units[list.Key].GuardDamage(list.Value);
				PlayDamageScore(list.Key, eEFFECTTYPE.DIRECT_DAMAGE, eSUBATTRIBUTE.NONE, eMARKCATEGORY.NONE, list.Value, false, delay);
				PlayEffectIcon(list.Key, eEFFECTTYPE.DIRECT_DAMAGE, true);
			}
		}

		//　<summary> 継続ダメージ・回復スキル実行 ターン開始時実行 </summary>
		public override void DotHotExec(Dictionary<byte, List<DotDamageInfo>> infos)
		{
			// 散発的に複数ダメージが入るときはスコアの表示を一緒にする
			Dictionary<byte, uint> damages = new Dictionary<byte, uint>();
			Dictionary<byte, uint> healing = new Dictionary<byte, uint>();
			// Bleed and poison amounts, and heal-over-time amounts, are summed per target,
			// skipping dead targets. Damage popups come first, then heals, sharing one delay
			// counter: two damaged targets and one healed target show at 0, 0.1 and 0.2 s.
			foreach(var info in infos)
			{
				byte targetid = info.Key;
				List<DotDamageInfo> detailinfos = info.Value;
				if(!m_units.ContainsKey(targetid))
				{
					return;
				}
				foreach(DotDamageInfo detailinfo in detailinfos)
				{
					if(m_units[targetid].IsDead())
					{
						continue;
					}
					switch(detailinfo.m_effecttype)
					{
						case eEFFECTTYPE.BLEED:
						case eEFFECTTYPE.POISON:
						{
							//　<summary> ダメージ </summary>
							TriLogger.Log("target:" + targetid + "," + damages.ContainsKey(targetid));
							if(damages.ContainsKey(targetid))
							{
								damages[targetid] += detailinfo.m_damage;
							}
							else
							{
								damages.Add(targetid, detailinfo.m_damage);
							}
							break;
						}
						case eEFFECTTYPE.HEAL_OVER_TIME:
						{
							//　<summary> 回復 </summary>
							if(healing.ContainsKey(targetid))
							{
								healing[targetid] += detailinfo.m_damage;
							}
							else
							{
								healing.Add(targetid, detailinfo.m_damage);
							}
							break;
						}
					}
				}
			}
			float delay = 0.0f;
			foreach(var list in damages)
			{
				m_units[list.Key].Dot(list.Value);
				PlayDotScore(list.Key, list.Value, false, delay);
				delay += 0.1f;
			}

			foreach(var list in healing)
			{
				m_units[list.Key].Hot(list.Value);
				PlayHealScore(list.Key, list.Value, false, delay);
				delay += 0.1f;
			}
		}

		private void DropFaintBallsForArena(byte attacker, byte target, byte faintParam)
		{
			// Uses the faint-ball controller of the target side's obelisk. Nothing drops outside
			// the arena, for a zero parameter, when that obelisk is already fainted, or when no
			// controller exists for it.
			if (!IsArena || faintParam == 0 || m_units[GetObeliskFromTeam(target)].IsFaint())
			{
				return;
			}
			if(!ArenaFaintBallController.ContainsKey(GetObeliskFromTeam(target)))
			{
				return;
			}
			Vector3 attackerPosition = m_units[attacker].ArenaPosition;
			Vector3 targetPosition = m_units[target].GetNodeTransform(eMODELNODES.BODY).position;
			// Half the parameter is dropped, with a minimum of 1. Byte division truncates, so a
			// parameter of 5 drops 2, and a parameter of 1 gives 0, which becomes 1.
			byte faintParamHalf = (byte) (faintParam/2);
			if (faintParamHalf == 0)
			{
				faintParamHalf = 1;
			}
			ArenaFaintBallController[GetObeliskFromTeam(target)].DropBalls(targetPosition, attackerPosition, faintParamHalf);
		}

		public override bool IsFormationPrivaVanForTeam(eTEAM team)
		{
			// Reads the flag stored at ArenaPushTurnEnd. The dictionary is emptied in
			// UpdateNextTurnInfo, so a call before this turn's turn-end push throws for a missing
			// key.
			return m_CurrentTurnInfo.IsPrivaVanCombo[team];
		}

		public override bool IsInvokedPrivaVanForTeam(eTEAM team)
		{
			// A privavan counts as invoked only when the server recorded DIRECT_DAMAGE for it. A
			// CRITICAL privavan returns false.
			if(!arenaDamageInfo.privavanDamages.ContainsKey(team))
			{
				return false;
			}
			if(arenaDamageInfo.privavanDamages[team].damage.m_effecttype != eEFFECTTYPE.DIRECT_DAMAGE)
			{
				return false;
			}
			return true;
		}

		public override ushort PlayPrivavanComboEffectCenterForArena(byte targetid, ushort effectId)
		{
			// Returns 0 when the target is unknown. Otherwise it returns the id from AddEffect,
			// with the effect attached to the unit's transform.
			if(!m_units.ContainsKey(targetid))
			{
				return 0;
			}
			return m_effectManager.AddEffect(new EffectArgs(effectId, m_units[targetid].UnitObject.transform, Vector3.zero, EffectScale.SCALE_M));
		}

		/// <summary>
		/// Shows the privavan panel over the given obelisk. The attackers are the team opposite that
		/// obelisk. Each of the three UI lane lists is reset before the units in privavan mode fill
		/// their own lane.
		/// </summary>
		public override void PlayPrivavanInvokeAction(byte obelisk)
		{
			ushort id = m_uiManager.addGroup("UI/Battle/Component/pre_Grp_PrivavanSkill3D", m_uiids[eUIID.PNL_NONELAYOUT], string.Empty);
			Art_GameObjectList component = m_uiManager.getTransform(id).GetComponent<Art_GameObjectList>();

			List<PlayerController> players = new List<PlayerController>();
			if(obelisk == GetFriendObelisk())
			{
				players = new List<PlayerController>(GetEnemiesController());
			}
			else
			{
				players = new List<PlayerController>(GetPlayersController());
			}

			// All three lane lists are reset to the default icon, with the second icon and text
			// hidden, before any lane is filled.
			for(int i = 0; i <= 2; i++)
			{
				Art_GameObjectList list = component.FindByName("list" + i).GetComponent<Art_GameObjectList>();
				if(list == null)
				{
					continue;
				}
				list.FindByName("icon0").GetComponent<UISprite>().spriteName = "ico_skills_element_0";
				list.FindByName("icon1").SetActive(false);
				list.FindByName("text0").SetActive(false);
			}

			foreach(PlayerController player in players)
			{
				foreach (var unit in player.characters.Values)
				{
					if(unit.IsPrivavanMode)
					{
						Art_GameObjectList list = null;
						// UI lane CENTER fills list0, LEFT fills list1 and RIGHT fills list2. Any
						// other lane skips the unit.
						switch(player.userinfo.uilane)
						{
							case eUILANE.CENTER:
								list = component.FindByName("list0").GetComponent<Art_GameObjectList>();
								break;
							case eUILANE.LEFT:
								list = component.FindByName("list1").GetComponent<Art_GameObjectList>();
								break;
							case eUILANE.RIGHT:
								list = component.FindByName("list2").GetComponent<Art_GameObjectList>();
								break;
							default:
								continue;
						}
						unit.PlayPrivavanAction();
						unit.ShowPrivavanCommand(list);
					}
				}
			}
			// The panel is placed at the obelisk's screen position and removed when tween0
			// finishes.
			m_uiManager.setWorldPosition(id, GetGUIPos(m_units[obelisk].UnitObject));
			component.FindByName("tween0").GetComponent<Art_UIPlayTweens>().Play(() =>
			{
				m_uiManager.remove(id);
			});
		}

		/// <summary>
		/// Applies the privavan damage recorded for the team to its target and shows the popup.
		/// Sleep is cleared on hit, as for normal skills.
		/// </summary>
		public override void PrivavanComboExecForTeam(eTEAM team)
		{
			if(!arenaDamageInfo.privavanDamages.ContainsKey(team))
			{
				return;
			}
			// Damaged returns the removed amount, and a non-zero value is passed on as the popup's
			// isovk flag.
			uint removedamage = m_units[arenaDamageInfo.privavanDamages[team].npcid].Damaged(arenaDamageInfo.privavanDamages[team].damage.m_damage);
			if(m_units[arenaDamageInfo.privavanDamages[team].npcid].Param.IsDeBuff(eEFFECTTYPE.SLEEP_ON))
			{
				m_units[arenaDamageInfo.privavanDamages[team].npcid].DeBuffOff(eEFFECTTYPE.SLEEP_ON);;
			}
			switch(arenaDamageInfo.privavanDamages[team].damage.m_effecttype)
			{
				case eEFFECTTYPE.CRITICAL:
				case eEFFECTTYPE.DIRECT_DAMAGE:
					PlayDamageScore(arenaDamageInfo.privavanDamages[team].npcid, arenaDamageInfo.privavanDamages[team].damage.m_effecttype, eSUBATTRIBUTE.NONE, eMARKCATEGORY.NONE, arenaDamageInfo.privavanDamages[team].damage.m_damage, false, 0.0f, removedamage != 0);
					break;
				case eEFFECTTYPE.INVALID:
					PlayInvalidScore(arenaDamageInfo.privavanDamages[team].npcid, eMARKCATEGORY.NONE, false, 0.0f);
					break;
				case eEFFECTTYPE.MISS:
					PlayMissScore(arenaDamageInfo.privavanDamages[team].npcid, false, 0.0f);
					break;
			}
		}

		//　<summary> OnAddEvent </summary>
		protected override void OnAddEvent()
		{
			// The receive callback is set here, so protocols from the connection opened during
			// loading reach DelivaryProtocol.
			m_pear.OnRecvProtocol = DelivaryProtocol;
			G.audioManager.PlayBGM(arenaData.boss_bgm, 1.0f);
		}

		//　<summary> Initialize Event </summary>
		protected override void OnInitializeEvent()
		{
			// Every run starts in WAITING_FOR_LOAD, with the load machine at its first step.
			m_stageState = eSTAGESTATE.WAITING_FOR_LOAD;
			m_loadState = eSTAGELOADSTATE.WAITING_LOAD_DATA;
		}

		//　<summary> LateUpdateEvent </summary>
		protected override void OnLateUpdateEvent()
		{
			// Per-frame driver for the stage state. It ticks the connection and the battle chat,
			// then handles the waiting and result states. PLAYING has no case here.
			if (m_pear.IsConnected)
			{
				m_pear.tick();
			}
			if(m_raidBattleChat != null)
			{
				m_raidBattleChat.LateUpdate();
			}
			switch(m_stageState)
			{
			case eSTAGESTATE.WAITING_FOR_NEXT_TURN:
				// A battle end that arrives while waiting shows a dialog whose callback plays the
				// ending. The state moves to a dialog wait, so this runs once.
				if(m_IsPushGameEndReceive)
				{
					m_uiManager.setActive(m_uiids[eUIID.PNL_BOSSWAIT], false);
					G.ShowSystemMessage(LANRIVEX.Tables.String.ConvertString((uint)330686), GotoResult);
					m_stageState = eSTAGESTATE.WAITING_FOR_REJOIN_WAIT_FOR_RESULT_DIALOG;
					return;
				}
				// Once the next-turn push has arrived, the waiting screen is replaced by the
				// battle UI, and a new arena phase controller starts with ArenaUpdateNextTurnInfo
				// skipped. The header shows m_CurrentTurn minus one, so turn 5 displays 4.
				if(G.g_stageTask.m_CurrentTurnInfo.m_IsPushNextTurnReceive)
				{
					SendDebugString("State:Playing NextTurn" + m_CurrentTurnInfo.m_CurrentTurn + " Start!!");
					m_uiManager.setActive(m_uiids[eUIID.PNL_NONELAYOUT], true);
					m_uiManager.setActive(m_uiids[eUIID.PNL_BOSSWAIT], false);
					m_battle = new PhaseController(ePHASETYPE.ARENA);
					m_battle.Skip(typeof(LANRIVEX.Phase.ArenaUpdateNextTurnInfo));
					m_stageState = eSTAGESTATE.PLAYING;
					BattleHeader.UpdateNowTurn((byte)(m_CurrentTurnInfo.m_CurrentTurn - 1));
					BattleHeader.PlayTween(BattleHeaderComponent.eAnimationType.OPEN, null);
					m_enemies.EndCommandInput();
					CommandInput.EndCommandInput();
					PlayerHpBuffGauge.SetActive(GetMyPlayerController().characters.Keys.ToList<byte>(), true);
				}
				break;
			case eSTAGESTATE.WAITING_PUSH_FIRSTTURN:
				// The first turn starts its phase controller without skipping any phase.
				if(m_CurrentTurnInfo.m_IsPushFirstTurnStartReceive)
				{
					TriLogger.LogW("State:Playing FirstTurn!!");
					m_uiManager.setActive(m_uiids[eUIID.PNL_NONELAYOUT], true);
					PlayerHpBuffGauge.SetActive(GetMyPlayerController().characters.Keys.ToList<byte>(), true);
					m_battle = new PhaseController(ePHASETYPE.ARENA);
					m_stageState = eSTAGESTATE.PLAYING;
				}
				break;
			case eSTAGESTATE.WAITING_FOR_RESULT_ARENA:
				// Cleanup runs once. With a known result, the result controller is built;
				// otherwise the task goes straight to release.
				if(m_effectManager != null)
				{
					m_effectManager.CleanUp();
				}
				if(m_spriteEffectManager != null)
				{
					m_spriteEffectManager.CleanUp();
				}
				if(PlayerHpBuffGauge != null)
				{
					PlayerHpBuffGauge.CleanUp();
				}
				m_uiManager.remove(m_uiids[eUIID.PNL_NONELAYOUT]);
				if(m_stageResult != eSTAGERESULT.NONE)
				{
					arenaBattleResultData = new Controller.UIArenaBattleResultData(arenaResult);
					arenaResultControl = new Controller.ArenaBattleResultController(arenaBattleResultData);
					m_stageState = eSTAGESTATE.WAITING_FOR_RESULT_ARENA_RESPONSE;
				}
				else
				{
					m_stageState = eSTAGESTATE.WAITING_FOR_RELEASE_ARENA;
				}
				break;
			case eSTAGESTATE.WAITING_FOR_RESULT_ARENA_RESPONSE:
				if (arenaResultControl != null)
				{
					arenaResultControl.OnLateUpdate ();
				}

				// A missing controller counts as done.
				if ((arenaResultControl == null) || arenaResultControl.IsDone)
				{
					m_stageState = eSTAGESTATE.WAITING_FOR_RELEASE_ARENA;
				}
				break;
			case eSTAGESTATE.WAITING_FOR_RELEASE_ARENA:
                // Chat is cleared and the quest task is loaded at the arena top. Setting NONE
                // keeps this from repeating.
                G.taskScheduler.SendMessage(TaskType.ChatTask, ChatTask.MessageID_CleanChatMessages, null);
				LoadTaskManager.Load(new LoadTask.LoadSetting(this, new QuestTask(new QuestTask.EntryArgs(Tables.Mission.eLINK.ARENA_TOP))));
				m_stageState = eSTAGESTATE.NONE;
				break;
			}
		}

		//　<summary> LateUpdateEvent </summary>
		protected override void OnLateDirection()
		{
			// The lead log is advanced in the direction update.
			m_LeadLog.LateUpdate();
		}

		//　<summary> Release Event </summary>
		protected override void OnReleaseEvent()
		{
			// Disconnects only when connected, and cleans up the result controller if it was
			// built.
			if (m_pear.IsConnected)
			{
				m_pear.Disconnect ();
			}

			if (arenaResultControl != null) {
				arenaResultControl.Cleanup ();
			}
		}

		//　<summary> HandleMessageEvent </summary>
		protected override object HandleMessageEvent(Message message)
		{
			// Messages are ignored until the load is complete. 10002 sends the given text as chat
			// and returns true. 10003 shows a received chat line and posts a speech bubble built
			// from the sender's leader character.
			if(m_loadState != eSTAGELOADSTATE.LOAD_COMPLETE)
			{
				return null;
			}
			switch (message.ID)
			{
				case 10002:
				{
                    ProtocolArenaSendChat protocol = new ProtocolArenaSendChat();
                    protocol.message = (message.param as string);
                    m_pear.Send(protocol);
					return true;
				}
				case 10003:
				{
					ReceiveChatMessageArgument recvMessage = (message.param as ReceiveChatMessageArgument);
					// The sender's lane is looked up on my team only, through GetPlayerFromLane.
					m_raidBattleChat.RecieveBattleChat(GetPlayerFromLane((eLANETYPE)recvMessage.lane).userinfo.uilane, recvMessage.message);

					// 吹き出し処理
					BattleChatMessageArgument bcm = new BattleChatMessageArgument();
                    LANRIVEX.Controller.PlayerController controller = GetPlayerFromLane((eLANETYPE)recvMessage.lane);
					LANRIVEX.Units.PlayerModel pm = controller.GetCharacterForClass(controller.userinfo.leader);
					bcm.friendCode = controller.userinfo.friendcode;
					bcm.name = controller.userinfo.username;
					bcm.hairCode = pm.HairId;
					bcm.faceCode = pm.FaceId;
					bcm.message = recvMessage.message;
					bcm.time = recvMessage.time;
					G.taskScheduler.PostMessage(TaskType.ChatTask, ChatTask.MessageID_AddBattleMessage, bcm);
					return null;
				}
			}

			return null;
		}

		//　<summary> Entryプロトコルを受信してから戦闘準備前に條件クリア通知が来た時の挙動 </summary>
		protected override void SetWaiting()
		{
			// The waiting screen closes the header, hides the battle UI and HP gauges and shows
			// the boss-wait panel. The next-turn branch of OnLateUpdateEvent reverses this.
			BattleHeader.PlayTween(BattleHeaderComponent.eAnimationType.CLOSE, null);
			m_uiManager.setActive(m_uiids[eUIID.PNL_NONELAYOUT], false);
			PlayerHpBuffGauge.SetActive(GetMyPlayerController().characters.Keys.ToList<byte>(), false);
			m_uiManager.setActive(m_uiids[eUIID.PNL_BOSSWAIT], true);
		}

		//　<summary> ボスを倒したので演出に飛ぶ </summary>
		protected override void GotoResult()
		{
			// Dialog callback for a battle end received while waiting: it plays the ending.
			PlayBossDieDirection();
		}

		/* ダイアログ画面が表示されているときに Touch||戻るボタン||ホーム に反応する処理 */
		protected override void GotoLobby()
		{
			// Dialog callback that skips the result and goes to release on the next late update.
			m_stageState = eSTAGESTATE.WAITING_FOR_RELEASE_ARENA;
			m_isPushEnd = true;
		}

		protected override void RejoinRequest()
		{
			// Asks the server to rejoin and waits in WAITING_FOR_REJOIN_REQUEST. The rejoin
			// response in DelivaryProtocol then moves on to WAITING_FOR_NEXT_TURN.
			var rejoinRequest = new ProtocolArenaRequestRejoinRoom();
			rejoinRequest.friendCode = G.UserInfo.FriendCode;
			rejoinRequest.groupId = (uint) m_args.m_arenaGroupId;
			m_pear.Send(rejoinRequest);

			m_stageState = eSTAGESTATE.WAITING_FOR_REJOIN_REQUEST;
		}

		protected override void ReconnectRequest()
		{
			//画面を待ち状態にすると間に合わないので
			SetWaiting();
			// The waiting screen is set before reconnecting. If Reconnect fails, the match is
			// retired through the API and the message returns to the lobby. Otherwise the task
			// waits in WAITING_FOR_RECONNECT for GlobalMessage_Connected.
			if(!m_pear.Reconnect())
			{
				ApiArenaForceRetire forcereitax = new ApiArenaForceRetire();
				forcereitax.Initialize(ApiErrorConfig.eSCREENID.UNSUPPORTED, null, null);
				WebRequestManager.WebRequest(forcereitax);
				G.ShowSystemMessage(LANRIVEX.Tables.String.ConvertString((uint)3), GotoLobby);
				return;
			}
			m_stageState = eSTAGESTATE.WAITING_FOR_RECONNECT;
		}

		protected override bool IsReconnect()
		{
			// Stages in which a disconnect offers a reconnection: playing, waiting for the first
			// turn, waiting for the next turn, and a reconnect already under way.
			if(m_stageState == eSTAGESTATE.PLAYING)
			{
				return true;
			}
			if(m_stageState == eSTAGESTATE.WAITING_PUSH_FIRSTTURN)
			{
				return true;
			}
			if(m_stageState == eSTAGESTATE.WAITING_FOR_NEXT_TURN)
			{
				return true;
			}
			if(m_stageState == eSTAGESTATE.WAITING_FOR_RECONNECT)
			{
				return true;
			}
			return false;
		}

		//　<summary> ネットワークのエラー </summary>
		protected override void HandleNetworkEvent(Message message)
		{
			switch(message.ID)
			{
				// On Connected, a rejoin is sent if a reconnect is under way; otherwise the load
				// moves to the join request.
				case Message.GlobalMessage_Connected:
				{
					// A connection during reconnect sends a rejoin. Any other connection goes back to
					// the join request state.
					if(m_stageState == eSTAGESTATE.WAITING_FOR_RECONNECT)
					{
						RejoinRequest();
					}
					else
					{
						m_loadState = eSTAGELOADSTATE.WAITING_REQUEST_JOIN_ROOM;
					}
				}
				break;
				case Message.GlobalMessage_Disconnected:
				{
					// On Disconnected, a reconnect dialog appears when the stage is reconnectable
					// and the battle has not ended. Otherwise the match is force-retired, the
					// state becomes CRITICAL_ERROR and the connection is closed.
					if(IsReconnect() && !m_IsPushGameEndReceive)
					{
						G.ShowSystemMessage(LANRIVEX.Tables.String.ConvertString((uint)330683), ReconnectRequest);
						m_stageState = eSTAGESTATE.WAITING_FOR_RECONNECT_DIALOG;
					}
					else
					{
						ApiArenaForceRetire forcereitax = new ApiArenaForceRetire();
						forcereitax.Initialize(ApiErrorConfig.eSCREENID.UNSUPPORTED, null, null);
						WebRequestManager.WebRequest(forcereitax);
						G.ShowSystemMessage(LANRIVEX.Tables.String.ConvertString((uint)3), GotoLobby);
						m_stageState = eSTAGESTATE.CRITICAL_ERROR;
						m_pear.Disconnect();
					}
				}
				break;
			}
		}

		private void UpdatePlayerInfo(PlayerController player, ProtocolUserSummary summary)
		{
			// Copies one user summary onto a player. Target, cost and NPC flag are always copied;
			// the name plate is updated only when the name changed.
			player.setTarget(summary.targetLocalNpcId);
			if(player.userinfo.username != summary.name)
			{
				player.userinfo.username = summary.name;
				m_pnameobjs[player.userinfo.lane].SetUserName(summary.name);
			}
			player.NowCost = summary.cost;
			player.userinfo.isNpc = summary.isNpc;
		}

		//　<summary> 次ターンの情報を反映する </summary>
		public override void UpdateNextTurnInfo()
		{
			// ターン毎に乱数の種を設定し直す
			m_CurrentTurnInfo.m_Random = new MersenneTwister(System.DateTime.Now.Millisecond);
			// Together with the reseed above (its seed is the current millisecond, 0 to 999), this
			// moves to the next turn. Turn number and skill cost come from arenaNextTurnInfo, and
			// every per-turn flag, button state, decision list, bet table and privavan table is
			// reset.
			m_CurrentTurnInfo.m_CurrentTurn = arenaNextTurnInfo.NextTurn;
			m_CurrentTurnInfo.m_CurrentSkillCost = arenaNextTurnInfo.NextSkillCost;
			arenaFaintRecovers = new List<byte>();
			m_CurrentTurnInfo.CurrentPlayerDamageNums = new Dictionary<byte, int>();
			m_CurrentTurnInfo.m_IsPushNextTurnReceive = false;
			m_CurrentTurnInfo.m_IsPushRevivalStartReceive = false;
			m_CurrentTurnInfo.m_IsResponseRevivalReceive = false;
			m_CurrentTurnInfo.m_IsPushRevivalReceive = false;
			m_CurrentTurnInfo.m_IsPushTurnEndReceive = false;
			m_CurrentTurnInfo.m_IsPushTurnStartReceive = false;
			m_CurrentTurnInfo.m_TargetButtonState = eTARGETBUTTONSTATE.NONE;
			m_CurrentTurnInfo.m_SkillButtonState = eSKILLBUTTONSTATE.NONE;
			m_CurrentTurnInfo.m_IsFirstTurn = false;
			m_CurrentTurnInfo.PhaseTransition = ePHASE_TRANSITION.NONE;
			m_CurrentTurnInfo.DecidedCommands = new Dictionary<byte, ProtocolSkill>();
			m_CurrentTurnInfo.EnemyDecidedCommands = new Dictionary<byte, ProtocolSkill>();
			// The shuffle reload counts down one per turn and stops at 0: OnPushShuffle sets 3,
			// and the following turns give 2, 1, 0.
			if(m_CurrentTurnInfo.ShuffleReloadTurn > 0)
				m_CurrentTurnInfo.ShuffleReloadTurn -= 1;
			m_CurrentTurnInfo.CurrentBets = new Dictionary<eLANETYPE, List<eLANETYPE>>();
			m_CurrentTurnInfo.EnemyBets = new Dictionary<eLANETYPE, List<eLANETYPE>>();
			m_CurrentTurnInfo.IsPrivaVanCombo = new Dictionary<eTEAM, bool>();

			foreach(var pair in arenaNextTurnInfo.NextTeamInfo)
			{
				if(!Teams.ContainsKey(pair.Key))
				{
					continue;
				}
				// userSummaries is indexed 0, 1, 2 for CENTER, LEFT, RIGHT; the front npc ids use
				// the same lanes.
				UpdatePlayerInfo(Teams[pair.Key].Members[eLANETYPE.CENTER], pair.Value.userSummaries[0]);
				UpdatePlayerInfo(Teams[pair.Key].Members[eLANETYPE.LEFT], pair.Value.userSummaries[1]);
				UpdatePlayerInfo(Teams[pair.Key].Members[eLANETYPE.RIGHT], pair.Value.userSummaries[2]);

				Teams[pair.Key].FrontNpcIDs[eLANETYPE.CENTER] = pair.Value.front.center;
				Teams[pair.Key].FrontNpcIDs[eLANETYPE.LEFT] = pair.Value.front.left;
				Teams[pair.Key].FrontNpcIDs[eLANETYPE.RIGHT] = pair.Value.front.right;

				// The kill count is the sum of the three lanes, so 1 + 0 + 2 gives 3.
				Teams[pair.Key].KillCount = (ushort)(pair.Value.killInfo.center + pair.Value.killInfo.left + pair.Value.killInfo.right);

				if(pair.Key == myTeam)
				{
					BattleHeader.BattleStatus.UpdateKillCount(Teams[pair.Key].KillCount);
				}
				else
				{
					BattleHeader.BattleStatus.UpdateEnemyKillCount(Teams[pair.Key].KillCount);
				}
			}
		}

		// 体力　+ボス形態用
		private void UpdateObeliskHpBuff(ObeliskInfo Obelisk, ProtocolObeliskInfo nextObeliskInfo)
		{
			// Overwrites the obelisk's HP, max HP and weakness state from the next-turn info,
			// rebuilds its buffs and debuffs, and updates the header gauge and status. The
			// friendly obelisk uses BLUE and the other uses RED.
			if(!m_units.ContainsKey(Obelisk.NpcID))
			{
				return;
			}
			var obelisk = m_units[Obelisk.NpcID];
			TriLogger.Log("now: " + obelisk.Param.Hp + "," + obelisk.Param.Attributes.max_hp + "," + obelisk.Param.NowWeakStat);
			obelisk.Param.Hp = nextObeliskInfo.enemy.hp;
			obelisk.Param.Attributes.max_hp = nextObeliskInfo.enemy.maxHp;
			obelisk.Param.NowWeakStat = (eWEAKNESSSTAT)nextObeliskInfo.enemy.weaknessStat;
			TriLogger.Log("now: " + obelisk.Param.Hp + "," + obelisk.Param.Attributes.max_hp + "," + obelisk.Param.NowWeakStat);
			// buff
			List<Buff> buffs = new List<Buff>();
			foreach(Damage.BuffAndDebuffParameter info in nextObeliskInfo.enemy.buffs)
			{
				buffs.Add(new Buff(info));
			}
			// debuff
			List<DeBuff> debuffs = new List<DeBuff>();
			foreach(Damage.BuffAndDebuffParameter info in nextObeliskInfo.enemy.debuffs)
			{
				debuffs.Add(new DeBuff(info));
			}
			
			obelisk.CheckBuff(buffs);
			obelisk.CheckDeBuff(debuffs);
			TriLogger.LogW("----obelisk:" + Obelisk.NpcID + "," + obelisk.IsFaint() + "," + nextObeliskInfo.faint);
			BattleHeaderPvPComponent.eTeamColor color = BattleHeaderPvPComponent.eTeamColor.RED;
			if(Obelisk.NpcID == GetFriendObelisk())
			{
				color = BattleHeaderPvPComponent.eTeamColor.BLUE;
			}
			BattleHeader.UpdatePvPGauge(color, obelisk.Param.LeftHpRatio());
			BattleHeader.UpdateTired(color, obelisk.Param.LeftTiredRatio());

			if(Obelisk.NpcID == GetFriendObelisk())
			{
				BattleHeader.BattleStatus.UpdatePvPInfo(GetMyTeam().KillCount, obelisk.Param.LeftTiredRatio(), obelisk.Param.LeftHpRatio());
			}
			else
			{
				BattleHeader.BattleStatus.UpdateEnemyPvPInfo(GetEnemyTeam().KillCount, obelisk.Param.LeftTiredRatio(), obelisk.Param.LeftHpRatio());
			}
		}

		private void UpdateObeliskState(ObeliskInfo Obelisk, ProtocolObeliskInfo nextObeliskInfo)
		{
			// Applies death, faint and tiredness. An obelisk at 0 HP that is not yet dead dies. A
			// living one takes the faint turn and tiredness counts. The faint effect is added once
			// per obelisk, tracked in m_faintEffectID, and the field is tinted when the enemy
			// obelisk faints.
			if(!m_units.ContainsKey(Obelisk.NpcID))
			{
				return;
			}
			Obelisk.UpdateObeliskInfo(nextObeliskInfo);
			var obelisk = m_units[Obelisk.NpcID];
			//　<summary> 死亡 </summary>
			if (nextObeliskInfo.enemy.hp <= 0 && !obelisk.IsDead())
			{
				obelisk.Dying();
			}
			// ダウン状態とお疲れ状態
			if(!obelisk.IsDead())
			{
				obelisk.Param.NowFaintTurn = nextObeliskInfo.faintRemainingTurn;
				obelisk.Param.NowTiredness = nextObeliskInfo.tiredness;
				TriLogger.Log("faint:" + obelisk.Param.NowFaintTurn);
				TriLogger.Log("tired:" + obelisk.Param.NowTiredness);
				if(nextObeliskInfo.faint)
				{
					if(!m_faintEffectID.ContainsKey(Obelisk.NpcID))
					{
						m_faintEffectID.Add(Obelisk.NpcID, m_effectManager.AddEffect(new EffectArgs(4145, obelisk, Vector3.zero, EffectScale.SCALE_M)));
						m_enemies.PlayFaintDirection();
					}
					if(Obelisk.NpcID == G.g_stageTask.GetEnemyObelisk())
					{
						m_fieldModel.SetTargetColor(LANRIVEX.Fields.eBGCOLOR.FAINT);
					}
				}
				// Recovery case: the unit is still faint but the server says it is not. The tier's
				// idle animation is restored, or the break state when that id is 0; the faint
				// effect is removed; and for the enemy obelisk the field colour is reset.
				if(obelisk.IsFaint() && !nextObeliskInfo.faint)
				{
					TriLogger.Log("faint recover!!!!!");
					if(GetObelisk(Obelisk.NpcID).Tier.idle_animation_id != 0)
					{
						obelisk.SetIdleMotion((eUNITMOTION)GetObelisk(Obelisk.NpcID).Tier.idle_animation_id);
					}
					else
					{
						obelisk.CheckBreakStat();
					}
					obelisk.Fighting();
					if(m_faintEffectID.ContainsKey(Obelisk.NpcID))
					{
						m_effectManager.RemoveEffect(m_faintEffectID[Obelisk.NpcID]);
						m_faintEffectID.Remove(Obelisk.NpcID);
					}
					if(Obelisk.NpcID == G.g_stageTask.GetEnemyObelisk())
					{
						m_fieldModel.ResetColor();
					}
				}
			}
			BattleHeaderPvPComponent.eTeamColor color = BattleHeaderPvPComponent.eTeamColor.RED;
			if(Obelisk.NpcID == GetFriendObelisk())
			{
				color = BattleHeaderPvPComponent.eTeamColor.BLUE;
				BattleHeader.BattleStatus.UpdatePvPInfo(GetMyTeam().KillCount, obelisk.Param.LeftTiredRatio(), obelisk.Param.LeftHpRatio());
			}
			else
			{
				BattleHeader.BattleStatus.UpdateEnemyPvPInfo(GetEnemyTeam().KillCount, obelisk.Param.LeftTiredRatio(), obelisk.Param.LeftHpRatio());
			}
			BattleHeader.UpdatePvPGauge(color, obelisk.Param.LeftHpRatio());
			BattleHeader.UpdateTired(color, obelisk.Param.LeftTiredRatio());
		}

		private void UpdateObeliskInfo(ObeliskInfo Obelisk, ProtocolObeliskInfo nextObeliskInfo)
		{
			// HP and buffs are applied first, then death, faint and tiredness. LoadStageData uses
			// this to push each obelisk's starting values.
			UpdateObeliskHpBuff(Obelisk, nextObeliskInfo);
			UpdateObeliskState(Obelisk, nextObeliskInfo);
		}

		private void UpdateCharacterInfo(PlayerModel character, ProtoCharacterForTurnEnd nextCharacterParam)
		{
			// Applies one character's turn-end record. Max HP is taken first, then exactly one of
			// three cases applies: alive with HP at 0 calls Dying, dead with HP above 0 calls
			// Rebirth, and otherwise HP is copied. Buffs and debuffs are then rebuilt from the
			// record.
			TriLogger.Log("now maxhp:" + character.Param.Attributes.max_hp);
			if(character.Param.Attributes.max_hp != nextCharacterParam.maxHp)
			{
				character.Param.Attributes.max_hp = nextCharacterParam.maxHp;
			}
			TriLogger.Log("after maxhp:" + character.Param.Attributes.max_hp);
			TriLogger.Log("now hp: " + character.Param.Hp);
			// ダメージで倒れたリバイブで復活した場合もある
			if(nextCharacterParam.hp <= 0 && !character.IsDead())
			{
				character.Dying();
			}
			else if(character.IsDead() && nextCharacterParam.hp > 0)
			{
				character.Rebirth(nextCharacterParam.hp, nextCharacterParam.maxHp);
			}
			else
			{
				character.Param.Hp = nextCharacterParam.hp;
			}
			TriLogger.Log("after hp: " + character.Param.Hp);
			// buff
			List<Buff> buffs = new List<Buff>();
			foreach(Damage.BuffAndDebuffParameter info in nextCharacterParam.buffs)
			{
				buffs.Add(new Buff(info));
			}
			// debuff
			List<DeBuff> debuffs = new List<DeBuff>();
			foreach(Damage.BuffAndDebuffParameter info in nextCharacterParam.debuffs)
			{
				debuffs.Add(new DeBuff(info));
			}
			character.CheckBuff(buffs);
			character.CheckDeBuff(debuffs);
		}

		//　<summary> チーム情報の更新 </summary>
		private void ForceUpdateTeamInfoForState(Dictionary<eTEAM, ProtocolTeamNextTurn> nextTeamInfo)
		{
			// ダウン・疲弊
			foreach(var pair in nextTeamInfo)
			{
				// Applies each known team's obelisk state, then refreshes the local player's
				// skills and command buttons from the next-turn command info.
				if(!Teams.ContainsKey(pair.Key))
				{
					continue;
				}
				UpdateObeliskState(Teams[pair.Key].Obelisk, pair.Value.obelisk);
			}

			// スキルコマンドの更新
			GetMyPlayerController().setSkills(arenaNextTurnInfo.NextCommandInfo);
			CommandInput.UpdateButton(GetMyPlayerController());
		}

		//　<summary> チーム情報の更新 </summary>
		private void ForceUpdateTeamInfoForHpBuff(Dictionary<eTEAM, ProtocolTeamNextTurn> nextTeamInfo)
		{
			//　バフ・デバフ・敵対関係
			foreach(var pair in nextTeamInfo)
			{
				// Updates every listed character that exists locally, skipping unknown teams,
				// lanes or npc ids. It then updates the obelisk HP and buffs, the HP gauges and
				// the header status for that side.
				if(!Teams.ContainsKey(pair.Key))
				{
					continue;
				}
				foreach(var pair2 in pair.Value.characterInfo.characters)
				{
					if(!Teams[pair.Key].Members.ContainsKey(pair2.Key))
					{
						continue;
					}
					foreach(ProtoCharacterForTurnEnd chara in pair2.Value)
					{
						if(!Teams[pair.Key].Members[pair2.Key].characters.ContainsKey(chara.localNpcId))
						{
							continue;
						}
						UpdateCharacterInfo(Teams[pair.Key].Members[pair2.Key].characters[chara.localNpcId], chara);
					}
				}
				UpdateObeliskHpBuff(Teams[pair.Key].Obelisk, pair.Value.obelisk);
				PlayerHpBuffGauge.UpdatePlayerStatus(Teams[pair.Key].Members);
				if(pair.Key == myTeam)
				{
					BattleHeader.BattleStatus.UpdateBattleStatus(GetPlayersController());
				}
				else
				{
					BattleHeader.BattleStatus.UpdateEnemiesBattleStatus(GetEnemiesController());
				}
			}
		}

		/// <summary>
		/// Next-turn info is applied in two calls: this one for obelisk state and skills, and
		/// ForceUpdateHpBuff for HP and buffs.
		/// </summary>
		public override void ForceUpdateNextTurnParameter()
		{
			// ダウン
			// 疲弊
			// スキル
			ForceUpdateTeamInfoForState(arenaNextTurnInfo.NextTeamInfo);
		}

		public override void ForceUpdateHpBuff()
		{
			// HP
			// ボス形態
			// バフ
			// デバフ
			// 敵対関係
			ForceUpdateTeamInfoForHpBuff(arenaNextTurnInfo.NextTeamInfo);
		}

		//　<summary> ダメージを受け付ける状態にする #025ターゲット関連の入力部分の情報更新 </summary>
		public override void UpdateNextTurnReady()
		{
			// Puts every living unit back into its idle fight pose. Non-fainted obelisks take
			// their tier idle animation, or the break state when that id is 0. A unit in a guard
			// pose only leaves it. Units with an id below 10 at 20% HP or less switch to the TIRED
			// idle: a ratio of 0.15 does, and 0.25 does not.
			foreach(UnitModel unit in m_units.Values)
			{
				if(unit.IsDead())
				{
					continue;
				}
				if(unit.LocalNpcID == Teams[myTeam].Obelisk.NpcID || 
					unit.LocalNpcID == Teams[enemyTeam].Obelisk.NpcID)
				{
					if(unit.LocalNpcID == Teams[myTeam].Obelisk.NpcID && !unit.IsFaint())
					{
						if(Teams[myTeam].Obelisk.Tier.idle_animation_id != 0)
						{
							unit.SetIdleMotion((eUNITMOTION)Teams[myTeam].Obelisk.Tier.idle_animation_id);
						}
						else
						{
							unit.CheckBreakStat();
						}
					}
					if(unit.LocalNpcID == Teams[enemyTeam].Obelisk.NpcID && !unit.IsFaint())
					{
						if(Teams[enemyTeam].Obelisk.Tier.idle_animation_id != 0)
						{
							unit.SetIdleMotion((eUNITMOTION)Teams[enemyTeam].Obelisk.Tier.idle_animation_id);
						}
						else
						{
							unit.CheckBreakStat();
						}
					}
				}

				if(unit.IsGuardPose())
				{
					unit.GuardOut();
					continue;
				}

				// ダウンキャラです
				if(unit.LocalNpcID < 10 && unit.Param.LeftHpRatio() <= 0.2f)
				{
					unit.SetIdleMotion(eUNITMOTION.TIRED);
				}
				unit.Fighting();
			}
		}

		//　<summary> ターゲット変更リクエストした時（ターゲットを変更したい時に送る）</summary>
		public override void OnChangeTarget(byte LocalNpcID)
		{
			// Reservations are allowed while nothing is decided. The marker moves from the old
			// target, the controller takes the new one, the server gets a turn-tagged reservation,
			// and the state becomes RESERVED. Once DECIDED, clicks are ignored.
			switch(m_CurrentTurnInfo.m_TargetButtonState)
			{
				case eTARGETBUTTONSTATE.NONE:
				case eTARGETBUTTONSTATE.RESERVED:
				{
					m_enemies.ChangeTarget(GetMyPlayerController().userinfo.uilane, GetMyPlayerController().m_target, LocalNpcID);
					GetMyPlayerController().setTarget(LocalNpcID);
					ProtocolArenaSendReservedTarget protocol = new ProtocolArenaSendReservedTarget();
					protocol.turn = m_CurrentTurnInfo.m_CurrentTurn;
					protocol.localNpcId = LocalNpcID;
					m_pear.Send(protocol);
					m_CurrentTurnInfo.m_TargetButtonState = eTARGETBUTTONSTATE.RESERVED;
					break;
				}
				case eTARGETBUTTONSTATE.DECIDED:
				{
					break;
				}
			}
		}

		//　<summary> ターゲット決定リクエストした時 </summary>
		public override void OnDecidedTarget()
		{
			// Deciding needs a reservation. It fixes the marker on the current target and sends
			// that target with the turn.
			switch(m_CurrentTurnInfo.m_TargetButtonState)
			{
				case eTARGETBUTTONSTATE.RESERVED:
				{
					m_enemies.TargetDecided(GetMyPlayerController().m_target);
					ProtocolArenaSendDecidedTarget protocol = new ProtocolArenaSendDecidedTarget();
					protocol.turn = m_CurrentTurnInfo.m_CurrentTurn;
					protocol.localNpcId = GetMyPlayerController().m_target;
					m_pear.Send(protocol);
					m_CurrentTurnInfo.m_TargetButtonState = eTARGETBUTTONSTATE.DECIDED;
					break;
				}
			}
		}

		//　<summary> 確定していない状態でも選択している状態にする </summary>
		public override void SetOtherPlayerTarget()
		{
			// Redraws the target markers and lines of my teammates other than the local player,
			// and the target lines of enemy players. Any target not in m_units is skipped.
			foreach(PlayerController player in Teams[myTeam].Members.Values)
			{
				if(player.userinfo.isMine)
				{
					continue;
				}
				if(!m_units.ContainsKey(player.m_target))
				{
					continue;
				}
				m_enemies.ChangeTarget(player.userinfo.uilane, 0, player.m_target);
				player.setTarget(player.m_target);
				TargetLine.SetNode(player.userinfo.lane, TargetLineComponent.eObject.END, m_units[player.m_target].GetNodeTransform(eMODELNODES.BODY).gameObject);
				TargetLine.SetActive(player.userinfo.lane, true);
			}
			foreach(PlayerController enemyplayer in Teams[enemyTeam].Members.Values)
			{
				if(!m_units.ContainsKey(enemyplayer.m_target))
				{
					continue;
				}
				enemyplayer.setTarget(enemyplayer.m_target);
				TargetLine.SetEnemyNode(enemyplayer.userinfo.lane, TargetLineComponent.eObject.END, m_units[enemyplayer.m_target].GetNodeTransform(eMODELNODES.BODY).gameObject);
				TargetLine.SetEnemyActive(enemyplayer.userinfo.lane, true);
			}
		}

		//　<summary> サーバに文字列情報を投げます </summary>
		public override void SendDebugString(string str)
		{
			// Logs the string and also sends it to the server.
			TriLogger.Log(str);
			ProtocolDebugString protocol = new ProtocolDebugString();
			protocol.msg = str;
			m_pear.Send(protocol);
		}

		//　<summary> コマンドを入力した時（キャラのスキルを変更したい時に送る）</summary>
		public override void OnPushCommand(byte LocalNpcID, Damage.eSKILL_POSITION Position)
		{
			// Ignored while a shuffle plays or after deciding. Otherwise the skill is reserved
			// locally, the footer previews its cost, the exchange display takes the character's
			// class, and the reservation is sent with the turn.
			if(IsPlayingShuffle)
			{
				return;
			}
			switch(G.g_stageTask.m_CurrentTurnInfo.m_SkillButtonState)
			{
				case eSKILLBUTTONSTATE.NONE:
				case eSKILLBUTTONSTATE.RESERVED:
				{
					GetMyPlayerController().ReservedCommand(LocalNpcID, Position);
					byte id = CommandInput.ReserveButton(LocalNpcID, Position);
					BattleFooter.SelectCost(GetMyPlayerController().NowCost, id);
					m_CurrentTurnInfo.m_SkillButtonState = eSKILLBUTTONSTATE.RESERVED;
					CommandInput.SetExchangeNext(m_units[LocalNpcID].Param.ClassCode);
					ProtocolArenaSendReservedCommand protocol = new ProtocolArenaSendReservedCommand();
					protocol.turn = m_CurrentTurnInfo.m_CurrentTurn;
					protocol.localNpcId = LocalNpcID;
					protocol.position = (byte)Position;
					m_pear.Send(protocol);
					break;
				}
				case eSKILLBUTTONSTATE.DECIDED:
				{
					break;
				}
			}
			
		}

		//　<summary> コマンド決定リクエストした時（キャラのスキル決定させたいとき送る）</summary>
		public override void OnPushCommandDecided()
		{
			// Sends one decided-command message per character that the player controller reports;
			// a null report does nothing. skill ends up holding the last reported character's
			// skill, and that skill's cost is shown and spent once after the loop.
			if(IsPlayingShuffle)
			{
				return;
			}
			switch(G.g_stageTask.m_CurrentTurnInfo.m_SkillButtonState)
			{
				case eSKILLBUTTONSTATE.RESERVED:
				{
					Dictionary<byte, Damage.eSKILL_POSITION> decieds = GetMyPlayerController().GetDeciedSkill();
					if(decieds == null)
					{
						TriLogger.Log("no decied");
						return;
					}
					BattleFooter.PlayShuffleTween(BattleFooterController.eSHUFFLE_TWEEN.CLOSE, null);
					PlayerSkill skill = new PlayerSkill();
					foreach(var decied in decieds)
					{
						ProtocolArenaSendDecidedCommand protocol = new ProtocolArenaSendDecidedCommand();
						protocol.turn = m_CurrentTurnInfo.m_CurrentTurn;
						protocol.localNpcId = decied.Key;
						protocol.position = (byte)decied.Value;
						m_pear.Send(protocol);
						TriLogger.Log("decied:" + decied.Key + "," + decied.Value);
						GetMyPlayerController().characters[decied.Key].m_NowSkill = GetMyPlayerController().getSkill(decied.Key, decied.Value);
						skill = GetMyPlayerController().characters[decied.Key].m_NowSkill;
						CommandInput.SetExchangeNext(GetMyPlayerController().characters[decied.Key].Param.ClassCode);
					}
					BattleFooter.UseCost(GetMyPlayerController().NowCost, skill.skillParam.skill_cost);
					GetMyPlayerController().UseCost(skill.skillParam.skill_cost);
					CommandInput.DecidedButton();
					m_CurrentTurnInfo.m_SkillButtonState = eSKILLBUTTONSTATE.DECIDED;
					break;
				}
			}
		}

		//　<summary> ベットをクリックした時 </summary>
		public override void OnPushBet(eUILANE UILane)
		{
			// Acts only when betting is allowed. It plays a sound, sends the lane of the player on
			// the given UI lane and marks the bet as sent; the answer comes back as
			// ArenaResponseBet.
			if(!IsBet())
			{
				return;
			}
                G.audioManager.PlaySE(2003, eSOUNDPRIORITY.BATTLE_SE);
			ProtocolArenaRequestBet protocol = new ProtocolArenaRequestBet();
			protocol.turn = m_CurrentTurnInfo.m_CurrentTurn;
			protocol.lane = (byte)GetPlayerFromUI(UILane).userinfo.lane;
			m_pear.Send(protocol);
			GetMyPlayerController().IsSendBet = true;
		}

		//　<summary> ベット可能か </summary>
		public override bool IsBet()
		{
			return GetMyPlayerController().IsBet();
		}

		//　<summary> ギブアップ </summary>
		public override void OnPushGiveup()
		{
		}

		//　<summary> シャッフル </summary>
		public override void OnPushShuffle()
		{
			// Only one shuffle at a time. The request is sent, skill selection and the cost
			// preview are cleared, and the reload count is set to 3 turns, which
			// UpdateNextTurnInfo counts down.
			if(IsPlayingShuffle)
			{
				return;
			}
			IsPlayingShuffle = true;
			ProtocolArenaSendShuffle protocol = new ProtocolArenaSendShuffle();
			protocol.turn = m_CurrentTurnInfo.m_CurrentTurn;
			m_pear.Send(protocol);
			GetMyPlayerController().ShuffleStart();
			m_CurrentTurnInfo.m_SkillButtonState = eSKILLBUTTONSTATE.NONE;
			BattleFooter.SelectCost(GetMyPlayerController().NowCost, 0);
			m_CurrentTurnInfo.ShuffleReloadTurn = 3;
			BattleFooter.PlayShuffleTween(BattleFooterController.eSHUFFLE_TWEEN.CLOSE, null);
			BattleFooter.SetShuffleReloadTurn(m_CurrentTurnInfo.ShuffleReloadTurn);
		}

		//　<summary> ターンエンドを通知する </summary>
		public override void FinishTurnEnd()
		{
			// Reports that the turn-end playback finished for the current turn.
			ProtocolArenaSendFinishTurnEnd protocol = new ProtocolArenaSendFinishTurnEnd();
			protocol.turn = G.g_stageTask.m_CurrentTurnInfo.m_CurrentTurn;
			m_pear.Send(protocol);
		}

		public override void NextReady()
		{
			// Reports readiness for the current turn.
			ProtocolArenaSendReady protocol = new ProtocolArenaSendReady();
			protocol.turn= m_CurrentTurnInfo.m_CurrentTurn;
			m_pear.Send(protocol);
		}

		//　<summary> 未定義 </summary>
		protected override bool JudgeGameEnd()
		{
			// Always false, because the end of an arena battle comes from ArenaPushBattleEnd.
			return false;
		}

		protected override void StartPlaying()
		{
			// A first turn whose ready has not been sent plays the entry chain, which ends by
			// sending it. Any other start fades in to the waiting screen and waits for the
			// next-turn push.
			if(m_CurrentTurnInfo.m_IsFirstTurn && !m_CurrentTurnInfo.m_IsSendFirstReady)
			{
				G.dataloadManager.StartCoroutine(EntryDirection(OnEndDirection));
			}
			else
			{
				ArenaCameraChange(eARENACAMERAINDEX.DEFAULT);
				LoadTaskManager.FadeIn();
				SetWaiting();
				m_stageState = eSTAGESTATE.WAITING_FOR_NEXT_TURN;
			}
		}

		//　<summary> 自分のPlayerController取得 </summary>
		public override PlayerController GetMyPlayerController()
		{
			// These getters return null or 0 until the join response has built Teams, and whenever
			// the chosen team key is absent.
			if(Teams == null)
			{
				return null;
			}
			if(!Teams.ContainsKey(myTeam))
			{
				return null;
			}
			return Teams[myTeam].Mine;
		}

		//　<summary> 自軍のPlayerControllerリスト取得 </summary>
		public override List<PlayerController> GetPlayersController()
		{
			if(Teams == null)
			{
				return null;
			}
			if(!Teams.ContainsKey(myTeam))
			{
				return null;
			}
			return Teams[myTeam].Members.Values.ToList<PlayerController>();
		}

		//　<summary> 自軍の前衛npc id取得 </summary>
		public override byte GetMyPlayerFrontCharacterID()
		{
			if(Teams == null)
			{
				return 0;
			}
			if(!Teams.ContainsKey(myTeam))
			{
				return 0;
			}
			// Returns the front npc id of the local player's lane, updated each turn from the
			// next-turn info.
			return Teams[myTeam].FrontNpcIDs[Teams[myTeam].Mine.userinfo.lane];
		}

		public override TeamInfo GetMyTeam()
		{
			if(Teams == null)
			{
				return null;
			}
			if(!Teams.ContainsKey(myTeam))
			{
				return null;
			}
			return Teams[myTeam];
		}

		public override TeamInfo GetEnemyTeam()
		{
			if(Teams == null)
			{
				return null;
			}
			if(!Teams.ContainsKey(enemyTeam))
			{
				return null;
			}
			return Teams[enemyTeam];
		}

		//　<summary> 敵軍のPlayerControllerリスト取得 </summary>
		public override List<PlayerController> GetEnemiesController()
		{
			if(Teams == null)
			{
				return null;
			}
			if(!Teams.ContainsKey(enemyTeam))
			{
				return null;
			}
			return Teams[enemyTeam].Members.Values.ToList<PlayerController>();
		}

		public override byte GetFriendObelisk()
		{
			if(Teams == null)
			{
				return 0;
			}
			if(!Teams.ContainsKey(myTeam))
			{
				return 0;
			}
			return Teams[myTeam].Obelisk.NpcID;
		}

		public override byte GetEnemyObelisk()
		{
			if(Teams == null)
			{
				return 0;
			}
			if(!Teams.ContainsKey(enemyTeam))
			{
				return 0;
			}
			return Teams[enemyTeam].Obelisk.NpcID;
		}

		public override PlayerController GetEnemyPlayerFromUI(eUILANE uilane)
		{
			if(Teams == null)
			{
				return null;
			}
			if(!Teams.ContainsKey(enemyTeam))
			{
				return null;
			}
			// Returns the enemy player on the given UI lane, or null when none matches.
			foreach(PlayerController player in Teams[enemyTeam].Members.Values)
			{
				if(player.userinfo.uilane == uilane)
				{
					return player;
				}
			}
			return null;
		}

		//　<summary> PlayerController取得 </summary>
		public override PlayerController GetPlayerController(byte npcid)
		{
			// Searches every character of every player on both teams for the npc id and returns
			// that character's controller, or null when none has it.
			foreach(TeamInfo team in Teams.Values)
			{
				foreach(PlayerController player in team.Members.Values)
				{
					foreach(PlayerModel pm in player.characters.Values)
					{
						if(pm.LocalNpcID == npcid)
						{
							return player;
						}
					}
				}
			}
			return null;
		}

		//　<summary> 自軍のPlayerController取得 UILane </summary>
		public override PlayerController GetPlayerFromUI(eUILANE uilane)
		{
			if(Teams == null)
			{
				return null;
			}
			if(!Teams.ContainsKey(myTeam))
			{
				return null;
			}
			// Returns the first player on my team whose UI lane matches.
			foreach(PlayerController player in Teams[myTeam].Members.Values)
			{
				if(player.userinfo.uilane == uilane)
				{
					return player;
				}
			}
			return null;
		}

		public override PlayerController GetPlayerFromLane(eLANETYPE lane)
		{
			if(Teams == null)
			{
				return null;
			}
			if(!Teams.ContainsKey(myTeam))
			{
				return null;
			}
			// Lane lookups use server lanes; UI lanes go through GetPlayerFromUI.
			if(!Teams[myTeam].Members.ContainsKey(lane))
			{
				return null;
			}
			return Teams[myTeam].Members[lane];
		}

		public override PlayerController GetEnemyPlayerFromLane(eLANETYPE lane)
		{
			if(Teams == null)
			{
				return null;
			}
			if(!Teams.ContainsKey(enemyTeam))
			{
				return null;
			}
			if(!Teams[enemyTeam].Members.ContainsKey(lane))
			{
				return null;
			}
			return Teams[enemyTeam].Members[lane];
		}

		private List<byte> GetCommandLocalNpcIDList()
		{
			// Copies the decided command ids, so StartCutin iterates a separate list.
			List<byte> results = new List<byte>();
			foreach(byte key in m_CurrentTurnInfo.DecidedCommands.Keys)
			{
				results.Add(key);
			}
			return results;
		}

		private bool IsCheckAction(List<PlayerController> controllers)
		{
			// Dead characters are ignored, and any living one that is still acting makes this
			// true.
			foreach(PlayerController controller in controllers)
			{
				foreach(PlayerModel player in controller.characters.Values)
				{
					if(player.IsDead())
					{
						continue;
					}
					if(player.IsAction())
					{
						return true;
					}
				}
			}
			return false;
		}

		//　<summary> フィールド上のキャラが動作中ならtrue 全部静止してたらfalse </summary>
		public override bool IsAction()
		{
			// True while any living character on either side is still acting.
			if(IsCheckAction(G.g_stageTask.GetPlayersController()))
			{
				return true;
			}
			if(IsCheckAction(G.g_stageTask.GetEnemiesController()))
			{
				return true;
			}
			return false;
		}

		//　<summary> フィールドに出ているキャラを交換する </summary>
		public override void Exchange()
		{
			// Both teams are repositioned from the arena interval group, and the exchange display
			// is rebuilt from my front class.
			CommandInput.ResetExchange();
			foreach(var team in Teams)
			{
				team.Value.UpdateArenaPosition(m_arenaIntervalGroup, team.Key == myTeam);
			}
			CommandInput.SetExchangeFront(GetMyTeam().GetMyFrontClassCode());
		}

		public override bool IsObeliskAction()
		{
			// True while either obelisk is still acting.
			if(m_units[GetFriendObelisk()].IsAction())
			{
				return true;
			}
			if(m_units[GetEnemyObelisk()].IsAction())
			{
				return true;
			}
			return false;
		}

		public override ObeliskInfo GetObelisk(byte npcid)
		{
			// Returns null for any id other than the two obelisks.
			if(GetFriendObelisk() == npcid)
			{
				return Teams[myTeam].Obelisk;
			}
			if(GetEnemyObelisk() == npcid)
			{
				return Teams[enemyTeam].Obelisk;
			}
			return null;
		}

		public byte GetObeliskFromTeam(byte npcid)
		{
			if(GetMyTeam() == null)
			{
				return 0;
			}
			if(GetEnemyTeam() == null)
			{
				return 0;
			}
			// Maps a unit to its side's obelisk. Any id that IsMyTeamMember rejects maps to the
			// enemy obelisk, and 0 is returned when either team is missing.
			if(GetMyTeam().IsMyTeamMember(npcid))
			{
				return GetFriendObelisk();
			}
			else
			{
				return GetEnemyObelisk();
			}
		}

		public override List<eLANETYPE> GetBetInfo(eLANETYPE lane, byte localNpcID)
		{
			// My side reads CurrentBets and the other side reads EnemyBets. A lane without bets
			// gives a new empty list.
			if(Teams[myTeam].IsMyTeamMember(localNpcID))
			{
				if(!m_CurrentTurnInfo.CurrentBets.ContainsKey(lane))
				{
					return new List<eLANETYPE>();
				}
				return m_CurrentTurnInfo.CurrentBets[lane];
			}
			if(!m_CurrentTurnInfo.EnemyBets.ContainsKey(lane))
			{
				return new List<eLANETYPE>();
			}
			return m_CurrentTurnInfo.EnemyBets[lane];
		}

		public override bool IsMyTeamMember(byte LocalNpcID)
		{
			if(Teams[myTeam].IsMyTeamMember(LocalNpcID))
			{
				return true;
			}
			return false;
		}

		public override eTEAM GetMyTeamID()
		{
			return myTeam;
		}

		public override eTEAM GetEnemyTeamID()
		{
			return enemyTeam;
		}

		public override byte GetMyTeamGuardNum()
		{
			// Returns 0 until the first turn-end push has produced damage info.
			if(arenaDamageInfo == null)
			{
				return 0;
			}
			return arenaDamageInfo.MyTeamGuardNum;
		}

		public override byte GetEnemyTeamGuardNum()
		{
			if(arenaDamageInfo == null)
			{
				return 0;
			}
			return arenaDamageInfo.EnemyTeamGuardNum;
		}

		public override Transform GetMyTeamLane(eLANETYPE lane)
		{
			// Lane roots and target nodes come from CreateArenaHierarchie; null is returned for a
			// lane that was never created.
			if(!PlayerRoots.ContainsKey(lane))
			{
				return null;
			}
			return PlayerRoots[lane].transform;
		}

		public override Transform GetEnemyTeamLane(eLANETYPE lane)
		{
			if(!EnemyRoots.ContainsKey(lane))
			{
				return null;
			}
			return EnemyRoots[lane].transform;
		}

		public override GameObject GetMyTeamTargetNode(eLANETYPE lane)
		{
			if(!PlayerTargetNodes.ContainsKey(lane))
			{
				return null;
			}
			return PlayerTargetNodes[lane];
		}

		public override GameObject GetEnemyTeamTargetNode(eLANETYPE lane)
		{
			if(!EnemyTargetNodes.ContainsKey(lane))
			{
				return null;
			}
			return EnemyTargetNodes[lane];
		}

		//　<summary> カメラワーク ロード </summary>
		public override void LoadCameraAnimations(ushort cameraGroupId)
		{
			// The attach call returns the object that is stored back as the camera group root.
			m_objs[eGOBJID.CAMERA_GROUP_ROOT] = PrefabLoader.ArenaCameraAnimationAttach(cameraGroupId, m_objs[eGOBJID.CAMERA_GROUP_ROOT]);
		}

		public override List<string> GetPreRequiredBundles()
		{
			// One bundle named after the stage id: "arena_", the stage string, then ".unity3d".
			List<string> bundleNames = new List<string>();
			bundleNames.Add("arena_" + NyIDParser.StageStringFromID(m_stageid) + ".unity3d");
			return bundleNames;
		}

		public override List<string> GetRequiredBundles()
		{
			List<string> bundleNames = new List<string>();

			// Loads the npc table, which also fills m_dbNpcTable, to list one bundle per distinct
			// model. Shaders come first, and the level bundle for the arena's field model comes
			// last. The local arenaData here is read for m_stageid.
			ArenaData arenaData = ArenaData.Get(m_stageid);
			string chapterStageID = NyIDParser.StageStringFromID(m_stageid);
			m_dbNpcTable = Npc.LoadFromCsv("Arena/"+chapterStageID+"/nt"+chapterStageID);

			// 共通シェーダ
			bundleNames.Add("shaders.unity3d");
			//中に入ってるエネミーMobを解析して生成するバンドルを変更する。
			foreach(LANRIVEX.Tables.Npc mobData in m_dbNpcTable.Values)
			{
				string bundlename  = "np_" + NyIDParser.NpcStringFromID(mobData.modelid);
				// A trailing "_ddd_dd" digit group is removed before the name is added once, so
				// models that differ only there share a bundle. Example: a name ending in
				// "_123_45" loses that suffix, and a name without it is unchanged.
				bundlename = System.Text.RegularExpressions.Regex.Replace(bundlename, "_[0-9][0-9][0-9]_[0-9][0-9]$", string.Empty);
				if(!bundleNames.Contains(bundlename + ".unity3d"))
				{
					bundleNames.Add(bundlename + ".unity3d");
				}
			}
			//フィールドMapIDの取得
			ushort fieldmapid = arenaData.boss_model_id;

			//レベルデザインバンドル
			bundleNames.Add("level_" + NyIDParser.LevelStringFromMapID(fieldmapid) + ".unity3d");

			return bundleNames;
		}
	}
}
