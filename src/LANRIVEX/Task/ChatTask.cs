/*
 * Runs lobby and guild chat over two WebSocketClient connections and keeps a cache of player
 * exteriors keyed by friend code. Scheduler messages handled in HandleMessage either forward UI
 * commands to the view or start REST calls. The completion callbacks of those calls open or switch
 * the sockets and notify QuestTask. Outgoing text passes through SendMessageForCurrnetTab, which
 * adds receivers according to the tab, and then SendMessage, which serializes JSON to the guild or
 * lobby socket. Incoming socket JSON is parsed in OnMessageReceived and fanned out through the
 * callback properties, which OnInitialize wires to the view and to this class. OnInitialize must
 * run before message handling, since m_View is only created there.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using LANRIVEX;
using BestHTTP;
using BestHTTP.WebSocket;
using MiniJSON;
using UnityEngine;

namespace LANRIVEX.Task
{
    public class ChatTask : TaskBase
    {
        /// <summary>
        /// Values written as the "id" field of outgoing JSON: JOIN_CHANNEL is 1 and SEND_MESSAGE is
        /// 2, cast to byte in JoinChannel and SendMessage.
        /// </summary>
        public enum eCHATID : byte
        {
            NONE = 0,
            JOIN_CHANNEL,
            SEND_MESSAGE,
        }

        /// <summary>
        /// Matched against the "id" field of incoming JSON in OnMessageReceived: 1 selects a chat
        /// message and 2 a channel member list; any other value, including NONE, matches no case
        /// and the frame is ignored.
        /// </summary>
        public enum eRECVID : byte
        {
            NONE = 0,
            MESSAGE,
            CHANNEL_MEMBERS,
        }

        /// <summary>
        /// Raised only by the ChangeChatTab message, after CurrentChatTabType has been updated;
        /// OnInitialize subscribes the view's OnSwitchTab.
        /// </summary>
        public event Action<eCHAT_MESSAGE_TYPE> OnChangeChatTab;

        // message
        public const ushort MessageID_ChatConnect = 10000;
        public const ushort MessageID_GuildChatConnect = 10001;
        public const ushort MessageID_SendMessageToCurrentTab = 10011;
        public const ushort MessageID_AddBattleMessage = 10012;
        public const ushort MessageID_SetWhisperTarget = 10013;
        public const ushort MessageID_OpenWisperChat = 10014;

        public const ushort MessageID_SetLobbyChatMode = 10004;
        public const ushort MessageID_SetBattleChatMode = 10005;

        public const ushort MessageID_ChangeChatTab = 10006;

        public const ushort MessageID_SetBattleChatData = 10007;

        public const ushort MessageID_AddPreBattleMember = 10008;
        public const ushort MessageID_UpdatePreBattleMembers = 10009;
        public const ushort MessageID_ClearPreBattleMembers = 10010;

        public const ushort MessageID_SetExterior = 10101;
        public const ushort MessageID_UpdateExterior = 10103;

        public const ushort MessageID_ChangeChannel = 10200;
        public const ushort MessageID_SetChannelLock = 10201;
        public const ushort MESSAGE_ID_CHANNELLIST_CLOSE = 10202;
        public const ushort MESSAGE_ID_CHANNELLIST_RELEASE = 10203;

        public const ushort MessageID_PopMessageBalloon = 10300;
        public const ushort MessageID_DeleteMessageBalloons = 10301;
        public const ushort MessageID_CloseAllMessageBalloon = 10302;

        public const ushort MessageID_SetActiveChat = 20000;
        public const ushort MessageID_SetActiveChatLog = 20001;
        public const ushort MessageID_CleanChatMessages = 20002;
        public const ushort MessageID_IsMenuOpened = 20003;
        public const ushort MessageID_IsChatDisable = 20004;

        public const ushort MessageID_ChangePresetChatMode = 20100;

        /// <summary>
        /// Static reference assigned in the constructor, so each newly constructed ChatTask
        /// overwrites it.
        /// </summary>
        public static ChatTask g_theInstance;

        /// <summary>
        /// Both clients are built with the same join and receive handlers; SendMessage routes GUILD
        /// messages to the guild client and every other type to the lobby client.
        /// </summary>
        WebSocketClient lobbyWebSocketClient = null;
        WebSocketClient guildWebSocketClient = null;
        /// <summary>
        /// Friend code of the whisper recipient, set by SetWhisperTarget or OpenWisperChat; while
        /// it is null or empty, sends on the WHISPER tab are dropped.
        /// </summary>
        string whisperTargetFriendCode = null;

        public ChatTask() :base(TaskType.ChatTask)
        {
            g_theInstance = this;

            // JoinChannel receives the client as its argument, so the channel ID in the join
            // packet comes from whichever socket invokes it.
            lobbyWebSocketClient = new WebSocketClient(JoinChannel, OnMessageReceived);
            guildWebSocketClient = new WebSocketClient(JoinChannel, OnMessageReceived);

            // Callbacks start empty; OnInitialize then subscribes handlers with +=, which works on
            // a null delegate.
            chatMessageReceiveCallback = null;
            channelMembersReceivedCallback = null;
            exteriorsReceivedCallback = null;
        }

        /// <summary>
        /// Cache of exteriors keyed by friend code; codes whose avatar has been requested but not
        /// yet merged hold the nullExterior placeholder.
        /// </summary>
        Dictionary<string, Exterior> m_exteriors = new Dictionary<string, Exterior>();
        ChatTaskView m_View;
        Exterior nullExterior = default(Exterior);
        /// <summary>
        /// The local player's exterior: UpdateMyExterior overwrites its appearance fields, and
        /// SendMessage falls back on its hair and face codes when the caller passes 0.
        /// </summary>
        Exterior m_exterior;
        /// <summary>
        /// OnInitialize replaces this instance with a fresh one and initializes that one.
        /// </summary>
        LobbyVisibleChatMessageController visibleMessageControl = new LobbyVisibleChatMessageController();
        /// <summary>
        /// Friend codes used as receivers for BATTLE-tab sends; UpdatePreBattleMembers stores the
        /// caller's list object itself, so later Add and Clear messages act on that same list.
        /// </summary>
        List<string> preBattleMembers = new List<string>();

        /// <summary>
        /// Invoked from OnMessageReceived for each MESSAGE frame with the frame's decoded fields.
        /// </summary>
        public ChatMessageReceivedCallback chatMessageReceiveCallback
        {
            get;
            set;
        }

        /// <summary>
        /// Invoked from OnMessageReceived with the friend codes of a CHANNEL_MEMBERS frame.
        /// </summary>
        public ChannelMembersReceivedCallback channelMembersReceivedCallback
        {
            get;
            set;
        }

        /// <summary>
        /// Invoked from OnCompleteApiUserAvatars with a new dictionary of avatars keyed by friend
        /// code.
        /// </summary>
        public ExteriorsReceivedCallback exteriorsReceivedCallback
        {
            get;
            set;
        }

        /// <summary>
        /// Decides the receivers and the socket for outgoing text; it is set to CHANNEL in
        /// OnInitialize and afterwards changes only through ChangeChatTab.
        /// </summary>
        public eCHAT_MESSAGE_TYPE CurrentChatTabType { get; private set; }

        public override void OnAddTask()
        { 
        }

        /// <summary>
        /// The view must exist before its handlers are subscribed. The view's OnMessageReceive is
        /// added before OnChatMessageReceived, so each incoming message is logged by the view
        /// before balloon and exterior handling run.
        /// </summary>
        public override void OnInitialize()
        {
            m_View = new ChatTaskView();
            m_View.Initialize();

            OnChangeChatTab += m_View.OnSwitchTab;

            visibleMessageControl = new LobbyVisibleChatMessageController();
            visibleMessageControl.Initialize();

            chatMessageReceiveCallback += m_View.OnMessageReceive;
            chatMessageReceiveCallback += OnChatMessageReceived;

            CurrentChatTabType = eCHAT_MESSAGE_TYPE.CHANNEL;

            exteriorsReceivedCallback += OnGetExteriorReceived;
            channelMembersReceivedCallback += OnChannelMembersReceived;
        }

        /// <summary>
        /// Merges fetched exteriors into the cache, replacing placeholders or older entries. It
        /// then posts only the just-fetched set to QuestTask, not the whole cache.
        /// </summary>
        void OnGetExteriorReceived(IDictionary<string, Exterior> exteriors)
        {
            foreach (var e in exteriors)
            {
                if(m_exteriors.ContainsKey(e.Key) == true)
                {
                    m_exteriors[e.Key] = e.Value;
                }
                else
                {
                    m_exteriors.Add(e.Key, e.Value);
                }
            }

            // お守り通信
            {
                // Posted even when the incoming dictionary is empty.
                G.taskScheduler.PostMessage(
                    TaskType.QuestTask,
                    QuestTask.MessageID_UpdateLobbyPlayerModels,
                    exteriors);
            }
        }

        /// <summary>
        /// Copies the six appearance fields from the request into the local exterior, leaving any
        /// other fields of m_exterior as they were, then posts the updated value to QuestTask.
        /// </summary>
        private void UpdateMyExterior(SetExteriorRequestParam param) 
        {
            m_exterior.faceCode = param.FaceCode;
            m_exterior.hairCode = param.HairCode;
            m_exterior.weapon1MasterItemId = param.Weapon1MasterItemId;
            m_exterior.bodyMasterItemId = param.BodyMasterItemId;
            m_exterior.headMasterItemId = param.HeadMasterItemId;
            m_exterior.userName = param.UserName;

            G.taskScheduler.PostMessage(
                            TaskType.QuestTask,
                            QuestTask.MessageID_UpdateMyPlayerModels,
                            m_exterior);
        }

        /// <summary>
        /// GLOBAL messages stop here. A balloon is shown only for senders already in the cache or
        /// for CHANNEL messages. An unknown CHANNEL sender gets a placeholder and a one-code avatar
        /// request. A cached sender whose classCode is NONE is requested again. Any other cached
        /// sender has its active time posted to QuestTask with the cached exterior. Unknown senders
        /// on other tabs are neither cached nor fetched.
        /// </summary>
        void OnChatMessageReceived(string friend_code, string name, uint hairCode, uint faceCode, string msg, eCHAT_MESSAGE_TYPE type, uint time)
        {
            if (type == eCHAT_MESSAGE_TYPE.GLOBAL)
                return;

            if (m_exteriors.ContainsKey(friend_code) == true || type == eCHAT_MESSAGE_TYPE.CHANNEL)
            {
                visibleMessageControl.AddMessage(friend_code, name, hairCode, faceCode, msg, type, time);
            }

            if (m_exteriors.ContainsKey(friend_code) == false)
            {
                if(type == eCHAT_MESSAGE_TYPE.CHANNEL)
                {
                    // Storing the placeholder before the request sends later messages from this
                    // sender down the cached branches, instead of a second Add that would throw on
                    // the duplicate key.
                    m_exteriors.Add(friend_code, nullExterior);
                    List<string> codes = new List<string>();
                    codes.Add(friend_code);
                    GetExteriors(codes);
                }
            }
            else if(m_exteriors[friend_code].classCode == LANRIVEX.Tables.eCLASS.NONE)
            {
                List<string> codes = new List<string>();
                codes.Add(friend_code);
                GetExteriors(codes);
            }
            else
            {
                G.taskScheduler.PostMessage(
                          TaskType.QuestTask,
                          QuestTask.MessageID_UpdateLobbyPlayerActiveTime,
                          new QuestTask.CodeAndExterior(friend_code, m_exteriors[friend_code])
                          );
            }
        }

        /// <summary>
        /// Releases the view, closes the lobby socket and releases balloon control, then runs the
        /// base release.
        /// </summary>
        public override void OnRelease()
        {
            m_View.Release();
            lobbyWebSocketClient.Disconnect();
            visibleMessageControl.OnRelease();
            base.OnRelease();
        }

        /// <summary>
        /// Forwards the task's late update to the lobby client only.
        /// </summary>
        public override void OnLateUpdate()
        {
            lobbyWebSocketClient.OnLateUpdate();
        }

        /// <summary>
        /// Replaces the whole cache with placeholders for the listed members, which drops exteriors
        /// of players no longer listed. It then requests avatars for every unique code in one call.
        /// Duplicates are kept once and reported through a log of the raw list. Example: [a, b, a]
        /// gives cache keys a and b, a request for [a, b] and the logged dump "a,b,a".
        /// </summary>
        public void OnChannelMembersReceived(IList<string> memeberFriendCodes)
        {
            m_exteriors.Clear();

            bool hasDupFriendCode = false;
            foreach (var code in memeberFriendCodes)
            {
                if (m_exteriors.ContainsKey(code) == false)
                {
                    m_exteriors.Add(code, nullExterior);
                }
                else
                {
                    hasDupFriendCode = true;
                }
            }

            GetExteriors(new List<string>(m_exteriors.Keys));

            if (hasDupFriendCode == true)
            {
                SendFriendCodeError(memeberFriendCodes);
            }
        }

        /// <summary>
        /// Joins the codes with commas by writing a separator before every element except the
        /// first; an empty list logs an empty dump.
        /// </summary>
        private void SendFriendCodeError(IList<string> memeberFriendCodes)
        { 
            bool isFirst = true;
            StringBuilder builder = new StringBuilder();
            foreach (var code in memeberFriendCodes)
            {
                if (isFirst == false)
                {
                    builder.Append(",");
                }
                else
                {
                    isFirst = false;
                }

                builder.Append(code);
            }

            TriLogger.LogError("OnChannelMembersReceived in duplication FriendCode : dump : " + builder.ToString());
        }

        /// <summary>
        /// Only error code 1000 leads to a ChannelUnconnected post to QuestTask; the selected
        /// action is not examined.
        /// </summary>
        void ApiChatChannelError(LANRIVEX.Api.ApiBase data, LANRIVEX.Tables.ApiErrorConfig.eACTION selecedAction)
        {
            if (data.m_errorCode == 1000)
            {
                G.taskScheduler.PostMessage(
                        TaskType.QuestTask,
                        QuestTask.MessageID_ChannelUnconnected,
                        null
                        );
            }
        }

        /// <summary>
        /// Builds a ws URL from the host and port returned by the channel API and connects the
        /// lobby socket with that channel ID. It then shows the ID in the view and notifies
        /// QuestTask synchronously with SendMessage rather than PostMessage.
        /// </summary>
        void ApiChatChannelComplete(LANRIVEX.Api.ApiBase data)
        {
            LANRIVEX.Api.ApiChatChannel api = (LANRIVEX.Api.ApiChatChannel)data;

            ChatConnectionArgument argument = new ChatConnectionArgument(api.ApiResponse.Value.ChatChannel.Host, api.ApiResponse.Value.ChatChannel.Port, (uint)api.ApiResponse.Value.ChatChannel.ChannelId);

            string url = new UriBuilder("ws", argument.host, argument.port).ToString();
            lobbyWebSocketClient.Connect(url, (uint)argument.channelId);
            TriLogger.Log("chat connect " + url);

            m_View.SetChannelID(argument.channelId);

            G.taskScheduler.SendMessage(
                            TaskType.QuestTask,
                            QuestTask.MessageID_ChannelConnected,
                            null);
        }


        /// <summary>
        /// Differs from the first connect: it disconnects the current lobby socket and discards the
        /// exterior cache before connecting to the new channel, and it reports ChannelChange to
        /// QuestTask.
        /// </summary>
        void ApiChatJoinChannelComplete(LANRIVEX.Api.ApiBase data)
        {
            //今のチャンネルを退出
            lobbyWebSocketClient.Disconnect();//退出前にDisconnect
            // A new dictionary rather than Clear, so lookups for the new channel start from an
            // empty cache.
            m_exteriors = new Dictionary<string, Exterior>();

            LANRIVEX.Api.ApiChatJoinChannel api = (LANRIVEX.Api.ApiChatJoinChannel)data;

            //新しいチャンネルへConnect
            ChatConnectionArgument argument = new ChatConnectionArgument(api.ApiResponse.Value.ChatChannel.Host, api.ApiResponse.Value.ChatChannel.Port, (uint)api.ApiResponse.Value.ChatChannel.ChannelId);

            string url = new UriBuilder("ws", argument.host, argument.port).ToString();
            lobbyWebSocketClient.Connect(url, (uint)argument.channelId);
            TriLogger.Log("chat connect " + url + "," + argument.channelId);

            m_View.SetChannelID(argument.channelId);

            G.taskScheduler.SendMessage(
                            TaskType.QuestTask,
                            QuestTask.MessageID_ChannelChange,
                            null);
        }


        /// <summary>
        /// Connects the guild socket straight from the response; no view update or QuestTask notice
        /// follows, and this request was created with no error handler.
        /// </summary>
        void ApiChatGuildChannelComplete(LANRIVEX.Api.ApiBase data)
        {
            LANRIVEX.Api.ApiChatGuildChannel api = (LANRIVEX.Api.ApiChatGuildChannel)data;
            string url = new UriBuilder("ws", api.ApiResponse.Value.ChatChannel.Host, api.ApiResponse.Value.ChatChannel.Port).ToString();
            guildWebSocketClient.Connect(url, (uint)api.ApiResponse.Value.ChatChannel.ChannelId);

            TriLogger.Log("guild chat connect " + url);
        }

        /// <summary>
        /// Only logs a warning with the error code; the lobby socket stays on its current channel,
        /// because disconnecting happens only in the completion handler.
        /// </summary>
        void ApiChatJoinChannelError(LANRIVEX.Api.ApiBase data, LANRIVEX.Tables.ApiErrorConfig.eACTION reaction) {
			TriLogger.LogW("chat join channel error. " + data.m_errorCode);
        }

        /// <summary>
        /// Dispatches scheduler messages by ID. Each case casts param to the type it expects, so a
        /// param of the wrong type throws InvalidCastException. Every path returns null except
        /// IsChatDisable, which returns the view's flag; IDs with no case also return null.
        /// </summary>
        public override object HandleMessage(Message message)
        {
            switch (message.ID)
            {
                case MessageID_ChatConnect:
                    {
                        LANRIVEX.Api.ApiChatChannel api = new LANRIVEX.Api.ApiChatChannel();
                        api.Initialize(LANRIVEX.Tables.ApiErrorConfig.eSCREENID.CHAT_FOR_NO_BATTLE, ApiChatChannelComplete, ApiChatChannelError);
                        WebRequestManager.WebRequest(api);
                    }
                    break;
                case MessageID_GuildChatConnect:
                    {
                        // Skips the request when the guild socket already sits on the user's guild
                        // ID; a guild ID of 0 closes the guild socket instead of requesting.
                        if (guildWebSocketClient != null && guildWebSocketClient.ChannelId == G.UserInfo.GuildID)
                        {
                            break;
                        }
                        else if( G.UserInfo.GuildID == 0)
                        {
                            guildWebSocketClient.Disconnect();
                            break;
                        }

                        LANRIVEX.Api.ApiChatGuildChannel api = new LANRIVEX.Api.ApiChatGuildChannel();
                        api.Initialize(LANRIVEX.Tables.ApiErrorConfig.eSCREENID.UNSUPPORTED, ApiChatGuildChannelComplete, null);
                        WebRequestManager.WebRequest(api);
                    }
                    break;

                case MessageID_SendMessageToCurrentTab:
                    SendMessageForCurrnetTab((ChatMessageArgument)message.param);
                    break;
                // Battle messages go only to the view log; they bypass chatMessageReceiveCallback,
                // so no balloon or exterior fetch follows.
                case MessageID_AddBattleMessage:
                    {
                        BattleChatMessageArgument argument = (BattleChatMessageArgument)message.param;
                        m_View.OnMessageReceive(argument.friendCode, argument.name, argument.hairCode, argument.faceCode, argument.message, eCHAT_MESSAGE_TYPE.BATTLE, argument.time);
                    }
                    break;
                case MessageID_SetWhisperTarget:
                    whisperTargetFriendCode = (string)message.param;
                    break;
                // Stores the target's friend code and shows the name. It then switches to the
                // WHISPER tab through the scheduler, so the normal tab-change path runs, including
                // OnChangeChatTab.
                case MessageID_OpenWisperChat:
                    {
                        UserProfile otherUerProfile = (UserProfile)message.param;

                        whisperTargetFriendCode = otherUerProfile.FriendCode;
                        m_View.SetWhisperTarget(otherUerProfile.Name);

                        G.taskScheduler.SendMessage(
                            TaskType.ChatTask,
                            MessageID_ChangeChatTab,
                            eCHAT_MESSAGE_TYPE.WHISPER);
                    }
                    break;
                case MessageID_SetLobbyChatMode:
                    m_View.SetLobbyChatMode();
                    break;
                case MessageID_SetBattleChatMode:
                    m_View.SetBattleChatMode();
                    break;
                case MessageID_AddPreBattleMember:
                    // Appends without checking for duplicates.
                    preBattleMembers.Add((string)message.param);
                    break;
                case MessageID_UpdatePreBattleMembers:
                    preBattleMembers = (List<string>)message.param;
                    break;
                case MessageID_ClearPreBattleMembers:
                    preBattleMembers.Clear();
                    break;
                case MessageID_ChangeChatTab:
                    // param is unboxed as byte before being converted to the enum.
                    CurrentChatTabType = (eCHAT_MESSAGE_TYPE)(byte)message.param;
                    if (OnChangeChatTab != null)
                    {
                        OnChangeChatTab(CurrentChatTabType);
                    }
                    break;
                case MessageID_SetBattleChatData:
                    break;
                case MessageID_SetExterior:
                    {
                        SetExteriorRequestParam param = (SetExteriorRequestParam)message.param;
                        UpdateMyExterior(param);
                    }
                    break;
                // Re-requests exteriors for every cached code; the results arrive later through
                // OnCompleteApiUserAvatars.
                case MessageID_UpdateExterior:
                    {
                        GetExteriors(new List<string>(m_exteriors.Keys));
                    }
                    break;
                case MessageID_ChangeChannel:
                    {
                        // When the target equals the lobby socket's current channel, nothing is
                        // requested, so ApiChatJoinChannelComplete never disconnects and
                        // reconnects to the same channel.
                        if ((uint)message.param == lobbyWebSocketClient.ChannelId)
                        {
                            return null;
                        }
                        LANRIVEX.Api.ChatJoinChannelRequest request = new LANRIVEX.Api.ChatJoinChannelRequest();
                        // The uint param is converted to int for the request body.
                        request.ChannelId = (int)((uint)message.param);
                        
                        LANRIVEX.Api.ApiChatJoinChannel api = new LANRIVEX.Api.ApiChatJoinChannel(request);
                        api.Initialize(LANRIVEX.Tables.ApiErrorConfig.eSCREENID.UNSUPPORTED, ApiChatJoinChannelComplete, ApiChatJoinChannelError);

                        Debug.Log("change channel:" + (uint)message.param);
                        WebRequestManager.WebRequest(api);
                    }
                    break;

                case MessageID_SetChannelLock:
                    m_View.SetChannelLock((bool)message.param);
                    break;

                case MessageID_PopMessageBalloon:
                    visibleMessageControl.PopBalloon((QuestTask.RoomMemberInfo)message.param);
                    break;

                case MessageID_DeleteMessageBalloons:
                    visibleMessageControl.DeleteAllBalloon();
                    break;

                case MessageID_CloseAllMessageBalloon:
                    visibleMessageControl.CloseAllBalloon();
                    break;

                case MessageID_SetActiveChat:
                    {
                        bool isActiveChat = (bool)message.param;
                        m_View.SetActiveChatButton(isActiveChat);
                    }
                    break;

                case MessageID_SetActiveChatLog:
                    {
                        bool isActive = (bool)message.param;
                        m_View.SetActive(isActive);
                    }
                    break;
                case MessageID_IsChatDisable:
                    {
                        // The only case that returns a value.
                        return m_View.IsDisableChatButton();
                    }
                case MessageID_CleanChatMessages:
                    m_View.CleanLogs();
                    break;
                case MessageID_IsMenuOpened:
                    {
                        bool isOpen = (bool)message.param;
                        m_View.UpdateChatButtonFromMenu(isOpen);
                    }
                    break;

                case MessageID_ChangePresetChatMode:
                    {
                        m_View.ChangeSerifButton((ePRESETTYPE)(byte)message.param);
                    }
                    break;
            }
            return null;
        }

        /// <summary>
        /// True when the lobby client's ChannelId is 0; ChangeChannel compares against the same
        /// property.
        /// </summary>
        public bool UseChannelConnect()
        {
            return lobbyWebSocketClient.ChannelId == 0;
        }

        /// <summary>
        /// Parses the frame with MiniJSON, which yields integers as long, hence the (long) unboxing
        /// before narrowing. A MESSAGE frame's params is a positional array [msg, name, hair, face,
        /// friend code, type, time]. A CHANNEL_MEMBERS frame's params is an array of friend-code
        /// strings. Missing keys or elements of the wrong type throw from the casts.
        /// </summary>
        void OnMessageReceived(WebSocket webSocket, string message)
        {
            TriLogger.Log("websocket received:" + message);
            IDictionary jsonObject = (IDictionary)Json.Deserialize(message);

            // Example: {"id":2,"params":["a","b"]} gives id as long 2, narrowed to byte 2, which
            // selects CHANNEL_MEMBERS.
            eRECVID id = (eRECVID)(byte)(long)jsonObject["id"];

            switch (id)
            {
                case eRECVID.MESSAGE:
                    {
                        // デシリアライズ
                        IList paramsObject = (IList)jsonObject["params"];
                        string msg = (string)paramsObject[0];
                        string name = (string)paramsObject[1];
                        uint hairCode = (uint)(long)paramsObject[2];
                        uint faceCode = (uint)(long)paramsObject[3];
                        string friendCode = (string)paramsObject[4];
                        eCHAT_MESSAGE_TYPE type = (eCHAT_MESSAGE_TYPE)(((byte)(long)paramsObject[5]));
                        uint time = (uint)(long)paramsObject[6];
                        TriLogger.Log("msg:" + msg + ", name:" + name + ", hair_code:" + hairCode + ", face_code:" + faceCode + "friend_code:" + friendCode + ", type:" + type + ", time:" + time);

                        if (chatMessageReceiveCallback != null)
                        {
                            chatMessageReceiveCallback(friendCode, name, hairCode, faceCode, msg, type, time);
                        }
                    }
                    break;
                case eRECVID.CHANNEL_MEMBERS:
                    {
                        IList paramsObjects = (IList)jsonObject["params"];

                        List<string> codes = new List<string>();
                        // A foreach with a string iteration variable casts each element, so a
                        // non-string entry throws InvalidCastException.
                        foreach (string code in paramsObjects)
                        {
                            codes.Add(code);
                        }

                        if (channelMembersReceivedCallback != null)
                        {
                            channelMembersReceivedCallback(codes);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Builds the join packet with id 1, the user's friend code, the calling client's channel
        /// ID and the C.passwordHash value, serializes it as one JSON object and sends it on that
        /// same client.
        /// </summary>
        void JoinChannel(WebSocketClient webSocketClient)
        {
            Hashtable hashTable = new Hashtable();
            hashTable["id"] = (byte)eCHATID.JOIN_CHANNEL;
            hashTable["friend_code"] = G.UserInfo.FriendCode;
            hashTable["channel_id"] = webSocketClient.ChannelId;
            hashTable["hash"] = C.passwordHash;
            string json = Json.Serialize(hashTable);
            webSocketClient.Send(json);
        }

        /// <summary>
        /// Drops null or empty text. On the BATTLE tab with a non-empty member list, every member
        /// except the local user is appended as a receiver. On WHISPER the stored target is
        /// appended, or the send is dropped if no target is set. Other tabs add none. After
        /// sending, the local balloon appears only if QuestTask exists. Example: BATTLE with
        /// members [me, x, y] appends [x, y].
        /// </summary>
        void SendMessageForCurrnetTab(ChatMessageArgument argument)
        {
            if (string.IsNullOrEmpty(argument.message))
            {
                return;
            }
            QuestTask quest = G.taskScheduler.GetTask(TaskType.QuestTask) as QuestTask;
            if (CurrentChatTabType == eCHAT_MESSAGE_TYPE.BATTLE && preBattleMembers.Count != 0)
            {
                List<string> receivers = new List<string>();
                foreach (string code in preBattleMembers)
                {
                    if (code == G.UserInfo.FriendCode)
                    {
                        continue;
                    }
                    receivers.Add(code);
                }
                // AddRange appends to whatever receivers the caller already placed in the
                // argument.
                argument.receiver_friend_codes.AddRange(receivers);
            }
            else if (CurrentChatTabType == eCHAT_MESSAGE_TYPE.WHISPER)
            {
                if (string.IsNullOrEmpty(whisperTargetFriendCode))
                {
                    return;
                }

                argument.receiver_friend_codes.Add(whisperTargetFriendCode);
            }
            SendMessage(argument.message, argument.name, argument.hairCode, argument.faceCode, CurrentChatTabType, argument.receiver_friend_codes);
            if (quest != null)
            {
                visibleMessageControl.PopMyBalloon(argument.message, CurrentChatTabType, quest.GetMyRoomMemberInfo());
            } 
        }

        /// <summary>
        /// Closes the preset panel first. A BATTLE message while the stage task reports IsBoss goes
        /// to StageTask as plain text under message ID 10002 and never reaches a socket. Otherwise
        /// the packet {id 2, friend_code, type, receivers, msg [text, name, hair, face]} goes to
        /// the guild socket for GUILD and to the lobby socket for every other type.
        /// </summary>
        void SendMessage(string message, string name, uint hairCode, uint faceCode, eCHAT_MESSAGE_TYPE type, List<string> receiver_friend_codes)
        {
            m_View.PresetClose();
            if (type == eCHAT_MESSAGE_TYPE.BATTLE && G.g_stageTask != null && G.g_stageTask.IsBoss)
            {
                G.taskScheduler.SendMessage(
                    TaskType.StageTask,
                    (ushort)10002,
                    message);

                return;
            }

            // 0 counts as not provided; for example, hairCode 0 with m_exterior.hairCode 5 sends
            // 5.
            if (hairCode == 0)
            {
                hairCode = m_exterior.hairCode;
            }

            if (faceCode == 0)
            {
                faceCode = m_exterior.faceCode;
            }

            ArrayList array = new ArrayList();
            array.Add(message);
            array.Add(name);
            array.Add(hairCode);
            array.Add(faceCode);

            Hashtable hashTable = new Hashtable();
            hashTable["id"] = (byte)eCHATID.SEND_MESSAGE;
            hashTable["friend_code"] = G.UserInfo.FriendCode;
            hashTable["type"] = (byte)type;
            hashTable["receivers"] = receiver_friend_codes;
            hashTable["msg"] = array;
            string json = Json.Serialize(hashTable);

            if (type == eCHAT_MESSAGE_TYPE.GUILD)
            {
                guildWebSocketClient.Send(json);
            }
            else
            {
                lobbyWebSocketClient.Send(json);
            }
        }

        /// <summary>
        /// Sends one avatar request for all given codes. The error handler does nothing, so after a
        /// failure the cache keeps whatever it held, including placeholders.
        /// </summary>
        public void GetExteriors(List<string> friendCodes)
        {
            var request = new LANRIVEX.Api.UserAvatarsRequest();
            request.FriendCodes = friendCodes;

            LANRIVEX.Api.ApiUserAvatars api = new LANRIVEX.Api.ApiUserAvatars(request);
            api.Initialize(LANRIVEX.Tables.ApiErrorConfig.eSCREENID.UNSUPPORTED, (data) => OnCompleteApiUserAvatars((LANRIVEX.Api.ApiUserAvatars)data), (errorapi, reaction) => { });
            WebRequestManager.WebRequest(api);
        }

        /// <summary>
        /// Turns each returned avatar into an Exterior keyed by its friend code. Using the indexer
        /// means a repeated code keeps its last entry instead of throwing. The dictionary is handed
        /// to exteriorsReceivedCallback, which OnInitialize wires to OnGetExteriorReceived.
        /// </summary>
        public void OnCompleteApiUserAvatars(LANRIVEX.Api.ApiUserAvatars api)
        {
            var result = api.ApiResponse.Value.Avatars;

            var exteriors = new Dictionary<string, Exterior>();

            foreach(var data in result)
            {
                exteriors[data.FriendCode] = new Exterior(data);
            }


            
            if (exteriorsReceivedCallback != null)
            {
                exteriorsReceivedCallback(exteriors);
            }
            
        }
    }

    /// <summary>
    /// Param of the SetExterior message; UpdateMyExterior copies all six properties into the local
    /// exterior.
    /// </summary>
    public class SetExteriorRequestParam
    {
        public SetExteriorRequestParam(uint hairCode, uint faceCode, uint weapon1MasterItemId
            , uint bodyMasterItemId, uint headMasterItemId, string userName)
        {
            HairCode = hairCode;
            FaceCode = faceCode;
            Weapon1MasterItemId = weapon1MasterItemId;
            BodyMasterItemId = bodyMasterItemId;
            HeadMasterItemId = headMasterItemId;
            UserName = userName;
        }

        public uint HairCode
        {
            get;
            set;
        }

        public uint FaceCode
        {
            get;
            set;
        }

        public uint Weapon1MasterItemId
        {
            get;
            set;
        }

        public uint BodyMasterItemId
        {
            get;
            set;
        }

        public uint HeadMasterItemId
        {
            get; 
            set;   
        }

        public string UserName
        {
            get;
            set;
        }

    }
}
