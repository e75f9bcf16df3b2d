/*
 * Builds the chat screen from three panels loaded through one UIManager: the general chat log, the
 * whisper target picker and the preset chat panel. User actions on those panels play a sound and
 * are mostly forwarded to ChatTask as scheduler messages. Public methods such as OnSwitchTab,
 * SetChannelID, OnMessageReceive and SetWhisperTarget apply state back onto the panels.
 * ActiveChatType and m_channelid are the view's copy of the current tab and channel, and
 * IsActiveChatButttonFromGame remembers the preset button state that gameplay asked for.
 * Initialize must succeed before any other member is used, because almost every method
 * dereferences the components it creates.
 */
namespace LANRIVEX.Task
{
	using LANRIVEX.Api;
	using LANRIVEX.Tables;
	using System;
	using System.Collections.Generic;

	public class ChatTaskView
	{
		private const int FreeWordCharacterLimit = 20; // 20文字までに制限 指定は携帯モード
		/// <summary>
		/// Together with the next constant, this caps the whisper target list: up to 10 recent
		/// co-players who are not friends, then up to 20 friends.
		/// </summary>
		private const int WhisperCommomPlayerMax = 10; // フレンド以外の一緒に冒険した人数最大数
		private const int WhisperCommomFriendMax = 20; // 一緒に冒険したことによって追加されたフレンド最大数
		private const int WhisperCommomGuildMax = 20; // 同ギルド員最大数

		private UIManager				m_UIManager;							// 広域チャット
		private ushort					m_PnlChat;
		private GeneralChatComponent	m_PnlChatComponent;						// 広域チャット

		private ushort					m_PnlWhisper;							// ささやき
		private WhisperChatTargetListComponent	m_WhisperChatComponent;		// ささやき

		/// <summary>
		/// Holds the current tab. It starts at CHANNEL and only OnSwitchTab changes it; outgoing
		/// free text and the alert logic both depend on it.
		/// </summary>
		private eCHAT_MESSAGE_TYPE ActiveChatType = eCHAT_MESSAGE_TYPE.CHANNEL;
		/// <summary>
		/// Holds the last channel applied through SetChannelID. It is used to restore the displayed
		/// value when a requested channel is out of range.
		/// </summary>
		private uint m_channelid = 0;

		//プリセットチャット
		private ushort m_PnlChatPreset;								// プリセットチャット
		private PresetChatComponent m_PnlChatPresetComponent;

		/// <summary>
		/// Keeps the preset button state that gameplay asked for, so UpdateChatButtonFromMenu can
		/// restore it after the option menu closes.
		/// </summary>
		private bool IsActiveChatButttonFromGame = false;

		/**
		 * 初期化.
		 */
		public bool Initialize()
		{
			m_UIManager = new UIManager();

			// addPanel returns 0 when the prefab cannot be loaded; in that case Initialize stops
			// at once and returns false.
			m_PnlChat = m_UIManager.addPanel("UI/Chat/Component/pre_Pnl_ChatNew");
			if (m_PnlChat == 0)
			{
				TriLogger.Log("pre_Pnl_ChatNew load error");
				return false;
			}

			m_PnlChatComponent = m_UIManager.getTransform(m_PnlChat).gameObject.AddComponent<GeneralChatComponent>();
			m_PnlChatComponent.OnInputFreeWord = this.OnSubmitFreeWord;
			m_PnlChatComponent.OnPushTab = this.OnPushTab;
			m_PnlChatComponent.OnSubmitChannelChange = OnSubmitChannelChange;
			m_PnlChatComponent.OnOpenFullChat = this.OnOpenFullChat;
			m_PnlChatComponent.OnCloseFullChat = this.OnCloseFullChat;
			m_PnlChatComponent.OnPushPlayerSelect = this.OpenWhisperTarget;
			// Setup runs after the callbacks are assigned, using the starting tab and channel 0.
			m_PnlChatComponent.Setup(this.ActiveChatType, m_channelid);
			if (!this.MakeWhisperTargetUI())
			{
				return false;
			}

			// The preset panel must exist before SetActiveChatButton below, because that method
			// uses its component.
			InitializePresetUI();

			this.SetActiveChatButton(false);

			this.SetActive(false);
			return true;
		}

