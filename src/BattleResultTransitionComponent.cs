/*
 * Builds the post-battle screen that offers the next action: close, retry, next stage, review the
 * formation, or make or find a room. Setup binds named children, including three button groups
 * wrapped by the nested classes. InitializeAfterSetupGameObjectList then routes those groups'
 * callbacks to this component's handlers, so it must run after setup. Open, reached from battle
 * results or from the lobby, shows the matching group, fills stamina labels and stage progress,
 * and plays the open tween. Retry and next stage pass through a quest start check and only notify
 * OnSelectStage and set IsDone once that check completes.
 */
using UnityEngine;
using System.Collections.Generic;
using LANRIVEX.Tables;
using LANRIVEX.Controller;

public class BattleResultTransitionComponent : BattleResultProgressComponent
{
	private enum eANIMATION
	{
		OPEN,
		CLOSE,
	}
	
	private Dictionary<eANIMATION, Art_UIPlayTweens> anim = new Dictionary<eANIMATION, Art_UIPlayTweens>();
	private UILabel staminaLabel;
	
	private FreePlayItems				freePlayItems;
	private PortalMatchingItems			portalMatchingItems;
	private LoseItems					loseItems;
	private StageProgressComponent		stageProgress;
	
	/// <summary>
	/// Switched on at the start of every Open.
	/// </summary>
	private GameObject					backGroundCollision;

	/// <summary>
	/// PushClose calls this directly, so an owner must assign it before the close button can be
	/// pressed.
	/// </summary>
	public System.Action				OnClose;
	public System.Action<StageData>		OnSelectStage;
	public System.Action				OnGotoCharacter;
	public System.Action				OnMakeRoom;
	public System.Action				OnFindRoom;

	/// <summary>
	/// Stage given to the latest Open; Retry, NextStage and OnStaminaCheck read it later, when a
	/// button is pressed.
	/// </summary>
	private StageData					nowStage;

#region overrides for Abstracts
	protected override void SetupByGameObjectData( GameObjectData obj )
	{
		switch( obj.name )
		{
		case "button0":
			EventDelegate.Add( obj.obj.GetComponent<UIButton>().onClick, PushClose );
			break;
		case "text0":
			staminaLabel = obj.obj.GetComponent<UILabel>();
			break;
		case "tween0":
			anim.Add ( eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>() );
			break;
		case "tween1":
			anim.Add ( eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>() );
			break;
		case "list0":
			freePlayItems = new FreePlayItems( obj.obj.GetComponent<Art_GameObjectList>() );
			break;
		case "list1":
			portalMatchingItems = new PortalMatchingItems( obj.obj.GetComponent<Art_GameObjectList>() );
			break;
		case "list2":
			loseItems = new LoseItems( obj.obj.GetComponent<Art_GameObjectList>() );
			break;
		case "node0":
		{
			var node = obj.obj;
			// Existing children are removed first, so the node holds only the progress component
			// created here.
			node.DestroyAllChildren();
			stageProgress = StageProgressComponent.MakeProgressComponent( node.transform );
		}
			break;
		case "collision":
			backGroundCollision = obj.obj;
			break;
		}
	}
	
	protected override void InitializeAfterSetupGameObjectList()
	{
		// Wiring happens here, not during setup, because all three groups must exist first and the
		// order of names in the object list is not relied on.
		freePlayItems.OnRetry		= Retry;
		freePlayItems.OnNextStage	= NextStage;
		loseItems.OnRetry			= Retry;
		loseItems.OnGotoCharacter	= GotoCharacter;
		
		portalMatchingItems.OnMakeRoom	= MakeRoom;
		portalMatchingItems.OnFindRoom	= FindRoom;
	}
#endregion
	
	public override void Open( UIBattleResultData resultData )
	{
		// Battle path: the next stage comes from the result data rather than from a lookup.
		Open( resultData.PlayStage, resultData.NextStage, resultData.Result.m_win, resultData.IsPortalMatching );
	}
	
	public void OpenForLobby( StageData stage, bool isPortalMatching, bool isWin )
	{
		// Lobby path: the next stage is looked up from the given stage, and the flags are
		// reordered to match the private Open.
		Open (
			stage,
			StageData.GetNextStage( stage ),
			isWin,
			isPortalMatching
		);
	}
	
