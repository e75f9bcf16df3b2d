/*
 * Fills one phrase button prefab from a PresetChatData row. A text-only row sets the label and one
 * send button. An icon row sets the label plus three icon buttons whose sent text starts with an
 * icon tag.
 */
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX.Task;

public class PresetChatMessageComponent : MonoBehaviour
{
    private const string MessageIconFormat = "[{0}_{1}]";
    private const string MessageIconPreName = "ico_chat_{0}_{1}";

    public List<UnityEngine.GameObject> Icons { get; set; }
    public string Message { get; set; }

    GameObject serifChildObject;
    private Art_GameObjectList m_GameObjectList;

    void Awake()
    {
        m_GameObjectList = GetComponent<Art_GameObjectList>();
    }

    public void SetMessageData(PresetChatData data)
    {
        SetMessageToSerifChild(data, serifChildObject);
    }

    // サービスからUIへ適したメッセージに変換する
    private void SetMessageToSerifChild(PresetChatData data, GameObject message)
    {
        // Awake does not run while the object is inactive, so the list is fetched here if it is
        // still null.
        if (m_GameObjectList == null)
        {
            m_GameObjectList = GetComponent<Art_GameObjectList>();
        }
        // アイコンあり
        if (data.m_Icons.Count > 0)
        {
            m_GameObjectList.FindByName("text0").GetComponent<UILabel>().text = data.m_Message;
            // Needs at least three entries in m_Icons. For icon type 1 and ID 5, the button sends
            // "[1_5]" followed by the phrase, and its sprite is "ico_chat_1_5".
            for (int n = 0; n < 3; ++n)
            {
                m_GameObjectList.FindByName("button" + n).AddComponent<SendMessageButtonComponent>()
                    .Message = string.Format(MessageIconFormat, data.m_Icons[n].m_IconType, data.m_Icons[n].m_IconID) + data.m_Message;
                m_GameObjectList.FindByName("icon" + n).GetComponent<UISprite>().
                    spriteName = string.Format(MessageIconPreName, data.m_Icons[n].m_IconType, data.m_Icons[n].m_IconID);
            }
        }
        // テキストのみ
        else
        {
            m_GameObjectList.FindByName("text0").GetComponent<UILabel>().text = data.m_Message;
            m_GameObjectList.FindByName("button0").AddComponent<SendMessageButtonComponent>().Message = data.m_Message;
        }
    }
}