		public void SetLobbyChatMode()
		{
			m_PnlChatComponent.OpenLobbyChat(ActiveChatType);
		}

		public void SetBattleChatMode()
		{
			m_PnlChatComponent.OpenBattleChat(ActiveChatType);
		}

		public bool GetLobbyChatActive()
		{
			return m_PnlChatComponent.IsLobbyActive;
		}

		private void OnSubmitFreeWord()
		{
			G.audioManager.PlaySE(1000, eSOUNDPRIORITY.SYSTEM_SE);

			// UIInput.current is the input that raised the submit, so this only works when called
			// from an input event. The message is sent on the active tab with the user's name and
			// zero hair and face codes.
			string str = G.chatDirtyWordManager.Convert(UIInput.current.value);

			// The cut applies to the converted text: a 25-character result keeps its first 20
			// characters.
			if(str.Length > FreeWordCharacterLimit) str = str.Remove(FreeWordCharacterLimit);

			ChatMessageArgument argument = new ChatMessageArgument(
				str,
				G.UserInfo.username,
				0,
				0,
				this.ActiveChatType);

			// Local state does not change here. The chat task decides how to deliver the message.
			G.taskScheduler.SendMessage(TaskType.ChatTask, ChatTask.MessageID_SendMessageToCurrentTab, argument);

			UIInput.current.value = string.Empty;
		}

		/// <summary>
		/// Only notifies the chat task. The actual switch happens when it calls OnSwitchTab back.
		/// </summary>
		private void OnPushTab(eCHAT_MESSAGE_TYPE type)
		{
			G.audioManager.PlaySE(1002, eSOUNDPRIORITY.SYSTEM_SE);
			G.taskScheduler.SendMessage(TaskType.ChatTask, ChatTask.MessageID_ChangeChatTab, type);
		}

		public void OnSwitchTab(eCHAT_MESSAGE_TYPE type)
		{
			ActiveChatType = type;
			m_PnlChatComponent.SwitchLog(type);
			m_PnlChatPresetComponent.SwitchTab(type);

			// In battle mode with the full log hidden, the alert is left on. This matches
			// OnMessageReceive, which keeps alerting for the active tab in that state.
			if (m_PnlChatComponent.IsBatttleModeAndFullLogDisable == false)
			{
				m_PnlChatComponent.SetAlert(type, false);
				m_PnlChatPresetComponent.SetAlert(type, false);
			}
		}

		private void OnSubmitChannelChange(uint number)
		{
			G.audioManager.PlaySE(1000, eSOUNDPRIORITY.SYSTEM_SE);
			// The accepted range is 1 to CHAT_CHANNEL_ID_MAX. For 0 or a larger number nothing is
			// sent, and both panels are reset to the current channel through SetChannelID.
			if (number > 0 && number <= Constants.CHAT_CHANNEL_ID_MAX)
			{
				G.taskScheduler.SendMessage(TaskType.ChatTask, ChatTask.MessageID_ChangeChannel, number);
			}
			else
			{
				SetChannelID(m_channelid);
			}
		}

		private void OnOpenFullChat()
		{
			G.audioManager.PlaySE(1002, eSOUNDPRIORITY.SYSTEM_SE);
			// Opening the full log shows the active tab's messages, so that tab's alerts on both
			// panels are cleared.
			m_PnlChatComponent.OpenFullChat(ActiveChatType);
			m_PnlChatComponent.SetAlert(ActiveChatType, false);
			m_PnlChatPresetComponent.SetAlert(ActiveChatType, false);
		}

		private void OnCloseFullChat()
		{
			G.audioManager.PlaySE(1002, eSOUNDPRIORITY.SYSTEM_SE);
			m_PnlChatComponent.CloseFullChat(ActiveChatType);
		}

		/**
		 * アクティブフラグ.
		 */
		public void SetActive(bool flag)
		{
			m_PnlChatComponent.gameObject.SetActive(flag);
		}

