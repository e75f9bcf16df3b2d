using LANRIVEX.Task;
using System;
using UnityEngine;


/// <summary>
/// Coordinates three chat logs: the bottom lobby log, the battle log and the full-size lobby log.
/// Lobby and full logs receive the same messages, tabs, alerts and channel, so they stay in sync.
/// </summary>
public class GeneralChatComponent : GameObjectListComponentBase {
    // Bottom All(Full size) Log
    LobbyChatComponent lobbyChatUI;
    BattleChatComponent battleChatUI;

    // Center All(Full size) Log
    LobbyChatComponent fullChatUI;

    // on press free word input component
    public Action OnInputFreeWord;
    // on Tab selected
    public Action<eCHAT_MESSAGE_TYPE> OnPushTab;
    // on selected new channel
    public Action<uint> OnSubmitChannelChange;
    // Open full list button event action
    public Action OnOpenFullChat;
    // Close full list button event action
    public Action OnCloseFullChat;
    // Player Select button action.
    public Action OnPushPlayerSelect;

    // This ui has many objects. what is target this ui object component?
    protected override void SetupByGameObjectData(GameObjectData obj) {
        base.SetupByGameObjectData(obj);
        switch(obj.name) {
            case "list0":
                // Main Lobby Chat Log
                lobbyChatUI = obj.obj.AddComponent<LobbyChatComponent>();
                // The lobby log's size button opens the full log, while the full log's size button
                // closes it.
                lobbyChatUI.OnPushSizeButton = PushOpenFullChatButton;
                lobbyChatUI.OnInputFreeWord = InputFreeWord;
                lobbyChatUI.OnPushTab = PushTab;
                lobbyChatUI.OnPushPlayerSelect = PushPlayerSelect;
                lobbyChatUI.OnSubmitChannelChange = SubmitChannelChange;
                break;
            case "list1" :
                // Battle Chat Log
                battleChatUI = obj.obj.AddComponent<BattleChatComponent>();
                // The battle log only gets the size button. It has no tabs, channel or free-word
                // input to hook.
                battleChatUI.OnPushSizeButton = PushOpenFullChatButton;
                break;
        }
    }

    // Do initialize by setup complete ui game object.
    protected override void InitializeAfterSetupGameObjectList() {
        // Full Chat Log for lobby. make new ui object.
        UnityEngine.Object prefab = Resources.Load("UI/Chat/Component/pre_Pnl_ChatLogFull") as GameObject;
        // The full log is created here, not found by name, so it exists only once this runs. Setup
        // must not be called before it.
        GameObject source = GameObject.Instantiate(prefab) as GameObject;
        source.transform.SetParentAndReset(transform);
        fullChatUI = source.AddComponent<LobbyChatComponent>();
        fullChatUI.OnPushSizeButton = PushCloseFullChatButton;
        fullChatUI.OnInputFreeWord = InputFreeWord;
        fullChatUI.OnPushTab = PushTab;
        fullChatUI.OnPushPlayerSelect = PushPlayerSelect;
        fullChatUI.OnSubmitChannelChange = SubmitChannelChange;        
    }

    // Setup this ui object and compomnent's variable. It must call when Create this component.
    public void Setup(eCHAT_MESSAGE_TYPE initialType, uint channelNumber) {     
        // Each child log must have been found or created by now, or this throws.
        lobbyChatUI.Setup(initialType, channelNumber); 
        battleChatUI.Setup(initialType, channelNumber);
        fullChatUI.Setup(initialType, channelNumber);        
    }

    // This function is request of Chat UI Controller.
    public void OpenBattleChat(eCHAT_MESSAGE_TYPE activeType) {
        SwitchChatUI(activeType, false);
    }
    // This function is request of Chat UI Controller.
    public void OpenLobbyChat(eCHAT_MESSAGE_TYPE activeType) {
        SwitchChatUI(activeType, true);
    }
    // This function is request of Chat UI Controller.
    public void OpenFullChat(eCHAT_MESSAGE_TYPE activeType) {
        // The full log replaces both bottom logs. IsLobbyMode is left as it was, so closing can
        // return to the previous mode.
        fullChatUI.SetActive(activeType, true);
        lobbyChatUI.SetActive(activeType, false);
        battleChatUI.SetActive(false);
    }
    // This function is request of Chat UI Controller.
    public void CloseFullChat(eCHAT_MESSAGE_TYPE activeType) {
        // Restores whichever bottom log was showing before the full log opened.
        SwitchChatUI(activeType, IsLobbyMode);
    }
    public void SetActive(bool isActive) {
        gameObject.SetActive(isActive);
    }
    
