/*
 * Runs the title screen and the login flow that leads into the game. OnAddTask restores volumes,
 * starts BGM and adds the helper tasks. OnLateUpdate then builds the title UI once through
 * loadData. A title tap fetches the API and asset roots in a coroutine, then posts
 * MessageID_LoginRequest back to this task. HandleMessage turns that into the agreement modal, an
 * existing login or a new-account login, each followed by the constant list, LINK login and
 * routing to the tutorial, an in-progress battle or the lobby. The transfer path restores a LINK
 * token and registers the device for fresh credentials.
 */
using System;
using System.Collections;
using UnityEngine;
using UniRx;

namespace LANRIVEX.Task
{
	using Utils;

	public class TitleTask : TaskBase
	{

		// title に来る前に必要な情報を取得
		private enum eDestinationResult : byte
		{
			SUCCESS,			// 正常に取得できた
			NOT_BUNDLEVERSION,	// BundleVersion がなかった
			NOT_APIURL,			// ApiURL が 空だった
			NOT_ASSETURL,		// AssetBundleのURL が空だった
			API_ERROR,			// APIでエラーが発生した
		}
		private string ApiWebRoot = "";

		/// <summary>
		/// IDs posted through the task scheduler to TitleTask and dispatched in HandleMessage:
		/// LoginRequest comes from a successful title tap or the new-play button, LinkTransfer from
		/// the transfer button or the data-transfer button, DebugDeleteKey from the PushOld button.
		/// </summary>
		public const ushort MessageID_LoginRequest = 10000;
		public const ushort MessageID_LinkTransfer = 10001;
		public const ushort MessageID_DebugDeleteKey = 30000;

		/// <summary>
		/// Stage fetched with StageData.Get for the first tutorial battle, in both the
		/// returning-user and the new-user login paths.
		/// </summary>
		private const ushort TUTORIAL_STAGEID = 1;


		public TitleTask() : base(TaskType.TitleTask) { }

		/// <summary>
		/// Instantiated by createUI or createSemiProEndUI and destroyed in OnRelease;
		/// titleMovieObject is its Art_GameObjectList, used to find the opening tween.
		/// </summary>
		private GameObject titleMovie = null;
		private Art_GameObjectList titleMovieObject = null;
		private PnlTitleComponent pnlTitleComponent = null;

		private UIManager uiManager = null;
		/// <summary>
		/// Panel id returned by uiManager.addPanel; DisplayAgreement treats an id of 0 as a failed
		/// load.
		/// </summary>
		private ushort pnl_title = 0;
		private ushort pnl_serverselect = 0;

		public enum eLOADSTATE : byte
		{
			eWAITING_UI,
			eLOAD_COMPLETE,
			eLOAD_ERROR,
		}
		/// <summary>
		/// Starts at 0, which is eWAITING_UI, so the first OnLateUpdate builds the UI even before
		/// OnInitialize sets it explicitly.
		/// </summary>
		private eLOADSTATE loadState = 0;

		/// <summary>
		/// Kept from the login response so the dialog callbacks GotoBattle and GotoArena can pass
		/// the in-progress battle or arena into LoginTask.EntryArgs.
		/// </summary>
		private Api.BattleStartBoss m_BattleStartBoss;
		private Api.QueueInfo BattleStartArena;

		/// <summary>
		/// Set by Login so HandleMessage drops repeated LoginRequest messages while a login is in
		/// flight; cleared by the constant-list error, both login error handlers and the debug
		/// delete message. The success paths shown leave it set.
		/// </summary>
		private bool isWaiting = false;

		public override string ToString()
		{
			return base.ToString() + " loadState:" + loadState;
		}

		/// <summary>
		/// Volumes are restored before PlayBGM so the title BGM starts at the saved level and not
		/// at a default.
		/// </summary>
		public override void OnAddTask()
		{
			InitializeSoundVolume();
			G.audioManager.PlayBGM(9, 1f);

			// 共通UI表示タスクパネル初期化
			G.taskScheduler.AddTask(new CommonUITask(), 50);
			// ローダー
			G.taskScheduler.AddTask( new BackgroundTask(), 50 );

			// Owns the panels added by this task; OnRelease calls cleanUp on it, so it must exist
			// before any panel is added.
			uiManager = new UIManager();

			// エラー表示テーブルを読み込む
			G.apiErrorConfigHolder = Tables.ApiErrorConfig.LoadFromSystemCsv();
		}

		public override void OnInitialize()
		{
			// Resetting isWaiting lets a new title tap start a login, and initializeTitle puts
			// loadState back to eWAITING_UI so the next OnLateUpdate rebuilds the UI.
			isWaiting = false;
			initializeTitle();

			MetapsAnalyticsScript.TrackEvent("Tutorial", "Title-2-1");
		}

		// 開放処理
		public override void OnRelease()
		{
			if (titleMovie != null)
			{
				GameObject.Destroy(titleMovie);
			}
			uiManager.cleanUp();

			base.OnRelease();
		}

		// LateUpdate
		public override void OnLateUpdate()
		{
			// In eWAITING_UI, loadData builds the UI and moves loadState to eLOAD_COMPLETE in the
			// same call, so this check stops calling it from the next frame on.
			if (loadState != eLOADSTATE.eLOAD_COMPLETE)
			{
				if (!loadData())
				{
					return;
				}
			}
		}

