/*
 * Drives the chat tab bar. It handles tab buttons for the channel, guild, whisper and battle
 * types, the channel-number input, the whisper target label and the player-select button. User
 * actions are reported only through the OnSwitchTab, OnSubmitChannelChange and OnPushPlayerSelect
 * callbacks, and each is skipped when unassigned. Tab types and alert objects are kept in parallel
 * lists indexed in AddTab order, which maps tab indices back to message types. SetDefaultTab and
 * EnableTabAlert rely on the object list having been set up.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using LANRIVEX.Task;

public class ChatTabComponent : GameObjectListComponentBase
{
	private UITabControl tabControl = new UITabControl();

	/// <summary>
	/// Alert objects, indexed in parallel with tabType.
	/// </summary>
	private List<GameObject> tabAlertObjects = new List<GameObject>();
	private List <eCHAT_MESSAGE_TYPE> tabType = new List<eCHAT_MESSAGE_TYPE>();

	private UIInput channel;
	private UILabel whisperNameLabel;
	private UIButton playerSelectButton;
	
	public Action< eCHAT_MESSAGE_TYPE > OnSwitchTab;
	public Action< uint > OnSubmitChannelChange;
	public Action OnPushPlayerSelect;

	private static string PrefabPath = "UI/Chat/Component/pre_Grp_tabs";

	/// <summary>
	/// Loads and instantiates the tab prefab under the given parent, copying the parent's layer so
	/// it renders with it.
	/// </summary>
	public static ChatTabComponent MakeTabObject( Transform parent )
	{
		var prefab = Resources.Load( PrefabPath ) as GameObject;
		var newObject = GameObject.Instantiate( prefab ) as GameObject;
		newObject.transform.SetParentAndReset( parent );
		newObject.layer = parent.gameObject.layer;
		return newObject.AddComponent< ChatTabComponent >();
	}

	protected override void SetupByGameObjectData( GameObjectData obj )
	{
		switch( obj.name )
		{
		case "button0":
			SetupInput( obj.obj.GetComponent<UIInput>() );
			break;
		case "button5":
			{
				playerSelectButton = obj.obj.GetComponent<UIButton>();
				EventDelegate.Add( playerSelectButton.onClick, PushPlayerSelect );
			}
			break;
		case "text4":
			whisperNameLabel = obj.obj.GetComponent<UILabel>();
			// The label starts with a default text from the strings parameter holder;
			// SetWhisperTarget restores it when given an empty name.
			whisperNameLabel.text = G.stringsParamHolder.Param<string>( 720997, 1);
			break;
		}
	}

	private void SetupInput( UIInput input )
	{
		channel = input;
		channel.onReturnKey = UIInput.OnReturnKey.Default;
		channel.label.maxLineCount = 1;
		var str = Constants.CHAT_CHANNEL_ID_MAX.ToString();
        // The character limit equals the digit count of the maximum channel ID, so a three-digit
        // maximum allows three characters.
        channel.characterLimit = str.Length;
		channel.keyboardType = UIInput.KeyboardType.NumberPad;
        channel.defaultText = str;

		EventDelegate.Add(channel.onSubmit, SubmitChannelChange);
	}


	private void AddTab( Art_GameObjectList objList,
		                 eCHAT_MESSAGE_TYPE type,
		                 string button,
		                 string alert )
	{
		tabType.Add (type);
		tabControl.AddTab( objList.FindByName( button ), PushTab );
		tabAlertObjects.Add( objList.FindByName( alert ) );
	}

	protected override void InitializeAfterSetupGameObjectList()
	{
        // The order matters: CHANNEL, GUILD, WHISPER and BATTLE become indices 0 to 3 for PushTab,
        // TypeToIndex and the alert list.
        AddTab(CurrentGameObjectList, eCHAT_MESSAGE_TYPE.CHANNEL, "button1", "node0");
        AddTab(CurrentGameObjectList, eCHAT_MESSAGE_TYPE.GUILD, "button2", "node1");
        AddTab(CurrentGameObjectList, eCHAT_MESSAGE_TYPE.WHISPER, "button3", "node2");
        AddTab(CurrentGameObjectList, eCHAT_MESSAGE_TYPE.BATTLE, "button4", "node3");

		// Every tab alert starts hidden.
		tabAlertObjects.ForEach( alert => alert.SetActive( false ) );
	}

	public void SetDefaultTab( eCHAT_MESSAGE_TYPE defaultType )
	{
		int tabIndex = TypeToIndex(defaultType);
		// Types that are not a tab return -1 and leave the current tab unchanged.
		if (0 <= tabIndex)
			tabControl.SetDefaultTab( tabIndex );

		// The player-select button is shown only when the given type is WHISPER, both here and in
		// EnableTabAlert.
		playerSelectButton.gameObject.SetActive(defaultType == eCHAT_MESSAGE_TYPE.WHISPER);
    }

    public void EnableTabAlert(eCHAT_MESSAGE_TYPE defaultType , bool isEnable )
	{
		int tabIndex = TypeToIndex( defaultType );
		if ( 0 <= tabIndex )
			tabAlertObjects[TypeToIndex(defaultType)].SetActive( isEnable );

		playerSelectButton.gameObject.SetActive(defaultType == eCHAT_MESSAGE_TYPE.WHISPER);
	}

	private int TypeToIndex( eCHAT_MESSAGE_TYPE type )
	{
		return tabType.FindIndex( (item) => item == type );
	}

	public void SetChannelNumber( uint number )
	{
		channel.value = number.ToString();
		channel.defaultText = number.ToString();
	}


	/// <summary>
	/// The index from the tab control is mapped through tabType, so it must follow AddTab order.
	/// </summary>
	private void PushTab( int index )
	{
		if( OnSwitchTab != null )
		{
			OnSwitchTab( tabType[index] );
		}
	}

	private void PushPlayerSelect()
	{
		if ( OnPushPlayerSelect != null )
		{
			OnPushPlayerSelect();
		}
	}

	public void SetWhisperTarget( string targetName )
	{
		if (string.IsNullOrEmpty(targetName))
		{
			whisperNameLabel.text = G.stringsParamHolder.Param<string>( 720997, 1);
		}
		else
		{
			whisperNameLabel.text = targetName;
		}

	}

	private void SubmitChannelChange()
	{
		uint channelNumber;	
		// Empty, non-numeric or out-of-range input fails to parse, so no change is reported.
		if ( uint.TryParse( channel.value, out channelNumber ) )
		{
			if( OnSubmitChannelChange != null )
			{
				OnSubmitChannelChange( channelNumber );
			}
		}
	}

	public void SetChannelLock(bool isLock)
	{
		// Locking disables the input component rather than hiding it.
		channel.enabled = !isLock;
	}
}