    // Switch Chat channel to new number
    public void SetChanngel(uint number) {
        lobbyChatUI.SetChannel(number);
        fullChatUI.SetChannel(number);
    }

    public void SetChannelLock(bool isLock) {
        lobbyChatUI.SetChannelLock(isLock);
        fullChatUI.SetChannelLock(isLock);
    }

    // Append message to list
    public void AddMessage(ChatMessageData message) {
        // Lobby and full logs always collect messages, even in battle, so the lobby history is
        // complete on return.
        fullChatUI.AddMessage(message);
        lobbyChatUI.AddMessage(message);
        // The battle log only collects messages while in battle mode. Lobby-time messages never
        // reach it.
        if (!IsLobbyMode) {
            battleChatUI.AddMessage(message);
        }
    }

    // Set alert to tab
    public void SetAlert(eCHAT_MESSAGE_TYPE type, bool isEnable) {
        // lobby and full chat are sync log.
        fullChatUI.SetAlert(type, isEnable);
        lobbyChatUI.SetAlert(type, isEnable);
    }

    // Private support function

    // hide "list" ui object
    void SwitchChatUI(eCHAT_MESSAGE_TYPE activeType, bool islobby) {
        // if active this ui, its means lobby mode.
        IsLobbyMode = islobby;
        // Full chat disable for back to lobby. 
        fullChatUI.SetActive(activeType, false);
        // Exactly one bottom log is visible after this: the lobby log in lobby mode, the battle
        // log otherwise.
        lobbyChatUI.SetActive(activeType, IsLobbyMode);
        battleChatUI.SetActive(!IsLobbyMode);        
    }

    // Is this chat log mode for lobby?
    bool IsLobbyMode {
        // Starts false until SwitchChatUI first runs, so AddMessage feeds the battle log until a
        // mode is chosen.
        get;
        set;
    }

    // true is Lobby chat visible.
    public bool IsLobbyActive {
        get {
            return lobbyChatUI.gameObject.activeSelf;
        }
    }

    // false is Lobby chat visible. but this component is disable.
    // This value is Hack code for OpenChat Sequence.
    // Battle start sequence must change chat view mode, after pass data.
    public bool IsBatttleModeAndFullLogDisable {
        get {
            // Used to hold a chat mode change until battle data has arrived. It is true only in
            // battle mode with the full log hidden.
            return !IsLobbyMode && !fullChatUI.IsActive;
        }
    }

    public void CleanMessages() {
        fullChatUI.CleanMessages();
        lobbyChatUI.CleanMessages();
    }

    // only log swtich. not switch component.
    public void SwitchLog(eCHAT_MESSAGE_TYPE type) {
        fullChatUI.SwitchTab(type);
        lobbyChatUI.SwitchTab(type);
    }

    // if dissable this, Lobby UI is inactive.
    public void ShowTab(bool isShow) {
        fullChatUI.ShowTab(isShow);
        lobbyChatUI.ShowTab(isShow);
    }

	// set whisper target to tab.
	public void SetWhisperTarget(string targetName) {
		fullChatUI.SetWhisperTarget(targetName);
		lobbyChatUI.SetWhisperTarget(targetName);
	}

    // Event Hook

    // call Chat UI Controller.
    void InputFreeWord() {
        // A null handler means the event is dropped. The same holds for the hooks below.
        if(OnInputFreeWord != null) { OnInputFreeWord(); }
    }
    void PushTab(eCHAT_MESSAGE_TYPE type) {
        if(OnPushTab != null) { OnPushTab(type); }
    }
    void SubmitChannelChange(uint number) {
        if(OnSubmitChannelChange != null) { OnSubmitChannelChange(number); }
    }
    void PushOpenFullChatButton() {
        if(OnOpenFullChat != null) { OnOpenFullChat(); }
    }
    void PushCloseFullChatButton() {
        if(OnCloseFullChat != null) { OnCloseFullChat(); }
    }
    void PushPlayerSelect() {
        if(OnPushPlayerSelect != null) { OnPushPlayerSelect(); }
    }
}