		// ボリュームの初期化
		void InitializeSoundVolume()
		{
			// Each default is linear 0.8 converted to decibels; it is used only when nothing is
			// stored under the matching key, and the loaded value goes to SetVolume as is.
			float bgmVolume = G.audioManager.ConvertLinearValueToDecibel(eVOLUME.BGM, 0.8f);
			float seVolume = G.audioManager.ConvertLinearValueToDecibel(eVOLUME.SE, 0.8f);
			float voiceVolume = G.audioManager.ConvertLinearValueToDecibel(eVOLUME.VOICE, 0.8f);

			G.audioManager.SetVolume(eVOLUME.BGM, LANRIVEX.Utils.TerminalStorageParamator.Load("BGMVolume", bgmVolume));
			G.audioManager.SetVolume(eVOLUME.SE, LANRIVEX.Utils.TerminalStorageParamator.Load("SEVolume", seVolume));
			G.audioManager.SetVolume(eVOLUME.VOICE, LANRIVEX.Utils.TerminalStorageParamator.Load("VOICEVolume", voiceVolume));
		}

		/// <summary>
		/// Both entry helpers fill exactly one in-progress slot of EntryArgs, the boss battle for
		/// GotoBattle and the arena queue for GotoArena, and hand a new LoginTask to
		/// LoadTaskManager with this task as the source.
		/// </summary>
		private void GotoBattle()
		{
			LoginTask.EntryArgs args = new LoginTask.EntryArgs(null, null, 0, false, m_BattleStartBoss, null);
			LoadTaskManager.Load(new LoadTask.LoadSetting(this, new LoginTask(args)));
		}
		private void GotoArena()
		{
			LoginTask.EntryArgs args = new LoginTask.EntryArgs(null, null, 0, false, null, BattleStartArena);
			LoadTaskManager.Load(new LoadTask.LoadSetting(this, new LoginTask(args)));
		}

		/// <summary>
		/// Runs after LINK login succeeds for an existing account. It fetches the constant list
		/// again, then sets up stage data and the header/footer task, then picks one destination
		/// from the login response.
		/// </summary>
		private void LoginAfterProc(Api.ApiLogin api)
		{
			RequestApiConstantList(() =>
			{
				// Stage data is loaded from CSV only when it isn't already held, so repeated
				// logins reuse the same table.
				if (G.stageDataHolder == null)
				{
					G.stageDataHolder = Tables.StageData.LoadFromCSV();
				}
				G.taskScheduler.AddTask(new HeaderFooterTask(), 50);
				HeaderFooterTask.SetTask(new HeaderFooterTask.HeaderFooterSetting(this));

				// The tutorial check comes first, so a user who has not visited the tutorial
				// battle goes there even when the response reports a battle or arena in progress.
				if (!G.TutorialFlagControl.IsVisited(G.eTUTORIALFLAG.BATTLE))
				{
					//チュートリアルへ
					Tables.StageData stageData = Tables.StageData.Get(TUTORIAL_STAGEID);
					new RequestFreeMatchingStageStart(Tables.ApiErrorConfig.eSCREENID.TUTORIAL_ZAKOBATTLE, this, OnApiBattleStartError, stageData);
				}
				else if (api.ApiResponse.Value.BattleInProgress != null)
				{
					m_BattleStartBoss = api.ApiResponse.Value.BattleInProgress;
					// Back force-retires the battle and then goes to the lobby; OK resumes the
					// stored battle through GotoBattle.
					OpenBattleInProgressDialog(330685,
						GotoBattle, ForceRetireAndLogin);
				}
				else if (api.ApiResponse.Value.ArenaInProgress != null)
				{
					BattleStartArena = api.ApiResponse.Value.ArenaInProgress;
					// The arena dialog has only an OK button, so resuming the arena is the only
					// choice offered.
					OpenArenaBattleInProgressDialog(330687,
						GotoArena);
				}
				else
				{
					// 全体タスクからロビーにインサートしていたがタスクを直接起動するように変更
					LoginTask.EntryArgs entryArgs = new LoginTask.EntryArgs(null, null, 0, false, null, null);

					// キャッシュデータの確認をしてホームを開く必要がなくなったのでその端末に残っているキャッシュデータの結果画面を開く
					if (api.ApiResponse.Value.ResponseCache != null)
					{
						// An unread stage result wins over an unread arena result; its reward and
						// mission data are copied into a BattleResultResponseData so LoginTask
						// receives it as a normal battle result.
						if (api.ApiResponse.Value.ResponseCache.UnreadStageResult != null)
						{
							LANRIVEX.Api.UnreadStageResult unreadStageResult = api.ApiResponse.Value.ResponseCache.UnreadStageResult;
							Api.BattleResultResponseData battleResultResponseData = new Api.BattleResultResponseData();
							battleResultResponseData.Reward = unreadStageResult.Reward;
							battleResultResponseData.MissionProgresses = unreadStageResult.MissionProgresses;
							battleResultResponseData.MissionRewards = unreadStageResult.MissionRewards;
							ResultData resultData = new ResultData((ushort)unreadStageResult.MasterStageId, battleResultResponseData, unreadStageResult.Win);
							entryArgs = new LoginTask.EntryArgs(resultData, null, (ushort)unreadStageResult.MasterStageId, unreadStageResult.Win, null, null);
						}
						else if (api.ApiResponse.Value.ResponseCache.UnreadArenaResult != null)
						{
							LANRIVEX.Api.UnreadArenaResult unreadArenaResult = api.ApiResponse.Value.ResponseCache.UnreadArenaResult;
							ArenaResultInfo arenaresult = new ArenaResultInfo();
							arenaresult.Set(api.ApiResponse.Value.ResponseCache.UnreadArenaResult.Win);
							ArenaResultData resultData = new ArenaResultData(unreadArenaResult, arenaresult);
							entryArgs = new LoginTask.EntryArgs(null, resultData, 0, false, null, null);
						}
					}

					// With no cached result, entryArgs stays all-empty and LoginTask starts
					// without a result screen, the same as GotoLobby.
					LoadTaskManager.Load(new LoadTask.LoadSetting(this, new LoginTask(entryArgs)));
				}
			});
		}
		private void GotoLobby()
		{
			LoginTask.EntryArgs args = new LoginTask.EntryArgs(null, null, 0, false, null, null);
			LoadTaskManager.Load(new LoadTask.LoadSetting(this, new LoginTask(args)));
		}
		private void BackToTitle(Api.ApiBase data, Tables.ApiErrorConfig.eACTION selecedAction) { }
		/// <summary>
		/// Sends the force-retire request; on success the lobby is opened through GotoLobby, and
		/// errors are passed to BackToTitle.
		/// </summary>
		private void ForceRetireAndLogin()
		{
			// 強制リタイア
			Api.ApiForceRetire api = new Api.ApiForceRetire();
			api.Initialize(Tables.ApiErrorConfig.eSCREENID.TITLE_LOGIN
						, (Api.ApiBase data) =>
						{
							// 成功したらロビーに行く
							GotoLobby();
						}
						, (Api.ApiBase data, Tables.ApiErrorConfig.eACTION selecedAction) =>
						{
							BackToTitle(data, selecedAction);
						}
			);
			WebRequestManager.WebRequest(api);
		}
		/// <summary>
		/// Each button runs its action before closing the modal, so the force-retire request or the
		/// load is already started when the dialog goes away.
		/// </summary>
		private void OpenBattleInProgressDialog(uint messageId, Action onDecide, Action onForceRetireToLogin)
		{
			CommonBackOkWindowData data = new CommonBackOkWindowData();
			data.text = Tables.String.ConvertString(messageId);
			data.onBack = () =>
			{
				onForceRetireToLogin();
				CommonUITask.CloseModalDialog();
			};
			data.onOk = () =>
			{
				onDecide();
				CommonUITask.CloseModalDialog();
			};
			CommonUITask.OpenModalDialog(data);
		}
		private void OpenArenaBattleInProgressDialog(uint messageId, Action onDecide)
		{
			CommonModalWindowData data = new CommonModalWindowData();
			data.text = Tables.String.ConvertString(messageId);
			var button = new CommonModalWindowData.ButtonSetting(CommonModalWindowData.eBUTTONCAPTION.ok, () =>
			{
				onDecide();
				CommonUITask.CloseModalDialog();
			});
			data.SetButton(button);
			CommonUITask.OpenModalDialog(data);
		}