		/**
		 * メッセージの開封.
		 * ローカルメッセージ.
		 */
		public void OnMessageReceive(string friend_code, string name, uint hairCode, uint faceCode, string msg, eCHAT_MESSAGE_TYPE type, uint time)
		{
			// Every message is added to the log. Alerts for its type are raised on both panels
			// when it is not the active tab, or when it is the active tab but the full log is
			// hidden in battle mode.
			var data = new ChatMessageData(type, friend_code, name, hairCode, faceCode, msg, time);
			if (this.ActiveChatType != type)
			{
				m_PnlChatComponent.AddMessage(data);
				m_PnlChatComponent.SetAlert(type, true);
				m_PnlChatPresetComponent.SetAlert(type, true);
			}
			else
			{
				m_PnlChatComponent.AddMessage(data);

				// フルログ非表示ならログ受信中とする
				if (m_PnlChatComponent.IsBatttleModeAndFullLogDisable == true)
				{
					m_PnlChatComponent.SetAlert(type, true);
					m_PnlChatPresetComponent.SetAlert(type, true);
				}
			}
		}

		/**
		 * 解放.
		 */
		public void Release()
		{
			m_UIManager.cleanUp();
		}

		public void CleanLogs()
		{
			m_PnlChatComponent.CleanMessages();
		}

		public void SetChannelID(uint channelid)
		{
			// Updates both panels and records the channel. This is the only place m_channelid
			// changes, and OnSubmitChannelChange falls back to it.
			m_PnlChatComponent.SetChanngel(channelid);
			m_PnlChatPresetComponent.SetChannel(channelid);
			m_channelid = channelid;
		}
		public void SetChannelLock(bool isLock)
		{
			m_PnlChatComponent.SetChannelLock(isLock);
		}

		private bool MakeWhisperTargetUI()
		{
			m_PnlWhisper = m_UIManager.addPanel("UI/Common/Component/pre_Pnl_ChatPlayerSelect");
			if (m_PnlWhisper == 0)
			{
				TriLogger.Log("pre_Pnl_ChatPlayerSelect load error");
				return false;
			}

			m_WhisperChatComponent = m_UIManager.getTransform(m_PnlWhisper).gameObject.AddComponent<WhisperChatTargetListComponent>();
			m_WhisperChatComponent.OnPushClose = this.CloseWhisperTarget;
			m_WhisperChatComponent.OnPushRefresh = this.PushUpdateWhisperTarget;
			m_WhisperChatComponent.OnPushTarget = this.ChoiceWhisperTarget;

			return true;
		}

		private void OpenWhisperTarget()
		{
			G.audioManager.PlaySE(1000, eSOUNDPRIORITY.SYSTEM_SE);
			// The open callback fetches the friend list, so the target list is rebuilt from fresh
			// data each time the picker opens.
			this.m_WhisperChatComponent.Open(() => { UpdateWhisperTarget();	});

		}
		private void CloseWhisperTarget()
		{
			G.audioManager.PlaySE(1001, eSOUNDPRIORITY.SYSTEM_SE);
			this.m_WhisperChatComponent.Close();
		}

		private void PushUpdateWhisperTarget()
		{
			G.audioManager.PlaySE(1000, eSOUNDPRIORITY.SYSTEM_SE);
			this.UpdateWhisperTarget();
		}

		private void ChoiceWhisperTarget(string targetFriendCode, string playerName)
		{
			G.audioManager.PlaySE(1000, eSOUNDPRIORITY.SYSTEM_SE);
			// The chat task keeps the friend code. The panel only shows the name.
			G.taskScheduler.SendMessage(TaskType.ChatTask, ChatTask.MessageID_SetWhisperTarget, targetFriendCode);
			// Only the general panel shows the chosen name here; SetWhisperTarget updates both
			// panels.
			this.m_PnlChatComponent.SetWhisperTarget(playerName);
			this.m_WhisperChatComponent.Close();
		}

		private void UpdateWhisperTarget()
		{
			// フレンド一覧をリクエスト
			this.RequestApiFriendshipList(MakeWhisperTargetList);
		}