	private void Open( StageData stage, StageData nextStage, bool isWin, bool isPortalMatching )
	{
		backGroundCollision.SetActive( true );

		nowStage = stage;		
		// Shows current over maximum stamina; for example, 12 and 30 give "12/30".
		staminaLabel.text = string.Format( "{0}/{1}", G.UserInfo.stamina, G.UserInfo.maxStamina );
		
		// The stages of the current stage's group, passed to the progress display at the end.
		var stages = StageData.GetGroupStages( nowStage );

		// Portal matching hides the free-play items and the lose items.
		if( isPortalMatching )
		{
			freePlayItems.SetActive( false );
			loseItems.SetActive( false );
			portalMatchingItems.SetActive( true );
			portalMatchingItems.Setup();
		}
		else
		{
			portalMatchingItems.SetActive( false );
			// Outside portal matching, exactly one of the win and lose groups is visible: a win
			// shows the free-play group and a loss shows the lose group.
			freePlayItems.SetActive( isWin );
			loseItems.SetActive( !isWin );
			
			// パネルボタン設定
			if( isWin )
			{
				//ボスの場合はnextStage==null
				if( nowStage.IsBossStage )
				{
					// ボスならボスボタン
					freePlayItems.SetupForBossStage( nowStage.stamina );
				}
				else
				{
					//ザコならザコボタン
					if( nextStage != null )
					{
						// Only a non-boss stage that has a following stage shows the next-stage
						// button; costs 5 and 8 show "5" and "8" in the two labels.
						freePlayItems.SetupForZakoStage( nowStage.stamina, nextStage.stamina );
					}
					else
					{
						// 次クエストがないので、ボスクエボス
						freePlayItems.SetupForBossStage( nowStage.stamina );
					}
				}
			}
			else
			{
				// On a loss with no stage, the lose group is still shown but its stamina label
				// keeps its old text.
				if( nowStage != null ) loseItems.Setup( nowStage.stamina );
			}
		}
		
		// Runs on both branches, so the progress display always reflects the current stage before
		// the open tween plays.
		stageProgress.ShowAndSetup( stages, nowStage );
		anim[eANIMATION.OPEN].Play();
	}
	
	protected override Art_UIPlayTweens CloseAnimation
	{
		get
		{
			return anim[eANIMATION.CLOSE];		
		}
	}
	
	private void PushClose()
	{
		// Close uses a different sound effect ID from the other buttons. The callback runs before
		// IsDone is set.
		G.audioManager.PlaySE( 1001, eSOUNDPRIORITY.SYSTEM_SE );
		OnClose();
		IsDone = true;
	}
			
	// リトライボタン
	private void Retry()
	{
		G.audioManager.PlaySE( 1000, eSOUNDPRIORITY.SYSTEM_SE );
		// Selection is deferred: OnSelectStage and IsDone happen only in the check's completion
		// callback, so cancelling the check leaves this screen open.
		OnStaminaCheck(
			nowStage,
			()=> {
				if( OnSelectStage != null ) OnSelectStage( nowStage );
				IsDone = true;
			} );
	}

	// 次のクエストへボタン
	private void NextStage()
	{
		G.audioManager.PlaySE( 1000, eSOUNDPRIORITY.SYSTEM_SE );
		// The next stage is looked up once for the check and again on completion; both lookups use
		// nowStage as it is at that time.
		OnStaminaCheck(
			StageData.GetNextStage( nowStage ),
			()=> {
				if( OnSelectStage != null ) OnSelectStage( StageData.GetNextStage( nowStage ) );
				IsDone = true;
			} );
	}

	// フォーメーションを見直す
	private void GotoCharacter()
	{
		G.audioManager.PlaySE( 1000, eSOUNDPRIORITY.SYSTEM_SE );
		if( OnGotoCharacter != null ) OnGotoCharacter();
		// These actions skip the stamina check and finish the screen at once.
		IsDone = true;
	}

	// ルーム作る
	private void MakeRoom()
	{
		G.audioManager.PlaySE( 1000, eSOUNDPRIORITY.SYSTEM_SE );
		if( OnMakeRoom != null ) OnMakeRoom();
		IsDone = true;
	}
	
	// ルーム探す
	private void FindRoom()
	{
		G.audioManager.PlaySE( 1000, eSOUNDPRIORITY.SYSTEM_SE );
		if( OnFindRoom != null ) OnFindRoom();
		IsDone = true;
	}
	
	// スタミナが足りてればステージを決定する
	private void OnStaminaCheck( StageData checkStage, System.Action onComplete )
	{
		// ザコかボスでログAPIの意味が変わります
		var linkID =
			(nowStage.IsBossStage)
			? global::LANRIVEX.Tables.ApiErrorConfig.eSCREENID.BOSS_RESULT
			: global::LANRIVEX.Tables.ApiErrorConfig.eSCREENID.ZAKO_RESULT;

		// The screen ID passed to Start depends on whether the current stage, not checkStage, is a
		// boss stage. A new controller is made per press; both outcomes close it, and only
		// completion runs onComplete, after the close.
		var startCheck = new QuestStartCheckController();
		startCheck.OnCancel		= ()=>{ startCheck.Close( null ); };		// キャンセルされた時の処理
		startCheck.OnComplete	= ()=>{	startCheck.Close( null ); onComplete(); };	// 処理成功
		startCheck.Start( linkID, checkStage );

	}
	