		///<summary>
		///LINKへのログイン処理
		///</summary>
		private IEnumerator SendLINKLogin(Action<bool> onResult){
			TriLogger.LogD("============= SendLINKLogin.");

			bool linkLoginResult = false;

			yield return WaitUtil.WaitFor( done =>
				{
					LinkLogin.Login( Tables.ApiErrorConfig.eSCREENID.STONE_SHOP, ( bool success ) =>
					{
						linkLoginResult = success; 
						done();
					});
				} );

			TriLogger.LogD("============= SendLINKLogin Finished. : " + linkLoginResult);
			onResult(linkLoginResult);
		}

		/// <summary>
		/// Called for an existing account; the cast assumes the request was an ApiLogin.
		/// </summary>
		private void ApiLoginComplete(Api.ApiBase data)
		{
			TriLogger.Log("============= ApiLoginComplete");

			// ログインに成功すればlogin_codeとpasswordが受け取れるはずなのでキャストで取得
			Api.ApiLogin api = (Api.ApiLogin)data;
			// ClearHeaders also drops the login-code header set by loadLoginCode, so both headers
			// are set again. The hash is SHA256 of the stored password joined with the Hashkey
			// from this response.
			WebRequestManager.ClearHeaders();
			C.passwordHash = WebRequestManager.SHA256(C.password + api.ApiResponse.Value.Hashkey);
			WebRequestManager.SetHeaderKeyValue("X-OSG-LOGIN-CODE", C.loginCode);
			WebRequestManager.SetHeaderKeyValue("X-OSG-HASH", C.passwordHash);

			TriLogger.LogD("uuid:" + C.loginCode);

			// ログイン情報セット
			G.UserInfo.FriendCode = api.ApiResponse.Value.FriendCode;

			// Order after login is constant list, then LINK login, then LoginAfterProc; a LINK
			// failure only shows a message and leaves the title screen in place.
			RequestApiConstantList(() =>
			{
				G.dataloadManager.StartCoroutine(
					SendLINKLogin( (bool succeed ) =>
					{
						if( succeed )
						{
							LoginAfterProc(api);
						}
						else
						{
							G.ShowSystemMessage("LINK Login に失敗しました" );
						}
					} )
				);
			});
		}

