/*
 * Runs the arena post-battle result screen as a chain of panels, one after another. Construction
 * creates a UIManager, adds a tap-to-skip panel and starts Progress as a coroutine on that panel's
 * component. Progress builds each step with a creator method and hands it to UpdateProgress, which
 * opens the step and polls it every frame until it reports done, then closes it. Which steps
 * appear depends on FromUnreadReward, the norm and mission data, the MVP flags and whether every
 * player in the stage is an NPC. While a step is active, taps on the skip panel are forwarded to
 * it, and IsDone turns true after the last step.
 */
using System.Collections;
using LANRIVEX.Task;
using UnityEngine;

namespace LANRIVEX.Controller
{
    /// <summary>
    /// Wraps ArenaResultData so that the same object can be passed to every step component's Open.
    /// </summary>
    public class UIArenaBattleResultData
    {
        public ArenaResultData ResultData { get; private set; }

        public UIArenaBattleResultData(ArenaResultData result)
        {
            ResultData = result;
        }
    }

    public class ArenaBattleResultController
    {
        UIArenaBattleResultData ResultData;

        UIManager m_uiManager;

        /// <summary>
        /// The step currently waiting in UpdateProgress; OnTapToSkip forwards taps to it and does
        /// nothing while it is null.
        /// </summary>
        IArenaResultProgressComponent activeComponent;
        ushort tapToSkipId;
        BattleResultTapToSkipComponent tapToSkipComponent;

        /// <summary>
        /// Panel id of the most recently built step, written by each creator method and read by
        /// UpdateProgress in SetCloser.
        /// </summary>
        ushort activeUIId;

        public ArenaBattleResultController( UIArenaBattleResultData uiBattleResult )
        {
            this.ResultData = uiBattleResult;
            // false keeps the WinLose and MVP steps in the sequence.
            this.FromUnreadReward = false;

            this.Initialize();
        }

        public ArenaBattleResultController( ArenaResultData resultData )
        {
            this.ResultData = new UIArenaBattleResultData( resultData );
            // true makes Progress skip the WinLose and MVP steps, so only the rate, norm, stone,
            // reward and friend request steps can appear.
            this.FromUnreadReward = true;

            this.Initialize();
        }

        bool IsWin { get; set; }
        bool FromUnreadReward { get; set; }

        void Initialize()
        {
            this.m_uiManager = new UIManager();
            this.MakeTapToSkip();

            // Progress and every step coroutine run on the skip panel's component, so Cleanup can
            // stop them all with a single StopAllCoroutines call.
            this.tapToSkipComponent.StartCoroutine( this.Progress() );
        }

        public void OnLateUpdate()
        {
        }

        public bool IsDone { get; private set; }

        public void Cleanup()
        {
            // This halts Progress in the middle of the sequence, so IsDone stays false unless
            // Close has already run.
            this.tapToSkipComponent.StopAllCoroutines();
            this.m_uiManager.cleanUp();
        }

        void MakeTapToSkip()
        {
            this.tapToSkipId = this.m_uiManager.addPanel( "UI/Battle/Component/pre_Pnl_Result_Skip" );
            // addPanel returns 0 on failure; in that case the method only logs and leaves
            // tapToSkipComponent unset.
            if( this.tapToSkipId == 0 ) {
                TriLogger.Log( "resulttop ui error!!" );
                return;
            }
            this.tapToSkipComponent = m_uiManager.getGameObject( tapToSkipId ).AddComponent<BattleResultTapToSkipComponent>();
            this.tapToSkipComponent.OnTap = this.OnTapToSkip;
        }

        IEnumerator Progress()
        {
            IsDone = false;

            tapToSkipComponent.Open();

            if( !this.FromUnreadReward ) {
                // Yielding the Coroutine returned by StartCoroutine holds Progress here until that
                // step finishes, which keeps the steps strictly in order.
                yield return tapToSkipComponent.StartCoroutine( this.UpdateProgress( this.WinLose() ) );
            }

            yield return tapToSkipComponent.StartCoroutine( this.UpdateProgress( this.Rate() ) );

            if( this.ResultData.ResultData.IsExistClearNorm ) {
                yield return tapToSkipComponent.StartCoroutine( this.UpdateProgress( this.NormClear() ) );
            }

            // The angel stone step is shown only when a free-stone mission is found among
            // normMissions.
            if( LANRIVEX.Task.ResultData.FindFreeStoneGettingMission( this.ResultData.ResultData.normMissions ) != null ) {
                yield return tapToSkipComponent.StartCoroutine( this.UpdateProgress( this.AngelStone() ) );
            }

            if( !this.FromUnreadReward ) {
                // The MVP step is shown if either side has an MVP.
                if( this.ResultData.ResultData.friend.mvp.IsMvp || this.ResultData.ResultData.enemy.mvp.IsMvp ) {
                    yield return tapToSkipComponent.StartCoroutine( this.UpdateProgress( this.MVP() ) );
                }
            }

            yield return tapToSkipComponent.StartCoroutine( this.UpdateProgress( this.Reward() ) );

            // The friend request step needs a live stage task with at least one player who is not
            // an NPC.
            if(G.g_stageTask != null &&  !G.g_stageTask.IsAllNpc() ) {
                yield return tapToSkipComponent.StartCoroutine( this.UpdateProgress( this.FriendRequest() ) );
            }

            // Close runs only after the last step has finished, and it is what sets IsDone.
            this.Close();
        }