		/// <summary>
		/// Builds the whisper candidates in two blocks: recent co-players from the quest task
		/// first, then friends. Only people active within the last three minutes qualify, and the
		/// friends list passed in is filtered in place.
		/// </summary>
		private void MakeWhisperTargetList(List<LANRIVEX.Api.Friend> friends)
		{

			List<WhisperPlayerData> targetList = new List<WhisperPlayerData>();
			var questTask = G.taskScheduler.GetTask(TaskType.QuestTask) as QuestTask;

			if (questTask != null)
			{
				// 共闘したユーザーから登録
				var commomerList = questTask.GetRoomMomberInfo( this.IsActiveMember);

				// Sorts by newest activity first, so the cap below keeps the most recent
				// co-players.
				commomerList.Sort((x, y) => (int)(y.LastActionTime.Ticks - x.LastActionTime.Ticks));

				// フレンドは省く
				commomerList.RemoveAll(item => { return (friends.Exists(friend => { return (friend.FriendCode == item.FriendCode); }) == true)
						|| item.FriendCode == G.UserInfo.FriendCode; });

				//	最新共闘者から指定人数追加
				for (int i = 0; i < WhisperCommomPlayerMax; i++)
				{
					// Example: with 12 eligible co-players only the first 10 are added; with 4,
					// the loop stops after 4.
					if (commomerList.Count <= i) break;

					var item = commomerList[i];
					if (friends.Exists(partner => partner.FriendCode == item.FriendCode) == false)
					{
						targetList.Add(
							new WhisperPlayerData(
								item.FriendCode,
								item.exterior.userName,
								item.exterior.hairCode,
								item.exterior.faceCode,
								false,
								false));
					}
				}
			}

			// Removes friends whose last login, a Unix time, is three minutes or more ago; up to
			// 20 of the remaining friends follow in response order.
			friends.RemoveAll(item => { return IsActiveMember(item.LatestLoggedInAt.UnixTimeToDateTime()) == false; });

			// フレンドリスト
			for (int i = 0; i < WhisperCommomFriendMax; i++)
			{
				if (friends.Count <= i) break;
				targetList.Add(
					new WhisperPlayerData(
						friends[i].FriendCode,
						friends[i].Name,
						(uint)friends[i].Leader.HairCode,
						(uint)friends[i].Leader.FaceCode,
						true,
						false));
			}

			m_WhisperChatComponent.SetTargetPlayers(targetList);
		}

		private bool IsActiveMember(QuestTask.RoomMemberInfo info)
		{
			return IsActiveMember(info.LastActionTime);
		}

		/// <summary>
		/// Counts as active only when strictly under three minutes by the game clock: 2.5 minutes
		/// counts, exactly 3 does not. A future timestamp gives a negative span and also counts.
		/// </summary>
		private bool IsActiveMember(DateTime lastActionTime)
		{
			// 最終活動日時が3分以内
			return (G.gameDateTime.Now - lastActionTime).TotalMinutes < 3.0;
		}

		//「現在のささやきの宛先」を書き換える
		public void SetWhisperTarget(string targetName)
		{
			this.m_PnlChatComponent.SetWhisperTarget(targetName);

			m_PnlChatPresetComponent.SetWhisperTarget(targetName);
		}

		#region API
		private void RequestApiFriendshipList(Action<List<LANRIVEX.Api.Friend>> onComplete)
		{
			var api = new ApiFriendshipList();
			// On success the response's Friends list goes to onComplete; on error the picker is
			// closed instead.
			api.Initialize(
				ApiErrorConfig.eSCREENID.CHAT_FOR_NO_BATTLE,
				/* success:     */(ApiBase data) => { this.ApiFriendshipListComplete(data, onComplete); },
				/* errorCustom: */this.ApiFriendshipListError);

			WebRequestManager.WebRequest(api);
		}

		private void ApiFriendshipListComplete(ApiBase data, Action<List<LANRIVEX.Api.Friend>> onComplete)
		{

			ApiFriendshipList api = data as ApiFriendshipList;

			// Assumes the response is an ApiFriendshipList that holds a value. The list object is
			// passed on as it is, so the RemoveAll in MakeWhisperTargetList changes it.
			onComplete(api.ApiResponse.Value.Friends);
		}

		private void ApiFriendshipListError(ApiBase data, ApiErrorConfig.eACTION selectedAction)
		{
			// ささやき対象リストを閉じる
			this.CloseWhisperTarget();
		}
		#endregion API

		#region プリセットチャット