		/// <summary>
		/// New-account counterpart of ApiLoginComplete: credentials come from the response and are
		/// registered first, and the hash uses the response password instead of a stored one.
		/// </summary>
		private void ApiNewLoginComplete(Api.ApiBase data)
		{
			// ログインに成功すればlogin_codeとpasswordが受け取れるはずなのでキャストで取得
			Api.ApiLogin api = (Api.ApiLogin)data;
			
			C.RegisterNewUserInformation(api.ApiResponse.Value.LoginCode, api.ApiResponse.Value.Password, api.ApiResponse.Value.ConfirmationCode);

			WebRequestManager.ClearHeaders();
			C.passwordHash = WebRequestManager.SHA256(api.ApiResponse.Value.Password + api.ApiResponse.Value.Hashkey);
			WebRequestManager.SetHeaderKeyValue("X-OSG-LOGIN-CODE", api.ApiResponse.Value.LoginCode);
			WebRequestManager.SetHeaderKeyValue("X-OSG-HASH", C.passwordHash);

			TriLogger.LogD("uuid:"		+ api.ApiResponse.Value.LoginCode);

			// ユーザー情報セット
			G.UserInfo.FriendCode = api.ApiResponse.Value.FriendCode;

			// After LINK login, a new account always goes to the tutorial battle; the in-progress
			// and cached-result checks of LoginAfterProc are skipped.
			RequestApiConstantList(() =>
									{
										G.dataloadManager.StartCoroutine(
											SendLINKLogin( ( bool succeed) =>
											{
												if( succeed )
												{
													//チュートリアルへ
													if (G.stageDataHolder == null)
													{
														G.stageDataHolder = Tables.StageData.LoadFromCSV();
													}
													G.taskScheduler.AddTask(new HeaderFooterTask(), 50);
													HeaderFooterTask.SetTask(new HeaderFooterTask.HeaderFooterSetting(this));
													Tables.StageData stageData = Tables.StageData.Get(TUTORIAL_STAGEID);
													new RequestFreeMatchingStageStart(Tables.ApiErrorConfig.eSCREENID.TUTORIAL_ZAKOBATTLE, this, OnApiBattleStartError, stageData);

												}
												else
												{
													G.ShowSystemMessage("LINK Login に失敗しました" );
												}
											}
										))
									;});
		}

		/// <summary>
		/// onGameStart runs only from the success callback; on error, ApiConstantListError just
		/// clears isWaiting so the title can be tapped again.
		/// </summary>
		private void RequestApiConstantList(Action onGameStart)
		{
			Api.ApiConstantList api = new Api.ApiConstantList();
			api.Initialize(Tables.ApiErrorConfig.eSCREENID.TITLE_LOGIN,
			(Api.ApiBase data) =>
			{
				ApiConstantListComplete(data, onGameStart);
			},
			ApiConstantListError
			);
			WebRequestManager.WebRequest(api);
		}

		private void ApiConstantListComplete(Api.ApiBase data, Action onGameStart)
		{
			// Integers and strings are stored before the version header is set, and the header is
			// added after the login code and hash were set, so it sits alongside them on later
			// requests.
			Api.ApiConstantList api = data as Api.ApiConstantList;
			Constants.Set(api.ApiResponse.Value.Integers);
			Constants.Set(api.ApiResponse.Value.Strings);

			WebRequestManager.SetHeaderKeyValue("X-OSG-CONSTANTS-VERSION", Constants.VERSION);

			onGameStart();
		}

		private void ApiConstantListError(Api.ApiBase data, Tables.ApiErrorConfig.eACTION selecedAction)
		{
			isWaiting = false;
		}

		private void OnApiBattleStartError(Api.ApiBase api)
		{
			TriLogger.LogE("------ error");
		}

		/// <summary>
		/// Error code 139 opens a two-button choice. Left posts LinkTransfer; right clears the
		/// saved user information and posts LoginRequest, so loadLoginCode then fails and Login
		/// falls through to NewLogin. isWaiting is cleared at once, before the user picks, so the
		/// posted LoginRequest is not dropped by HandleMessage.
		/// </summary>
		private void ApiLoginError(Api.ApiBase data, Tables.ApiErrorConfig.eACTION reaction)
		{
			// userの特定失敗エラーの場合
			if (data.m_errorCode == 139)
			{
                CommonUITask.OpenModalDialog(new CommonTwoButtonWindowData()
				{
                   text = G.stringsParamHolder.Param<string>(393319, 1),
                   captionLeftButton = CommonModalWindowData.eBUTTONCAPTION.normal_dataTransfer,
                   captionRightButton = CommonModalWindowData.eBUTTONCAPTION.newPlay,
                   onLeftButton = () =>
                   {
                       TriLogger.LogD("========== link transfer ==========");
                       CommonUITask.CloseModalDialog();
                       G.taskScheduler.PostMessage(TaskType.TitleTask, TitleTask.MessageID_LinkTransfer);
                   },
                   onRightButton = () =>
                   {
                       TriLogger.LogD("========== new play ==========");
                       CommonUITask.CloseModalDialog();
                       C.ClearUserInformation();
                       G.taskScheduler.PostMessage(TaskType.TitleTask, TitleTask.MessageID_LoginRequest);
                   }
                });

				isWaiting = false;
			}
			else
			{
				isWaiting = false;
			}
		}

