/*
 * Shows incoming chat messages one at a time as a pop-up balloon under this object. AddMessage
 * only queues messages, and LateUpdate drains the queue, with DispTime as the shared timer. A new
 * balloon is spawned from one of three loaded prefabs and stays for three seconds. If another
 * message is waiting by then, the current balloon is removed at once. Otherwise it plays its
 * reverse tween and is destroyed. Disabling the object reverses any live balloon and drops every
 * pending message.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LANRIVEX.Task;

public class BattleChatBalloonComponent : MonoBehaviour
{
	private GameObject m_MineSerifPrefab;
	private GameObject m_NormalSerifPrefab;
	private GameObject m_SystemSerifPrefab;
	
	/// <summary>
	/// Messages waiting to be shown, in arrival order; only LateUpdate dequeues them.
	/// </summary>
	private Queue<ChatMessageData> m_ReceivedMessaged = new Queue<ChatMessageData>();
	private GameObject m_CurrentMessage;
	private ChatMessageComponent m_CurrentComponent;
	
	public eCHAT_MESSAGE_TYPE m_ChatLogType  { get; private set; }
	
	/// <summary>
	/// Seconds left before the current balloon may be replaced or closed; LateUpdate resets it to 3
	/// after each spawn.
	/// </summary>
	public DateTime m_RecvTime;
	float DispTime;
	
	public void Initialize()
	{
	}
	
	void Awake()
	{
		m_MineSerifPrefab = Resources.Load(@"UI/Chat/Component/pre_Grp_serif-mine") as GameObject;
		m_NormalSerifPrefab = Resources.Load(@"UI/Chat/Component/pre_Grp_serif-other") as GameObject;
		m_SystemSerifPrefab = Resources.Load(@"UI/Chat/Component/pre_Grp_serif-warning") as GameObject;
	}
	
	void OnDisable()
	{
		// Queued messages are discarded instead of being kept for the next enable.
		if (m_CurrentMessage != null)
		{
			m_CurrentMessage.GetComponent<ChatMessageComponent>().AllTweenReverse(
				() =>
				{
					// Destroy.
					Destroy(m_CurrentMessage);
					m_CurrentMessage = null;
				}
			);
		}
		m_ReceivedMessaged.Clear();
	}
	
	void LateUpdate()
	{
		// Example: with two messages queued, the first frame spawns message one. Three seconds
		// later the queue still holds one, so that balloon is removed and message two is shown.
		// After three more seconds the queue is empty, so the last balloon is closed.
		if(this.gameObject.activeSelf == false)
			return;
		DispTime -= Time.deltaTime;
		if(DispTime <= 0f)
		{
			DispTime = 0f;
			if(this.m_CurrentMessage != null && this.m_ReceivedMessaged.Count <= 0)
			{
				// The reference is copied so the destroy callback still targets this object after
				// m_CurrentMessage is cleared below.
				var delete = m_CurrentMessage;
				delete.GetComponent<ChatMessageComponent>().AllTweenReverse(()=>{
					// Destroy
						Destroy(delete);
				});
				m_CurrentMessage = null;
				return;
			}
			if(this.m_ReceivedMessaged.Count > 0)
			{
				if(m_CurrentMessage != null)
				{
					m_CurrentMessage.GetComponent<ChatMessageComponent>().ImmediateRemove();
				}
				var message = this.m_ReceivedMessaged.Dequeue();
				// GLOBAL messages use the warning prefab. Others use the own-message prefab when
				// the sender's friend code matches the local user's.
				if(message.Type == eCHAT_MESSAGE_TYPE.GLOBAL)
				{
					m_CurrentMessage = NGUITools.AddChild(this.gameObject,m_SystemSerifPrefab);
				}
				else
				{
					m_CurrentMessage = NGUITools.AddChild(this.gameObject,(message.FriendCode == G.UserInfo.FriendCode) ? m_MineSerifPrefab : m_NormalSerifPrefab);
				}
				m_CurrentComponent = m_CurrentMessage.AddComponent<ChatMessageComponent>();
				ColorData color = this.GetMessageColor(message);
				m_CurrentComponent.SetMessage(message, color);
				m_CurrentComponent.AllTweenPlay();
				DispTime = 3f;
			}
		}
	}
	
	public void AddMessage(string friend_code,string name,uint hairCode,uint faceCode,string msg,eCHAT_MESSAGE_TYPE type,uint time)
	{
		Debug.Log("message:" + friend_code + "," + name + "," + hairCode);
		this.m_ReceivedMessaged.Enqueue( new ChatMessageData(type, friend_code, name, hairCode, faceCode, msg, time));
	}
	
	private ColorData GetMessageColor(ChatMessageData message)
	{
		// No colour is returned for GLOBAL messages, so ChatMessageComponent leaves the background
		// sprite's colour unchanged.
		if ( message.Type == eCHAT_MESSAGE_TYPE.GLOBAL )
		{
			return null;
		}
		return ChatUIUtils.GetMessageColor( message );
	}
}
