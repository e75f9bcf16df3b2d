/*
 * When its UIButton is clicked, plays a system sound and sends Message, with the local user's
 * name, through the chat task to the current tab.
 */
using UnityEngine;
using LANRIVEX.Task;

public class SendMessageButtonComponent : MonoBehaviour {

    public string Message = string.Empty;
    void Awake()
    {
        EventDelegate.Add(GetComponent<UIButton>().onClick, OnSendMessage);
    }

    private void OnSendMessage()
    {
        G.audioManager.PlaySE(1002, eSOUNDPRIORITY.SYSTEM_SE);
        var arg = new ChatMessageArgument(Message, G.UserInfo.username, 0, 0, eCHAT_MESSAGE_TYPE.NONE);
        G.taskScheduler.PostMessage(TaskType.ChatTask, ChatTask.MessageID_SendMessageToCurrentTab, arg);
    }
}