		private void ApiNewLoginError(Api.ApiBase data, Tables.ApiErrorConfig.eACTION reaction)
		{
			isWaiting = false;
		}

		private string CreateWebRoot()
		{
			return "http://" + ApiWebRoot;
		}

		/// <summary>
		/// An id of 0 or a missing object does nothing. Otherwise the closing tween plays first,
		/// then the panel is removed, the agreement flag is saved so later requests skip the modal,
		/// and Login starts.
		/// </summary>
		void OnClickYes(ushort id, Art_GameObjectList obj)
		{
			if (id == 0 || obj == null)
			{
				return;
			}

			obj.FindByName("tween1").GetComponent<Art_UIPlayTweens>().Play(() =>
			{
				uiManager.remove(id);
				TitleFlagController.SetVisited(eTITLEFLAG.AGREEMENT);
				Login();
			});
		}

		/// <summary>
		/// Only closes the modal; the agreement flag stays unset, so the next login request shows
		/// it again.
		/// </summary>
		void OnClickNo(ushort id, Art_GameObjectList obj)
		{
			if (id == 0 || obj == null)
			{
				return;
			}

			obj.FindByName("tween1").GetComponent<Art_UIPlayTweens>().Play(() =>
			{
				uiManager.remove(id);
			});
		}

		void OnClickAgreement()
		{
			ShowAgreementWebView();
		}

		/// <summary>
		/// Builds the agreement modal with its two labels and three buttons, then plays its opening
		/// tween.
		/// </summary>
		void DisplayAgreement()
		{
			ushort id = uiManager.addPanel("UI/Common/Component/pre_Pnl_Agreement_Modal");
			if (id == 0)
			{
				Debug.Log("pre_Pnl_Agreement_Modal prefab none");
				return;
			}

			Art_GameObjectList obj = uiManager.getTransform(id).GetComponent<Art_GameObjectList>();
			if (obj == null)
			{
				Debug.Log("pre_Pnl_Agreement_Modal GameObjectList none");
				return;
			}

			obj.FindByName("list0").GetComponent<Art_GameObjectList>().FindByName("localize0").GetComponent<UILabel>().text = Tables.String.ConvertString(327781);
			obj.FindByName("list0").GetComponent<Art_GameObjectList>().FindByName("localize1").GetComponent<UILabel>().text = Tables.String.ConvertString(393317);

			UIButton okButton = obj.FindByName("list0").GetComponent<Art_GameObjectList>().FindByName("button0").GetComponent<UIButton>();
			// Take(1) makes the OK handler run at most once even if it is tapped again during the
			// closing tween, and AddTo disposes the subscription with obj. The other two buttons
			// use plain EventDelegate handlers without that limit.
			Observable.FromEvent<EventDelegate.Callback>(
				h => new EventDelegate.Callback(h.Invoke),
				h => EventDelegate.Add(okButton.onClick, h),
				h => EventDelegate.Remove(okButton.onClick, h)
			).Take(1).Subscribe(_ => OnClickYes(id, obj)).AddTo(obj);

			EventDelegate.Add(
				obj.FindByName("list0").GetComponent<Art_GameObjectList>().FindByName("button1").GetComponent<UIButton>().onClick,
				() => OnClickNo(id, obj)
			);

			EventDelegate.Add(
				obj.FindByName("list0").GetComponent<Art_GameObjectList>().FindByName("button2").GetComponent<UIButton>().onClick,
				OnClickAgreement
			);

			obj.FindByName("tween0").GetComponent<Art_UIPlayTweens>().Play();
		}

		void ShowAgreementWebView()
		{
            CommonUITask.OpenWebViewDialog(eWEBVIEW_MODE.ServiceAgreement);
		}

		// 複数のデータがありえるなら、このままでもいいかもしれないが、
		// 基本は1つに集約する場合は、Control系クラス使い回したほうがいいかも
		bool loadLoginCode()
		{
			// Returns false when no saved user information loads; on true the login-code header is
			// set before the caller sends ApiLogin.
			if (!C.LoadUserInformation())
			{
				return false;
			}

			WebRequestManager.SetHeaderKeyValue("X-OSG-LOGIN-CODE", C.loginCode);
			return true;
		}

		void LoginRequest()
		{
			// The agreement modal comes first until it has been accepted; OnClickYes then calls
			// Login itself.
			if (!TitleFlagController.IsVisited(eTITLEFLAG.AGREEMENT))
			{
				DisplayAgreement();
			}
			else
			{
				Login();
			}
		}

		/// <summary>
		/// Switches the web root from the fixed host used by GetDestinationInfo to the API root it
		/// returned, then logs in with saved credentials or creates a new account.
		/// </summary>
		void Login()
		{
			G.frontWebRoot = CreateWebRoot();
			TriLogger.LogD("url:" + G.frontWebRoot);

			Api.ApiLogin api = new Api.ApiLogin();

			if (!loadLoginCode())
			{
				NewLogin();
				//ダイアログはいらない、問答無用で新規アカウントでスタートさせる
			}
			else
			{
				api.Initialize(Tables.ApiErrorConfig.eSCREENID.TITLE_LOGIN
				, ApiLoginComplete
				, ApiLoginError);
				WebRequestManager.WebRequest(api);
			}

			// Set after either request is sent; only the error handlers and the debug delete
			// message clear it again.
			isWaiting = true;
		}

