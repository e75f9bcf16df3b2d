/*
 * Wires the battle chat panel to its prefab nodes. It hooks the size button to OnPushSizeButton
 * and attaches a balloon display to the node named node0. Only non-battle messages from other
 * players reach the balloons, and only while the panel is active in the hierarchy.
 */
using System;
using UnityEngine;
using LANRIVEX.Task;

public class BattleChatComponent : GameObjectListComponentBase
{
	private BattleChatBalloonComponent balloonUI;
	
	public Action OnPushSizeButton;

	eCHAT_MESSAGE_TYPE activeType;

	protected override void SetupByGameObjectData( GameObjectData obj )
	{
		base.SetupByGameObjectData( obj );

		switch( obj.name )
		{
		case "button0":
			{
				UIButton button = obj.obj.GetComponent<UIButton>();
				EventDelegate.Add( button.onClick, PushListSizeButton );
			}
			break;
		case "node0":
			{
				// The balloon component is created here, so AddMessage depends on node0 having
				// been set up first.
				balloonUI = obj.obj.AddComponent<BattleChatBalloonComponent>();
			}
			break;
		}
	}

	public void Setup( eCHAT_MESSAGE_TYPE initialType, uint channelNumber )
	{
		SwitchTab( initialType );
	}

	public void SwitchTab( eCHAT_MESSAGE_TYPE activeType )
	{
		this.activeType = activeType;
	}

	public void AddMessage( ChatMessageData message )
	{
		// BATTLE messages and the local user's own messages are never shown as balloons.
		if( message.Type != eCHAT_MESSAGE_TYPE.BATTLE )
		{
			if( message.FriendCode != G.UserInfo.FriendCode && this.gameObject.activeInHierarchy)
			{
				//reseive others message.
				this.balloonUI.AddMessage(message.FriendCode,message.Name,message.HairCode,message.FaceCode,message.Message,message.Type,message.Time);
			}
		}
		else
		{
			return;
		}
	}

	private void PushListSizeButton()
	{
		// The size button does nothing when no handler has been assigned.
		if( OnPushSizeButton != null )
		{
			OnPushSizeButton();
		}
	}

	public void SetActive( bool isActive )
	{
        this.gameObject.SetActive( isActive );
	}
}