		/// <summary>
		///  プリセットチャットの初期化
		/// </summary>
		public bool InitializePresetUI()
		{
			//プリセットチャットUI		
			m_PnlChatPreset  = m_UIManager.addPanel("UI/Chat/Component/pre_Pnl_ChatPreset");
			if( m_PnlChatPreset == 0 )
			{
				TriLogger.Log("pre_Pnl_ChatPreset prefab none");
				return false;
			}

			m_PnlChatPresetComponent = m_UIManager.getTransform(m_PnlChatPreset).gameObject.AddComponent<PresetChatComponent>();
			m_PnlChatPresetComponent.OnInputFreeWord			= OnSubmitFreeWord;
			m_PnlChatPresetComponent.OnSubmitChannelChange		= OnSubmitChannelChange;
			m_PnlChatPresetComponent.OnPushTab					= OnPushTab;
			m_PnlChatPresetComponent.OnPushPresetOpen			= this.SwitchPresetOpenClose;
			m_PnlChatPresetComponent.OnPushPlayerSelect			= this.OpenWhisperTarget;	

			// Starts with the chat button off, which also closes the preset panel.
			SetActiveChatButton(false);

			return true;
		}

		/// <summary>
		/// プリセットチャットボタンのアクティブ切り替え
		/// </summary>
		/// <param name="flag"></param>
		public void SetActiveChatButton(bool flag)
		{
			// The flag is always stored but only applied while OptionTask is not running.
			// Otherwise UpdateChatButtonFromMenu(false) applies it once the menu closes.
			IsActiveChatButttonFromGame = flag;

			// チャットメニュー表示中でなければ、チャットメニューボタンをアクティブにする
			if (G.taskScheduler.IsTask(TaskType.OptionTask) == false)
			{
				m_PnlChatPresetComponent.SetActiveButton(flag);

				// チャットメニューを閉じる
				if (flag == false)
				{
					PresetClose();
				}
			}

		}

		public void UpdateChatButtonFromMenu(bool isOpen)
		{
			// An open menu forces the button off, and a closed one restores the gameplay state.
			// Whenever the result is off, the preset panel is closed too.
			bool flag = false;
			
			if(isOpen){ flag = false; }
			else		{ flag = IsActiveChatButttonFromGame; }
			
			m_PnlChatPresetComponent.SetActiveButton(flag);
			
			// チャットメニューを閉じる
			if (flag == false){ PresetClose(); }
		}

		public bool IsDisableChatButton()
		{
			return m_PnlChatPresetComponent.IsActiveChatButton();
		}

		/// <summary>
		/// メニュー内のセリフボタンを変更する
		/// </summary>
		/// <param name="type"></param>
		public void ChangeSerifButton(ePRESETTYPE type)
		{
			m_PnlChatPresetComponent.ChangeSerifButton(type);
		}

		/// <summary>
		/// チャットプレセット開閉
		/// </summary>
		void SwitchPresetOpenClose()
		{

			// The first time, the chat feature guide is shown and the toggle runs as its callback;
			// once the guide has been visited, the toggle runs at once.
			if (FeatureGuideTask.GuideFlagControl.IsVisited(FeatureGuideTask.eGUIDEID.CHAT) == false)
			{
			
				FeatureGuideTask.OpenFeatureGuide(FeatureGuideTask.eGUIDEID.CHAT, this._OnPushPresetOpen);
			}
			else
			{
				this._OnPushPresetOpen();
			}
		}


		void _OnPushPresetOpen()
		{
			G.audioManager.PlaySE(1002, eSOUNDPRIORITY.SYSTEM_SE);


			// The general panel's tabs are hidden while the preset panel is open and shown again
			// when it closes.
			if (m_PnlChatPresetComponent.IsOpend)
			{
				m_PnlChatPresetComponent.Close();
				m_PnlChatComponent.ShowTab(true);

			}
			else
			{
				m_PnlChatPresetComponent.Open(ActiveChatType);
				m_PnlChatComponent.ShowTab(false);
			}
		}

		/// <summary>
		/// チャットプレセットを閉じる
		/// </summary>
		public void PresetClose()
		{
			// Does nothing when the preset panel is already closed, so callers can call it without
			// checking first.
			if (m_PnlChatPresetComponent.IsOpend)
			{
				m_PnlChatPresetComponent.PresetClose();
				m_PnlChatComponent.ShowTab(true);
			}

		}



		#endregion

	}
}