		void NewLogin()
		{
			Api.ApiLogin api = new Api.ApiLogin();
			api.Initialize(Tables.ApiErrorConfig.eSCREENID.TITLE_LOGIN
			, ApiNewLoginComplete
			, ApiNewLoginError);
			WebRequestManager.WebRequest(api);
		}

		// メッセージを受け取る処理
		public override object HandleMessage(Message message)
		{
			// Always returns null. LoginRequest is ignored while isWaiting is set; DebugDeleteKey
			// clears the saved user information, refreshes the confirmation label and clears
			// isWaiting so a fresh login can start.
			switch (message.ID)
			{
			case MessageID_LoginRequest:
				if(isWaiting)
				{
					return null;
				}
				LoginRequest();
				break;
			case MessageID_LinkTransfer:
				linkTransfer();
				break;

			case MessageID_DebugDeleteKey:
				G.ShowSystemMessage("Cache Data Delete");
				isWaiting = false;
				C.ClearUserInformation();
				updateConfirmationCode();
				break;

			default:
				break;
			}
			return null;
		}


		/// <summary>
		/// Refreshes the web root from ApiWebRoot and the confirmation code on the title panel.
		/// </summary>
		private void OnUpdateLabels()
		{
			// Web通信先のWebRootを更新
			G.frontWebRoot = CreateWebRoot();

			updateConfirmationCode();
		}

		private void updateConfirmationCode()
		{
			// Does nothing on the end-of-service UI, because only createUI sets pnlTitleComponent.
			if (pnlTitleComponent != null)
			{
				pnlTitleComponent.SetID (Registry.GetConfirmationCode_());
			}
		}

		void initializeTitle()
		{
			loadState = eLOADSTATE.eWAITING_UI;
		}

		/// <summary>
		/// Returns true only once loadState is eLOAD_COMPLETE. The call that builds the UI still
		/// returns false, and the next frame returns true.
		/// </summary>
		bool loadData()
		{
			switch (loadState)
			{
			case eLOADSTATE.eWAITING_UI:
				// Compares the device clock in DateTime.Now, not G.gameDateTime, against
				// C.SEMIPRO_END_DATE to choose the end-of-service screen.
				if (DateTime.Now >= C.SEMIPRO_END_DATE)
				{
					createSemiProEndUI();
				}
				else
				{
					createUI();
				}
				
				break;
			case eLOADSTATE.eLOAD_ERROR:
				TriLogger.Log("load error!!!!!!!!!!!!");
				return false;
			case eLOADSTATE.eLOAD_COMPLETE:
				return true;
			}
			return false;
		}

		/// <summary>
		/// Variant of createUI with a different movie and panel whose only action opens an external
		/// page. It wires no title, login or transfer callbacks, so no login can start from this
		/// screen.
		/// </summary>
		void createSemiProEndUI()
		{
			if (loadState != eLOADSTATE.eWAITING_UI)
			{
				return;
			}

			// object setup
			titleMovie = GameObject.Instantiate(Resources.Load("System/TitleBGMovieEnd/TitleBGMovieEnd")) as GameObject;
			titleMovieObject = titleMovie.GetComponent<Art_GameObjectList>();

			pnl_title = uiManager.addPanel("UI/Common/Component/pre_Pnl_TitleBGMovieEnd");
			PnlTitleEndComponent titleEndComponent = uiManager.getGameObject(pnl_title).AddComponent<PnlTitleEndComponent>();
			titleEndComponent.PushAction = () => Application.OpenURL("https://www.sample-games.example/preregister/");
			titleEndComponent.PlayTween(PnlTitleEndComponent.eAnimationType.OPEN);
			
			loadState = eLOADSTATE.eLOAD_COMPLETE;
		}

		/// <summary>
		/// Does nothing unless loadState is eWAITING_UI, so a second call can't stack a second
		/// movie or panel.
		/// </summary>
		void createUI()
		{
			if (loadState != eLOADSTATE.eWAITING_UI)
			{
				return;
			}

			// object setup
			titleMovie = GameObject.Instantiate(Resources.Load("System/TitleBGMovie/TitleBGMovie")) as GameObject;
			titleMovieObject = titleMovie.GetComponent<Art_GameObjectList>();

			pnl_title = uiManager.addPanel("UI/Common/Component/Pnl_Title");
			pnlTitleComponent = uiManager.getGameObject(pnl_title).AddComponent<PnlTitleComponent>();
			pnlTitleComponent.PushTitle = OnPushTitle;
			pnlTitleComponent.PushCacheClear = _cacheClear;
			pnlTitleComponent.PushOld = _deleteKey;
			updateConfirmationCode();
			pnlTitleComponent.SetVersion(VersionLabel.version);
			pnlTitleComponent.PushContact = mail;
			pnlTitleComponent.PushDataTransfer = onTransferButtonClick;

			// Adds a LoadTask when none exists; otherwise it fades the existing one in.
			if (!G.taskScheduler.IsTask(TaskType.LoadTask))
			{
				G.taskScheduler.AddTask(new LoadTask(), 50);
			}
			else
			{
				LoadTaskManager.FadeIn();
			}

			titleMovieObject.FindByName("tween0").GetComponent<Art_UIPlayTweens>().Play();

			pnlTitleComponent.PlayTween();

			OpenDailyWebView();

			loadState = eLOADSTATE.eLOAD_COMPLETE;
		}

