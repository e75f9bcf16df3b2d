/*
 * Runs a boss raid stage on top of StageTaskBase. LoadStageData steps a load state machine: it
 * reads the stage CSV tables, gets server info from the battle-info web API or from the stage
 * change args, connects ServerPear, and sends a join or rejoin request. Once the response arrives
 * it spawns the boss and lesser enemies and builds the UI. Incoming protocols reach
 * DelivaryProtocol, set as the peer's receive callback in OnAddEvent; it writes flags into the
 * shared CurrentTurnInfo and into m_stageState, which OnLateUpdateEvent polls each frame to start
 * turns, run the revival countdown and rebuild players after a rejoin. Presentation sequences are
 * coroutines chained through OnEndDirection, which reads the m_directionState set by the coroutine
 * that just finished to pick the next step. Input handlers send reserve and decide protocols and
 * advance button states so that presses after a decision are ignored.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using LANRIVEX;
using LANRIVEX.Fields;
using LANRIVEX.Units;
using LANRIVEX.Protocol;
using LANRIVEX.Managers;
using LANRIVEX.Controller;
using LANRIVEX.Api;
using LANRIVEX.Tables;

namespace LANRIVEX.Task
{
	/// <summary>
	/// Boss variant of the stage task; the constructor sets IsBoss, and the load, protocol and
	/// direction overrides below assume one boss unit kept under local id 100.
	/// </summary>
	public class BossTask : StageTaskBase
	{
		/// <summary>
		/// Base run time in seconds for characters during the spawn run; SetPlayerIntervalPosLane
		/// adds the lane delay to it.
		/// </summary>
		private readonly float BOSS_SPAWN_RUN_TIME = 2.0f;
		/// <summary>
		/// Tween length per lane root, keyed by the string from AbsolutePos, so any other key
		/// throws KeyNotFoundException. Each entry is the run time plus that lane's delay below:
		/// right is 0.5 + 2.0 = 2.5 s and center is 1.0 + 2.0 = 3.0 s. A lane root and its
		/// characters therefore arrive together.
		/// </summary>
		private readonly Dictionary<string, float> BOSS_SPAWN_LANE_TIMES = new Dictionary<string, float>()
		{
			{ "left", 2.0f },
			{ "right", (0.5f + 2.0f) },
			{ "center", (1.0f + 2.0f) }
		};
		/// <summary>
		/// Extra run delay per lane, added to BOSS_SPAWN_RUN_TIME. Left starts the run at once,
		/// right half a second later and center a full second later.
		/// </summary>
		private readonly Dictionary<string, float> BOSS_SPAWN_INTERVAL_DELAY_TIMES = new Dictionary<string, float>()
		{
			{ "left", 0.0f },
			{ "right", 0.5f },
			{ "center", 1.0f },
		};

		/// <summary>
		/// Found by WipeCloseDirection and set back to null when the opening wipe ends. OnWipeEnd
		/// does nothing while it is null, and WipeOpenDirection needs it already set.
		/// </summary>
		private Art_GameObjectList	WipeObjectList;
		/// <summary>
		/// Id of the wipe panel; it is removed inside the opening wipe's end callback.
		/// </summary>
		private ushort				PnlWipe;
		/// <summary>
		/// Cutin component attached to the PnlCutin panel in CheckUIReady; StartCutin and EndCutin
		/// use it, so they need the UI step of loading to have run.
		/// </summary>
		protected BattleCutinComponent		component;
		/// <summary>
		/// Handles of the running death and win coroutines, kept so that WinDirectionSkip can stop
		/// them before it jumps ahead.
		/// </summary>
		private UnityEngine.Coroutine		bossDie;
		private UnityEngine.Coroutine		win;
		private UnityEngine.Coroutine		winPause;
		/// <summary>
		/// Skip panel created after the death cleanup and removed when OnEndDirection reaches the
		/// WIN step.
		/// </summary>
		private ushort				skipPanel;
		private PnlSkipComponent	skipComponent;
		/// <summary>
		/// Win panel id; GoodJobDirection removes it.
		/// </summary>
		private ushort	m_uiwin;
		/// <summary>
		/// Panel that hosts the cutin component.
		/// </summary>
		protected ushort PnlCutin;
		/// <summary>
		/// Built from the join or rejoin response and null until one arrives. The enemy load step,
		/// StartPlaying and the wipe-close step all read it, so they depend on that response having
		/// been handled first.
		/// </summary>
		private JoinRoomInfo	m_JoinRoomInfo = null;
		/// <summary>
		/// Network peer for the battle room. It is ticked in OnLateUpdateEvent and OnLateDirection
		/// while connected, and each send below goes through it.
		/// </summary>
		private ServerPear		m_pear = new ServerPear();
		/// <summary>
		/// Continue panel id; 0 means no panel is open, which OnPushRevivalNo checks before it
		/// plays the closing tween.
		/// </summary>
		private ushort			m_ui_continue;
		/// <summary>
		/// Seconds left for the revival choice; set to 10 when the panel opens and reduced by
		/// deltaTime each frame.
		/// </summary>
		private float			m_waitTime;
		
		public BossTask(ushort stageid, bool isStageChange, StageChangeArgs args)
			: base(stageid, isStageChange, args)
		{
			IsBoss = true;
		}
		/// <summary>
		/// Shared completion callback for every direction coroutine. Each coroutine sets
		/// m_directionState when it starts, so when it calls back, this switch knows which one
		/// ended. Spawn runs BOSS_SPAWN, wipe close, wipe open, skill deal, then play. Victory runs
		/// BOSS_DEAD, WIN, GOOD_JOB, then result. Any other state does nothing here.
		/// </summary>
		private void OnEndDirection()
		{
			switch (m_directionState)
			{
				case eDIRECTIONSTATE.BOSS_SPAWN:
					{
						//Wipe閉じる
						G.dataloadManager.StartCoroutine(WipeCloseDirection(OnEndDirection));
						break;
					}
				// Reached after the closing wipe has finished, so the jump to the server's current
				// enemy state, HP and targets happens while the wipe is shut.
				case eDIRECTIONSTATE.BOSS_SPAWN_WIPE_CLOSE:
					//ターゲット更新
					//重要:キャラクター情報のInitializeの前にjoinroominとcommandを更新
					ForceUpdateEnemyStatus(m_JoinRoomInfo.m_EnemyInfo);
					InitializePlayerParameter();
					UpdateNextTurnReady();
					foreach (var target in m_JoinRoomInfo.m_Targets)
					{
						// Targets for lanes that have no player are skipped instead of throwing on
						// the dictionary lookup.
						if( m_players.ContainsKey(target.Key) == false ) continue;
						m_players[target.Key].m_target = target.Value;
					}
					//Wipe開く
					{
						G.dataloadManager.StartCoroutine( WipeOpenDirection( OnEndDirection ));
					}
					break;
				case eDIRECTIONSTATE.BOSS_SPAWN_WIPE_OPEN:
					G.dataloadManager.StartCoroutine(SkillDealRendition(OnEndDirection));
					break;
				case eDIRECTIONSTATE.BOSS_SKILL_DEAL:
					m_directionState = eDIRECTIONSTATE.NONE;
					StartPlayingSpawnLater();
					break;
				// Reached when BossDieDirection calls back. WinDirection and WinPause run side by
				// side, but only WinDirection continues the chain; WinPause gets no callback.
				// Setting m_stageState to NONE keeps OnLateUpdateEvent from acting during the win
				// sequence.
				case eDIRECTIONSTATE.BOSS_DEAD:
					G.audioManager.PlayBGM(5, 1.0f);
					win = G.dataloadManager.StartCoroutine(WinDirection(OnEndDirection));
					winPause = G.dataloadManager.StartCoroutine(WinPause(null));
					m_stageState = eSTAGESTATE.NONE;
					break;
				// Reached from WinDirection's callback or called directly by WinDirectionSkip; in
				// both cases the skip panel goes before the good-job step starts.
				case eDIRECTIONSTATE.WIN:
					m_uiManager.remove(skipPanel);
					G.dataloadManager.StartCoroutine(GoodJobDirection(OnEndDirection));
					break;
				// Last victory step; the boss is marked DEAD here, and the stage then waits for
				// the result, or first for a feature guide.
				case eDIRECTIONSTATE.GOOD_JOB:
					m_units[m_mainTarget].State = eUNITSTATE.DEAD;//GoodJob→Resultで削除
					m_directionState = eDIRECTIONSTATE.NONE;
					// Training stages with a victory guide id wait in WAITING_FOR_FEATUREGUIDE
					// until the guide's close callback moves them on to WAITING_FOR_RESULT.
					if (m_stage.stage_type == eSTAGETYPE.TRAINING && m_stage.victory_featureguide_id != 0)
					{
						// 特定レイド(チュートリアル)のクリア後、機能ガイドを紹介する。
						m_stageState = eSTAGESTATE.WAITING_FOR_FEATUREGUIDE;
						FeatureGuideTask.OpenFeatureGuide((FeatureGuideTask.eGUIDEID)m_stage.victory_featureguide_id, () =>
						                                  {
							m_stageState = eSTAGESTATE.WAITING_FOR_RESULT;
						});
					}
					else
					{
						m_stageState = eSTAGESTATE.WAITING_FOR_RESULT;
					}
					break;
			}
		}
		/// <summary>
		/// For each lane, snaps the lane root to its spawn-start position, then tweens it linearly
		/// to the spawn-end position over that lane's time, e.g. 2.5 s for the right lane.
		/// </summary>
		private void SetPlayerLanePos(eLANETYPE[] lanes)
		{
			LaneGroupPosInfo startPos = m_laneGroup.getLaneGroupPosInfo(eLANEINDEX.SPAWN_START);
			LaneGroupPosInfo endPos = m_laneGroup.getLaneGroupPosInfo(eLANEINDEX.SPAWN_END);
			foreach (var lane in lanes)
			{
				string pos = lane.AbsolutePos();
				m_playerLaneRoot[lane].transform.localPosition = startPos.getLanePosInfo(pos).pos;
				iTween.MoveTo (m_playerLaneRoot[lane], iTween.Hash ("position", endPos.getLanePosInfo(pos).pos, "time", BOSS_SPAWN_LANE_TIMES[pos], "easetype", iTween.EaseType.linear));
			}
		}
		/// <summary>
		/// Places each living character at the spawn-start interval and sends it running to the
		/// next free slot of the spawn-end interval. The slot index rises only for living
		/// characters, so dead ones leave no gap, and interval.pos needs at least as many entries
		/// as living characters. Run time equals the lane tween time: for the right lane, 2.0 + 0.5
		/// = 2.5 s.
		/// </summary>
		private void SetPlayerIntervalPosLane(eLANETYPE lane, float delay)
		{
			CharacterInterval interval = m_intervalGroup.getInterval(eINTERVALINDEX.SPAWN_END);
			int count = 0;
			foreach (var chara in m_players [lane].characters.Values)
			{
				if( chara.IsDead() )
					continue;
				
				chara.ApplyInterval(eINTERVALINDEX.SPAWN_START);
				chara.Walk(eUNITMOTION.ESCAPE, BOSS_SPAWN_RUN_TIME + delay);
				iTween.MoveTo( chara.UnitObject , iTween.Hash( "position" , interval.pos[count++] , "time" , BOSS_SPAWN_RUN_TIME+delay , "easetype" , iTween.EaseType.linear , "islocal" , true ));
			}
		}
		/// <summary>
		/// Runs the per-lane character movement for each lane with that lane's delay from
		/// BOSS_SPAWN_INTERVAL_DELAY_TIMES.
		/// </summary>
		private void SetPlayerIntervalPos(eLANETYPE[] lanes)
		{
			foreach (var lane in lanes)
			{
				string pos = lane.AbsolutePos();
				SetPlayerIntervalPosLane(lane, BOSS_SPAWN_INTERVAL_DELAY_TIMES[pos]);
			}
		}

		#region directions
		/// <summary>
		/// First-turn entry sequence. It starts all three lanes running, hides name plates until
		/// OnWipeEnd, turns the enemy root toward the local lane, starts each enemy, closes the
		/// header, switches camera and fades in. It waits for the camera animation's length before
		/// calling back, which leads into the closing wipe.
		/// </summary>
		public override System.Collections.IEnumerator BossSpawnDirection( Action action )
		{
			m_directionState = eDIRECTIONSTATE.BOSS_SPAWN;
			SetPlayerLanePos( eLANETYPE_Ext.CenterLeftRight() );
			SetPlayerIntervalPos( eLANETYPE_Ext.CenterLeftRight() );
			foreach( var plate in m_pnameobjs.Values ) plate.SetActive( false );
			m_objs[eGOBJID.ENEMY_GROUP_ROOT].transform.eulerAngles = getEnemyIdleAngles(m_myLane);
			foreach (var enemy in m_enemyGroupList)
			{
				enemy.BattleStart();
			}
			BattleHeader.PlayTween(BattleHeaderComponent.eAnimationType.CLOSE);
			
			float animTime = CameraChange(eCAMERAINDEX.BOSS_SPAWN);
			LoadTaskManager.FadeIn();
			yield return new UnityEngine.WaitForSeconds( animTime );
			
			if( action != null ) action();
		}
		/// <summary>
		/// Runs when the closing wipe tween ends. It stops any lane or character tweens still
		/// running, which cuts off a spawn run that has not finished, and snaps everything to
		/// normal positions. It then shows the plates again, turns the enemy root to the boss's
		/// lane, reopens the header and restores the default camera.
		/// </summary>
		private void OnWipeEnd()
		{
			if ( WipeObjectList == null ) return;
			iTween.Stop(m_playerLaneRoot[eLANETYPE.LEFT]);
			iTween.Stop(m_playerLaneRoot[eLANETYPE.RIGHT]);
			iTween.Stop(m_playerLaneRoot[eLANETYPE.CENTER]);
			applyPlayerLanePositions(eLANEINDEX.NORMAL);
			foreach (var player in m_players.Values)
			{
				foreach (var chara in player.characters.Values)
				{
					if( chara.IsDead() )
						continue;
					iTween.Stop(chara.UnitObject);
					chara.ApplyInterval(eINTERVALINDEX.NORMAL);
				}
			}
			foreach( var plate in m_pnameobjs.Values ) plate.SetActive( true );
			m_objs[eGOBJID.ENEMY_GROUP_ROOT].transform.eulerAngles = getEnemyIdleAngles (m_units[m_mainTarget].Lane);
			BattleHeader.PlayTween(BattleHeaderComponent.eAnimationType.OPEN);			
			CameraChange(eCAMERAINDEX.DEFAULT);
		}

		/// <summary>
		/// Adds the wipe panel and plays its "tween0". It polls once per frame until the tween's
		/// callback has run OnWipeEnd, waits another half second, then calls back. A panel id of 0
		/// or a missing object list is only logged.
		/// </summary>
		public override System.Collections.IEnumerator WipeCloseDirection( Action action )
		{
			m_directionState = eDIRECTIONSTATE.BOSS_SPAWN_WIPE_CLOSE;
			PnlWipe = m_uiManager.addPanel( "UI/Battle/Component/pre_Pnl_battleWipe_00" );
			if( PnlWipe == 0 ) { UnityEngine.Debug.Log("pre_Pnl_battleWipe_00 resource none"); yield return null; }
			WipeObjectList = m_uiManager.getTransform(PnlWipe).GetComponent<Art_GameObjectList>();
			if ( WipeObjectList == null ) { UnityEngine.Debug.Log("pre_Pnl_battleWipe_00 GameObjectList none"); yield return null; }

			// Local flag captured by the tween's end callback; the loop below polls it at the end
			// of each frame.
			bool IsWipeEnd = false;
			WipeObjectList.FindByName("tween0").GetComponent<Art_UIPlayTweens>().Play(()=>{
				OnWipeEnd();
				IsWipeEnd = true;
			});
			while( IsWipeEnd == false ) yield return new UnityEngine.WaitForEndOfFrame();
			yield return new UnityEngine.WaitForSeconds(0.5f);
			if( action != null ) action();
		}
		/// <summary>
		/// Plays "tween1" on the object list that WipeCloseDirection stored, so it must run after
		/// that coroutine. At the tween's end the panel is removed and the list reset to null.
		/// </summary>
		public override System.Collections.IEnumerator WipeOpenDirection( Action action )
		{
			m_directionState = eDIRECTIONSTATE.BOSS_SPAWN_WIPE_OPEN;
			if ( WipeObjectList == null ) { UnityEngine.Debug.Log("pre_Pnl_battleWipe_00 GameObjectList none"); yield return null; }
			bool IsWipeEnd = false;
			WipeObjectList.FindByName("tween1").GetComponent<Art_UIPlayTweens>().Play(()=>{
				m_uiManager.remove( PnlWipe );
				WipeObjectList = null;
				IsWipeEnd = true;
			});
			while( IsWipeEnd == false ) yield return new UnityEngine.WaitForEndOfFrame();
			yield return new UnityEngine.WaitForSeconds(0.5f);
			if( action != null ) action();
		}
		/// <summary>
		/// Shows each lane's total power, then waits until every display's end callback has taken
		/// its lane off the pending list. It then runs the first-turn deal sequence to completion
		/// before calling back.
		/// </summary>
		public override IEnumerator SkillDealRendition(Action action = null)
		{
			m_directionState = eDIRECTIONSTATE.BOSS_SKILL_DEAL;
			List<eLANETYPE> isTotalPowerDisplays = new List<eLANETYPE>();
			foreach (var names in m_pnameobjs)
			{
				//SkillDealSkipAPI整合性修正用
				if (m_stage.stage_type == eSTAGETYPE.TUTORIAL && (names.Key == eLANETYPE.LEFT || names.Key == eLANETYPE.RIGHT))
				{
					continue;
				}
				isTotalPowerDisplays.Add(names.Key);
				// Callback per display; it removes every entry equal to its lane, so the pending
				// list becomes empty once all displays have finished.
				Action<eLANETYPE> TotalPowerDisplayEndCallBack = (eLANETYPE item) => { isTotalPowerDisplays.RemoveAll( (item2)=>item2 == item ); };
				G.g_stageTask.DispTotalPower(G.g_stageTask.m_players[names.Key].userinfo, names.Value.TextObject, TotalPowerDisplayEndCallBack);
			}

			while (isTotalPowerDisplays.Count != 0) yield return null;
			yield return G.dataloadManager.StartCoroutine(G.g_stageTask.CommandInput.FirstTurnDealRendition());

			if( action != null ) action();					
		}
		/// <summary>
		/// Builds the cutin from the decided commands, skipping characters whose current skill id
		/// is 0 or who have no controller. The first skill's mark is remembered and IsChange goes
		/// false on any different mark. It returns true only if the boss is fainted, all marks are
		/// the same SLASH, SPEAR or SMASH, and exactly three commands were decided. Example: three
		/// SPEAR skills on a fainted boss give true; two SPEAR and one SMASH give false. The result
		/// also goes to WipeIn.
		/// </summary>
		public override bool StartCutin()
		{
			Tables.eMARKCATEGORY mark = Tables.eMARKCATEGORY.NONE;
			bool IsChange = true;

			foreach (var player in m_players.Values)
			{
				CommandInput.SetBetSkillHide( player.userinfo.uilane, false );
			}
			foreach( var localNpcID in GetCommandLocalNpcIDList() )
			{
				var SkillUser = (PlayerModel)G.g_stageTask.m_units[localNpcID];
				if ( SkillUser.m_NowSkill.m_skillid == 0 ) continue;
				var player = GetPlayerController( localNpcID );
				if ( player == null ) continue;
				CommandInput.SetBetSkillHide(player.userinfo.uilane, true);

				SkillUser.WeaponReady();
				component.Entry( player, SkillUser );

				// Mark comparison starts with the second counted skill, because the first one only
				// sets mark; once IsChange is false it stays false.
				if( IsChange == true )
				{
					if( mark != Tables.eMARKCATEGORY.NONE )
					{
						if( SkillUser.m_NowSkill.skillParam.SameMark != mark )
						{
							IsChange = false;
						}
					}
					else
					{
						mark = SkillUser.m_NowSkill.skillParam.SameMark;
					}
				}
			}
			bool result = false;
			// DecidedCommands.Count counts every decided entry, including those skipped above for
			// a zero skill id.
			if (m_units[G.g_stageTask.m_mainTarget].IsFaint())
			{
				if (IsChange && (mark == Tables.eMARKCATEGORY.SLASH || mark == Tables.eMARKCATEGORY.SPEAR || mark == Tables.eMARKCATEGORY.SMASH) && m_CurrentTurnInfo.DecidedCommands.Count == 3)
				{
					result = true;
				}
			}
			TargetLine.SetAllActive(false);
			CommandInput.PlayCutinOpen();
			component.WipeIn(result);
			return result;
		}
		/// <summary>
		/// Closes the cutin and command input, then sets the bet-skill flag for all three player UI
		/// lanes.
		/// </summary>
		public override void EndCutin()
		{
			component.WipeOut();
			CommandInput.EndCommandInput();
			CommandInput.PlayCutinClose();
			foreach (var player in m_players.Values)
			{
				CommandInput.SetBetSkillHide( player.userinfo.uilane, true );
			}
		}
		/// <summary>
		/// Stops the BGM, plays the death jingle and closes status and menu at once. When the
		/// cleanup coroutine finishes, it adds the skip panel, with the skip button inactive at
		/// first and its handler set to WinDirectionSkip, and starts BossDieDirection, keeping the
		/// handle so a skip can stop it.
		/// </summary>
		public override void PlayBossDieDirection()
		{
			G.audioManager.StopBGM();
			G.audioManager.PlaySE(3005, eSOUNDPRIORITY.JINGLE_SE);
			BattleHeader.BattleStatus.ForceClose();//即時に閉じないとスキップ演出で引っかかるので
			BattleHeader.SetMenuActive(false);//強制的にメニューを閉じる
			G.dataloadManager.StartCoroutine(DieDirectionCleanup(()=>{
				skipPanel = m_uiManager.addPanel("UI/Common/Component/pre_Pnl_uiMovieSkip");
				skipComponent = m_uiManager.getGameObject(skipPanel).AddComponent<PnlSkipComponent>();
				skipComponent.OnPushAction = WinDirectionSkip;
				skipComponent.SetActiveSkipButton(false);
				skipComponent.PlayTween(PnlSkipComponent.eAnimationType.OPEN, null);
				bossDie = G.dataloadManager.StartCoroutine(BossDieDirection(OnEndDirection));
			}));
		}
		/// <summary>
		/// Skip handler. It sets WIN first and stops each stored coroutine, so none of them can
		/// call OnEndDirection again. It then poses the boss dead, starts the victory BGM and calls
		/// OnEndDirection itself, which removes the skip panel and starts the good-job step.
		/// </summary>
		private void WinDirectionSkip()
		{
			m_directionState = eDIRECTIONSTATE.WIN;
			if( bossDie != null ) G.dataloadManager.StopCoroutine(bossDie);
			if( win != null ) G.dataloadManager.StopCoroutine(win);
			if( winPause != null ) G.dataloadManager.StopCoroutine(winPause);
			m_units[m_mainTarget].SetIdleMotion(LANRIVEX.Units.eUNITMOTION.DEADPOSE);
			m_units[m_mainTarget].Fighting();
			G.audioManager.PlayBGM(5, 1.0f);
			OnEndDirection();
		}
		/// <summary>
		/// Sets BOSS_DEAD so the later callback leads into the win steps. It clears every
		/// character's state, ends guard poses, destroys gaze-lane objects, and cleans up effects,
		/// targets, HP gauges, command input and layout. It waits one second only when at least one
		/// guard pose was ended.
		/// </summary>
		public override System.Collections.IEnumerator DieDirectionCleanup(Action action)
		{
			m_directionState = eDIRECTIONSTATE.BOSS_DEAD;
			m_fieldModel.ResetColor();
			foreach (var player in m_players.Values)
			{
				foreach (var character in player.characters.Values)
				{
					character.AllClean();
				}
			}

			bool isGuardOut = false;
			foreach (var player in m_players.Values)
			{
				foreach (var character in player.characters.Values)
				{
					if( character.IsGuardPose() == true )
					{
						character.GuardOut();
						isGuardOut = true;
					}
				}
			}
			foreach (var obj in G.g_stageTask.gazeLanes.Values)
			{
				UnityEngine.Object.Destroy(obj);
			}
			gazeLanes.Clear();
			m_effectManager.CleanUp();
			m_spriteEffectManager.CleanUp();
			m_enemies.CleanupTarget();
			m_uiManager.remove(m_uiids[eUIID.PNL_NONELAYOUT]);
			PlayerHpBuffGauge.CleanUp();
			CommandInput.CleanUp();
			BattleHeader.PlayTween(BattleHeaderComponent.eAnimationType.CLOSE);

			if( isGuardOut == true ) yield return new UnityEngine.WaitForSeconds(1.0f);//巨大化演出待つ

			if( action != null ) action();
		}
		/// <summary>
		/// Adds and plays the boss-death panel, starts the boss's dying motion if the boss exists,
		/// and switches camera. A fixed five-second wait stands in for the panel's tween length.
		/// </summary>
		public override System.Collections.IEnumerator BossDieDirection(Action action)
		{
			var w = m_uiManager.addPanel("UI/Battle/Component/Pnl_BossDie");
			m_uiManager._TestTweenGroupChildlenPlay(w, 0);
			if( m_units.ContainsKey(m_mainTarget))
			{
				m_units[m_mainTarget].Dying();
			}
			CameraChange(eCAMERAINDEX.BOSS_DIE);
			yield return new UnityEngine.WaitForSeconds(5.0f);//endトゥイーンが個別なので時間を手動で入力している
			if( action != null ) action();
		}
		/// <summary>
		/// Hides the boss and moves every player lane and character, dead or alive, into win
		/// position with the win idle motion. It shows the win panel and waits a fixed six seconds
		/// before calling back.
		/// </summary>
		public override System.Collections.IEnumerator WinDirection(Action action)
		{
			m_directionState = eDIRECTIONSTATE.WIN;
			m_units[m_mainTarget].Hide();
			applyPlayerLanePositions(eLANEINDEX.WIN);
			foreach (var player in m_players.Values)
			{
				foreach (var chara in player.characters.Values)
				{
					iTween.Stop(chara.UnitObject);
					chara.ApplyInterval(eINTERVALINDEX.WIN);
					chara.SetIdleMotion(eUNITMOTION.WIN);
					chara.Fighting();
				}
			}
			CameraChange(eCAMERAINDEX.WIN);

			m_uiwin = m_uiManager.addPanel("UI/Battle/Component/Pnl_PlayerWin");
			m_uiManager._TestGuiPlay(m_uiwin);

			yield return new UnityEngine.WaitForSeconds(6.0f);//endトゥイーンが個別なので時間を手動で入力している

			if( action != null ) action();
		}
		/// <summary>
		/// Plays each listed unit's win motion in the order 4,5,6,1,2,3,7,8,9, waiting 0.2 s after
		/// each. An extra 1.6 s comes after ids where (id-1)%3 is 2, which is 6, 3 and 9, so the
		/// whole run takes 9×0.2 + 3×1.6 = 6.6 s. Ids with no unit still take their wait.
		/// </summary>
		public override System.Collections.IEnumerator WinPause(Action action)
		{
			List<byte> NpcIDs = new List<byte>{ 4,5,6,1,2,3,7,8,9 };
			foreach (var id in NpcIDs)
			{
				if( m_units.ContainsKey(id) )
				{
					m_units[id].Win();
				}
				yield return new UnityEngine.WaitForSeconds(0.2f);
				if( ((id - 1) % 3) == 2 ) yield return new UnityEngine.WaitForSeconds(1.6f);
			}
			if( action != null ) action();
		}
		/// <summary>
		/// Removes the win panel and moves each player's lane root to the PHOTO position and angle
		/// for its UI lane. It puts every character into the win pose, shows the boss again and
		/// switches to the LIKE camera, then waits about half a second by summing frame deltaTime.
		/// </summary>
		public override System.Collections.IEnumerator GoodJobDirection(Action action)
		{
			m_directionState = eDIRECTIONSTATE.GOOD_JOB;
			m_uiManager.remove(m_uiwin);
			foreach (var player in m_players.Values)
			{
				m_playerLaneRoot[player.userinfo.lane].transform.localPosition = ConvertLanePosInfo(eLANEINDEX.PHOTO, player.userinfo.uilane).pos;
				foreach (var chara in player.characters.Values)
				{
					iTween.Stop(chara.UnitObject);
					chara.ApplyInterval(eINTERVALINDEX.PHOTO);
					chara.SetIdleMotion(eUNITMOTION.WIN);
					chara.Fighting();
				}
				m_playerLaneRoot[player.userinfo.lane].transform.eulerAngles = ConvertLanePosInfo(eLANEINDEX.PHOTO, player.userinfo.uilane).angle;
			}
			m_units[m_mainTarget].Show();
			CameraChange(eCAMERAINDEX.LIKE);
			float waitTime = 0.5f;
			while( waitTime > 0.0f )
			{
				waitTime -= UnityEngine.Time.deltaTime;
				yield return new UnityEngine.WaitForEndOfFrame();
			}
			if( action != null ) action();
		}
		/// <summary>
		/// Re-runs the spawn entry for the left and right lanes only, hiding their plates during
		/// the run. The wait uses the center time plus 0.5 s, 3.5 s in all, which is longer than
		/// the 2.5 s right-lane run.
		/// </summary>
		public override System.Collections.IEnumerator PlayersComeRunning(Action action)
		{
			var lanes = eLANETYPE_Ext.LeftRight();
			foreach (var lane in lanes)
			{
				ChangeLayer.Change( m_playerLaneRoot[lane] , ChangeLayer.eLAYER.DEFAULT , true );
				m_pnameobjs[lane].SetActive(false);
			}
			SetPlayerLanePos( lanes );
			SetPlayerIntervalPos( lanes );
			
			yield return new UnityEngine.WaitForSeconds(BOSS_SPAWN_LANE_TIMES["center"] + 0.5f);

			foreach (var lane in lanes)
			{
				m_pnameobjs[lane].SetActive(true);
			}

			if( action != null ) action();
		}
		#endregion

		/// <summary>
		/// Dispatches on m_loadState each time it is called. The Check methods each return at once
		/// if the state does not match and advance the state on success. States that wait for a
		/// server or API reply fall to the default case.
		/// </summary>
		protected override void LoadStageData()
		{
			switch (m_loadState)
			{
				case eSTAGELOADSTATE.WAITING_LOAD_DATA:
					CheckDataReady();
					break;
				case eSTAGELOADSTATE.WAITING_REQUEST_BATTLESTART:
					CheckBattleStart();
					break;
				case eSTAGELOADSTATE.WAITING_LOAD_HIERARCHIE:
					CreateHierarchie();
					LoadCameraAnimations(m_stage.boss_camera);
					CameraChange(eCAMERAINDEX.DEFAULT);
					break;
				case eSTAGELOADSTATE.WAITING_LOAD_FIELD:
					CheckFieldReady(m_stage.boss_model_id);
					break;
				case eSTAGELOADSTATE.WAITING_LOAD_ENEMY:
					// The boss is always spawned as local id 100 and becomes the main target;
					// lesser enemies come from the join info, keyed by local id, and take their
					// positions from it.
					SpawnMonster(eLANETYPE.BOSS, 100);//鬼Object保持
					m_mainTarget = 100;

					foreach (var local in m_JoinRoomInfo.m_EnemyInfo.m_zakos.Keys)
					{
						UnitModel lesser = SpawnMonster(eLANETYPE.BOSS, local);
						lesser.TargetPos = m_JoinRoomInfo.m_EnemyInfo.m_zakos[local].m_position;
					}
					
					m_loadState = eSTAGELOADSTATE.WAITING_LOAD_ENEMY_MODEL_LOAD;
					break;
				case eSTAGELOADSTATE.WAITING_LOAD_ENEMY_MODEL_LOAD:
					CheckEnemyReady();
					break;
				case eSTAGELOADSTATE.WAITING_LOAD_ENEMY_MODEL:
					CheckEnemyModelReady();
					break;
				case eSTAGELOADSTATE.WAITING_LOAD_PLAYER:
					CheckMyPlayerReady();
					break;
				case eSTAGELOADSTATE.WAITING_LOAD_UI:
					CheckUIReady();
					break;
				// Last loading step: the turn info is seeded from the join info, and loading is
				// complete.
				case eSTAGELOADSTATE.WAITING_UPDATE_ENEMYDATA:
					G.g_stageTask.m_CurrentTurnInfo.Initialize(m_JoinRoomInfo);
					m_loadState = eSTAGELOADSTATE.LOAD_COMPLETE;
					break;
				case eSTAGELOADSTATE.LOAD_ERROR:
					TriLogger.LogError("loadState:" + m_loadState + " Error");
					break;
				case eSTAGELOADSTATE.LOAD_COMPLETE:
					break;
				case eSTAGELOADSTATE.WAITING_REQUEST_SERVER_CONNECT:
					CheckServerConnect();
					break;
				case eSTAGELOADSTATE.WAITING_REQUEST_JOIN_ROOM:
					CheckRequestJoinRoom();
					break;
				// Reached by states such as WAITING_RESPONSE_BATTLESTART or
				// WAITING_RESPONSE_JOIN_ROOM. Loading fails here only when the web layer reports a
				// fatal API error; otherwise the state just keeps waiting.
				default:
					if (WebRequestManager.IsEmergenceFatalApiError)
					{
						m_loadState = eSTAGELOADSTATE.LOAD_ERROR;
					}
					break;
			}
		}
		/// <summary>
		/// Loads the stage files once and moves on to the battle-start request, or to LOAD_ERROR if
		/// loading reports failure.
		/// </summary>
		private void CheckDataReady()
		{
			if (m_loadState != eSTAGELOADSTATE.WAITING_LOAD_DATA)
				return;
			if (!LoadFiles())
			{
				m_loadState = eSTAGELOADSTATE.LOAD_ERROR;
				return;
			}
			m_loadState = eSTAGELOADSTATE.WAITING_REQUEST_BATTLESTART;
		}
		/// <summary>
		/// Builds every path from the stage string of boss_stage_id: the NPC table at
		/// "Stages/&lt;s&gt;/nt&lt;s&gt;", the tier table with prefix "tt" and the UI
		/// target-pattern table with prefix "ui", each read from "Data/". It copies color, shake
		/// and mask data from the scene's ArtParams object, and training stages also load their
		/// tips and time masters.
		/// </summary>
		private bool LoadFiles()
		{
			m_dbNpcTable = Npc.LoadFromCsv( "Stages/"+NyIDParser.StageStringFromID(m_stage.boss_stage_id)+"/nt" + NyIDParser.StageStringFromID(m_stage.boss_stage_id) );
			m_tierTableParamHolder = new ParamHolder<byte>();
			m_tierTableParamHolder.LoadFromCSV( "Data/" , "Stages/"+NyIDParser.StageStringFromID(m_stage.boss_stage_id)+"/tt" + NyIDParser.StageStringFromID(m_stage.boss_stage_id) , 0 );
			m_uiTargetPatternParamHolder = new ParamHolder<byte>();
			m_uiTargetPatternParamHolder.LoadFromCSV( "Data/" , "Stages/"+NyIDParser.StageStringFromID(m_stage.boss_stage_id)+"/ui" + NyIDParser.StageStringFromID(m_stage.boss_stage_id) , 0 );
			LoadCameraGroup(m_stage.boss_camera);

			// GameObject.Find returns null when no object has that name, so the scene must contain
			// an ArtParams object with Art_GParams.
			var others = UnityEngine.GameObject.Find("ArtParams").GetComponent<Art_GParams>();
			m_colorData = others.OtherColor;
			m_chatColorData = others.ChatColor;
			m_charnameColorData = others.CharacterNameColor;
			m_backGroundColorData = others.BackGroundColor;
			m_shakeData = others.ShakeInfo;
			m_maskData = others.CharacterMask;
			m_enemyMaskData = others.EnemyMask;

			if( m_stage.stage_type == eSTAGETYPE.TRAINING )
			{
				//TrainingTipsマスターの取得
				m_TrainingTipsMaster = new TrainingTips( m_stage.boss_stage_id );
				UnityEngine.Debug.Log( "[TrainingTips]" + m_TrainingTipsMaster.ToString() );
					
				//TrainingTimeマスターの取得
				m_TrainingTimeMaster = new TrainingTime( m_stage.boss_stage_id );
				UnityEngine.Debug.Log( "[TrainingTime]" + m_TrainingTimeMaster.ToString() );
			}

			return (true);
		}
		/// <summary>
		/// Optionally asks the chat task to connect. When resuming a battle already in progress,
		/// server info comes straight from the args, the chat room is joined, and loading goes to
		/// the connect step. Otherwise the battle-info API is requested, and ApiBattleInfoComplete
		/// takes over once it answers.
		/// </summary>
		private void CheckBattleStart()
		{
			if (m_loadState != eSTAGELOADSTATE.WAITING_REQUEST_BATTLESTART)
				return;
			if (m_args.m_isTryChatConnect)
			{
				G.taskScheduler.SendMessage(TaskType.ChatTask, (ushort)10000, null);
				G.taskScheduler.SendMessage(TaskType.ChatTask, (ushort)20000, true);
			}
			if( m_args.m_isBattleProgress )
			{
				G.g_stageTask.m_CurrentTurnInfo = new CurrentTurnInfo();
				m_serverInfo = new ServerInfo( m_args.m_ipaddress , m_args.m_port , m_args.m_lane );
				//RejoinRequestは今回JoinRoomInfoをつくってからCheckServerConnect 成功後に送信する
				ChatJoinRoomArgument chatArgument = new ChatJoinRoomArgument(m_args.m_roomid);
				G.taskScheduler.SendMessage(TaskType.ChatTask, 10010, chatArgument);
				m_loadState = eSTAGELOADSTATE.WAITING_REQUEST_SERVER_CONNECT;
			}
			else
			{
				ApiBattleInfo req = new ApiBattleInfo();
				req.Initialize( ApiErrorConfig.eSCREENID.UNSUPPORTED , ApiBattleInfoComplete , null );
				WebRequestManager.WebRequest(req);
				m_loadState = eSTAGELOADSTATE.WAITING_RESPONSE_BATTLESTART;
			}
		}
		/// <summary>
		/// API callback. It builds server info from the response, stores both drop counts, switches
		/// chat to battle mode, joins the chat room and moves loading on to the server connect.
		/// </summary>
		private void ApiBattleInfoComplete(ApiBase data)
		{
			ApiBattleInfo battleInfo = (ApiBattleInfo)data;
			G.g_stageTask.m_CurrentTurnInfo = new CurrentTurnInfo();
			m_serverInfo = new ServerInfo( battleInfo );
			// The cast to byte keeps only the low eight bits, e.g. a count of 300 becomes 44.
			m_args.m_dropnum1 = (byte)battleInfo.ApiResponse.Value.BattleStartBoss.DropNum1;
			m_args.m_dropnum2 = (byte)battleInfo.ApiResponse.Value.BattleStartBoss.DropNum2;
			G.taskScheduler.PostMessage (TaskType.ChatTask, 10006, eCHAT_MESSAGE_TYPE.BATTLE);
			ChatJoinRoomArgument chatArgument = new ChatJoinRoomArgument(m_args.m_roomid);
			G.taskScheduler.SendMessage(TaskType.ChatTask, 10010, chatArgument);
			m_loadState = eSTAGELOADSTATE.WAITING_REQUEST_SERVER_CONNECT;
		}
		/// <summary>
		/// Connect failure sets LOAD_ERROR. On success loading waits in
		/// WAITING_RESPONSE_SERVER_CONNECT until network event 4 moves it to
		/// WAITING_REQUEST_JOIN_ROOM.
		/// </summary>
		private void CheckServerConnect()
		{
			if ( m_loadState != eSTAGELOADSTATE.WAITING_REQUEST_SERVER_CONNECT )
				return;
			if (!m_pear.Conenct(m_serverInfo.m_ipaddress, m_serverInfo.m_port, m_serverInfo.m_timeout))
			{
				TriLogger.Log("connect error");
				m_loadState = eSTAGELOADSTATE.LOAD_ERROR;
				return;
			}
			m_loadState = eSTAGELOADSTATE.WAITING_RESPONSE_SERVER_CONNECT;
		}
		/// <summary>
		/// Sends a rejoin when resuming a non-training battle and a plain join otherwise, then
		/// waits for protocol 130 or 155. Non-training stages also open the chat UI and quick chat
		/// and join the chat room. If the peer cannot send, loading goes to LOAD_ERROR.
		/// </summary>
		private void CheckRequestJoinRoom()
		{
			if ( m_loadState != eSTAGELOADSTATE.WAITING_REQUEST_JOIN_ROOM )
				return;
			if ( m_pear.IsSend == false )
			{
				//プロトコル送信エラー
				TriLogger.Log("connection error");
				m_loadState = eSTAGELOADSTATE.LOAD_ERROR;
				return;
			}
			TriLogger.Log("request:" + m_args.m_roomid);
			if( m_args.m_isBattleProgress && m_stage.stage_type != eSTAGETYPE.TRAINING )
			{
				ProtocolRequestRejoinRoom rejoin = new ProtocolRequestRejoinRoom();
				rejoin.friendCode = G.UserInfo.FriendCode;
				rejoin.roomId = m_args.m_roomid;
				rejoin.lesserBattleCount = m_args.m_encountnum;
				m_pear.Send (rejoin);
			}
			else
			{
				ProtocolRequestJoinRoom join = new ProtocolRequestJoinRoom();
				join.friendCode = G.UserInfo.FriendCode;
				join.roomId = m_args.m_roomid;
				join.lesserBattleCount = m_args.m_encountnum;
				// A missing inheritance is sent as an empty ProtocolInheritance, so the join
				// request never carries null there.
				if(m_args.inheritanceInfo == null)
				{
					join.inheritance = new ProtocolInheritance();
				}
				else
				{
					join.inheritance = m_args.inheritanceInfo;
				}
				m_pear.Send(join);
			}
			if (m_stage.stage_type != eSTAGETYPE.TRAINING)
			{
				G.taskScheduler.SendMessage(TaskType.ChatTask, 20000, true);//チャットUIを開く
				G.taskScheduler.SendMessage(TaskType.ChatTask, 20001, true);//クイックチャットを開く
				G.taskScheduler.SendMessage(TaskType.ChatTask, 10005, null);//クイックチャットの同じ部隊チャットにタブに切り替え
				
				G.taskScheduler.PostMessage(TaskType.ChatTask, 10006, eCHAT_MESSAGE_TYPE.BATTLE);
				G.taskScheduler.SendMessage(TaskType.ChatTask, 20100, ePRESETTYPE.BATTLE);
				
				ChatJoinRoomArgument argument = new ChatJoinRoomArgument(m_args.m_roomid);
				G.taskScheduler.SendMessage(TaskType.ChatTask, 10010, argument);	// m_args.m_roomid is Stage RaidRoom Number
			}
			m_loadState = eSTAGELOADSTATE.WAITING_RESPONSE_JOIN_ROOM;
		}
		/// <summary>
		/// Retried on each load tick until CreateEnemyGroup reports that every enemy is ready.
		/// </summary>
		private void CheckEnemyReady()
		{
			if (m_loadState != eSTAGELOADSTATE.WAITING_LOAD_ENEMY_MODEL_LOAD)
				return;
			if (!CreateEnemyGroup())
			{
				return;
			}
			m_loadState = eSTAGELOADSTATE.WAITING_LOAD_ENEMY_MODEL;
		}
		/// <summary>
		/// Returns false as soon as any non-null enemy is not in WAITING, so the caller retries
		/// later. Boss and lesser enemies are added once each, lessers placed by interval and the
		/// boss at the origin. After every enemy passes, it spawns region parts for NPC table keys
		/// of 100 and above, attached to unit 100; keys below 100 are ignored.
		/// </summary>
		public override bool CreateEnemyGroup()
		{
			foreach (var enemy in m_enemyUnits)
			{
				if( enemy == null ) continue;
				if( enemy.State == eUNITSTATE.WAITING )
				{
					if( enemy.Param.NpcType == eNPCTYPE.BOSS || enemy.Param.NpcType == eNPCTYPE.LESSER )
					{
						// On a retry, enemies already added by an earlier call are skipped,
						// matched by local id, so the group list gets no duplicates.
						if( m_enemyGroupList.Exists( (tmp) => { return tmp.LocalNpcID == enemy.LocalNpcID; } ) == true )//追加済み
						{
							continue;
						}
						m_enemyGroupList.Add( enemy );
						if( enemy.Param.NpcType == eNPCTYPE.LESSER )
						{
							SetLesserIntervalPos( enemy );
						}
						else
						{
							enemy.UnitObject.transform.localPosition = new UnityEngine.Vector3(0.0f,0.0f,0.0f);
						}
						enemy.UnitObject.transform.localRotation = UnityEngine.Quaternion.Euler(new UnityEngine.Vector3( 0.0f , 0.0f , 0.0f));
					}
				}
				else
				{
					return (false);
				}
			}
			// Key 100 is skipped because the boss unit was already spawned in the enemy load step.
			foreach (var local in m_dbNpcTable.Keys)
			{
				if( local == 100 )
				{
					continue;
				}
				if( local >= 100 )
				{
					UnitModel enemy = SpawnRegionMonster( eLANETYPE.BOSS , local , m_units[100]);
					if( enemy != null )
					{
						m_enemyGroupList.Add( enemy );
					}
					continue;
				}
			}
			return (true);
		}
		/// <summary>
		/// Creates the hidden boss-wait and newcomer panels, the cutin panel with its component,
		/// the common UI, the boss gauge and one summon entry per lesser enemy. It then builds name
		/// plates, command input wired to OnPushCommand and OnPushCommandDecided, and battle chat.
		/// m_uiids.Add throws on a repeated key, so this step can run only once per stage.
		/// </summary>
		private void CheckUIReady()
		{
			if (m_loadState != eSTAGELOADSTATE.WAITING_LOAD_UI)
				return;

			m_uiids.Add( eUIID.PNL_BOSSWAIT , m_uiManager.addPanel( UI.BATTLE.PNL_STARTBOSSWAIT.PANEL ) );
			m_uiManager.setActive( m_uiids[eUIID.PNL_BOSSWAIT] , false );

			m_uiids.Add( eUIID.PNL_NEWCOMER , m_uiManager.addPanel( "UI/Battle/Component/Pnl_Newcomer" ) );
			m_uiManager.setActive( m_uiids[eUIID.PNL_NEWCOMER] , false );

			PnlCutin = m_uiManager.addPanel("UI/Battle/Component/Pre_Pnl_comboCharacter");
			UnityEngine.Transform t = m_uiManager.getTransform(PnlCutin);

			component = t.gameObject.AddComponent<BattleCutinComponent>();

			LoadCommonUI();
			m_enemies.AddBossGauge( m_units[ m_mainTarget ] );
			foreach (var enemy in m_enemyGroupList)
			{
				if( enemy.Param.NpcType == eNPCTYPE.LESSER )
				{
					m_enemies.AddSummonZako( enemy );
				}
			}
			CreateUserNamePlate();
			CommandInput = new CommandInputController();
			CommandInput.Initialize(m_players[m_myLane], OnPushCommand, OnPushCommandDecided );
			m_raidBattleChat = new RaidBattleChatController();
			m_raidBattleChat.Initialize();

			if( m_stage.stage_type == eSTAGETYPE.TRAINING )
			{
				// チュートリアルのバトルTips用のコントローラ
				m_BattleTipsController = new BattleTipsController();
				m_BattleTipsController.Initialize();
				
				// 使用しないキャラのコマンドパネルを消しておく
				switch (m_stage.available_class)
				{
					case eCLASS.KNIGHT:
					{
						CommandInput.SetHide( m_players[m_myLane].GetCharacterForClass( eCLASS.HEALER ).LocalNpcID , eCLASS.HEALER );
						CommandInput.SetHide( m_players[m_myLane].GetCharacterForClass( eCLASS.HUNTER ).LocalNpcID , eCLASS.HUNTER );
						break;
					}
					case eCLASS.HEALER:
					{
						CommandInput.SetHide( m_players[m_myLane].GetCharacterForClass( eCLASS.KNIGHT ).LocalNpcID , eCLASS.KNIGHT );
						CommandInput.SetHide( m_players[m_myLane].GetCharacterForClass( eCLASS.HUNTER ).LocalNpcID , eCLASS.HUNTER );
						break;
					}
					case eCLASS.HUNTER:
					{
						CommandInput.SetHide( m_players[m_myLane].GetCharacterForClass( eCLASS.KNIGHT ).LocalNpcID , eCLASS.KNIGHT );
						CommandInput.SetHide( m_players[m_myLane].GetCharacterForClass( eCLASS.HEALER ).LocalNpcID , eCLASS.HEALER );
						break;
					}
				}
			}

			m_loadState = eSTAGELOADSTATE.WAITING_UPDATE_ENEMYDATA;
		}
		/// <summary>
		/// Rebuilds the plate map, one plate per player under its lane root, keyed by lane. The
		/// color pair depends on the UI lane: center uses entries 1 and 2, left 3 and 4, right 5
		/// and 6. A player with any other UI lane gets no name set.
		/// </summary>
		protected void CreateUserNamePlate()
		{
			m_pnameobjs = new Dictionary<eLANETYPE, UserNamePlate>();
			foreach (var player in m_players.Values)
			{
				UserNamePlate pname = new UserNamePlate( m_playerLaneRoot[player.userinfo.lane].transform );
				switch( player.userinfo.uilane )
				{
					case eUILANE.CENTER: pname.SetUserName(player.userinfo.username); pname.SetUserNameColor( G.g_stageTask.m_charnameColorData[1].color , G.g_stageTask.m_charnameColorData[2].color ); break;
					case eUILANE.LEFT:   pname.SetUserName(player.userinfo.username); pname.SetUserNameColor( G.g_stageTask.m_charnameColorData[3].color , G.g_stageTask.m_charnameColorData[4].color ); break;
					case eUILANE.RIGHT:  pname.SetUserName(player.userinfo.username); pname.SetUserNameColor( G.g_stageTask.m_charnameColorData[5].color , G.g_stageTask.m_charnameColorData[6].color ); break;
				}
				m_pnameobjs.Add(player.userinfo.lane, pname);
			}
		}
		#region Network & Logic

		/// <summary>
		/// Receive callback for the peer; each case decodes its own protocol type from the bytes.
		/// Most cases are ignored once m_stageState reaches CRITICAL_ERROR, which relies on the
		/// enum's order, and input, bet and target pushes act only while PLAYING. Many cases only
		/// raise a flag in CurrentTurnInfo that OnLateUpdateEvent checks later. Unknown ids do
		/// nothing.
		/// </summary>
		private void DelivaryProtocol(ushort protocolid, byte[] data)
		{
			TriLogger.Log("Received:" + protocolid + "," + data);
			switch (protocolid)
			{
				// A successful join stores the room info, with faint cleared, and moves loading on
				// to the hierarchy step; any other result fails the load.
				case 130:
					if (m_stageState >= eSTAGESTATE.CRITICAL_ERROR) break;
					ProtocolResponseJoinRoom joinResponse = new ProtocolResponseJoinRoom(data);
					if (joinResponse.Result == ProtocolResponseJoinRoom.eResponseLogin.RESPONSE_JOIN_ROOM_SUCCESS)
					{
						joinResponse.enemyInfo.faintOccurred = false;
						m_JoinRoomInfo = new JoinRoomInfo(joinResponse);
						TriLogger.Log("ResponseJoinRoom Success:" + joinResponse.result);
						m_loadState = eSTAGELOADSTATE.WAITING_LOAD_HIERARCHIE;
					}
					else
					{
						TriLogger.Log("ResponseJoinRoom Error:" + joinResponse.result);
						m_loadState = eSTAGELOADSTATE.LOAD_ERROR;
					}
					break;
				// Another player's target change: the enemy marker moves from the old target to
				// the new one, and only other lanes get a target line drawn to the new target's
				// body node.
				case 132:
					if (m_stageState != eSTAGESTATE.PLAYING) break;
					ProtocolPushChangeTarget pushChangeTarget = new ProtocolPushChangeTarget(data);
					m_enemies.ChangeTarget(m_players[pushChangeTarget.Lane].userinfo.uilane, m_players[pushChangeTarget.Lane].m_target, pushChangeTarget.localNpcId);
					m_players[pushChangeTarget.Lane].setTarget(pushChangeTarget.localNpcId);
					if (pushChangeTarget.Lane != m_myLane)
					{
						TargetLine.SetNode(pushChangeTarget.Lane, TargetLineComponent.eObject.END, m_units[pushChangeTarget.localNpcId].GetNodeTransform(eMODELNODES.BODY).gameObject);
						TargetLine.SetActive(pushChangeTarget.Lane, true);
					}
					break;
				// Turn end: damage info is built with the current tier's skill_target_pattern, so
				// the tier table must already be set. Faint flags, faint scene and boss lane are
				// stored for the turn, and last targets are applied to each lane that has a
				// player.
				case 135:
					if (m_stageState != eSTAGESTATE.PLAYING) break;
					ProtocolPushTurnEnd pushTurnEnd = new ProtocolPushTurnEnd(data);
					TriLogger.Log("TurnEndProtocol:" + pushTurnEnd.damageInfo.ToString());
					G.g_stageTask.m_CurrentTurnInfo.m_IsPushTurnEndReceive = true;
					m_DamageInfo = new DamageInfo(pushTurnEnd.damageInfo, pushTurnEnd.SelectedCommands, m_CurrentTurnInfo.m_CurrentTierTable.skill_target_pattern);
					G.g_stageTask.m_CurrentTurnInfo.m_IsFaintOccurred = pushTurnEnd.isFaintOccurred;
					G.g_stageTask.m_CurrentTurnInfo.m_IsFaintChanceAfterUserAttack = pushTurnEnd.isFaintChanceAfterUserAttack;
					G.g_stageTask.m_CurrentTurnInfo.m_IsFaintChanceAfterEnemyDot = pushTurnEnd.isFaintChanceAfterEnemyDot;
					G.g_stageTask.m_CurrentTurnInfo.m_FaintScene = pushTurnEnd.faintScene;
					G.g_stageTask.m_CurrentTurnInfo.m_CurrentBossLane = pushTurnEnd.BossDirection;
					foreach (var target in pushTurnEnd.LastTargets)
					{
						if (GetPlayerFromLane(target.Key) == null) continue;
						GetPlayerFromLane(target.Key).setTarget(target.Value);
					}
					TriLogger.Log("PushTurnEnd: " + m_DamageInfo.ToString());
					break;
				// Next turn: the enemy info's faint flag is copied from the push first, then
				// stored for UpdateNextTurnInfo. The receive flag is what WAITING_FOR_NEXT_TURN
				// and WAITING_FOR_OTHER_REVIVAL_PUSH wait on.
				case 145:
					if (m_stageState >= eSTAGESTATE.CRITICAL_ERROR) break;
					ProtocolPushNextTurn pushNextTurn = new ProtocolPushNextTurn(data);
					pushNextTurn.enemyInfo.faintOccurred = pushNextTurn.isFaintOccurred;
					G.g_stageTask.m_CurrentTurnInfo.m_IsPushNextTurnReceive = true;
					m_NextTurnInfo = new NextTurnInfo(pushNextTurn);
					TriLogger.Log("PushNextTurn " + pushNextTurn.ToString());
					break;
				// Sets the NPC flag for all three lanes; each lookup is used without a null check,
				// so all three lanes must have players.
				case 147:
					if (m_stageState >= eSTAGESTATE.CRITICAL_ERROR) break;
					ProtocolPushTurnStart pushTurnStart = new ProtocolPushTurnStart(data);
					GetPlayerFromLane(eLANETYPE.CENTER).userinfo.isNpc = pushTurnStart.centerNpc;
					GetPlayerFromLane(eLANETYPE.LEFT  ).userinfo.isNpc = pushTurnStart.leftNpc;
					GetPlayerFromLane(eLANETYPE.RIGHT ).userinfo.isNpc = pushTurnStart.rightNpc;
					G.g_stageTask.m_CurrentTurnInfo.m_IsPushTurnStartReceive = true;
					break;
				// On an error code the battle is lost, the stage goes to CRITICAL_ERROR and the
				// player is sent to the lobby. Otherwise mission ids and the result are stored and
				// m_IsPushGameEndReceive is set, which later pushes check and
				// WAITING_FOR_NEXT_TURN acts on.
				case 136:
					if (m_stageState >= eSTAGESTATE.CRITICAL_ERROR) break;
					ProtocolPushBattleEnd pushBattleEnd = new ProtocolPushBattleEnd(data);
					//API失敗処理
					var battleResult = pushBattleEnd.Response;
					if( battleResult.ErrorCode != 0 )
					{
						m_stageResult = eSTAGERESULT.LOSE;
						m_stageState = eSTAGESTATE.CRITICAL_ERROR;
						TriLogger.LogE( "----- BattleEnd Api Error:" + G.UserInfo.FriendCode );
						G.ShowSystemMessage(LANRIVEX.Tables.String.ConvertString(3), GotoLobby);
						break;
					}
					G.UserInfo.AddMissionClearedIds(battleResult.Notifications);

					m_result = new ResultData( m_stage.boss_stage_id , battleResult.Value , pushBattleEnd.win );
					if( pushBattleEnd.win == true )
					{
						m_stageResult = eSTAGERESULT.WIN;
					}
					else
					{
						m_stageResult = eSTAGERESULT.LOSE;
					}
					m_IsPushGameEndReceive = true;
					break;
				// Builds a new per-lane map of the revival flags. If the local lane is flagged,
				// auto play is turned off and the local player's choice starts; if not, the stage
				// waits for the others.
				case 148:
					if (m_stageState != eSTAGESTATE.PLAYING) break;
					ProtocolPushRevivalStart pushrevivalStart = new ProtocolPushRevivalStart(data);
					G.g_stageTask.m_CurrentTurnInfo.m_IsPushRevivalStartReceive = true;
					G.g_stageTask.m_CurrentTurnInfo.m_CurrentDeadLanes = new Dictionary<eLANETYPE, bool>();
					G.g_stageTask.m_CurrentTurnInfo.m_CurrentDeadLanes.Add(eLANETYPE.CENTER, pushrevivalStart.isCenter);
					G.g_stageTask.m_CurrentTurnInfo.m_CurrentDeadLanes.Add(eLANETYPE.LEFT, pushrevivalStart.isLeft);
					G.g_stageTask.m_CurrentTurnInfo.m_CurrentDeadLanes.Add(eLANETYPE.RIGHT, pushrevivalStart.isRight);
					if (G.g_stageTask.m_CurrentTurnInfo.m_CurrentDeadLanes[m_myLane])
					{
						m_stageState = eSTAGESTATE.WAITING_FOR_MY_REVIVAL_START;
						if (m_isAuto)
						{
							BattleFooter.AutoOff();
							m_isAuto = false;
						}
					}
					else
					{
						m_stageState = eSTAGESTATE.WAITING_FOR_OTHER_REVIVAL_START;
					}
					TriLogger.Log("PushRevivalStart:" + pushrevivalStart.ToString());
					TriLogger.Log("StageState:" + m_stageState);
					break;
				// The local lane's entry ends true only when the server revived the player and the
				// API answered without error; the stone inventory is updated in that case. The
				// entry is overwritten, so the map from protocol 148 must already exist. Shuffle
				// reload is reset to 0 either way.
				case 150:
					ProtocolResponseRevival responseRevival = new ProtocolResponseRevival(data);
					G.g_stageTask.m_CurrentTurnInfo.m_IsResponseRevivalReceive = true;
					//Successでプレイヤー入ってくる
					G.g_stageTask.m_CurrentTurnInfo.m_CurrentDeadLanes[m_myLane] = false;
					m_CurrentTurnInfo.ShuffleReloadTurn = 0;
					if (responseRevival.isRevived == true)
					{
						if( responseRevival.Response.ErrorCode == 0 )
						{
							//リバイバル消費アイテム
							G.g_stageTask.m_CurrentTurnInfo.m_CurrentDeadLanes[m_myLane] = true;
							G.UserInfo.UpdateStoneInfoForStackedItemInventory( new UserInfo.StoneInfo(responseRevival.Response.Value.Stones) );
						}
					}
					m_stageState = eSTAGESTATE.WAITING_FOR_MY_REVIVAL_RESPONSE;
					TriLogger.Log("ResponseRevival:" + responseRevival.ToString());
					break;
				// Records another lane's revival result in the map from protocol 148, with no
				// stage-state guard.
				case 151:
					ProtocolPushRevival pushRevival = new ProtocolPushRevival(data);
					G.g_stageTask.m_CurrentTurnInfo.m_CurrentDeadLanes[(eLANETYPE)pushRevival.Lane] = pushRevival.isRevived;
					G.g_stageTask.m_CurrentTurnInfo.m_IsPushRevivalReceive = true;
					TriLogger.Log("PushRevival:" + pushRevival.ToString());
					break;
				// Applies each lane's party HP and refreshes gauges. If this is the first turn and
				// first-ready was not yet sent, it goes straight to WAITING_FOR_NEXT_TURN and
				// marks first-ready as sent, so StartPlayingSpawnLater will not send it. The
				// received flag set last is what WAITING_PUSH_FIRSTTURN waits on.
				case 153:
					if (m_stageState >= eSTAGESTATE.CRITICAL_ERROR) break;
					ProtocolPushFirstTurnStart firstTurnStart = new ProtocolPushFirstTurnStart(data);
					foreach (var player in m_players.Values)
					{
						switch (player.userinfo.lane)
						{
							case eLANETYPE.CENTER:
								player.UpdatePartyHp(firstTurnStart.center);
								break;
							case eLANETYPE.LEFT:
								player.UpdatePartyHp(firstTurnStart.left);
								break;
							case eLANETYPE.RIGHT:
								player.UpdatePartyHp(firstTurnStart.right);
								break;
						}
					}
					PlayerHpBuffGauge.UpdatePlayerStatus(m_players);
					BattleHeader.BattleStatus.UpdateBattleStatus(GetPlayersController());

					if (G.g_stageTask.m_CurrentTurnInfo.m_IsFirstTurn && !G.g_stageTask.m_CurrentTurnInfo.m_IsSendFirstReady)
					{
						m_stageState = eSTAGESTATE.WAITING_FOR_NEXT_TURN;
						G.g_stageTask.m_CurrentTurnInfo.m_IsSendFirstReady = true;
						SendDebugString("State:Waiting CurrentTurn=1 && SendFirstReady=false -> WaitingNextTurn");
					}
					G.g_stageTask.m_CurrentTurnInfo.m_IsPushFirstTurnStartReceive = true;
					TriLogger.Log("PushFirstTurnStart Receive");
					break;
				// Result of the local player's own bet request.
				case 143:
					if (m_stageState != eSTAGESTATE.PLAYING) break;
					ProtocolResponseBet responseBet = new ProtocolResponseBet(data);
					m_players[m_myLane].ResponseBet(responseBet.ToLane, responseBet.success);
					break;
				// A push where the local lane bets on itself is only logged. Other bets update the
				// bet UI, and CurrentBets is replaced with a copy of the pushed map.
				case 142:
					if (m_stageState != eSTAGESTATE.PLAYING) break;
					ProtocolPushBet pushBet = new ProtocolPushBet(data);
					if (pushBet.From == m_myLane && pushBet.To == m_myLane)
					{
						TriLogger.Log("mine bet");
						break;
					}
					CommandInput.ToBet(m_players[pushBet.From].userinfo.uilane, m_players[pushBet.To].userinfo.uilane);
					CommandInput.UpdateBet(pushBet.betInfo.bets);
					m_CurrentTurnInfo.CurrentBets = new Dictionary<eLANETYPE, List<eLANETYPE>>(pushBet.betInfo.bets);
					break;
				// Shows each reserved skill on the owner's UI lane; the controller lookup is used
				// without a null check.
				case 134:
					if (m_stageState != eSTAGESTATE.PLAYING) break;
					ProtocolPushReservedCommands reservedCommands = new ProtocolPushReservedCommands(data);
					foreach (var command in reservedCommands.commands.characterSkills)
					{
						PlayerController player = GetPlayerController(command.localNpcId);
						TriLogger.Log("key:" + command.localNpcId + "," + player.userinfo.uilane + "," + command.skill.masterSkillId);
						CommandInput.ReserveButton(player.userinfo.uilane , new PlayerSkill( command.skill.masterSkillId , command.skill.masterItemId , command.skill.itemLevel , command.skill.evolutionStage , command.skill.skillLevel ));
					}
					break;
				// Marks each listed character's UI lane as decided.
				case 140:
					if (m_stageState != eSTAGESTATE.PLAYING) break;
					ProtocolPushDecidedCommands decidedCommands = new ProtocolPushDecidedCommands(data);
					foreach (var command in decidedCommands.commands.characterSkills)
					{
						PlayerController player = GetPlayerController(command.localNpcId);
						TriLogger.Log("key:" + command.localNpcId + "," + player.userinfo.uilane + "," + command.skill.masterSkillId);
						CommandInput.DecidedButton(player.userinfo.uilane);
					}
					break;
				// Ignored until loading completes. It is reposted to StageTask as message 10003
				// and handled in HandleMessageEvent.
				case 138:
					if (m_loadState != eSTAGELOADSTATE.LOAD_COMPLETE)
						break;
					ProtocolPushChat pushchat = new ProtocolPushChat(data);
					// バトルのチャットも、メインのチャットに投げる必要がある
					// NOTICE : ここでは受信だけ。送るのは、ネットワークの制御を行っているバトルのタスクで。
					G.taskScheduler.PostMessage(TaskType.StageTask, 10003, new ReceiveChatMessageArgument(pushchat.lane, pushchat.message, pushchat.time));
					break;
				// Ends command input and shows the waiting UI unless the stage is already waiting
				// for the next turn, so a repeated push does nothing.
				case 157:
					if (m_stageState == eSTAGESTATE.WAITING_FOR_NEXT_TURN)
						break;
					m_enemies.EndCommandInput();
					CommandInput.EndCommandInput();
					SetWaiting();
					m_stageState = eSTAGESTATE.WAITING_FOR_NEXT_TURN;
					break;
				// During loading a rejoin answer is treated like a join answer. After a reconnect
				// it is stored as rejoin info for WAITING_FOR_REJOIN_LOAD. In any other state it
				// is ignored.
				case 155:
					if( m_loadState == eSTAGELOADSTATE.WAITING_RESPONSE_JOIN_ROOM )
					{
						ProtocolResponseRejoinRoom rejoin = new ProtocolResponseRejoinRoom(data);
						rejoin.enemyInfo.faintOccurred = false;
						m_JoinRoomInfo = new JoinRoomInfo(rejoin);
						m_loadState = eSTAGELOADSTATE.WAITING_LOAD_HIERARCHIE;
					}
					else if( m_stageState == eSTAGESTATE.WAITING_FOR_REJOIN_REQUEST )
					{
						ProtocolResponseRejoinRoom rejoin = new ProtocolResponseRejoinRoom(data);
						rejoin.enemyInfo.faintOccurred = false;
						m_RejoinInfo = new RejoinRoomInfo(rejoin);
						m_stageState = eSTAGESTATE.WAITING_FOR_REJOIN_LOAD;
					}
					break;
				// Room closed before the battle ended. A force-retire API call is made only when
				// this arrives while still waiting for the join answer; then the battle ends and
				// the player is sent to the lobby.
				case 156:
					if (m_IsPushGameEndReceive)
						break;
					if( m_stageState >= eSTAGESTATE.CRITICAL_ERROR )
						break;
					
					if( m_loadState == eSTAGELOADSTATE.WAITING_RESPONSE_JOIN_ROOM )
					{
						//接続が不安定なままジョインリーダーが途中で離脱した場合等ServerInfoすら取ることなく切断になる場合があるので
						var apiRetire = new ApiForceRetire();
						apiRetire.Initialize(ApiErrorConfig.eSCREENID.UNSUPPORTED , null , null);
						WebRequestManager.WebRequest(apiRetire);
					}
					
					m_stageState = eSTAGESTATE.BATTLE_ENDS;
					G.ShowSystemMessage(LANRIVEX.Tables.String.ConvertString(330684), GotoLobby);
					break;
				// Like the case above, but the force-retire call is always made and an error
				// message is shown.
				case 158:
					if (m_IsPushGameEndReceive)
						break;
					if( m_stageState >= eSTAGESTATE.CRITICAL_ERROR )
						break;
					var api = new ApiForceRetire();
					api.Initialize(ApiErrorConfig.eSCREENID.UNSUPPORTED , null , null);
					WebRequestManager.WebRequest(api);
					m_stageState = eSTAGESTATE.BATTLE_ENDS;//切断直前sv側からだけ送られてくるプロトコル
					TriLogger.LogE( "----- Room Error:" + G.UserInfo.FriendCode );
					G.ShowSystemMessage(LANRIVEX.Tables.String.ConvertString(3), GotoLobby);
					break;
				// Only the end and error guards run; no further action is taken.
				case 162:
					if (m_IsPushGameEndReceive)
						break;
					if( m_stageState >= eSTAGESTATE.CRITICAL_ERROR )
						break;
					break;
				// Moves the turn's phase from target selection to command selection.
				case 165:
					if (m_IsPushGameEndReceive)
						break;
					if( m_stageState >= eSTAGESTATE.CRITICAL_ERROR )
						break;
					ProtocolPushCommandSelectingStart pht = new ProtocolPushCommandSelectingStart(data);
					TriLogger.LogW("push=" + pht.dummy);
					m_CurrentTurnInfo.PhaseTransition = ePHASE_TRANSITION.TARGET_TO_COMMAND;
					break;
				// Locks the target marker for the given lane; a lane with no player is logged as
				// an error and skipped.
				case 160:
					if (m_IsPushGameEndReceive)
						break;
					if( m_stageState >= eSTAGESTATE.CRITICAL_ERROR )
						break;
					ProtocolPushDecidedTarget tcs = new ProtocolPushDecidedTarget(data);
					if (m_players.ContainsKey(tcs.Lane) == false)
					{
						TriLogger.LogError("----- PushDecidedTarget : No Lane:" + tcs.Lane );
						break;
					}
					m_enemies.FixedTarget(m_players[tcs.Lane].userinfo.uilane, tcs.localNpcId);
					break;
				// If the decision covers a non-normal position while the local button is not yet
				// DECIDED, the local player's reservation, skill, cost and buttons are set from
				// the push. Each listed skill then updates the buttons; a center-lane normal
				// attack uses its own display, and each character's current skill is set.
				// DecidedCommands is rebuilt, where a repeated local id would throw, and the phase
				// moves to the cutin.
				case 166://スキルタップ
					if (m_IsPushGameEndReceive)
						break;
					if (m_stageState >= eSTAGESTATE.CRITICAL_ERROR) break;

					ProtocolPushCommandDecided pushCommandDecided = new ProtocolPushCommandDecided(data);
					//PushCommandSelectingStartを受け取れなかったら
					if (pushCommandDecided.Position != Damage.eSKILL_POSITION.NORMAL && m_CurrentTurnInfo.m_SkillButtonState != eSKILLBUTTONSTATE.DECIDED)
					{
						m_players[m_myLane].ReservedCommand(pushCommandDecided.localNpcId, pushCommandDecided.Position);
						m_players[m_myLane].characters[pushCommandDecided.localNpcId].m_NowSkill = m_players[m_myLane].getSkill(pushCommandDecided.localNpcId, pushCommandDecided.Position);
						BattleFooter.UseCost(m_players[m_myLane].NowCost,m_players[m_myLane].characters[pushCommandDecided.localNpcId].m_NowSkill.skillParam.skill_cost);
						m_CurrentTurnInfo.m_SkillButtonState = eSKILLBUTTONSTATE.DECIDED;
						CommandInput.ReserveButton(pushCommandDecided.localNpcId, pushCommandDecided.Position);
						CommandInput.DecidedButton();
					}
					foreach (var command in pushCommandDecided.commands.characterSkills)
					{
						PlayerController player = GetPlayerController(command.localNpcId);
						TriLogger.Log("key:" + command.localNpcId + "," + player.userinfo.uilane + "," + command.skill.masterSkillId);
						if (player.userinfo.uilane == eUILANE.CENTER && pushCommandDecided.Position == Damage.eSKILL_POSITION.NORMAL)
						{
							CommandInput.DecidedNormalAttackSkill(new PlayerSkill(command.skill.masterSkillId, command.skill.masterItemId, command.skill.itemLevel, command.skill.evolutionStage, command.skill.skillLevel ));
						}
						else
						{
							CommandInput.ReserveButton(player.userinfo.uilane, new PlayerSkill(command.skill.masterSkillId, command.skill.masterItemId, command.skill.itemLevel, command.skill.evolutionStage, command.skill.skillLevel ));
							CommandInput.DecidedButton(player.userinfo.uilane);
						}
						player.characters[command.localNpcId].m_NowSkill = new PlayerSkill(command.skill.masterSkillId, command.skill.masterItemId, command.skill.itemLevel, command.skill.evolutionStage, command.skill.skillLevel);
					}
					m_CurrentTurnInfo.DecidedCommands = new Dictionary<byte, ProtocolSkill>();
					foreach (var skill in pushCommandDecided.commands.characterSkills)
					{
						m_CurrentTurnInfo.DecidedCommands.Add(skill.localNpcId, skill.skill);
					}
					m_CurrentTurnInfo.PhaseTransition = ePHASE_TRANSITION.COMMAND_TO_CUTIN;
					break;
				// Closes the skill display for the lane that shuffled.
				case 164:
					if (m_IsPushGameEndReceive)
						break;
					if (m_stageState >= eSTAGESTATE.CRITICAL_ERROR) break;

					ProtocolPushShuffle pushShuffle = new ProtocolPushShuffle(data);
					CommandInput.CloseSkill(GetPlayerFromLane((eLANETYPE)pushShuffle.lane).userinfo.uilane);
					break;
			}
		}
		/// <summary>
		/// Returns without change if the user info, the notifications or the id list is null; each
		/// id is cast to ushort before it is added.
		/// </summary>
		private void AddMissionClearedIds( Notifications notifications )
		{
			if( G.UserInfo == null )
				return;
			if( notifications == null )
				return;
			if( notifications.ClearedMasterMissionIds == null )
				return;
			foreach (var ClearedMissionId in notifications.ClearedMasterMissionIds)
			{
				G.UserInfo.CleardMissionIds.Add( (ushort)ClearedMissionId );//ミッション完了
			}
		}

		#endregion
		#region functions and conditions
		/// <summary>
		/// This class never ends the game through this check; the end of battle comes from the
		/// battle-end push flag instead.
		/// </summary>
		protected override bool JudgeGameEnd()
		{
			return false;
		}
		/// <summary>
		/// Hides the in-battle layout and the local HP gauges and shows the boss-wait panel;
		/// OnLateUpdateEvent reverses this when a turn starts.
		/// </summary>
		protected override void SetWaiting()
		{
			BattleHeader.PlayTween(BattleHeaderComponent.eAnimationType.CLOSE);//開いてる時が問題
			m_uiManager.setActive(m_uiids[eUIID.PNL_NONELAYOUT],false);
			PlayerHpBuffGauge.SetActive(GetMyPlayerController().characters.Keys.ToList(),false);
			m_uiManager.setActive (G.g_stageTask.m_uiids [eUIID.PNL_BOSSWAIT], true);
		}
		/// <summary>
		/// First entry, meaning first turn with first-ready not yet sent, plays the spawn direction
		/// chain. A resumed or rejoined entry applies the join info at once, in the same order as
		/// the wipe-close step, then fades in and continues directly.
		/// </summary>
		protected override void StartPlaying()
		{
			if (G.g_stageTask.m_CurrentTurnInfo.m_IsFirstTurn && !G.g_stageTask.m_CurrentTurnInfo.m_IsSendFirstReady)
			{
				G.dataloadManager.StartCoroutine (BossSpawnDirection (OnEndDirection));
			}
			else
			{
				//重要	JoinRoomでもらった情報から現在の戦況へ合わせる処置
				ForceUpdateEnemyStatus(m_JoinRoomInfo.m_EnemyInfo);
				InitializePlayerParameter();
				UpdateNextTurnReady();
				//ターゲット更新
				foreach (var target in m_JoinRoomInfo.m_Targets)
				{
					if (m_players.ContainsKey(target.Key))
					{
						m_players[target.Key].m_target = target.Value;
					}
				}
				CameraChange(eCAMERAINDEX.DEFAULT);
				LoadTaskManager.FadeIn();
				StartPlayingSpawnLater();
			}
		}
		/// <summary>
		/// Sends first-ready at most once, guarded by m_IsSendFirstReady, and waits for the
		/// first-turn push. Otherwise it shows the waiting UI and waits for the next-turn push.
		/// </summary>
		private void StartPlayingSpawnLater()
		{
			if (G.g_stageTask.m_CurrentTurnInfo.m_IsFirstTurn && !G.g_stageTask.m_CurrentTurnInfo.m_IsSendFirstReady)
			{
				ProtocolSendFirstReady firstReady = new ProtocolSendFirstReady();
				m_pear.Send(firstReady);
				G.g_stageTask.m_CurrentTurnInfo.m_IsSendFirstReady = true;
				m_stageState = eSTAGESTATE.WAITING_PUSH_FIRSTTURN;
				SendDebugString("State:WaitingPushFirstTurn");
			}
			else
			{
				SetWaiting();
				m_stageState = eSTAGESTATE.WAITING_FOR_NEXT_TURN;//待機描画→ターン進行OK
				SendDebugString("State:WaitinfForNextTurn");
			}
		}
		/// <summary>
		/// Copies m_NextTurnInfo into CurrentTurnInfo and resets each per-turn flag, button state
		/// and collection. Tier change means the tier id differs. Camera group change needs a new
		/// camera id that is nonzero and different from the old one: 3 then 4 gives true, 3 then 0
		/// gives false. Shuffle reload counts down by one per turn until 0. The random generator is
		/// seeded with the current millisecond, 0 to 999. Every player lane needs an entry in
		/// m_NextUserInfos.
		/// </summary>
		public override void UpdateNextTurnInfo()
		{
			ushort cameragroup = G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.tier_camera_id;
			G.g_stageTask.m_CurrentTurnInfo.m_Random = new MersenneTwister(System.DateTime.Now.Millisecond);
			G.g_stageTask.m_CurrentTurnInfo.m_CurrentTurn = m_NextTurnInfo.m_NextTurn;
			if (G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierID != m_NextTurnInfo.m_NextTierID)
				G.g_stageTask.m_CurrentTurnInfo.m_IsTierChange = true;
			else
				G.g_stageTask.m_CurrentTurnInfo.m_IsTierChange = false;
			G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierID = m_NextTurnInfo.m_NextTierID;
			G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable = new Tier(m_tierTableParamHolder, G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierID);
			ushort newcameragroup = G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.tier_camera_id;
			G.g_stageTask.m_CurrentTurnInfo.m_IsCameraGroupChange = ((newcameragroup != 0) && (newcameragroup != cameragroup));
			G.g_stageTask.m_CurrentTurnInfo.m_CurrentBossLane = m_NextTurnInfo.m_EnemyInfo.m_lane;
			G.g_stageTask.m_CurrentTurnInfo.m_CurrentChargeTurn = m_NextTurnInfo.m_ChargeTurn;
			G.g_stageTask.m_CurrentTurnInfo.m_CurrentSkillCost = m_NextTurnInfo.m_NextSkillCost;
			// Reads the faint flag from the turn-end push before it is cleared a few lines below;
			// swapping these lines would always store false.
			G.g_stageTask.m_CurrentTurnInfo.m_IsFaintField = G.g_stageTask.m_CurrentTurnInfo.m_IsFaintOccurred;
			// Faint recovery is true when the boss is fainted now and the next turn reports no
			// faint, so it must be computed before the boss state is updated.
			G.g_stageTask.m_CurrentTurnInfo.m_IsFaintRecover = (m_units[m_mainTarget].IsFaint() && !m_NextTurnInfo.m_EnemyInfo.m_isFaint);
			G.g_stageTask.m_CurrentTurnInfo.CurrentPlayerDamageNums = new Dictionary<byte, int>();
			G.g_stageTask.m_CurrentTurnInfo.m_FaintScene = 0;
			G.g_stageTask.m_CurrentTurnInfo.m_IsFaintOccurred = false;
			G.g_stageTask.m_CurrentTurnInfo.m_IsFaintChanceAfterUserAttack = false;
			G.g_stageTask.m_CurrentTurnInfo.m_IsFaintChanceAfterEnemyDot = false;
			G.g_stageTask.m_CurrentTurnInfo.m_IsPushNextTurnReceive = false;
			G.g_stageTask.m_CurrentTurnInfo.m_IsPushRevivalStartReceive = false;
			G.g_stageTask.m_CurrentTurnInfo.m_IsResponseRevivalReceive = false;
			G.g_stageTask.m_CurrentTurnInfo.m_IsPushRevivalReceive = false;
			G.g_stageTask.m_CurrentTurnInfo.m_IsPushTurnEndReceive = false;
			G.g_stageTask.m_CurrentTurnInfo.m_IsPushTurnStartReceive = false;
			G.g_stageTask.m_CurrentTurnInfo.m_TargetButtonState = eTARGETBUTTONSTATE.NONE;
			G.g_stageTask.m_CurrentTurnInfo.m_SkillButtonState = eSKILLBUTTONSTATE.NONE;
			G.g_stageTask.m_CurrentTurnInfo.m_IsFirstTurn = false;
			G.g_stageTask.m_CurrentTurnInfo.PhaseTransition = ePHASE_TRANSITION.NONE;
			G.g_stageTask.m_CurrentTurnInfo.DecidedCommands = new Dictionary<byte, ProtocolSkill>();
			if (G.g_stageTask.m_CurrentTurnInfo.ShuffleReloadTurn > 0)
			{
				G.g_stageTask.m_CurrentTurnInfo.ShuffleReloadTurn--;
			}
			G.g_stageTask.m_CurrentTurnInfo.CurrentBets = new Dictionary<eLANETYPE, List<eLANETYPE>>();
			//ガード系キャラクター判定
			G.g_stageTask.m_CurrentTurnInfo.GuardCharacters = new GuardCharacter();
			// Uses the boss lane assigned above, so it has to follow that assignment.
			m_CurrentTurnInfo.GuardCharacters.UpdateTurnInfo(m_CurrentTurnInfo.IsExecChargeSkill, m_CurrentTurnInfo.m_CurrentBossLane);

			foreach (var player in m_players.Values)
			{
				player.setTarget(m_NextTurnInfo.m_NextUserInfos[player.userinfo.lane].Target);
				// NPCのUI切れのために無理やり反映
				if (m_NextTurnInfo.m_NextUserInfos[player.userinfo.lane].UserName != player.userinfo.username)
				{
					player.userinfo.username = m_NextTurnInfo.m_NextUserInfos[player.userinfo.lane].UserName;
					m_pnameobjs[player.userinfo.lane].SetUserName(player.userinfo.username);
				}
				player.NowCost = m_NextTurnInfo.m_NextUserInfos[player.userinfo.lane].Cost;
				player.userinfo.isNpc = m_NextTurnInfo.m_NextUserInfos[player.userinfo.lane].IsNpc;
			}
		}
		/// <summary>
		/// Refreshes every unit's mask, dead or alive. For living units the boss (id 100) takes the
		/// tier's idle motion. A guarding unit leaves its guard pose and skips Fighting this turn.
		/// Otherwise units with ids under 10 whose HP ratio is 0.2 or less get the TIRED idle.
		/// While a charge is under way, the gaze marker and gaze lanes show where it will land.
		/// </summary>
		public override void UpdateNextTurnReady()
		{
			//キャラクター準備
			foreach (var character in m_units.Values)
			{
				ViewLoadUtils.ChangeMask( character.UnitObject, character.CheckMask( true ) );
				if( character.IsDead() )
				{
					continue;
				}
				else
				{
					//HP減によるモーションスキル:ボスの疲労度
					if( character.LocalNpcID == 100 )//ボスのみ
					{
						character.SetIdleMotion( (LANRIVEX.Units.eUNITMOTION)G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.idle_animation_id );
					}
					//ガード状態の回復
					if( character.IsGuardPose() )
					{
						character.GuardOut();
					}
					else
					{
						//プレイヤーで残りHPが20%以下の場合
						if( character.LocalNpcID < 10 )
						{
							if( character.Param.LeftHpRatio() <= 0.2f )
							{
								character.SetIdleMotion( LANRIVEX.Units.eUNITMOTION.TIRED );//モーション再生
							}
						}

						character.Fighting();
					}
				}
			}
			//次のターンが見えている障壁チャージ演出
			if (G.g_stageTask.m_CurrentTurnInfo.m_IsCharging)
			{
				// The marker goes on the charge region only if a charge skill is set, the region
				// unit exists and the region is not marked hidden; otherwise the marker is turned
				// off.
				if (G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.charge_skill_id != 0 && m_units.ContainsKey(G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.charge_skill_region_id)
				    && G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.charge_skill_region_hide == 0)
				{
					m_enemies.SetGazeMarkerTarget(m_units[G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable.charge_skill_region_id]);
					m_enemies.SetActiveGazeMarker(true);
				}
				else
				{
					m_enemies.SetActiveGazeMarker(false);
				}
				Tables.Skill skill = new Tables.Skill(G.g_stageTask.m_CurrentTurnInfo.m_ChargingSkill);
				// A first effect targeting ENEMY_RAID lights the boss lane; any other target type
				// lights each lane listed in the turn's guard charge lanes.
				if (skill.effect_param[0].target_type == Tables.eTARGETTYPE.ENEMY_RAID)//全体遠距離
				{
					G.g_stageTask.ShowGazeLane(eLANETYPE.BOSS);
				}
				else
				{
					//単体or全体近距離
					foreach (var lane in G.g_stageTask.m_CurrentTurnInfo.GuardCharacters.chargeLanes)
					{
						G.g_stageTask.ShowGazeLane(lane);
					}
				}
			}
		}
		#endregion
		#region forceupdate
		/// <summary>
		/// For each part in the report, the unit is looked up by id, and a missing id throws before
		/// the null check. A part reported at 0 HP or below that is still alive starts dying,
		/// breaks if it is a spare region, and adds its drop count once. Example: total 2 plus a
		/// part's 1 gives 3, and the part's count goes to 0. Otherwise HP is overwritten. Max HP,
		/// weakness and buffs are then applied.
		/// </summary>
		private void ForceUpdateEnemyHpBuff(EnemyInfo enemies)
		{
			foreach (var part in enemies.m_parts.Values)
			{
				UnitModel parts = m_units[part.m_id];
				if (parts == null)
				{
					continue;
				}
				TriLogger.Log("now: " + parts.Param.Hp + "," + parts.Param.Attributes.max_hp + "," + parts.Param.NowWeakStat);
				if( part.m_hp <= 0 && parts.IsDead() == false )
				{
					parts.Dying();
					if( parts.Param.NpcType == eNPCTYPE.REGION_SPARE )
					{
						//爆発する奴
						parts.RegionBreak( false );
					}
					//弱点部位破壊
					if( parts.Param.DropNum > 0 )
					{
						G.g_stageTask.m_dropNum += parts.Param.DropNum;
						G.g_stageTask.m_regionBreakDropController.UpdateDropNum(G.g_stageTask.m_dropNum);
						G.g_stageTask.BattleHeader.UpdateDropNum(G.g_stageTask.m_dropNum);
						//重複実行防止を兼ねている
						parts.Param.DropNum = 0;
					}
				}
				else
				{
					parts.Param.Hp = part.m_hp;
				}
				parts.Param.Attributes.max_hp = part.m_maxhp;
				parts.Param.NowWeakStat = part.m_weaknessStat;
				TriLogger.Log("now: " + parts.Param.Hp + "," + parts.Param.Attributes.max_hp + "," + parts.Param.NowWeakStat);
				parts.CheckBuff(part.m_buffs);
				parts.CheckDeBuff(part.m_debuffs);
			}
		}
		/// <summary>
		/// Does nothing once the boss is dead. Otherwise it copies faint turns and tiredness, moves
		/// every enemy unit to the reported lane and turns the enemy root to face it. It starts the
		/// faint effect and color, or undoes them on recovery, then refreshes the HP gauge and the
		/// tier.
		/// </summary>
		private void ForceUpdateEnemyState(EnemyInfo enemies)
		{
			if (m_units[m_mainTarget].IsDead() == false)
			{
				m_units[m_mainTarget].Param.NowFaintTurn = enemies.m_faintRemainingTurn;
				m_units[m_mainTarget].Param.NowTiredness = enemies.m_tiredness;
				TriLogger.Log("faint:" + m_units[m_mainTarget].Param.NowFaintTurn);
				TriLogger.Log("tired:" + m_units[m_mainTarget].Param.NowTiredness);
				G.g_stageTask.m_enemies.InstantUpdateBossTired(m_units[m_mainTarget].Param.LeftTiredRatio());
				//ボス及び中ボスのレーン移動
				foreach (var enemy in m_enemyUnits)
				{
					enemy.Lane = enemies.m_lane;
				}
				m_objs[eGOBJID.ENEMY_GROUP_ROOT].transform.eulerAngles = getEnemyIdleAngles(enemies.m_lane);
				if (enemies.m_isFaint)
				{
					// The effect id is stored under the main target, so the faint effect and its
					// direction start only once however many reports say faint.
					if (!m_faintEffectID.ContainsKey(m_mainTarget))
					{
						m_faintEffectID.Add(m_mainTarget, m_effectManager.AddEffect(new EffectArgs(4145, m_units[m_mainTarget], UnityEngine.Vector3.zero)));
						m_enemies.PlayFaintDirection();
					}
					m_fieldModel.SetTargetColor(eBGCOLOR.FAINT);
				}
				// Recovery is detected by the boss being fainted locally while the report says not
				// fainted; the effect is removed and the effect table cleared.
				if (m_units[m_mainTarget].IsFaint() && !enemies.m_isFaint)
				{
					TriLogger.Log("faint recover!!!!!");
					m_units[m_mainTarget].Fighting();
					if (m_faintEffectID.ContainsKey(m_mainTarget))
						m_effectManager.RemoveEffect(m_faintEffectID[m_mainTarget]);
					G.g_stageTask.m_faintEffectID.Clear();
					G.g_stageTask.m_enemies.FaintRecover(m_units[m_mainTarget].Param.LeftTiredRatio());
				}
				m_enemies.UpdateHp(m_mainTarget, m_units[m_mainTarget].Param.LeftHpRatio(), false, false, false);

				m_units[m_mainTarget].TierChange();
			}
		}
		/// <summary>
		/// HP and buffs go first so a boss killed by this report is already dying when the state
		/// update checks IsDead and skips itself.
		/// </summary>
		private void ForceUpdateEnemyStatus(EnemyInfo enemies)
		{
			TriLogger.Log("ForceUpdate Enemy");
			ForceUpdateEnemyHpBuff(enemies);
			ForceUpdateEnemyState(enemies);
		}
		/// <summary>
		/// Applies the next-turn party report to each character. Max HP is set when it differs. A
		/// character at 0 HP or below that is still alive starts dying, a dead one with HP above 0
		/// is reborn with that HP, and any other character just takes the HP. Buffs follow. Every
		/// lane and id in the report must exist locally.
		/// </summary>
		private void ForceUpdatePlayerHpBuff()
		{
			TriLogger.Log("ForceUpdate Player:Hp/Buff");
			foreach (var player in m_NextTurnInfo.m_PartyInfo.m_party)
			{
				foreach (var character in player.Value)
				{
					TriLogger.Log("now maxhp:" + m_players[player.Key].characters[character.m_id].Param.Attributes.max_hp);
					if (m_players[player.Key].characters[character.m_id].Param.Attributes.max_hp != character.m_maxhp)
					{
						m_players[player.Key].characters[character.m_id].Param.Attributes.max_hp = character.m_maxhp;
					}
					TriLogger.Log("after maxhp:" + m_players[player.Key].characters[character.m_id].Param.Attributes.max_hp);
					TriLogger.Log("now hp: " + m_players[player.Key].characters[character.m_id].Param.Hp);
					//毒などで殺しちゃった場合
					if (character.m_hp <= 0 && m_players[player.Key].characters[character.m_id].IsDead() == false)
					{
						m_players[player.Key].characters[character.m_id].Dying();
					}
					//蘇生
					else if (m_players[player.Key].characters[character.m_id].IsDead() && character.m_hp > 0)
					{
						m_players[player.Key].characters[character.m_id].Rebirth( character.m_hp , character.m_maxhp );
					}
					else
					{
						m_players[player.Key].characters[character.m_id].Param.Hp = character.m_hp;
					}
					TriLogger.Log("after hp: " + m_players[player.Key].characters[character.m_id].Param.Hp);
					m_players[player.Key].characters[character.m_id].CheckBuff(character.m_buffs);
					m_players[player.Key].characters[character.m_id].CheckDeBuff(character.m_debuffs);
				}
			}
		}
		/// <summary>
		/// Loads the local player's usable skills for the next turn, then refreshes command
		/// buttons, HP gauges and battle status.
		/// </summary>
		private void ForceUpdatePlayerState()
		{
			TriLogger.Log("ForceUpdate Player:State");
			//次のターンで使用可能なスキルid設定
			m_players [m_myLane].setSkills (m_NextTurnInfo.m_NextCommandInfo);
			//UI更新	
			CommandInput.UpdateButton(m_players[m_myLane]);
			PlayerHpBuffGauge.UpdatePlayerStatus( m_players );
			BattleHeader.BattleStatus.UpdateBattleStatus(GetPlayersController());
		}
		/// <summary>
		/// State and HP/buff updates are split so they can be applied at different moments; both
		/// read m_NextTurnInfo, which only the next-turn push sets.
		/// </summary>
		public override void ForceUpdateNextTurnParameter()
		{
			ForceUpdateEnemyState(m_NextTurnInfo.m_EnemyInfo);
			ForceUpdatePlayerState();
		}
		public override void ForceUpdateHpBuff()
		{
			ForceUpdateEnemyHpBuff(m_NextTurnInfo.m_EnemyInfo);
			ForceUpdatePlayerHpBuff();
		}
		/// <summary>
		/// Starts the dying state for any character at 0 HP or below, then refreshes gauges and
		/// battle status.
		/// </summary>
		private void InitializePlayerParameter()
		{
			TriLogger.Log("InitializePlayerParameter");
			//残りHPによるダイイング状態
			foreach (var player in m_players.Values)
			{
				foreach (var character in player.characters.Values)
				{
					if (character.Param.Hp <= 0)
					{
						character.Dying();
					}
				}
			}
			PlayerHpBuffGauge.UpdatePlayerStatus( m_players );
			BattleHeader.BattleStatus.UpdateBattleStatus(GetPlayersController());
		}
		/// <summary>
		/// Routes the peer's received protocols to DelivaryProtocol, which must be in place before
		/// connecting, and starts the stage BGM.
		/// </summary>
		protected override void OnAddEvent()
		{
			// プロトコルを受け取った時のイベントを設定しておく
			m_pear.OnRecvProtocol = DelivaryProtocol;
			G.audioManager.PlayBGM(m_stage.boss_bgm, 1.0f);
		}
		/// <summary>
		/// Starting point of both state machines: waiting to load, and loading begins with the data
		/// files.
		/// </summary>
		protected override void OnInitializeEvent()
		{
			m_stageState = eSTAGESTATE.WAITING_FOR_LOAD;
			m_loadState = eSTAGELOADSTATE.WAITING_LOAD_DATA;
		}
		#endregion
		#region system re:Battle
		/// <summary>
		/// Accepts revival for the current turn, plays the panel's closing tween and waits for the
		/// server's answer.
		/// </summary>
		private void OnPushRevivalYes()
		{
			ProtocolRequestRevival req = new ProtocolRequestRevival();
			req.turn = G.g_stageTask.m_CurrentTurnInfo.m_CurrentTurn;
			req.isRevived = true;
			m_pear.Send(req);
			m_uiManager.getGameObject(m_ui_continue).GetComponent<Art_GameObjectList>().FindByName("tween1").GetComponent<Art_UIPlayTweens>().Play();
			m_stageState = eSTAGESTATE.WAITING_FOR_MY_REVIVAL_REQUEST;
		}
		/// <summary>
		/// Declines revival. It is also the path for having no stones and for running out of time.
		/// The closing tween plays only when a continue panel is open.
		/// </summary>
		private void OnPushRevivalNo()
		{
			ProtocolRequestRevival req = new ProtocolRequestRevival();
			req.turn = G.g_stageTask.m_CurrentTurnInfo.m_CurrentTurn;
			req.isRevived = false;
			m_pear.Send(req);
			if (m_ui_continue != 0)
			{
				m_uiManager.getGameObject(m_ui_continue).GetComponent<Art_GameObjectList>().FindByName("tween1").GetComponent<Art_UIPlayTweens>().Play();
			}
			m_stageState = eSTAGESTATE.WAITING_FOR_MY_REVIVAL_REQUEST;
		}
		/// <summary>
		/// A win marks the boss dead and waits for the result. A loss resets the field color, shows
		/// the loss result, and sets direction LOSE, which OnLateDirection holds until m_isPushEnd.
		/// </summary>
		protected override void GotoResult()
		{
			if (m_stageResult == eSTAGERESULT.WIN)
			{
				m_units[m_mainTarget].State = eUNITSTATE.DEAD;//GoodJob→Resultで削除
				m_directionState = eDIRECTIONSTATE.NONE;
				m_stageState = eSTAGESTATE.WAITING_FOR_RESULT;
			}
			else
			{
				m_fieldModel.ResetColor();//UI描画の前に行うので注意
				ShowLoseResult();
				m_stageState = eSTAGESTATE.NONE;//敗北後の画面フリーズバグ予防
				m_directionState = eDIRECTIONSTATE.LOSE;//敗北後の画面フリーズバグ予防
			}
		}
		/// <summary>
		/// Ticks the peer while connected, then acts on the stage state.
		/// </summary>
		protected override void OnLateUpdateEvent()
		{
			if (m_pear.IsConnected)
			{
				m_pear.tick();
			}
			switch (m_stageState)
			{
				// Waits for the first-turn push, then shows the battle UI, starts a new boss phase
				// controller and begins play.
				case eSTAGESTATE.WAITING_PUSH_FIRSTTURN:
					m_raidBattleChat.LateUpdate();
					if (G.g_stageTask.m_CurrentTurnInfo.m_IsPushFirstTurnStartReceive)
					{
						SendDebugString("State:Playing FirstTurn!!");
						m_uiManager.setActive(m_uiids[eUIID.PNL_NONELAYOUT], true);
						PlayerHpBuffGauge.SetActive(GetMyPlayerController().characters.Keys.ToList(), true);
						m_uiManager.setActive(G.g_stageTask.m_uiids[eUIID.PNL_BOSSWAIT], false);
						m_battle = new PhaseController(ePHASETYPE.BOSS);
						m_stageState = eSTAGESTATE.PLAYING;
					}
					break;
				// A battle-end push shows a message whose close leads to GotoResult. Otherwise, on
				// the next-turn push a new phase controller starts with the RaidUpdateNextTurnInfo
				// phase skipped, and the header shows the current turn minus one, e.g. 4 during
				// turn 5.
				case eSTAGESTATE.WAITING_FOR_NEXT_TURN:
					m_raidBattleChat.LateUpdate();
					if (m_IsPushGameEndReceive)
					{
						m_uiManager.setActive(G.g_stageTask.m_uiids[eUIID.PNL_BOSSWAIT], false);
						G.ShowSystemMessage(LANRIVEX.Tables.String.ConvertString( 330686 ) , GotoResult);
						m_stageState = eSTAGESTATE.WAITING_FOR_REJOIN_WAIT_FOR_RESULT_DIALOG;
						break;
					}
					if (G.g_stageTask.m_CurrentTurnInfo.m_IsPushNextTurnReceive)
					{
						SendDebugString("State:Playing NextTurn" + G.g_stageTask.m_CurrentTurnInfo.m_CurrentTurn + " Start!!");
						m_uiManager.setActive(m_uiids[eUIID.PNL_NONELAYOUT], true);
						PlayerHpBuffGauge.SetActive(GetMyPlayerController().characters.Keys.ToList(), true);
						m_uiManager.setActive(G.g_stageTask.m_uiids[eUIID.PNL_BOSSWAIT], false);
						m_battle = new PhaseController(ePHASETYPE.BOSS);
						m_battle.Skip(typeof(LANRIVEX.Phase.RaidUpdateNextTurnInfo));
						m_stageState = eSTAGESTATE.PLAYING;
						BattleHeader.UpdateNowTurn( (byte)(m_CurrentTurnInfo.m_CurrentTurn - 1) );
						BattleHeader.PlayTween(BattleHeaderComponent.eAnimationType.OPEN);
						m_enemies.EndCommandInput();
						CommandInput.EndCommandInput();
					}
					break;
				case eSTAGESTATE.PLAYING:
					m_raidBattleChat.LateUpdate();
					break;
				// With no stones the offer is declined at once. Otherwise the continue panel opens
				// with a 10-second timer, full slider and stone count, its two buttons wired to
				// accept and decline, and the countdown state begins.
				case eSTAGESTATE.WAITING_FOR_MY_REVIVAL_START:
					m_raidBattleChat.LateUpdate();
					if (G.UserInfo.stone.GetTotalStone() <= 0)
					{
						OnPushRevivalNo();
						break;
					}
					m_ui_continue = m_uiManager.addPanel("UI/Battle/Component/pre_Pnl_Gameover");
					if (m_ui_continue == 0)
					{
						m_stageState = eSTAGESTATE.WAITING_FOR_MY_REVIVAL;//自分の選択
					}
					m_uiManager.getGameObject(m_ui_continue).GetComponent<Art_GameObjectList>().FindByName("text0").GetComponent<UILabel>().text = "10";
					m_uiManager.getGameObject(m_ui_continue).GetComponent<Art_GameObjectList>().FindByName("node1").GetComponent<UISlider>().value = 1.0f;
					m_uiManager.getGameObject(m_ui_continue).GetComponent<Art_GameObjectList>().FindByName("text1").GetComponent<UILabel>().text = G.UserInfo.stone.GetTotalStone().ToString();

					//中断用文言を無理やりここだけに使用しています。
					m_uiManager.getGameObject(m_ui_continue).GetComponent<Art_GameObjectList>().FindByName("text3").GetComponent<UILabel>().text = LANRIVEX.Tables.String.ConvertString(394177);
					#region button and tween
					EventDelegate.Add(m_uiManager.getGameObject(m_ui_continue).GetComponent<Art_GameObjectList>().FindByName("button0").GetComponent<UIButton>().onClick, OnPushRevivalYes);
					EventDelegate.Add(m_uiManager.getGameObject(m_ui_continue).GetComponent<Art_GameObjectList>().FindByName("button1").GetComponent<UIButton>().onClick, OnPushRevivalNo);
					m_uiManager.getGameObject(m_ui_continue).GetComponent<Art_GameObjectList>().FindByName("tween0").GetComponent<Art_UIPlayTweens>().Play();
					#endregion
					m_waitTime = 10;
					m_stageState = eSTAGESTATE.WAITING_FOR_MY_REVIVAL;//自分の選択
					break;
				// The slider shows the remaining time over 10 and the label the rounded-up
				// seconds: at 7.3 s the slider is 0.73 and the label reads 8. The label is
				// rewritten only when the text changes. At zero both show empty and the offer is
				// declined.
				case eSTAGESTATE.WAITING_FOR_MY_REVIVAL:
					m_waitTime -= UnityEngine.Time.deltaTime;
					if (m_waitTime <= 0.0f)
					{
						m_uiManager.getGameObject(m_ui_continue).GetComponent<Art_GameObjectList>().FindByName("node1").GetComponent<UISlider>().value = 0.0f;
						m_uiManager.getGameObject(m_ui_continue).GetComponent<Art_GameObjectList>().FindByName("text0").GetComponent<UILabel>().text = "0";
						OnPushRevivalNo();
						break;
					}
					m_uiManager.getGameObject(m_ui_continue).GetComponent<Art_GameObjectList>().FindByName("node1").GetComponent<UISlider>().value = m_waitTime / 10.0f;
					string strTimer = UnityEngine.Mathf.CeilToInt(m_waitTime).ToString();
					if (strTimer != m_uiManager.getGameObject(m_ui_continue).GetComponent<Art_GameObjectList>().FindByName("text0").GetComponent<UILabel>().text)
					{
						m_uiManager.getGameObject(m_ui_continue).GetComponent<Art_GameObjectList>().FindByName("text0").GetComponent<UILabel>().text = strTimer;
					}
					break;
				// Moves to PLAYING once the revival response flag is set.
				case eSTAGESTATE.WAITING_FOR_MY_REVIVAL_RESPONSE:
					if (G.g_stageTask.m_CurrentTurnInfo.m_IsResponseRevivalReceive)
					{
						m_stageState = eSTAGESTATE.PLAYING;
					}
					// The continue panel is removed, and its id forgotten, so that a later fall with
					// no stones (no panel opened) does not reach for the removed one.
					m_uiManager.remove(m_ui_continue);
					m_ui_continue = 0;
					break;
				// Shows the waiting UI once, then waits for the next-turn push.
				case eSTAGESTATE.WAITING_FOR_OTHER_REVIVAL_START:
					m_uiManager.setActive(m_uiids[eUIID.PNL_NONELAYOUT], false);
					PlayerHpBuffGauge.SetActive(GetMyPlayerController().characters.Keys.ToList(), false);
					m_uiManager.setActive(G.g_stageTask.m_uiids[eUIID.PNL_BOSSWAIT], true);
					m_stageState = eSTAGESTATE.WAITING_FOR_OTHER_REVIVAL_PUSH;
					break;
				// When the next-turn push arrives, the battle UI returns and play resumes.
				case eSTAGESTATE.WAITING_FOR_OTHER_REVIVAL_PUSH:
					if (G.g_stageTask.m_CurrentTurnInfo.m_IsPushNextTurnReceive)
					{
						m_uiManager.setActive(m_uiids[eUIID.PNL_NONELAYOUT], true);
						PlayerHpBuffGauge.SetActive(GetMyPlayerController().characters.Keys.ToList(), true);
						m_uiManager.setActive(G.g_stageTask.m_uiids[eUIID.PNL_BOSSWAIT], false);
						m_stageState = eSTAGESTATE.PLAYING;
					}
					break;
				// Without rejoin info, the retire API is called and the player is sent to the
				// lobby. The return inside the first loop leaves this method for the frame, so the
				// rebuild waits until every rejoin character is in game. A lane whose friend code
				// is unchanged keeps its existing characters and deletes the new ones. A changed
				// lane has its old characters removed from m_units and the new player and
				// characters put in their place.
				case eSTAGESTATE.WAITING_FOR_REJOIN_LOAD:
					if (m_RejoinInfo == null)
					{
						var api = new ApiForceRetire();
						api.Initialize(ApiErrorConfig.eSCREENID.UNSUPPORTED, null, null);
						WebRequestManager.WebRequest(api);
						TriLogger.LogE( "----- Not RejoinInfo:" + G.UserInfo.FriendCode );
						G.ShowSystemMessage(LANRIVEX.Tables.String.ConvertString(3), GotoLobby);
						break;
					}
					//回復時にプレイヤー情報を再ロード
					foreach (var player in m_RejoinInfo.m_Players)
					{
						foreach (var character in player.characters.Values)
						{
							if( character.IsInGame() == false ) return;
						}
					}
					foreach (var player in m_RejoinInfo.m_Players)
					{
						if (m_players[player.userinfo.lane].userinfo.friendcode == player.userinfo.friendcode)
						{
							foreach (var character in player.characters.Values)
							{
								//オブジェクト削除
								character.Delete();
							}
						}
						else
						{
							foreach (var character in m_players [player.userinfo.lane].characters.Values)
							{
								//オブジェクト削除
								TriLogger.Log("Remove Player: " + character.LocalNpcID);
								character.Delete();
								m_units.Remove (character.LocalNpcID);
							}
							TriLogger.Log("Remove Player lane: " + player.userinfo.lane);
							m_players.Remove (player.userinfo.lane);
							player.initModel();
							foreach (var character in player.characters.Values)
							{
								character.Fighting ();
								m_units.Add( character.LocalNpcID , character );
								TriLogger.Log ("Add Player: " + character.LocalNpcID);
							}
							m_players.Add (player.userinfo.lane, player);
							// If the new player is the local one, m_myLane changes before this
							// lane's UI lane is set from it.
							if (player.userinfo.isMine)
							{
								m_myLane = player.userinfo.lane;
							}
							player.InitializeUILane(m_myLane);

							PlayerHpBuffGauge.ReplaceStatus(player);
							BattleHeader.BattleStatus.UpdatePlayerStatus(player);
							m_pnameobjs[player.userinfo.lane].SetUserName(player.userinfo.username);
						}
					}
					m_stageState = eSTAGESTATE.WAITING_FOR_NEXT_TURN;	//Rejoin→Retry
					break;
				case eSTAGESTATE.WAITING_FOR_RESULT:
					m_raidBattleChat.LateUpdate();
					break;
				case eSTAGESTATE.WAITING_FOR_RELEASE:
					m_raidBattleChat.LateUpdate();
					break;
			}
		}
		/// <summary>
		/// Ticks the peer and keeps chat running during the death and win directions. A loss waits
		/// until m_isPushEnd is set by GotoLobby or a give-up, then goes to the result.
		/// </summary>
		protected override void OnLateDirection()
		{
			if (m_pear.IsConnected)
			{
				m_pear.tick();
			}
			switch (m_directionState)
			{
				case eDIRECTIONSTATE.BOSS_DEAD:
				case eDIRECTIONSTATE.WIN:
				case eDIRECTIONSTATE.GOOD_JOB:
					m_raidBattleChat.LateUpdate();
					break;
				case eDIRECTIONSTATE.LOSE:
					m_raidBattleChat.LateUpdate();
					if (m_isPushEnd)
					{
						m_directionState = eDIRECTIONSTATE.NONE;
						m_stageState = eSTAGESTATE.WAITING_FOR_RESULT;
					}
					break;
			}
		}
		/// <summary>
		/// Closes the room connection when the task is released.
		/// </summary>
		protected override void OnReleaseEvent()
		{
			//ネットワーク情報閉じる
			if (m_pear.IsConnected)
			{
				m_pear.Disconnect();
			}
		}
		#endregion
		#region c_actions to server
		/// <summary>
		/// Ignores messages until loading completes. Message 10002 sends a chat line to the room.
		/// Message 10003 shows a received line in the battle chat on the sender's UI lane and
		/// reposts it to the chat task as 10012, with the sender leader's hair and face ids.
		/// </summary>
		protected override object HandleMessageEvent(Message message)
		{
			if (m_loadState != eSTAGELOADSTATE.LOAD_COMPLETE)
				return null;
			switch (message.ID)
			{
				//チャットのメッセージ送信要求
				case 10002:
				{
					ProtocolSendChat sendchat = new ProtocolSendChat();
					sendchat.message = (string)message.param;
					m_pear.Send(sendchat);
					return true;
				}
				//チャットのメッセージ受信処理
				case 10003:
				{
					ReceiveChatMessageArgument r = (ReceiveChatMessageArgument)message.param;
					// The lane index throws if the chat came from a lane with no player.
					PlayerController player = m_players[(eLANETYPE)r.lane];

					m_raidBattleChat.RecieveBattleChat( player.userinfo.uilane, r.message );

					//メインのチャット用
					BattleChatMessageArgument arg = new BattleChatMessageArgument();
					PlayerModel character = player.GetCharacterForClass(player.userinfo.leader);
					arg.friendCode = player.userinfo.friendcode;
					arg.name = player.userinfo.username;
					arg.hairCode = character.HairId;
					arg.faceCode = character.FaceId;
					arg.message = r.message;
					arg.time = r.time;
					G.taskScheduler.PostMessage(TaskType.ChatTask, 10012, arg);

					break;
				}
			}
			return null;
		}
		/// <summary>
		/// States in which a dropped connection offers reconnecting rather than forcing a retire.
		/// </summary>
		protected override bool IsReconnect()
		{
			if (m_stageState == eSTAGESTATE.PLAYING)
				return true;
			if (m_stageState == eSTAGESTATE.WAITING_PUSH_FIRSTTURN)
				return true;
			if (m_stageState == eSTAGESTATE.WAITING_FOR_NEXT_TURN)
				return true;
			if (m_stageState == eSTAGESTATE.WAITING_FOR_OTHER_REVIVAL_START)
				return true;
			if (m_stageState == eSTAGESTATE.WAITING_FOR_OTHER_REVIVAL_PUSH)
				return true;
			if (m_stageState == eSTAGESTATE.WAITING_FOR_RECONNECT)
				return true;
			return false;
		}
		/// <summary>
		/// Event 4 sends a rejoin when a reconnect is pending and otherwise moves loading on to the
		/// join request. Event 5 offers a reconnect in reconnectable states before the battle has
		/// ended; in any other case it retires, sends the player to the lobby, sets CRITICAL_ERROR
		/// and disconnects.
		/// </summary>
		protected override void HandleNetworkEvent(Message message)
		{
			switch (message.ID)
			{
				case 4:
					if (m_stageState == eSTAGESTATE.WAITING_FOR_RECONNECT)
					{
						RejoinRequest();
					}
					else
					{
						m_loadState = eSTAGELOADSTATE.WAITING_REQUEST_JOIN_ROOM;
					}
					break;
				case 5:
					if (IsReconnect() && m_IsPushGameEndReceive == false)
					{
						G.ShowSystemMessage(LANRIVEX.Tables.String.ConvertString(330683), ReconnectRequest);
						m_stageState = eSTAGESTATE.WAITING_FOR_RECONNECT_DIALOG;
					}
					else
					{
						var api = new ApiForceRetire();
						api.Initialize(ApiErrorConfig.eSCREENID.UNSUPPORTED, null, null);
						WebRequestManager.WebRequest(api);
						TriLogger.LogE( "----- Reconnect & GameEndReceive:" + G.UserInfo.FriendCode );
						G.ShowSystemMessage(LANRIVEX.Tables.String.ConvertString(3), GotoLobby);
						m_stageState = eSTAGESTATE.CRITICAL_ERROR;

						m_pear.Disconnect();
					}
					break;
			}
		}
		/// <summary>
		/// Until the target is decided, each change moves the marker, updates the player's target
		/// and sends it to the server, leaving the state RESERVED.
		/// </summary>
		public override void OnChangeTarget(byte LocalNpcID)
		{
			switch (m_CurrentTurnInfo.m_TargetButtonState)
			{
				case eTARGETBUTTONSTATE.NONE:
				case eTARGETBUTTONSTATE.RESERVED:
					m_enemies.ChangeTarget(m_players[m_myLane].userinfo.uilane, m_players[m_myLane].m_target, LocalNpcID);
					m_players[m_myLane].setTarget(LocalNpcID);
					ProtocolSendSetTarget protocol = new ProtocolSendSetTarget();
					protocol.turn = m_CurrentTurnInfo.m_CurrentTurn;
					protocol.localNpcId = LocalNpcID;
					m_pear.Send(protocol);
					m_CurrentTurnInfo.m_TargetButtonState = eTARGETBUTTONSTATE.RESERVED;
					break;
				case eTARGETBUTTONSTATE.DECIDED:
					break;
			}
		}
		/// <summary>
		/// Deciding only works from RESERVED; with no prior change, or once decided, the press does
		/// nothing.
		/// </summary>
		public override void OnDecidedTarget()
		{
			switch (m_CurrentTurnInfo.m_TargetButtonState)
			{
				case eTARGETBUTTONSTATE.NONE:
					break;
				case eTARGETBUTTONSTATE.RESERVED:
					m_enemies.TargetDecided(m_players[m_myLane].m_target);
					ProtocolSendDecidedTarget protocol = new ProtocolSendDecidedTarget();
					protocol.turn = m_CurrentTurnInfo.m_CurrentTurn;
					protocol.localNpcId = m_players[m_myLane].m_target;
					m_pear.Send(protocol);
					m_CurrentTurnInfo.m_TargetButtonState = eTARGETBUTTONSTATE.DECIDED;
					break;
				case eTARGETBUTTONSTATE.DECIDED:
					break;
			}
		}
		/// <summary>
		/// Draws markers and target lines for every other player whose target is an existing unit;
		/// the marker change starts from 0 as the previous target.
		/// </summary>
		public override void SetOtherPlayerTarget()
		{
			foreach (var player in m_players.Values)
			{
				if (player.userinfo.lane == m_myLane)
					continue;
				if (!m_units.ContainsKey(player.m_target))
					continue;
				m_enemies.ChangeTarget(player.userinfo.uilane, 0, player.m_target);
				player.setTarget(player.m_target);
				TargetLine.SetNode(player.userinfo.lane, TargetLineComponent.eObject.END, m_units[player.m_target].GetNodeTransform(eMODELNODES.BODY).gameObject);
				TargetLine.SetActive(player.userinfo.lane, true);
			}
		}

		/// <summary>
		/// Logs the string and also sends it to the room, so it needs the peer in place.
		/// </summary>
		public override void SendDebugString(string str)
		{
			TriLogger.Log (str);
			ProtocolDebugString protocol = new ProtocolDebugString ();
			protocol.msg = str;
			m_pear.Send (protocol);
		}

		/// <summary>
		/// Ignored during a shuffle or after the skill is decided. Otherwise it reserves the
		/// command, previews its cost in the footer and sends the reservation.
		/// </summary>
		public override void OnPushCommand(byte LocalNpcID, Damage.eSKILL_POSITION Position)
		{
			if (IsPlayingShuffle)
			{
				return;
			}

			switch (G.g_stageTask.m_CurrentTurnInfo.m_SkillButtonState)
			{
				case eSKILLBUTTONSTATE.NONE:
				case eSKILLBUTTONSTATE.RESERVED:
					m_players[m_myLane].ReservedCommand(LocalNpcID, Position);
					byte skillcost = CommandInput.ReserveButton(LocalNpcID, Position);
					BattleFooter.SelectCost(m_players[m_myLane].NowCost ,skillcost);
					G.g_stageTask.m_CurrentTurnInfo.m_SkillButtonState = eSKILLBUTTONSTATE.RESERVED;
					ProtocolSendReservedCommand protocol = new ProtocolSendReservedCommand();
					protocol.turn = m_CurrentTurnInfo.m_CurrentTurn;
					protocol.localNpcId = LocalNpcID;
					protocol.position = (byte)Position;
					m_pear.Send(protocol);
					break;
				case eSKILLBUTTONSTATE.DECIDED:
					break;
			}
		}
		/// <summary>
		/// Only acts from RESERVED. It sends one decided-command protocol per selected skill and
		/// sets each character's current skill. The cost charged comes from nowSkill, which after
		/// the loop holds the last entry's skill. A null selection leaves the state RESERVED.
		/// </summary>
		public override void OnPushCommandDecided()
		{
			if (IsPlayingShuffle)
			{
				return;
			}

			switch (G.g_stageTask.m_CurrentTurnInfo.m_SkillButtonState)
			{
				case eSKILLBUTTONSTATE.NONE:
					break;
				case eSKILLBUTTONSTATE.RESERVED:
					Dictionary<byte, Damage.eSKILL_POSITION> skills = m_players[m_myLane].GetDeciedSkill();
					if (skills == null)
					{
						TriLogger.Log("no decied");
						break;
					}
					G.g_stageTask.BattleFooter.PlayShuffleTween(BattleFooterController.eSHUFFLE_TWEEN.CLOSE);
					PlayerSkill nowSkill = new PlayerSkill();
					foreach (var skill in skills)
					{
						ProtocolSendDecidedCommand protocol = new ProtocolSendDecidedCommand();
						protocol.turn = m_CurrentTurnInfo.m_CurrentTurn;
						protocol.localNpcId = skill.Key;
						protocol.position = (byte)skill.Value;
						m_pear.Send(protocol);

						TriLogger.Log("decied:" + skill.Key + "," + skill.Value);

						m_players[m_myLane].characters[skill.Key].m_NowSkill = m_players[m_myLane].getSkill(skill.Key,skill.Value);
						nowSkill = m_players[m_myLane].characters[skill.Key].m_NowSkill;
					}

					//重要スキルコストを消費……
					BattleFooter.UseCost(m_players[m_myLane].NowCost,nowSkill.skillParam.skill_cost);
					m_players[m_myLane].UseCost(nowSkill.skillParam.skill_cost);
					CommandInput.DecidedButton();
					G.g_stageTask.m_CurrentTurnInfo.m_SkillButtonState = eSKILLBUTTONSTATE.DECIDED;
					break;
				case eSKILLBUTTONSTATE.DECIDED:
					break;
			}
		}

		/// <summary>
		/// Sends a bet on the player shown in the given UI lane, only when betting is allowed, and
		/// marks the local bet as sent.
		/// </summary>
		public override void OnPushBet(eUILANE UILane)
		{
			if ( IsBet() == false ) return;
			G.audioManager.PlaySE(2003, eSOUNDPRIORITY.BATTLE_SE);
			ProtocolRequestBet protocol = new ProtocolRequestBet();
			protocol.turn = m_CurrentTurnInfo.m_CurrentTurn;
			protocol.lane = (byte)GetPlayerFromUI( UILane ).userinfo.lane;
			m_pear.Send(protocol);
			GetMyPlayerController().IsSendBet = true;
		}

		/// <summary>
		/// Tells the server the local client finished the current turn's end.
		/// </summary>
		public override void FinishTurnEnd()
		{
			ProtocolSendFinishTurnEnd protocol = new ProtocolSendFinishTurnEnd();
			protocol.turn = G.g_stageTask.m_CurrentTurnInfo.m_CurrentTurn;
			m_pear.Send(protocol);
		}
		/// <summary>
		/// Tells the server the local client is ready for the current turn.
		/// </summary>
		public override void NextReady()
		{
			ProtocolSendReady protocol = new ProtocolSendReady();
			protocol.turn = G.g_stageTask.m_CurrentTurnInfo.m_CurrentTurn;
			m_pear.Send(protocol);
		}

		/// <summary>
		/// Sets the release state and m_isPushEnd; the flag also ends the LOSE wait in
		/// OnLateDirection.
		/// </summary>
		protected override void GotoLobby()
		{
			m_stageState = eSTAGESTATE.WAITING_FOR_RELEASE;
			m_isPushEnd = true;
		}
		/// <summary>
		/// The answer arrives as protocol 155 and is handled there because of the
		/// WAITING_FOR_REJOIN_REQUEST state set here.
		/// </summary>
		protected override void RejoinRequest()
		{
			ProtocolRequestRejoinRoom protocol = new ProtocolRequestRejoinRoom();
			protocol.friendCode = G.UserInfo.FriendCode;
			protocol.roomId = m_args.m_roomid;
			protocol.lesserBattleCount = m_args.m_encountnum;
			m_pear.Send(protocol);
			m_stageState = eSTAGESTATE.WAITING_FOR_REJOIN_REQUEST;
		}
		/// <summary>
		/// Ends input and shows the waiting UI, then reconnects. On failure it retires and sends
		/// the player to the lobby. On success network event 4 follows in WAITING_FOR_RECONNECT and
		/// sends the rejoin.
		/// </summary>
		protected override void ReconnectRequest()
		{
			m_enemies.EndCommandInput();
			CommandInput.EndCommandInput();
			SetWaiting();
			if (!m_pear.Reconnect())
			{
				var api = new ApiForceRetire();
				api.Initialize(ApiErrorConfig.eSCREENID.UNSUPPORTED, null, null);
				WebRequestManager.WebRequest(api);
				TriLogger.LogE( "----- Reconnect Error:" + G.UserInfo.FriendCode );
				G.ShowSystemMessage(LANRIVEX.Tables.String.ConvertString(3), GotoLobby);
				return;
			}
			m_stageState = eSTAGESTATE.WAITING_FOR_RECONNECT;
		}

		/// <summary>
		/// Sends give-up and goes straight to release, clearing the direction and setting
		/// m_isPushEnd.
		/// </summary>
		public override void OnPushGiveup()
		{
			ProtocolSendGiveUp protocol = new ProtocolSendGiveUp();
			m_pear.Send(protocol);
			m_stageState = eSTAGESTATE.WAITING_FOR_RELEASE;
			m_directionState = eDIRECTIONSTATE.NONE;
			m_isPushEnd = true;
		}
		/// <summary>
		/// Runs once until IsPlayingShuffle is cleared. It sends the shuffle, clears any reserved
		/// skill and its cost preview, and sets reload to 3 turns; UpdateNextTurnInfo lowers that
		/// by one per turn, and a revival response resets it to 0.
		/// </summary>
		public override void OnPushShuffle()
		{
			if (IsPlayingShuffle)
			{
				return;
			}
			IsPlayingShuffle = true;

			ProtocolSendShuffle protocol = new ProtocolSendShuffle();
			protocol.turn = m_CurrentTurnInfo.m_CurrentTurn;
			m_pear.Send(protocol);
			m_players[m_myLane].ShuffleStart();
			m_CurrentTurnInfo.m_SkillButtonState = eSKILLBUTTONSTATE.NONE;
			BattleFooter.SelectCost(m_players[m_myLane].NowCost , 0);
			m_CurrentTurnInfo.ShuffleReloadTurn = 3;
			BattleFooter.PlayShuffleTween(BattleFooterController.eSHUFFLE_TWEEN.CLOSE);

			BattleFooter.SetShuffleReloadTurn(m_CurrentTurnInfo.ShuffleReloadTurn);

		}

		/// <summary>
		/// Returns a new list of the decided commands' local ids in the dictionary's order.
		/// </summary>
		protected virtual List<byte> GetCommandLocalNpcIDList()
		{
			List<byte> result = new List<byte>();
			foreach ( var key in m_CurrentTurnInfo.DecidedCommands.Keys )
			{
				result.Add(key);
			}
			return result;
		}

		/// <summary>
		/// Betting is allowed exactly when the local player controller allows it.
		/// </summary>
		public override bool IsBet()
		{
			return GetMyPlayerController().IsBet();
		}
		#endregion
	}
}