    /// <summary>
    /// Win panel wrapper: it forwards the retry and next-stage buttons and fills the stamina labels
    /// of the current and next stage. The children button0, button1, text0 and text1 must exist in
    /// the list.
    /// </summary>
    private class FreePlayItems
    {
		private GameObject root;
		
        private UILabel nowStageStaminaLabel;
        private UILabel nextStageStaminaLabel;

        private UIButton nextStageButton;

        public System.Action OnRetry;
        public System.Action OnNextStage;

        public FreePlayItems( Art_GameObjectList objList )
        {
			root = objList.gameObject;

            UIButton retryButton = objList.FindByName("button0").GetComponent<UIButton>();
            EventDelegate.Add( retryButton.onClick, retry );

            nextStageButton = objList.FindByName("button1").GetComponent<UIButton>();
            EventDelegate.Add( nextStageButton.onClick, nextStage );
			
            nowStageStaminaLabel    = objList.FindByName("text0").GetComponent<UILabel>();
            nextStageStaminaLabel   = objList.FindByName("text1").GetComponent<UILabel>();
        }

        private void retry()
        {
            if( OnRetry != null ) OnRetry();
        }

        private void nextStage()
        {
            if( OnNextStage != null ) OnNextStage();
        }

        public void SetupForBossStage( byte nowStageStamina )
        {
            // Hides the next-stage button; the next-stage label keeps whatever text it had.
            nextStageButton.gameObject.SetActive(false);
            Setup( nowStageStamina );
        }

        public void SetupForZakoStage( byte nowStageStamina, byte nextStageStamina )
        {
            nextStageButton.gameObject.SetActive(true);
            nextStageStaminaLabel.text = nextStageStamina.ToString();
            Setup( nowStageStamina );
        }

        private void Setup( byte nowStageStamina )
        {
			// Activates the root itself, so either setup method makes the group visible even after
			// SetActive(false).
			root.SetActive(true);
            nowStageStaminaLabel.text = nowStageStamina.ToString();
        }
		
		public void SetActive( bool isActive )
		{
			root.SetActive( isActive );
		}
    }
	
	/// <summary>
	/// Portal-matching wrapper with make-room and find-room buttons only; Setup just shows the
	/// root.
	/// </summary>
	private class PortalMatchingItems
	{
		private GameObject root;
		
		public System.Action OnMakeRoom;
		public System.Action OnFindRoom;
		
		public PortalMatchingItems( Art_GameObjectList objList )
		{
			root = objList.gameObject;
			
			UIButton makeRoomButton = objList.FindByName("button0").GetComponent<UIButton>();
			EventDelegate.Add( makeRoomButton.onClick, makeRoom );
			
			UIButton findRoomButton = objList.FindByName("button1").GetComponent<UIButton>();
			EventDelegate.Add( findRoomButton.onClick, findRoom );
		}
		
		private void makeRoom()
		{
			if( OnMakeRoom != null ) OnMakeRoom();
		}
		
		private void findRoom()
		{
			if( OnFindRoom != null ) OnFindRoom();
		}
		
		public void Setup()
		{
            root.SetActive(true);
		}

		public void SetActive( bool isActive )
		{
			root.SetActive( isActive );
		}
	}
	
	/// <summary>
	/// Loss panel wrapper: retry and formation buttons plus the current stage's stamina label.
	/// </summary>
	private class LoseItems
	{
		private GameObject root;
		
		private UILabel		nowStageStaminaLabel;
		
		public System.Action OnRetry;
		public System.Action OnGotoCharacter;

		public LoseItems( Art_GameObjectList objList )
		{
			root = objList.gameObject;

            UIButton retryButton = objList.FindByName("button0").GetComponent<UIButton>();
            EventDelegate.Add( retryButton.onClick, retry );

			UIButton characterButton = objList.FindByName("button1").GetComponent<UIButton>();
			EventDelegate.Add( characterButton.onClick, gotoCharacter );
			
			nowStageStaminaLabel    = objList.FindByName("text0").GetComponent<UILabel>();
        }

        private void retry()
        {
            if( OnRetry != null ) OnRetry();
        }
		
		private void gotoCharacter()
		{
			if( OnGotoCharacter != null ) OnGotoCharacter();
		}
		
		public void Setup( byte nowStageStamina )
		{
			root.SetActive(true);
			// Shows the byte cost as a plain decimal from 0 to 255.
			nowStageStaminaLabel.text = nowStageStamina.ToString();
		}
		
		public void SetActive( bool isActive )
		{
			root.SetActive( isActive );
		}
	}
}
