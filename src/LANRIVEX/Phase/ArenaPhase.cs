/*
 * Phases of an arena (PVP) turn, each with an Awake, a per-frame LateUpdate and an IsFinished
 * poll, all reading and writing shared turn state on G.g_stageTask. Awake must run first, because
 * it sets the timers and flags that LateUpdate counts down with Time.deltaTime and that IsFinished
 * tests. Most phases write their ePHASE into m_CurrentTurnInfo.m_NowPhase, so the Awake and
 * Finished debug strings carry that label. The command-playback phases take queues from
 * arenaDamageInfo.arenaCommands by a byte key, and skip themselves when the key is absent. Several
 * phases also short-circuit once a game-end push has been received.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX.Task;
using LANRIVEX.Units;
using LANRIVEX.Controller;

namespace LANRIVEX.Phase
{
	/// <summary>
	/// Command input window: waitTime runs the input gauge down from 14 s, and shuffleCloseTime
	/// closes the footer shuffle partway through.
	/// </summary>
	public class ArenaCommandSelect : PhaseBase
	{
		private float waitTime;							// 入力する時間
		private float shuffleCloseTime;					// シャッフルを閉じる時間

		public void Awake()
		{
			// Set first, so the debug string on the next line and later reads of the turn state
			// report COMMAND_INPUT.
			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.COMMAND_INPUT;
			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Awake");
			// 敵先頭に矢印を付ける
			foreach (KeyValuePair<eLANETYPE, byte> npc in G.g_stageTask.GetMyTeam().FrontNpcIDs)
			{
				// For each lane's front NPC on my team, the targeting arrow is anchored to that
				// unit's BODY node; m_units is indexed by the byte id stored in the lane
				// dictionary.
				G.g_stageTask.TargetLine.SetStartNodeForArena(npc.Key, G.g_stageTask.m_units[npc.Value].GetNodeTransform(eMODELNODES.BODY).gameObject);		//OK
			}
			G.g_stageTask.ArenaCameraChange(eARENACAMERAINDEX.COMMAND);
			const float INPUTTIME = 14f;			// コマンド入力時間
			waitTime = INPUTTIME;
			G.g_stageTask.CommandInput.SetCommandInputTime(false, INPUTTIME);
			// The shuffle closes 2.5 s before input time runs out: 14 - 2.5 = 11.5 s after Awake.
			shuffleCloseTime = waitTime - 2.5f;
		}

		public void LateUpdate()
		{
			// Once the transition to the cut-in is set, both timers are zeroed. IsFinished then
			// passes its time check, and the shuffle close below can no longer fire from this
			// method.
			if(G.g_stageTask.m_CurrentTurnInfo.PhaseTransition == ePHASE_TRANSITION.COMMAND_TO_CUTIN)
			{
				waitTime = 0f;
				shuffleCloseTime = 0f;
				return ;
			}
			waitTime -= Time.deltaTime;
			// The gauge receives the raw remaining time, which goes below zero after timeout
			// because nothing clamps it.
			G.g_stageTask.CommandInput.UpdateGauge(waitTime);

			// Zero doubles as the "already closed" marker; clamping to 0 on expiry makes the close
			// tween play only once from here.
			if(0f < shuffleCloseTime)
			{
				shuffleCloseTime -= Time.deltaTime;
				if(shuffleCloseTime <= 0f)
				{
					G.g_stageTask.BattleFooter.PlayShuffleTween(BattleFooterController.eSHUFFLE_TWEEN.CLOSE);
					shuffleCloseTime = 0f;
				}
			}
		}

		public bool IsFinished()
		{
			if(0f < waitTime)
			{
				return false;
			}
			// 時間を過ぎてたら
			if(G.g_stageTask.m_CurrentTurnInfo.m_SkillButtonState == eSKILLBUTTONSTATE.RESERVED)
			{
				G.g_stageTask.OnPushCommandDecided();
			}

			// Even after timeout, the phase waits until the transition becomes COMMAND_TO_CUTIN,
			// so IsFinished keeps returning false until then.
			if(G.g_stageTask.m_CurrentTurnInfo.PhaseTransition != ePHASE_TRANSITION.COMMAND_TO_CUTIN)
			{
				return false;
			}

			G.g_stageTask.ArenaEnemyCommandSelect.EndCommandInput();

			// Played again on finish, because when the transition arrives before the 11.5 s mark,
			// LateUpdate zeroes shuffleCloseTime without ever playing the close.
			G.g_stageTask.BattleFooter.PlayShuffleTween(BattleFooterController.eSHUFFLE_TWEEN.CLOSE);

			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished");
			return true;
		}
	}

	/// <summary>
	/// PVPカットイン
	/// </summary>
	public class ArenaCutin : PhaseBase
	{
		/// <summary>
		/// The cut-in is timed only; it ends 5 s after Awake, whatever StartCutin does.
		/// </summary>
		const float WAIT_TIME = 5f;
		private float waitTime;

		public void Awake()
		{
			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.CUTIN;

			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Awake");

			G.g_stageTask.StartCutin();

			waitTime = WAIT_TIME;
		}

		public void LateUpdate()
		{
			waitTime -= Time.deltaTime;
		}

		public bool IsFinished()
		{
			if(0f < waitTime)
			{
				return false;
			}

			//ベット中ならベットボタンを消す
			G.g_stageTask.CommandInput.SetBetButtonActive(eUILANE.LEFT, false);
			G.g_stageTask.CommandInput.SetBetButtonActive(eUILANE.RIGHT, false);
			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished");
			return true;
		}
	}

	/// <summary>
	/// Plays the debuff commands queued under key 6 one at a time, 2.5 s apart.
	/// </summary>
	public class ArenaDebuff : PhaseBase
	{
		private const byte KEY = 6;
		private float m_commandWaitTime;

		public void Awake()
		{
			// With no key-6 entry, the phase does nothing at all: m_NowPhase and the camera stay
			// as they were, and IsFinished returns true at once.
			if(G.g_stageTask.arenaDamageInfo.arenaCommands.ContainsKey(KEY) == false)
			{
				return;
			}
			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.DEBUFF;
			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Awake");
			m_commandWaitTime = 0f;

			G.g_stageTask.ArenaCameraChange(eARENACAMERAINDEX.SUPPORTSKILL);	//OK
		}

		public void LateUpdate()
		{
			if(G.g_stageTask.arenaDamageInfo.arenaCommands.ContainsKey(KEY) == false)
			{
				return;
			}
			// Spacing between commands: with three queued, they fire at about 0 s, 2.5 s and 5.0
			// s.
			if(0f < m_commandWaitTime)
			{
				m_commandWaitTime -= Time.deltaTime;
				return;
			}
			if(G.g_stageTask.arenaDamageInfo.arenaCommands[KEY].Count <= 0)
			{
				return;
			}
			// Takes the head of the list and then removes it, so the queue on arenaDamageInfo is
			// consumed in order and is empty after this phase.
			var command = G.g_stageTask.arenaDamageInfo.arenaCommands[KEY][0];
			G.g_stageTask.m_units[command.m_casterid].UseCommand(command);		//OK
			G.g_stageTask.arenaDamageInfo.arenaCommands[KEY].RemoveAt(0);
			m_commandWaitTime = 2.5f;
		}

		public bool IsFinished()
		{
			if(G.g_stageTask.arenaDamageInfo.arenaCommands.ContainsKey(KEY) == false)
			{
				return true;
			}
			// Finishing does not wait out the last 2.5 s gap. Once the list is empty, it waits
			// only for IsAction to report no ongoing action.
			if(0 < G.g_stageTask.arenaDamageInfo.arenaCommands[KEY].Count)
			{
				return false;
			}
			if(G.g_stageTask.IsAction())
			{
				return false;
			}

			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished");
			return true;
		}
	}

	/// <summary>
	/// PVP DOT HOT
	/// </summary>
	public class ArenaDotHot : PhaseBase
	{
		/// <summary>
		/// Display time left for the DOT/HOT or buff expiry; isUpdate makes the buff refresh in
		/// IsFinished happen once.
		/// </summary>
		private float waitTime;
		private bool isUpdate;

		public void Awake()
		{
			//ゲーム終了している場合は何もしない
			if(G.g_stageTask.m_IsPushGameEndReceive && G.g_stageTask.m_stageResult == eSTAGERESULT.WIN)
			{
				return;
			}
			// Only reached when the game has not ended with WIN; on that early return both fields
			// keep their default or previous values.
			waitTime = 0f;
			isUpdate = false;
			// Damage and heal over time are applied only when entries exist, with 1.5 s given to
			// show them; otherwise the timer starts at 0.
			if(G.g_stageTask.arenaDamageInfo.dothotDamages.Count > 0)
			{
				G.g_stageTask.DotHotExec(G.g_stageTask.arenaDamageInfo.dothotDamages);
				waitTime = 1.5f;
			}
		}

		public void LateUpdate()
		{
			//ゲーム終了している場合は何もしない
			if(G.g_stageTask.m_IsPushGameEndReceive && G.g_stageTask.m_stageResult == eSTAGERESULT.WIN)
			{
				return;
			}
			if(waitTime <= 0f)
			{
				return;
			}
			waitTime -= Time.deltaTime;
		}

		public bool IsFinished()
		{
			//ゲーム終了している場合は何もしない
			if(G.g_stageTask.m_IsPushGameEndReceive && G.g_stageTask.m_stageResult == eSTAGERESULT.WIN)
			{
				return true;
			}
			// Finishing takes two steps. On the first expiry, buffs and debuffs are advanced once
			// and the phase returns false. It returns true only after the timer expires again.
			if(waitTime <= 0f)
			{
				if(isUpdate == false)
				{
					// Totals the buffs still left on both sides. For example, if one character has
					// 1 left and the rest have 0, the total is 1 and a 2 s delay follows.
					byte buffCount = 0;
					foreach(var player in G.g_stageTask.GetPlayersController())
					{
						foreach(var chara in player.characters.Values)
						{
							chara.UpdateBuff();
							chara.UpdateDeBuff();
							buffCount += chara.Param.LeftBuffs();
						}
					}
					foreach(var player in G.g_stageTask.GetEnemiesController())
					{
						foreach(var chara in player.characters.Values)
						{
							chara.UpdateBuff();
							chara.UpdateDeBuff();
							buffCount += chara.Param.LeftBuffs();
						}
					}
					//バフが残っている場合はディレイ
					if(buffCount > 0)
					{
						waitTime = 2f;
					}
					isUpdate = true;
					// False even when no delay was set, so the earliest finish is on the next
					// poll.
					return false;
				}
				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// PVPの自チームと相手チームの立ち位置の入れ替えで使う
	/// </summary>
	public class ArenaExchange : PhaseBase
	{
		/// <summary>
		/// Set by the coroutine at its very end; IsFinished polls it.
		/// </summary>
		private bool IsEndDirection;

		public void Awake()
		{
			// After a game-end push no presentation runs, and IsFinished returns true through its
			// own game-end check.
			if(G.g_stageTask.m_IsPushGameEndReceive)
			{
				return;
			}
			IsEndDirection = false;

			// The coroutine runs on G.dataloadManager, not on this phase, so it proceeds on its
			// own timeline while IsFinished only watches the flag.
			G.dataloadManager.StartCoroutine(ExchangeDirection());
		}

		public void LateUpdate()
		{
			if(G.g_stageTask.m_IsPushGameEndReceive)
			{
				return;
			}
		}

		public bool IsFinished()
		{
			if(G.g_stageTask.m_IsPushGameEndReceive)
			{
				return true;
			}
			if(IsEndDirection)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// PVPチーム入れ替え演出処理
		/// </summary>
		private IEnumerator ExchangeDirection()
		{
			// The sequence lasts 5 s of waits in all (0.5 + 1 + 1 + 0.5 + 1 + 1): my team moves
			// and shows gauges and survivors, then the enemy team does the same.
			G.g_stageTask.ArenaCameraChange(eARENACAMERAINDEX.CHANGECHARACTER_ALLY);	//OK

			yield return new WaitForSeconds(0.5f);
			G.g_stageTask.groundUIController.SetActiveParty(true);
			// 自チームのキャラクターを所定の位置へ移動する
			G.g_stageTask.GetMyTeam().PlayPathArenaPosition(G.g_stageTask.m_arenaIntervalGroup,true);	//OK

			yield return new WaitForSeconds(1f);
			foreach(PlayerController player in G.g_stageTask.GetMyTeam().Members.Values)
			{
				// HP/buff gauges are switched per player for all of that player's character ids,
				// and switched off again one second later.
				G.g_stageTask.PlayerHpBuffGauge.SetActive(player.characters.Keys.ToList(), true);
			}
			G.g_stageTask.ArenaSurvive.ShowSurviveNum(ArenaSurviveController.eShowType.FRIEND, G.g_stageTask.GetMyTeam().GetAliveNum());		//OK

			yield return new WaitForSeconds(1f);
			foreach(PlayerController player in G.g_stageTask.GetMyTeam().Members.Values)
			{
				G.g_stageTask.PlayerHpBuffGauge.SetActive(player.characters.Keys.ToList(), false);
			}
			G.g_stageTask.groundUIController.SetActiveParty(false);

			G.g_stageTask.ArenaCameraChange(eARENACAMERAINDEX.CHANGECHARACTER_ENEMY);	//OK

			yield return new WaitForSeconds(0.5f);

			// 相手チームのキャラクターを所定の位置へ移動する
			G.g_stageTask.GetEnemyTeam().PlayPathArenaPosition(G.g_stageTask.m_arenaIntervalGroup,false);	//OK


			yield return new WaitForSeconds(1f);
			// The sub camera opens only for the enemy half of the sequence and closes before the
			// swap.
			G.g_stageTask.arenaSubCamera.PlayTween(ArenaSubCameraComponent.eAnimationType.OPEN);	//OK

			foreach(PlayerController player in G.g_stageTask.GetEnemyTeam().Members.Values)
			{
				G.g_stageTask.PlayerHpBuffGauge.SetActive(player.characters.Keys.ToList(), true);
			}

			G.g_stageTask.ArenaSurvive.ShowSurviveNum(ArenaSurviveController.eShowType.ENEMY, G.g_stageTask.GetEnemyTeam().GetAliveNum());		//OK

			yield return new WaitForSeconds(1f);
			foreach(PlayerController player in G.g_stageTask.GetEnemyTeam().Members.Values)
			{
				G.g_stageTask.PlayerHpBuffGauge.SetActive(player.characters.Keys.ToList(), false);
			}

			G.g_stageTask.arenaSubCamera.PlayTween(ArenaSubCameraComponent.eAnimationType.CLOSE);	//OK
			//マネージャー側でチーム情報の立ち位置を切り替える
			G.g_stageTask.Exchange();
			G.g_stageTask.ArenaSurvive.CloseSurviveNum();
			IsEndDirection = true;
			yield break;
		}
	}

	/// <summary>
	/// 自チームの指定キャラクターが戦闘不能になった演出
	/// </summary>
	public class ArenaFaintAllyDirection : PhaseBase
	{
		private float waitTime;

		/// <summary>
		/// True while the friendly obelisk id appears in arenaFaints; it is evaluated anew on every
		/// call, not cached.
		/// </summary>
		private bool IsAllyFaint()
		{
			return G.g_stageTask.arenaFaints.Exists((byte id)=>{return id == G.g_stageTask.GetFriendObelisk();});
		}

		public void Awake()
		{
			//ゲーム終了している場合は何もしない
			if(G.g_stageTask.m_IsPushGameEndReceive && G.g_stageTask.m_stageResult == eSTAGERESULT.WIN)
			{
				return;
			}

			// When the friendly obelisk has fainted, it is set fainting, the enemy side plays its
			// faint presentation, and 4 s are allowed for it.
			if(true == IsAllyFaint())
			{
				//キャラクターを戦闘不能にする
				G.g_stageTask.m_units[G.g_stageTask.GetFriendObelisk()].StartFaint();		//OK

				//戦闘不能になったキャラ、チームのみ何もしない
				//敵チームだけ、紙吹雪やファンファーレの演出を行う
				G.g_stageTask.m_enemies.PlayFaintDirection();		//OK

				// ファンファーレ演出のカメラをセットします
				G.g_stageTask.ArenaCameraChange(eARENACAMERAINDEX.FAINT_SUCCESS_ALLY);	//OK

				waitTime = 4f;
			}
		}

		public void LateUpdate()
		{
			//ゲーム終了している場合は何もしない
			if(G.g_stageTask.m_IsPushGameEndReceive && G.g_stageTask.m_stageResult == eSTAGERESULT.WIN)
			{
				return;
			}
			// The timer only runs while the faint applies. When it does not, IsFinished returns
			// true at once, so waitTime is never read.
			if(true == IsAllyFaint())
			{
				waitTime -= Time.deltaTime;
			}
		}

		public bool IsFinished()
		{
			//ゲーム終了している場合は何もしない
			if(G.g_stageTask.m_IsPushGameEndReceive && G.g_stageTask.m_stageResult == eSTAGERESULT.WIN)
			{
				return true;
			}
			if(false == IsAllyFaint())
			{
				return true;
			}
			if(0 >= waitTime)
			{
				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// 相手チームの指定キャラクターが戦闘不能になった演出
	/// </summary>
	public class ArenaFaintEnemyDirection : PhaseBase
	{
		/// <summary>
		/// Same flow as the ally version, keyed on the enemy obelisk and using the
		/// FAINT_SUCCESS_ENEMY camera.
		/// </summary>
		private float waitTime;

		private bool IsEnemyFaint()
		{
			return G.g_stageTask.arenaFaints.Exists((byte id)=>{return id == G.g_stageTask.GetEnemyObelisk();});
		}

		public void Awake()
		{
			//ゲーム終了している場合は何もしない
			if(G.g_stageTask.m_IsPushGameEndReceive && G.g_stageTask.m_stageResult == eSTAGERESULT.WIN)
			{
				return;
			}
			if(true == IsEnemyFaint())
			{
				//キャラクターを戦闘不能にする
				G.g_stageTask.m_units[G.g_stageTask.GetEnemyObelisk()].StartFaint();		//OK

				//戦闘不能になったキャラ、チームのみ何もしない
				//敵チームだけ、紙吹雪やファンファーレの演出を行う
				G.g_stageTask.m_enemies.PlayFaintDirection();		//OK

				// ファンファーレ演出のカメラをセットします
				G.g_stageTask.ArenaCameraChange(eARENACAMERAINDEX.FAINT_SUCCESS_ENEMY);		//OK
				waitTime = 4f;
			}
		}

		public void LateUpdate()
		{
			//ゲーム終了している場合は何もしない
			if(G.g_stageTask.m_IsPushGameEndReceive && G.g_stageTask.m_stageResult == eSTAGERESULT.WIN)
			{
				return;
			}
			if(true == IsEnemyFaint())
			{
				waitTime -= Time.deltaTime;
			}
		}

		public bool IsFinished()
		{
			//ゲーム終了している場合は何もしない
			if(G.g_stageTask.m_IsPushGameEndReceive && G.g_stageTask.m_stageResult == eSTAGERESULT.WIN)
			{
				return true;
			}
			if(false == IsEnemyFaint())
			{
				return true;
			}
			if(0 >= waitTime)
			{
				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// Forces next-turn parameters, sends Ready, and holds for 2 s when any character is in a guard
	/// pose.
	/// </summary>
	public class ArenaForceParamUpdate : PhaseBase
	{
		private float guardWait;

		public void Awake()
		{
			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.FORCEPARAM_UPDATE;
			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Awake");

			G.g_stageTask.ForceUpdateNextTurnParameter();
			guardWait = 0f;
			foreach(var item in G.g_stageTask.GetPlayersController())
			{
				foreach(var chara in item.characters.Values)
				{
					// break leaves only the inner loop, but guardWait is already 2, so later
					// players cannot change the result.
					if(chara.IsGuardPose() == true)
					{
						//防御バフが付いている場合は演出時間分開始を遅延する
						guardWait = 2f;
						break;
					}
				}
			}
			// Enemies are scanned only when no player character was guarding.
			if(guardWait <= 0f)
			{
				foreach(var item in G.g_stageTask.GetEnemiesController())
				{
					foreach(var chara in item.characters.Values)
					{
						if(chara.IsGuardPose() == true)
						{
							//防御バフが付いている場合は演出時間分開始を遅延する
							guardWait = 2f;
							break;
						}
					}
				}
			}

			//Ready送信
			G.g_stageTask.UpdateNextTurnReady();
		}

		public void LateUpdate()
		{
			// Not clamped, so it keeps going negative; IsFinished only tests for <= 0.
			guardWait -= Time.deltaTime;
		}

		public bool IsFinished()
		{
			if(guardWait <= 0f)
			{
				G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished");
				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// PVP ガード
	/// </summary>
	public class ArenaGuard : PhaseBase
	{
		/// <summary>
		/// Unlike the other keyed phases, guard commands all fire together in Awake and the list is
		/// not consumed. A fixed 2 s wait follows, and then the phase waits on IsAction.
		/// </summary>
		private float m_waitTime;
		private const byte KEY = 4;

		public void Awake()
		{
			if(G.g_stageTask.arenaDamageInfo.arenaCommands.ContainsKey(KEY) == false)
			{
				return;
			}
			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.GUARD;
			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Awake");
			m_waitTime = 2f;
			G.g_stageTask.ArenaCameraChange(eARENACAMERAINDEX.SUPPORTSKILL);	//OK
			// Each command runs on the unit indexed by its m_casterid.
			foreach(var command in G.g_stageTask.arenaDamageInfo.arenaCommands[KEY])
			{
				G.g_stageTask.m_units[command.m_casterid].UseCommand(command);		//OK
			}
		}

		public void LateUpdate()
		{
			if(G.g_stageTask.arenaDamageInfo.arenaCommands.ContainsKey(KEY) == false)
			{
				return;
			}
			if(0f < m_waitTime)
			{
				m_waitTime -= Time.deltaTime;
				return;
			}
		}

		public bool IsFinished()
		{
			if(G.g_stageTask.arenaDamageInfo.arenaCommands.ContainsKey(KEY) == false)
			{
				return true;
			}
			if(0f < m_waitTime)
			{
				return false;
			}
			if(G.g_stageTask.IsAction())
			{
				return false;
			}

			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished");
			return true;
		}
	}

	public class ArenaJudgeGameEnd : PhaseBase
	{

		/// <summary>
		/// Finishes on the first poll. The boss death presentation starts here only after a
		/// game-end push, and nothing waits for it.
		/// </summary>
		public void Awake()
		{
			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.JUDGEGAMEEND;
			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Awake");

			//死亡する予定の時の演出
			if(G.g_stageTask.m_IsPushGameEndReceive)
			{
				G.g_stageTask.PlayBossDieDirection();
			}
		}

		public void LateUpdate()
		{
		}

		public bool IsFinished()
		{
			//すぐ終了するので待ち時間いらず
			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished");
			return true;
		}
	}

	/// <summary>
	/// 蘇生
	/// </summary>
	public class ArenaRebirth : PhaseBase
	{
		/// <summary>
		/// Revives follow the same one-at-a-time 2.5 s queue as the debuff phase, under key 1.
		/// </summary>
		private const byte KEY = 1;
		private float m_commandWaitTime;

		public void Awake()
		{
			if(G.g_stageTask.arenaDamageInfo.arenaCommands.ContainsKey(KEY) == false)
			{
				return;
			}

			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.REBIRTH;
			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Awake");
			m_commandWaitTime = 0f;

			G.g_stageTask.ArenaCameraChange(eARENACAMERAINDEX.SUPPORTSKILL);	//OK
		}

		public void LateUpdate()
		{
			if(G.g_stageTask.arenaDamageInfo.arenaCommands.ContainsKey(KEY) == false)
			{
				return;
			}
			if(0f < m_commandWaitTime)
			{
				m_commandWaitTime -= Time.deltaTime;
				return;
			}
			if(G.g_stageTask.arenaDamageInfo.arenaCommands[KEY].Count <= 0)
			{
				return;
			}
			var command = G.g_stageTask.arenaDamageInfo.arenaCommands[KEY][0];
			G.g_stageTask.m_units[command.m_casterid].UseCommand(command);		//OK
			G.g_stageTask.arenaDamageInfo.arenaCommands[KEY].RemoveAt(0);
			m_commandWaitTime = 2.5f;
		}

		public bool IsFinished()
		{
			if(G.g_stageTask.arenaDamageInfo.arenaCommands.ContainsKey(KEY) == false)
			{
				return true;
			}
			//対象がまだいるなら待つ
			if(0 < G.g_stageTask.arenaDamageInfo.arenaCommands[KEY].Count)
			{
				return false;
			}
			if(G.g_stageTask.IsAction())
			{
				return false;
			}

			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished");
			return true;
		}
	}

	/// <summary>
	/// 次ターンへ移る際のエフェクトなどの終了処理
	/// </summary>
	public class ArenaSendFinishTurnEnd : PhaseBase
	{
		/// <summary>
		/// One call to FinishTurnEnd; the phase finishes on its first poll.
		/// </summary>
		public void Awake()
		{
			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.FINISHTURNEND;
			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Awake");

			G.g_stageTask.FinishTurnEnd();
		}

		public void LateUpdate()
		{
		}

		public bool IsFinished()
		{
			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished");
			return true;
		}
	}

	public class ArenaSendReady : PhaseBase
	{
		/// <summary>
		/// One call to NextReady; the phase finishes on its first poll.
		/// </summary>
		public void Awake()
		{
			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.SENDREADY;
			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Awake");

			G.g_stageTask.NextReady();
		}

		public void LateUpdate()
		{
		}

		public bool IsFinished()
		{
			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished");
			return true;
		}
	}

	/// <summary>
	/// PVP 被弾無効
	/// </summary>
	public class ArenaShield : PhaseBase
	{
		/// <summary>
		/// Hit-nullifying commands use the same one-at-a-time 2.5 s queue, under key 5.
		/// </summary>
		private const byte KEY = 5;
		private float m_commandWaitTime;

		public void Awake()
		{
			if(G.g_stageTask.arenaDamageInfo.arenaCommands.ContainsKey(KEY) == false)
			{
				return;
			}
			G.g_stageTask.m_CurrentTurnInfo.m_NowPhase = ePHASE.SHIELD;
			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Awake");
			m_commandWaitTime = 0f;

			G.g_stageTask.ArenaCameraChange(eARENACAMERAINDEX.SUPPORTSKILL);	//OK
		}

		public void LateUpdate()
		{
			if(G.g_stageTask.arenaDamageInfo.arenaCommands.ContainsKey(KEY) == false)
			{
				return;
			}
			if(0f < m_commandWaitTime)
			{
				m_commandWaitTime -= Time.deltaTime;
				return;
			}
			if(G.g_stageTask.arenaDamageInfo.arenaCommands[KEY].Count <= 0)
			{
				return;
			}
			var command = G.g_stageTask.arenaDamageInfo.arenaCommands[KEY][0];
			G.g_stageTask.m_units[command.m_casterid].UseCommand(command);		//OK
			G.g_stageTask.arenaDamageInfo.arenaCommands[KEY].RemoveAt(0);
			m_commandWaitTime = 2.5f;
		}

		public bool IsFinished()
		{
			if(G.g_stageTask.arenaDamageInfo.arenaCommands.ContainsKey(KEY) == false)
			{
				return true;
			}
			if(0 < G.g_stageTask.arenaDamageInfo.arenaCommands[KEY].Count)
			{
				return false;
			}
			if(G.g_stageTask.IsAction())
			{
				return false;
			}

			G.g_stageTask.SendDebugString(G.g_stageTask.m_CurrentTurnInfo.m_NowPhase + ":Finished");
			return true;
		}
	}
}