        void Close()
        {
            this.tapToSkipComponent.Close();
            this.IsDone = true;
        }

        /// <summary>
        /// Opens one step, waits for the step's own IsDone, then closes it; the step decides when
        /// it is finished, for example after a forwarded tap.
        /// </summary>
        IEnumerator UpdateProgress( IArenaResultProgressComponent component )
        {
            activeComponent = component;
            // activeUIId already belongs to this step, because the creator call in the argument
            // runs before this iterator's body starts.
            activeComponent.SetCloser( this.activeUIId, this.m_uiManager );
            activeComponent.Open( this.ResultData );

            // Checks once per frame by yielding null.
            while(  !activeComponent.IsDone ) {
                yield return null;
            }

            activeComponent.Close();

            yield break;
        }

        void RemoveBeforeUI( ushort beforeUIID )
        {
            this.m_uiManager.remove( beforeUIID );
        }

        #region Progress Creater

        /// <summary>
        /// Each creator adds its prefab panel, stores the id in activeUIId and attaches the
        /// matching step component; on a 0 id it logs and returns null.
        /// </summary>
        IArenaResultProgressComponent WinLose()
        {
            this.activeUIId = this.m_uiManager.addPanel( "UI/Battle/Component/Pre_Pnl_Result_ArenaWinLose" );
            if( this.activeUIId == 0 ) {
                TriLogger.Log( "resulttop ui error!!" );
                return null;
            }
            return m_uiManager.getGameObject( this.activeUIId ).AddComponent<ArenaBattleResultWinLoseComponent>();
        }

        IArenaResultProgressComponent Rate()
        {
            this.activeUIId = this.m_uiManager.addPanel( "UI/Battle/Component/Pre_Pnl_Result_ArenaRate" );
            if( this.activeUIId == 0 ) {
                TriLogger.Log( "resulttop ui error!!" );
                return null;
            }
            return m_uiManager.getGameObject( this.activeUIId ).AddComponent<ArenaBattleResultRateComponent>();
        }

        IArenaResultProgressComponent NormClear()
        {
            this.activeUIId = this.m_uiManager.addPanel( "UI/Battle/Component/Pre_Pnl_Result_NormaClear" );
            if( this.activeUIId == 0 ) {
                TriLogger.Log( "resulttop ui error!!" );
                return null;
            }
            return m_uiManager.getGameObject( this.activeUIId ).AddComponent<ArenaBattleResultNormaClearComponent>();
        }

        IArenaResultProgressComponent AngelStone()
        {
            this.activeUIId = this.m_uiManager.addPanel( "UI/Battle/Component/Pre_Pnl_Result_AngelStoneGet" );
            if( this.activeUIId == 0 ) {
                TriLogger.Log( "resulttop ui error!!" );
                return null;
            }
            return m_uiManager.getGameObject( this.activeUIId ).AddComponent<ArenaBattleResultAngelStoneGetComponent>();
        }

        IArenaResultProgressComponent MVP()
        {
            this.activeUIId = this.m_uiManager.addPanel( "UI/Battle/Component/Pre_Pnl_Result_ArenaMVP" );
            if( this.activeUIId == 0 ) {
                TriLogger.Log( "resulttop ui error!!" );
                return null;
            }
            return m_uiManager.getGameObject( this.activeUIId ).AddComponent<ArenaBattleResultMVPComponent>();
        }

        IArenaResultProgressComponent Reward()
        {
            this.activeUIId = this.m_uiManager.addPanel( "UI/Battle/Component/pre_Pnl_Result_Reward" );
            if( this.activeUIId == 0 ) {
                TriLogger.Log( "resulttop ui error!!" );
                return null;
            }
            return m_uiManager.getGameObject( this.activeUIId ).AddComponent<ArenaBattleResultRewardComponent>();
        }

        IArenaResultProgressComponent FriendRequest()
        {
            // Uses a local id and calls SetCloser here itself; it does not update activeUIId.
            ushort requestId = this.m_uiManager.addPanel( "UI/Battle/Component/Pre_Pnl_Result_FriendRequest" );
            if( requestId == 0 ) {
                TriLogger.Log( "resulttop ui error!!" );
                return null;
            }

            var requestComponent = this.m_uiManager.getGameObject( requestId ).AddComponent<ArenaBattleResultFriendRequestComponent>();

            // Both the left and right lane players are passed to the request component, one call
            // each.
            requestComponent.SetPlayer( G.g_stageTask.GetPlayerFromUI( eUILANE.LEFT ) );
            requestComponent.SetPlayer( G.g_stageTask.GetPlayerFromUI( eUILANE.RIGHT ) );
            requestComponent.SetCloser( requestId, this.m_uiManager );
            requestComponent.UpdateGuildInfo();
            return requestComponent;
        }

        #endregion

        void OnTapToSkip()
        {
            // The tap sound and the forwarded tap happen only while a step is active.
            if( this.activeComponent != null ) {
                G.audioManager.PlaySE( 1000, eSOUNDPRIORITY.SYSTEM_SE );
                this.activeComponent.OnTap();
            }
        }
    }
}