		/// <summary>
		/// ログイン時に１日１回ダイアログを開く
		/// </summary>
		void OpenDailyWebView()
		{
			if (!G.TutorialFlagControl.IsVisited(G.eTUTORIALFLAG.BATTLE))
			{
				return;
			}

			string lastopentime = LANRIVEX.Utils.TerminalStorageParamator.Load("daily_webview_time", "0");
			DateTime lastopendatetime = DateTimeExtensions.UnixTimeToDateTime(uint.Parse(lastopentime));

			//午前5時を基準に判定
			DateTime systemnow     = G.gameDateTime.Now;
			DateTime dailyborder   = new DateTime(systemnow.Year, systemnow.Month, systemnow.Day, 5, 0, 0);
			if (systemnow.Hour < 5)
			{
				dailyborder = dailyborder.AddDays(-1);
			}

			if (lastopendatetime < dailyborder)
			{
				CommonUITask.OpenWebViewDialog( eWEBVIEW_MODE.Infomation );
				LANRIVEX.Utils.TerminalStorageParamator.Save("daily_webview_time", DateTimeExtensions.DateTimeToUnixTime(systemnow).ToString());
			}
		}

		/// <summary>
		/// APIとAssetBundleの接続先を取得する
		/// </summary>
		/// <param name="onComplete">取得結果を受け取るコールバック</param>
		IEnumerator GetDestinationInfo(Action<eDestinationResult> onComplete)
		{
			bool IsErrorStartup = false;

			byte loadingid = LoadingUITask.Show();
			TextAsset bundleversionfile = Resources.Load("System/BundleVersion") as TextAsset;
			if (bundleversionfile == null)
			{
				LoadingUITask.Hide(loadingid);
				if (onComplete != null) { onComplete( eDestinationResult.NOT_BUNDLEVERSION ); }
				yield break;
			}

			Api.DestinationInfoRequest request = new Api.DestinationInfoRequest();
			request.Version  = bundleversionfile.text.Trim();
			request.Platform = "android";
			G.frontWebRoot   = "http://api.sample-games.example:80";
			TriLogger.Log( "request:" + request.Version + "," + request.Platform );

			bool                       EndApi = false;
			Api.ApiDestinationInfo     api    = new Api.ApiDestinationInfo(request);

			api.Initialize(Tables.ApiErrorConfig.eSCREENID.TITLE_BEFORE
				, apibase =>
				{
					//APIで渡すURLはhttpなしを受け取る。
					Api.ApiDestinationInfo destapi = apibase as Api.ApiDestinationInfo;
					// Fields are overwritten only when the response carries them, so a null keeps
					// the earlier ApiWebRoot or assetBundleRoot.
					if( destapi.ApiResponse.Value.ApiUrlNullable != null )
					{
						ApiWebRoot = destapi.ApiResponse.Value.ApiUrlNullable;
					}
					if( destapi.ApiResponse.Value.AssetBundleUrlNullable != null)
					{ 
						G.assetBundleRoot = "http://" + destapi.ApiResponse.Value.AssetBundleUrlNullable;
					}
					EndApi = true;
				}, (apibase, reaction) =>
				{
					EndApi=true;
					IsErrorStartup=true;
				}
			);
			WebRequestManager.WebRequest(api);

			while (EndApi == false)
			{
				yield return null;
			}

			TriLogger.Log( "response:" + ApiWebRoot + "," +G.assetBundleRoot + "," + IsErrorStartup );

			// The loader is hidden before onComplete runs. An API error is reported before the URL
			// checks, and an empty API root is checked before the asset root.
			LoadingUITask.Hide(loadingid);

			if (IsErrorStartup)
			{
				if (onComplete != null) { onComplete( eDestinationResult.API_ERROR ); }
				yield break;
			}
			if (ApiWebRoot == "")
			{
				if (onComplete != null) { onComplete( eDestinationResult.NOT_APIURL ); }
			}
			else if (G.assetBundleRoot == "")
			{
				if (onComplete != null) { onComplete( eDestinationResult.NOT_ASSETURL ); }
			}
			else
			{
				if (onComplete != null) { onComplete( eDestinationResult.SUCCESS ); }
			}
		}

		/// <summary>
		/// Plays the tap SE and runs GetDestinationInfo on G.dataloadManager, since this task can't
		/// host a coroutine itself. Success posts a message instead of calling LoginRequest
		/// directly, so the isWaiting check in HandleMessage applies.
		/// </summary>
		void OnPushTitle()
		{
			G.audioManager.PlaySE( 1000, eSOUNDPRIORITY.SYSTEM_SE );

			//onComplete内のログインで非同期処理のOKを使っているので、LoadingUITaskのHideが先に呼ばれるのを防ぐ
			G.dataloadManager.StartCoroutine(
				GetDestinationInfo(result =>
				{
					switch (result)
					{
					case eDestinationResult.SUCCESS:
						G.taskScheduler.PostMessage(TaskType.TitleTask, MessageID_LoginRequest);
						break;
					case eDestinationResult.NOT_APIURL:
					case eDestinationResult.NOT_ASSETURL:
						G.ShowSystemMessage(Tables.String.ConvertString(11));
						break;
					case eDestinationResult.NOT_BUNDLEVERSION:
						G.ShowSystemMessage("BundleVersion ファイルがありません");
						break;
					default:
						G.ShowSystemMessage("API でエラーが発生しました");
						break;
					}
				}
				)
			);
		}

