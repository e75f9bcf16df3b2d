/*
 * Runs the stage result screen as a chain of panels. Each panel is shown by a coroutine hosted on
 * the tap-to-skip overlay component. Construction creates a UIManager, adds the overlay and starts
 * Progress. Progress chooses panels from the win or lose result, clear norms, free-stone missions,
 * reward items, boss and NPC state and next-stage availability. It runs each chosen panel through
 * UpdateProgress, which returns only after that panel reports IsDone. Taps on the overlay are
 * forwarded to the active panel. At the end the chosen transition either closes the screen (the
 * only path that sets IsDone), requests a stage start, or loads the character menu.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LANRIVEX.Api;
using LANRIVEX.Task;
using LANRIVEX.Tables;

namespace LANRIVEX.Controller
{
    /// <summary>
    /// Stage戦闘結果画面
    /// </summary>
	public class BattleResultController
	{
        /// <summary>
        /// Destinations picked at the end of Progress. LOBBY is the default, and a choice made on
        /// the Transition panel overwrites it.
        /// </summary>
        enum eTRANSITION
        {
	        LOBBY,       // ロビーへ
	        STAGESTART,	 // ステージへ
	        CHARACTER	 // キャラ一覧へ
        }

        UIBattleResultData m_result;

        UIManager m_uiManager;

        /// <summary>
        /// This is the panel that receives forwarded taps. It is assigned in UpdateProgress and
        /// never reset to null here, so taps go to the most recently opened panel.
        /// </summary>
        IResultProgressComponent activeComponent;
        ushort tapToSkipId;
        BattleResultTapToSkipComponent tapToSkipComponent;
        bool IsWin{ get; set; }
        bool FromUnreadReward{ get; set; }
        /// <summary>
        /// Holds the id of the last panel added by StageClear, NormClear, AngelStone or Reward.
        /// UpdateProgress passes it to SetCloser. Pickup, FriendRequest, StageOpen and Transition
        /// use local ids and do not update it.
        /// </summary>
        ushort activeUIId;
        eTRANSITION selectedTransition { get; set; }
        StageData selectedStage { get; set; }

        /// <summary>
        /// Sets FromUnreadReward to false, so Progress may offer the Transition panel when the
        /// transition type matches.
        /// </summary>
        public BattleResultController (UIBattleResultData uiBattleResult)
        {
            m_result = uiBattleResult;
            FromUnreadReward = false;
            Initialize ();
        }

        /// <summary>
        /// Sets FromUnreadReward to true, so Progress never shows the Transition panel and ends
        /// with the default LOBBY close.
        /// </summary>
        public BattleResultController(ResultData resultData, StageData stage, bool isWin)
        {
            var result = (isWin) ? eSTAGERESULT.WIN : eSTAGERESULT.LOSE;
            m_result = new UIBattleResultData(resultData, stage, null, result, false);
            FromUnreadReward = true;
            Initialize ();
        }

        /// <summary>
        /// The order matters: MakeTapToSkip needs m_uiManager, and Progress runs as a coroutine on
        /// the component that MakeTapToSkip attaches.
        /// </summary>
        void Initialize()
        {
            m_uiManager = new UIManager ();
            MakeTapToSkip ();
            tapToSkipComponent.StartCoroutine (Progress());
        }

        public void OnLateUpdate()
        {
        }

        public bool IsDone { get; private set; }

        /// <summary>
        /// Stopping the host's coroutines halts Progress and any nested UpdateProgress before the
        /// UIManager's panels are cleaned up.
        /// </summary>
        public void Cleanup()
        {
            tapToSkipComponent.StopAllCoroutines ();
            m_uiManager.cleanUp ();
        }

        void MakeTapToSkip()
        {
            // The code treats a returned id of 0 as a failed panel load.
            tapToSkipId = m_uiManager.addPanel ("UI/Battle/Component/pre_Pnl_Result_Skip");
            if (tapToSkipId == 0) {
                TriLogger.Log ("resulttop ui error!!");
                return;
            }
              
            tapToSkipComponent = m_uiManager.getGameObject (tapToSkipId).AddComponent<BattleResultTapToSkipComponent> ();
            tapToSkipComponent.OnTap = OnTapToSkip;
        }
        
        IEnumerator Progress()
        { 
            // Resets the state so a fresh run starts undone and heading for the lobby.
            IsDone = false;
            selectedTransition = eTRANSITION.LOBBY;
            tapToSkipComponent.Open ();

            // On a win the panels run in this order: stage clear, norm clear, angel stone, reward,
            // friend request, stage open, then transition. Each yield resumes only after that
            // panel has closed.
            if (m_result.StageResult == eSTAGERESULT.WIN)
            {
                yield return tapToSkipComponent.StartCoroutine(UpdateProgress(StageClear()));
                if (m_result.Result.IsExistClearNorm)
                {
                    yield return tapToSkipComponent.StartCoroutine(UpdateProgress(NormClear()));
                }
                
                if (ResultData.FindFreeStoneGettingMission(m_result.Result.m_normMissions) != null)
                {
                    yield return tapToSkipComponent.StartCoroutine(UpdateProgress(AngelStone()));
                }
                
                if (m_result.Result.ExistRewardItem ())
                {
                    yield return tapToSkipComponent.StartCoroutine(UpdateProgress(Reward()));
	            }
                
                // The friend request panel appears only after a boss stage that is not training
                // and has at least one non-NPC player.
                if (G.g_stageTask != null && G.g_stageTask.IsBoss && G.g_stageTask.m_stage.stage_type != eSTAGETYPE.TRAINING && !G.g_stageTask.IsAllNpc()) 
	            {
                    yield return tapToSkipComponent.StartCoroutine(UpdateProgress(FriendRequest()));
                }

                if (IsNewStageOpen())
                {
                    yield return tapToSkipComponent.StartCoroutine(UpdateProgress(StageOpen()));
                }

		        // If either inventory overflows, the flow goes to the lobby and the Transition
		        // panel is skipped.
		        if (IsItemOverflowForTransition())
		        {
			        selectedTransition = eTRANSITION.LOBBY;
		        }
		        else if (!FromUnreadReward)
		        {
					if (m_result.TransitionType == eSTAGE_RESULT_TRANSITION.WIN_BY_BATTLESIDE) {
						yield return tapToSkipComponent.StartCoroutine (UpdateProgress (Transition ()));
					}
                }
                
            }
            else if (m_result.StageResult == eSTAGERESULT.LOSE)
            {
                // A loss reuses the stage clear panel and then goes straight to the transition
                // decision.
                yield return tapToSkipComponent.StartCoroutine(UpdateProgress(StageClear()));

		        if (IsItemOverflowForTransition())
		        {
			        selectedTransition = eTRANSITION.LOBBY;
		        }
		        else if (!FromUnreadReward)
		        {
			        if (m_result.TransitionType == eSTAGE_RESULT_TRANSITION.LOSE_BY_BATTLESIDE) {
						yield return tapToSkipComponent.StartCoroutine (UpdateProgress (Transition ()));
					}
                }
            }

            // Any other StageResult skips every panel and reaches this point with LOBBY, so the
            // screen just closes.
            if (selectedTransition == eTRANSITION.LOBBY)
	        {
		        Close ();
	        }
	        else if (selectedTransition == eTRANSITION.STAGESTART)
	        {
		        RequestStageStart (selectedStage);
	        }
	        else if (selectedTransition == eTRANSITION.CHARACTER)
	        {
		        JumpCharacterTop ();
	        }

            yield break;
        }

        /// <summary>
        /// Returns true when either the item inventory or the jewel inventory reports overflow.
        /// </summary>
        public static bool IsItemOverflowForTransition()
        {
	        return G.ItemInventory.IsItemOverflow() 
		        || G.JewelInventory.IsItemOverflow();
        }
        
        void RequestStageStart(StageData gotoStage)
        {
			// The screen id is picked from whether the played stage is a boss stage.
			ApiErrorConfig.eSCREENID screenId = (m_result.PlayStage.IsBossStage) ? ApiErrorConfig.eSCREENID.BOSS_RESULT : ApiErrorConfig.eSCREENID.ZAKO_RESULT;
	        // Close runs only inside the response callback, so IsDone stays false until the
	        // stage-start request answers.
	        new RequestFreeMatchingStageStart(screenId, G.g_stageTask, api=>
	        {
		        Close();
	        }, gotoStage);
        }

        void JumpCharacterTop()
        {
	        // This path does not call Close, so IsDone is not set here.
	        LoadTaskManager.Load (new LoadTask.LoadSetting (G.g_stageTask, new CharacterMenuTask(G.UserInfo.leaderJobCode)));
        }

        void Close()
        {
	        tapToSkipComponent.Close ();
	        IsDone = true;
        }

        bool IsNewStageOpen()
	    {
		    return m_result.StageResult == eSTAGERESULT.WIN 
			    && m_result.IsValidNextStage();
	    }

        /// <summary>
        /// Wires the panel's closer, opens it with the result data, checks IsDone once per frame,
        /// and then closes it.
        /// </summary>
        IEnumerator UpdateProgress(IResultProgressComponent component)
        {
            activeComponent = component;
            activeComponent.SetCloser(activeUIId, m_uiManager);
            activeComponent.Open(m_result);

            while(!activeComponent.IsDone)
            {
                yield return null;
            }

            activeComponent.Close();
        }

        void RemoveBeforeUI(ushort beforeUIID)
        {
            m_uiManager.remove(beforeUIID);
        }

        /// <summary>
        /// Adds the prefab panel, records its id in activeUIId and attaches the progress component.
        /// It returns null when addPanel yields 0.
        /// </summary>
        IResultProgressComponent StageClear()
        {
            activeUIId = m_uiManager.addPanel("UI/Battle/Component/Pre_Pnl_Result_StageClear");
            if (activeUIId == 0)
            {
                TriLogger.Log("resulttop ui error!!");
                return null;
            }
            return m_uiManager.getGameObject(activeUIId).AddComponent<BattleResultStageClearComponent>();
        }

        IResultProgressComponent NormClear()
        {
            activeUIId = m_uiManager.addPanel("UI/Battle/Component/Pre_Pnl_Result_NormaClear");
            if (activeUIId == 0)
            {
                TriLogger.Log("resulttop ui error!!");
                return null;
            }
            return m_uiManager.getGameObject(activeUIId).AddComponent<BattleResultNormaClearComponent>();
        }

        IResultProgressComponent AngelStone()
        {
            activeUIId = m_uiManager.addPanel("UI/Battle/Component/Pre_Pnl_Result_AngelStoneGet");
            if (activeUIId == 0)
            {
                TriLogger.Log("resulttop ui error!!");
                return null;
            }
            return m_uiManager.getGameObject(activeUIId).AddComponent<BattleResultAngelStoneGetComponent>();
        }

        IResultProgressComponent Reward()
        {
            activeUIId = m_uiManager.addPanel("UI/Battle/Component/pre_Pnl_Result_Reward");
            if (activeUIId == 0)
            {
                TriLogger.Log("resulttop ui error!!");
                return null;
            }
            var component = m_uiManager.getGameObject(activeUIId).AddComponent<BattleResultRewardComponent>();
            // The reward panel receives Pickup as a factory and can open a pickup panel from it.
            component.Pickup = Pickup;
            return component;
        }

        IResultProgressComponent Pickup()
        {
            var uiID = m_uiManager.addPanel("UI/Battle/Component/pre_Pnl_Result_PickupItem");
            if (uiID == 0)
            {
                TriLogger.Log("resulttop ui error!!");
                return null;
            }
            var component = m_uiManager.getGameObject(uiID).AddComponent<BattleResultPickupComponent>();
            // The pickup panel binds its own id as closer, because UpdateProgress is not used to
            // open it here.
            component.SetCloser(uiID, m_uiManager);
            return component;
        }

        IResultProgressComponent FriendRequest()
        {
            var uiID = m_uiManager.addPanel("UI/Battle/Component/Pre_Pnl_Result_FriendRequest");
            if (uiID == 0)
            {
                TriLogger.Log("resulttop ui error!!");
                return null;
            }
            var component = m_uiManager.getGameObject(uiID).AddComponent<BattleResultFriendRequestComponent>();
            // Both lane players are passed in, left first and then right.
            component.SetPlayer(G.g_stageTask.GetPlayerFromUI(eUILANE.LEFT));
            component.SetPlayer(G.g_stageTask.GetPlayerFromUI(eUILANE.RIGHT));
            component.SetCloser(uiID, m_uiManager);
            component.UpdateGuildInfo();
            return component;
        }

        IResultProgressComponent StageOpen()
        {
            var uiID = m_uiManager.addPanel("UI/Battle/Component/pre_Pnl_ResultStageOpen");
            if (uiID == 0)
            {
                TriLogger.Log("resulttop ui error!!");
                return null;
            }
            return m_uiManager.getGameObject(uiID).AddComponent<BattleResultStageOpenComponent>();
        }

        IResultProgressComponent Transition()
        {
            var uiID = m_uiManager.addPanel("UI/Global/Component/Pre_Pnl_Result_Transition");
            if (uiID == 0)
            {
                TriLogger.Log("resulttop ui error!!");
                return null;
            }

	        var component = m_uiManager.getGameObject(uiID).AddComponent<BattleResultTransitionComponent>();
	        // These callbacks only record the choice. Progress acts on selectedTransition after
	        // this panel's UpdateProgress finishes. Closing without a choice resets it to LOBBY.
	        component.OnClose = ()=>
	        {
				selectedTransition = eTRANSITION.LOBBY;
	        };
	        component.OnSelectStage = OnSelectStage;
	        component.OnGotoCharacter = ()=>
			{
				selectedTransition = eTRANSITION.CHARACTER;
			} ;
	        // The room callbacks only log a warning and do not change the transition.
	        component.OnMakeRoom = ()=>
	        {
				TriLogger.LogWarning("not used");
	        } ;
	        component.OnFindRoom = ()=>
			{
				TriLogger.LogWarning("not used");
			} ;
	        return component;
        }

		/// <summary>
		/// The stage is stored for RequestStageStart, which runs once Progress reaches its final
		/// branch.
		/// </summary>
		void OnSelectStage(StageData stage)
		{
			selectedStage = stage;
			selectedTransition = eTRANSITION.STAGESTART;
		}
		
		void OnTapToSkip()
		{
			if (activeComponent != null)
			{
				// Plays a system-priority sound effect before forwarding the tap. Nothing happens
				// while no panel has been active yet.
				G.audioManager.PlaySE (1000, eSOUNDPRIORITY.SYSTEM_SE);
				activeComponent.OnTap ();
			}
		}
	}
}
