/*
 * Keeps a scrolling log of chat messages for a single chat type. It also accepts GLOBAL messages.
 * Live message objects sit in m_Messages, oldest first, and are capped at ChatLogLimit, with the
 * oldest destroyed first. Messages that arrive while the grid is inactive wait in
 * m_ReceivedMessaged and are built without a pop tween by OnEnable. Initialize must run before any
 * message arrives, because it sets both the filter type and the grid.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LANRIVEX.Task;

public class ChatGridComponent : MonoBehaviour
{
	private GameObject m_MineSerifPrefab;
	private GameObject m_NormalSerifPrefab;
	private GameObject m_SystemSerifPrefab;

	private UIGrid m_Grid;
	/// <summary>
	/// Live message components, oldest at the front, so Dequeue always removes the oldest.
	/// </summary>
	private Queue<ChatMessageComponent> m_Messages = new Queue<ChatMessageComponent>();
	/// <summary>
	/// Messages that arrived while the grid was inactive, waiting to be built in OnEnable.
	/// </summary>
	private Queue<ChatMessageData> m_ReceivedMessaged = new Queue<ChatMessageData>();

	private int ChatLogLimit = 20;

	public eCHAT_MESSAGE_TYPE m_ChatLogType  { get; private set; }


	public void Initialize( eCHAT_MESSAGE_TYPE type )
	{
		m_ChatLogType = type;
		m_Grid = this.gameObject.GetComponent<UIGrid>();
	}

	void Awake()
	{
		m_MineSerifPrefab = Resources.Load(@"UI/Chat/Component/pre_Grp_serif-mine") as GameObject;
		m_NormalSerifPrefab = Resources.Load(@"UI/Chat/Component/pre_Grp_serif-other") as GameObject;
		m_SystemSerifPrefab = Resources.Load(@"UI/Chat/Component/pre_Grp_serif-warning") as GameObject;
	}

	public int StackedMessegeCount
	{
		get
		{
			return this.m_ReceivedMessaged.Count;
		}
	}

	void OnEnable()
	{
		// Queued messages skip the pop tween because they are not new to the user.
		while ( this.m_ReceivedMessaged.Count > 0 )
		{
			ChatMessageData receivedMessage = this.m_ReceivedMessaged.Dequeue();
			this.CreateChatMessageComponent(receivedMessage, false);
		}
	}

	public void AddMessages(List<ChatMessageData> messages)
	{
		if (messages.Count == 0)
		{
			return;
		}

		// Example with a limit of 20: with 15 existing and 10 incoming, 5 of the oldest are
		// destroyed and all 10 are added. With 5 existing and 30 incoming, all 5 go, and only the
		// last 20 incoming are added.
		messages = messages.Where(m => m.Type == this.m_ChatLogType || m.Type == eCHAT_MESSAGE_TYPE.GLOBAL).ToList();
		if ( messages.Count + m_Messages.Count > ChatLogLimit)
		{
			int deleteCount = messages.Count + m_Messages.Count - ChatLogLimit;
			for (int i = 0; i < deleteCount && m_Messages.Count != 0; ++i)
			{
				DeleteMessageObject(m_Messages.Dequeue().gameObject);
			}
		}

		int start = Mathf.Max(messages.Count - ChatLogLimit, 0);
		int count = messages.Count;
		for (int i = start; i < count; ++i)
		{
			AddMessage(messages[i]);
		}
	}

	private void DeleteMessageObject(GameObject target)
	{
		target.transform.parent = null;
		Destroy(target);
	}


	public void AddMessage( ChatMessageData message )
	{
		TriLogger.Log(this.gameObject.name+","+gameObject.activeInHierarchy+","+this.transform.parent.name+","+this.transform.parent.gameObject.activeSelf);
		if( !this.gameObject.activeInHierarchy )
		{
			
			// non active.
			if(this.m_ReceivedMessaged.Count > this.ChatLogLimit)
				this.m_ReceivedMessaged.Dequeue();
			this.m_ReceivedMessaged.Enqueue( message );
		}
		else
		{
			this.CreateChatMessageComponent( message, true );
		}
	}

	void MessageSort()
	{
		for( int i = 0; i < this.m_Messages.Count; ++i )
		{
			// Stacks rows by age: with 3 messages and a cellHeight of 40, the oldest sits at y 80,
			// the next at 40 and the newest at 0. x and z are kept.
			this.m_Messages.ElementAt( i ).transform.localPosition = new Vector3( this.m_Messages.ElementAt( i ).transform.localPosition.x, m_Grid.cellHeight * ( this.m_Messages.Count - 1 - i ), this.m_Messages.ElementAt( i ).transform.localPosition.z );
		}
		this.m_Grid.Reposition();
	}
	private void CreateChatMessageComponent(ChatMessageData message, bool playPopTween)
	{
		// Messages of another tab's type are dropped here, which also covers messages flushed from
		// the inactive queue.
		if (this.m_ChatLogType != message.Type && message.Type != eCHAT_MESSAGE_TYPE.GLOBAL)
		{
			return;
		}

		ChatMessageComponent component = this.AddChildChatMessageComponent(this.m_Grid.gameObject, message, playPopTween);

		this.MessageSort();
	}
	
	private ChatMessageComponent AddChildChatMessageComponent( GameObject parent, ChatMessageData message, bool playPopTween)
	{
		GameObject messageObject = null;
		if( message.Type == eCHAT_MESSAGE_TYPE.GLOBAL )
		{
			messageObject = NGUITools.AddChild( parent, this.m_SystemSerifPrefab);
		}
		else
		{
			messageObject = NGUITools.AddChild( parent,(message.FriendCode == G.UserInfo.FriendCode) ? this.m_MineSerifPrefab : this.m_NormalSerifPrefab );
		}

		ChatMessageComponent chatMessage = messageObject.AddComponent<ChatMessageComponent>();
		this.m_Messages.Enqueue( chatMessage );

		ColorData color = this.GetMessageColor(message);
		chatMessage.SetMessage(message, color);
        if (playPopTween)
        {
            chatMessage.AllTweenPlay();
        }

		// This trims the log when single messages push it past the limit, then re-sorts the rows.
		if( m_Messages.Count > ChatLogLimit )
		{
			ChatMessageComponent target = this.m_Messages.Dequeue();
			target.gameObject.transform.parent = null;
			GameObject.Destroy( target.gameObject );
			MessageSort();
		}

		return chatMessage;
	}

	private ColorData GetMessageColor( ChatMessageData message )
	{
		return ChatUIUtils.GetMessageColor( message );
	}

	public void CleanMessages()
	{
		// The whole log is cleared, pending messages included.
		foreach( var r in m_Messages )
			GameObject.Destroy( r.gameObject );

		this.m_ReceivedMessaged.Clear();
		this.m_Messages.Clear();

	}
}