		void _cacheClear()
		{
			///削除してほしいとのことなので、ここでは何もしない
		}

		/// <summary>
		/// Posts the debug delete message; the clearing itself happens in HandleMessage.
		/// </summary>
		void _deleteKey()
		{
			G.audioManager.PlaySE( 1000, eSOUNDPRIORITY.SYSTEM_SE );
			G.taskScheduler.PostMessage( TaskType.TitleTask, MessageID_DebugDeleteKey );
		}

		void mail()
		{
			// Contact form address is the web-view domain entry, plus the "contactform" path, plus
			// the user query parameters.
			Application.OpenURL(G.webViewUrl[G.currentWebViewDomain] + G.WebViewPath["contactform"] + OptionTopComponent.GetUserInfoQueryParams());
		}

		void onTransferButtonClick()
		{
			G.taskScheduler.PostMessage(TaskType.TitleTask, MessageID_LinkTransfer);
		}
			

		/// <summary>
		/// After destinations resolve, loads the saved user information so the LINK token can be
		/// restored, and clears the token when none exists. The restore callback is moved onto the
		/// task scheduler with PostAction. SUCCESS registers the device with the token, CANCELED
		/// does nothing, and any other code shows a system error.
		/// </summary>
		void linkTransfer()
		{
			
			//onComplete内のログインで非同期処理のOKを使っているので、LoadingUITaskのHideが先に呼ばれるのを防ぐ
			G.dataloadManager.StartCoroutine(
				GetDestinationInfo(result =>
					{
						switch (result)
						{
							// 通信の前に通信できる状態か（AssetBundleとAPIの通信先が正常に取得できたか判定
							case eDestinationResult.SUCCESS:
							{
								// リンク認証トークンの取得のためにリストアを実行する
								bool succeed = C.LoadUserInformation();
								if (!succeed)
								{
									// 空のアカウント情報だった場合はリンク認証トークン情報をクリアする
									TriLogger.LogD("Clear LINK information; because of no oshogatsu user data");
									LinkAuth.ClearLinkAuthToken();
								}

								TriLogger.LogD("Link transfer");
								LinkAuth.RestoreLinkAuthToken((resultCode, linkAuthToken) =>
								{
									G.taskScheduler.PostAction(() =>
									{
										TriLogger.LogD("LINK Restore.");

										if (resultCode == LinkErrorHandle.ResultCode.CANCELED)
										{
										}
										else if( resultCode == LinkErrorHandle.ResultCode.SUCCESS )
										{
											// リストア成功

											// 引き継ぎAPIを呼び出してログイン情報を再取得する
											Api.UserRegisterDeviceRequest request = new Api.UserRegisterDeviceRequest();
											request.LinkAuthToken = linkAuthToken;
											request.DeviceId = WebRequester.GetDeviceId();
											Api.ApiUserRegisterDevice api = new Api.ApiUserRegisterDevice(request);
											api.Initialize(Tables.ApiErrorConfig.eSCREENID.UNSUPPORTED, onApiUserLoginReferencesComplete, null);
											WebRequestManager.WebRequest(api);
										}
										else
										{
											G.ShowSystemMessage("システムエラーが発生しました", null);
										}
									});
								} );
								break;
							}
							case eDestinationResult.NOT_APIURL:
							case eDestinationResult.NOT_ASSETURL:
								G.ShowSystemMessage("APIのURL または AssetBundleのURL が設定されていません");
								break;
							case eDestinationResult.NOT_BUNDLEVERSION:
								G.ShowSystemMessage("BundleVersion ファイルがありません");
									break;
							default:
								G.ShowSystemMessage("API でエラーが発生しました");
									break;
						}
					}
				)
			);
		}
		/// <summary>
		/// Saves the credentials returned for the LINK token, resets the headers to just the new
		/// login code without a hash, and refreshes the confirmation code on the title panel.
		/// </summary>
		private void onApiUserLoginReferencesComplete(Api.ApiBase data)
		{
			Api.ApiUserRegisterDevice api = (Api.ApiUserRegisterDevice)data;
			TriLogger.LogD("-------------------- fetched oshogatsu user information by link_auth_token --------------\n" +
							"loginCode = " + api.ApiResponse.Value.LoginCode + "\n" +
							"confirmation_code = " + api.ApiResponse.Value.ConfirmationCode );

			C.RegisterNewUserInformation( api.ApiResponse.Value.LoginCode, api.ApiResponse.Value.Password, api.ApiResponse.Value.ConfirmationCode );
			WebRequestManager.ClearHeaders();
			WebRequestManager.SetHeaderKeyValue("X-OSG-LOGIN-CODE", api.ApiResponse.Value.LoginCode);

			G.ShowSystemMessage("引き継ぎを行いました");

			updateConfirmationCode();
		}

	}
}
