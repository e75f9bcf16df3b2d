using UnityEngine;
using System.Collections.Generic;
using System;

using LANRIVEX.Task;

/// <summary>
/// A chat log with one grid per message type, a tab bar with channel and whisper controls, a size
/// button and free-word input.
/// </summary>
public class LobbyChatComponent : GameObjectListComponentBase {
    // max length of free word in UI log.
    const int FreeWordCharacterLimit = 20;
    // max log count in list
    const int ChatLogMax = 10;
    // managed conponents in this component.
    protected List<ChatMessageComponent> messageComponents = new List<ChatMessageComponent>(ChatLogMax);
    protected ChatGridComponent chatGrid;
    protected ChatTabComponent chatTab;
    protected UISprite freeWordBGSprite;

    // List of ChatMessageGrids by Enum.
    protected Dictionary<eCHAT_MESSAGE_TYPE, ChatGridComponent> messageGridList;
    
    // child object top.
    protected UIWidget rootWidget;

    // This UI has some button or cusor. so this component needs event request member.

    // if this component is attached size change button. event will hook attchment.
    public System.Action OnPushSizeButton;
    // if pressed input free word area, nofitycate to this event.
    public System.Action OnInputFreeWord;
    // if you select other log list, Need to call that sceene chat UI controller.
    public System.Action<eCHAT_MESSAGE_TYPE> OnPushTab;
    // You can select channel. It need to notify change message to MatchServer.
    public System.Action<uint> OnSubmitChannelChange;
    // this components has player select option. You must chat controller has action.
    public System.Action OnPushPlayerSelect;

    protected override void SetupByGameObjectData (GameObjectData obj) {
        // Does not call the base implementation, unlike GeneralChatComponent and the balloon
        // classes.
        switch(obj.name) {
            case "grid":
                messageGridList = ChatUIUtils.MakeChatGridList(obj.obj);
                break;
            case "node0":
                // These objects is atachment parts of Chat List.
                chatTab = ChatTabComponent.MakeTabObject(obj.obj.transform);
                chatTab.OnSwitchTab = PushTab;
                chatTab.OnSubmitChannelChange = SubmitChannelChange;
                chatTab.OnPushPlayerSelect = PushPlayerSelect;
                break;
            case "button0":
                // Hook event button action.
                UIButton sizeButton = obj.obj.GetComponent<UIButton>();
                EventDelegate.Add(sizeButton.onClick, PushListSizeButton);
                break;
            case "button1":
                // AFTER press ENTER KEY. this input component will be notify to hooked event.
                SetupFreeWordInput(obj.obj.GetComponent<UIInput>());
                break;
            case "icon0" :
                // This sprite is free word input component BG. 
                freeWordBGSprite = obj.obj.GetComponent<UISprite>();
                break;
            case "node1" :
                // Root widget of all objects.
                rootWidget = obj.obj.GetComponent<UIWidget>();
                break;
        }
    }

    // Set up this object.
    public void Setup(eCHAT_MESSAGE_TYPE initialType, uint channelNumber) {
        // default select.
        chatTab.SetDefaultTab(initialType);
        // Shows only the grid for the initial type and sets the input background to match.
        SwitchTabAndList(initialType);        
        // Initialize chat channel display.
        SetChannel(channelNumber);
    }

    // if this component received message event. put message to none hidden grid.
    // If you want other log? switch log list.
    public void AddMessage(ChatMessageData message) {
        // has target grid?
        if(messageGridList.ContainsKey(message.Type)) {
            messageGridList[message.Type].AddMessage(message);
        } 
        // if notty has target grid. message needs all grid.
        else if(message.Type == eCHAT_MESSAGE_TYPE.GLOBAL) {
            foreach(ChatGridComponent grid in messageGridList.Values) {
                grid.AddMessage(message);
            }
        }
    }

    // controller request
    public void SetActive(eCHAT_MESSAGE_TYPE initialType, bool isActive) {
        IsActive = isActive;
        // Hides the log by alpha, so its grids keep their objects and messages while invisible.
        // IsActive tracks the logical state.
        rootWidget.alpha = (isActive) ? 1.0f : 0f;
        // The tab is reset to the given type only on activation. The visible grid is not switched
        // here.
        if(IsActive) {
            chatTab.SetDefaultTab(initialType);
        }
    }
    public bool IsActive {
        get;
        private set;
    }

    // controller request
    public void SetChannel(uint number) {
        chatTab.SetChannelNumber(number);
    }

    // controller request
    public void SetAlert(eCHAT_MESSAGE_TYPE type, bool isEnable) {
        chatTab.EnableTabAlert(type, isEnable);
    }

    // event sender
    protected void PushTab(eCHAT_MESSAGE_TYPE activeType) {
        if(OnPushTab != null) { OnPushTab(activeType); }
    }

    // set parameter all parts of chat component
    void SwitchTabAndList(eCHAT_MESSAGE_TYPE activeType) {
        // revert tab to enable
        chatTab.SetDefaultTab(activeType);
        // switch message sources.
        freeWordBGSprite.spriteName = ChatUIUtils.GetFreeWordBGSpriteName(activeType);
        
        foreach(var pair in messageGridList) {
            // Exactly one grid stays active: the one matching activeType. If no grid matches, all
            // are hidden.
            pair.Value.gameObject.SetActive( (pair.Key == activeType) );
        }
    }

    // only log swtich. not switch component.
    public void SwitchTab(eCHAT_MESSAGE_TYPE activeType) {
        SwitchTabAndList(activeType);
    }

    // disable this component.
    public void ShowTab(bool isShow) {
        chatTab.gameObject.SetActive(isShow);
    }

	// set whisper target to tab.
	public void SetWhisperTarget(string targetName) {
		chatTab.SetWhisperTarget(targetName);
	}

    public void SetChannelLock(bool isLock) {
        chatTab.SetChannelLock(isLock);
    }

    // based original free word listener.
    protected void SetupFreeWordInput(UIInput input) {
        // Enter submits the input rather than adding a new line, and the label is kept to a single
        // line.
        input.onReturnKey = UIInput.OnReturnKey.Submit;
        input.label.maxLineCount = 1;
        input.characterLimit = FreeWordCharacterLimit;
        // Submission only notifies the controller. The text itself is read from the input
        // elsewhere.
        EventDelegate.Add(input.onSubmit, OnSubmitFreeWord);
    }

    // Event sender. request to controller
    protected void SubmitChannelChange(uint number) {
        if(OnSubmitChannelChange != null) { OnSubmitChannelChange(number); }
    }

    // Event sender. request to controller
    protected void PushListSizeButton() {
        if(OnPushSizeButton != null) { OnPushSizeButton(); }
    }

    // free word listener.
    protected void OnSubmitFreeWord() {
        if(OnInputFreeWord != null) { OnInputFreeWord(); }
    }

    // Event sender. request to controller.
    protected void PushPlayerSelect() {
        if(OnPushPlayerSelect != null) { OnPushPlayerSelect(); }
    }

    public void CleanMessages() {
        foreach(ChatGridComponent grid in messageGridList.Values) {
            grid.CleanMessages();
        }
    }
}
