/*
 * Builds the arena matching room panel: the named child objects are routed into fields as they are
 * handed to SetupByGameObjectData, and up to three member rows are created from a prefab.
 * SetupForOwner or SetupForMember then fills the boss title, the weakness info, the room code and
 * the button labels, and clears every row. UpdateMyTeamMembers later fills the rows from a member
 * list and, for a non-owner, mirrors that user's own ready state onto the buttons. Button presses
 * are passed on through the public Push actions, and PlayTween runs the open and close animations.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LANRIVEX;
using LANRIVEX.Api;
using LANRIVEX.Tables;
using LANRIVEX.Controller;

public class ArenaMatchingDetailComponent : GameObjectListComponentBase
{
	private GrpTitle title;
	private GrpWeak weak;

	// ********************************************************************
	// View

	private UIButton leftButton;
	private BoxCollider leftCollider;
	private UISprite leftIcon;
	public Action PushLeft;

	private UIButton rightButton;
	private BoxCollider rightCollider;
	private UISprite rightIcon;
	public Action PushRight;

	private UIButton equipButton;
	private BoxCollider equipCollider;
	public Action PushEquip;

	private UILabel roomCode;
	public Action PushNorma;

	/// <summary>
	/// PlayTween enables this on OPEN and disables it only after the CLOSE tween finishes, so it
	/// covers the whole time the panel is shown.
	/// </summary>
	private BoxCollider collision;	// 押下判定を回避するためだけに使う

	public enum eAnimationType : byte
	{
		OPEN = 0,
		CLOSE,
	}
	
	// ********************************************************************
	// Member

	private Dictionary<int, PartyOneLineComponent> members = new Dictionary<int, PartyOneLineComponent>();
	private GameObject readyIcon;

	private const string profilePrefabName = "UI/Common/Component/pre_Grp_partyOneLine";
	private GameObject profilePrefab;

	private Dictionary<eAnimationType, Art_UIPlayTweens> Tweens = new Dictionary<eAnimationType, Art_UIPlayTweens>();


	// ********************************************************************
	// Unity.

	protected override void Awake()
	{	
		base.Awake();
	}

	/// <summary>
	/// Each case keys on the child object's name; names not listed are ignored. A second child
	/// named node0 to node2, tween0 or tween1 would make Dictionary.Add throw, because the key
	/// already exists.
	/// </summary>
	protected override void SetupByGameObjectData( GameObjectData obj )
	{
		base.SetupByGameObjectData( obj );

		switch( obj.name ) {
			case "button0":
				leftButton = obj.obj.GetComponent<UIButton>();
				leftCollider = obj.obj.GetComponent<BoxCollider>();
				EventDelegate.Add( leftButton.onClick, OnPushLeft );
				break;
			case "icon0":
				leftIcon = obj.obj.GetComponent<UISprite>();
				break;
			case "button1":
				rightButton = obj.obj.GetComponent<UIButton>();
				rightCollider = obj.obj.GetComponent<BoxCollider>();
				EventDelegate.Add( rightButton.onClick, OnPushRight );
				break;
			case "icon1":
				rightIcon = obj.obj.GetComponent<UISprite>();
				break;
			case "button2":
				equipButton = obj.obj.GetComponent<UIButton>();
				equipCollider = obj.obj.GetComponent<BoxCollider>();
				EventDelegate.Add( equipButton.onClick, OnPushEquip );
				break;
			case "list0":
				title = new GrpTitle( obj.obj.GetComponent<Art_GameObjectList>() );
				title.PushNorma = OnPushNorma;
				break;
			case "list1":
				weak = new GrpWeak( obj.obj.GetComponent<Art_GameObjectList>() );
				break;
			case "node0":
				members.Add( 0, Generate( obj.obj, null ) );
				break;
			case "node1":
				members.Add( 1, Generate( obj.obj, null ) );
				break;
			case "node2":
				members.Add( 2, Generate( obj.obj, null ) );
				break;
			case "tween0":
				Tweens.Add( eAnimationType.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>() );
				break;
			case "tween1":
				Tweens.Add( eAnimationType.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>() );
				break;
			case "text0":
				roomCode = obj.obj.GetComponent<UILabel>();
				break;
			case "collision":
				collision = obj.obj.GetComponent<BoxCollider>();
				break;
			case "node3":
				readyIcon = obj.obj;
				break;
		}
	}

	private PartyOneLineComponent Generate( GameObject parent, Action triggerAction )
	{
		// The prefab is loaded once and cached, so every later row reuses the same asset.
		if( profilePrefab == null ) { profilePrefab = Resources.Load( profilePrefabName ) as GameObject; }

		var obj = GameObject.Instantiate( profilePrefab ) as GameObject;
		obj.transform.SetParentAndReset( parent.transform );

		var comp = obj.AddComponent<PartyOneLineComponent>();
		comp.PushTrigger = triggerAction;

		return comp;
	}

	// ********************************************************************
	// Outer.

	private void OnPushLeft()
	{
		if( PushLeft != null ){ PushLeft(); }
	}

	private void OnPushRight()
	{
		if( PushRight != null ){ PushRight(); }
	}

	private void OnPushEquip()
	{
		if( PushEquip != null ){ PushEquip(); }
	}

	private void OnPushNorma()
	{
		if( PushNorma != null ){ PushNorma(); }
	}

	public void PlayTween( eAnimationType type, Action action=null )
	{
		// Does nothing if no tween was registered for this type, and then the callback never runs.
		if( !Tweens.ContainsKey( type ) ){ return; }

		if( type == eAnimationType.OPEN ) {
			collision.gameObject.SetActive( true );
		}

		Tweens[type].Play( () => {
			if( type == eAnimationType.CLOSE ) {
				collision.gameObject.SetActive( false );
			}
			if(action != null ){ action(); }
		});
	}

	/// <summary>
	/// Needs SetupByGameObjectData to have filled every field first; the owner gets the dissolve
	/// and start labels, and the ready icon starts hidden.
	/// </summary>
	public void SetupForOwner( QueueInfo info, ArenaData data )
	{
		Setup( info, data );
		leftIcon.spriteName = "txt_normal_roomDissolution";
		rightIcon.spriteName = "txt_normal_start";
		readyIcon.SetActive( false );
	}

	public void SetupForMember( QueueInfo info, ArenaData data )
	{
		Setup( info, data );
		leftIcon.spriteName = "txt_normal_resignRoom";
		rightIcon.spriteName = "txt_normal_ready";
		readyIcon.SetActive( false );
	}

	private void Setup( QueueInfo info, ArenaData data )
	{
		// 出すもの
		// Title
		//  - CurrentNorma
		//  - Elements
		// Members
		// Equipment Filter
	
		SetArenaTitle( data );
	
		// Resets every row, so slots left over from an earlier room do not stay visible before
		// UpdateMyTeamMembers fills them.
		for( var i = 0; i < GetMemberCount; i++ ) {
			ClearMember( i );
		}
		
		if(!G.RestrictionFeature.IsUnlockCharacterBasicFeature){
			TriLogger.LogW("ArenaMenu SetEquipment lock filter non supported!");
		}
		// When the feature is locked, the equip button stays disabled, and SwitchReady also leaves
		// it alone.
		equipButton.isEnabled = G.RestrictionFeature.IsUnlockCharacterBasicFeature;
		SetRoomCode( info.Code );
	}

	private void SetArenaTitle( ArenaData data )
	{
		title.SetArenaName( data.boss_name_str_id );
		title.SetMapImages( data.boss_model_id );
		title.SetClearedNorma();

		weak.SetElement( data.sub_attribute );
		weak.SetBoost( data.species );
	}

	public void SetRoomCode( string number )
	{
		roomCode.text = number;
	}

	public void UpdateMyTeamMembers( List<ArenaMember> memberList, string ownerCode)
	{
		// True when the local user is not the owner; only then is the user's own ready flag shown
		// on the buttons.
		var isMember = ownerCode != G.UserInfo.FriendCode;

		// Slots without a matching list entry are cleared; for example, with 3 rows and 2 members,
		// rows 0 and 1 are filled and row 2 is cleared.
		for( var i = 0; i < members.Count; i++ ) {

			if( i < memberList.Count ) {
				var member = memberList[i];

				// A row is marked as owner when its friend code equals ownerCode.
				SetupMember( i, member, ownerCode == member.FriendCode );

				if( isMember  && member.FriendCode == G.UserInfo.FriendCode ) {
					SwitchReady( member.Ready );
				}
			}
			else {
				ClearMember( i );
			}
		}
	}

	private void SwitchReady( bool isReady )
	{
		readyIcon.SetActive( isReady );
		// While the user is ready, the leave button is disabled, so it must be unreadied first.
		leftButton.isEnabled = !isReady;
		if(G.RestrictionFeature.IsUnlockCharacterBasicFeature){
			equipButton.isEnabled = !isReady;
		}
	}

	public void SetupMember( int index, ArenaMember member, bool isOwner )
	{
		// The leader's hair and face codes and the total power are cast to uint before being
		// passed to the overload that writes the row.
		SetupMember( index, member.Name, member.Ready, isOwner,
			(uint)member.Leader.HairCode, (uint)member.Leader.FaceCode, (uint)member.TotalPower );

	}

	public void SetupMember( int index, string name, bool isReady, bool isOwner,
		uint hairId, uint faceId, uint totalPower )
	{
		// An index that has no row is silently ignored.
		if( !members.ContainsKey( index ) ){ return; }

		members[index].Setup( name, isReady, isOwner, hairId, faceId, totalPower );
	}

	public void SwitchReady( int index, bool isReady )
	{
		if( !members.ContainsKey( index ) ){ return; }

		members[index].SwitchReady( isReady );
	}

	public void ClearMember( int index )
	{
		if( !members.ContainsKey( index ) ){ return; }

		members[index].Clear();
	}

	public int GetMemberCount { get { return members.Count; } }

	private class GrpTitle
	{
		public Action PushNorma;
		private UIButton normaButton;
		private BoxCollider normaCollider;
		private UILabel arenaName;
		private UI2DSprite bg1;
		private UI2DSprite bg2;

		public GrpTitle( Art_GameObjectList objlist )
		{
			normaButton = objlist.FindByName( "button0" ).GetComponent<UIButton>();
			normaCollider = objlist.FindByName( "button0" ).GetComponent<BoxCollider>();
			EventDelegate.Add( normaButton.onClick, OnPushNorma );
			arenaName = objlist.FindByName( "text0" ).GetComponent<UILabel>();
			bg1 = objlist.FindByName( "sprite0" ).GetComponent<UI2DSprite>();
			bg2 = objlist.FindByName( "sprite1" ).GetComponent<UI2DSprite>();
		}

		private void OnPushNorma()
		{
			if( PushNorma != null ){ PushNorma(); }
		}

		public void SetArenaName( string name )
		{
			arenaName.text = name;
		}

		public void SetMapImages( ushort modelid )
		{
			// Only the first parsed element, cast to byte, picks the area image set.
			var ids = NyIDParser.MapElementsFromID( modelid );
			var sprites = G.dataloadManager.LoadAsAreaImages( (byte)ids[0] );
			// Array.Find returns null when no sprite has the expected name, which leaves that
			// background empty.
			bg1.sprite2D = Array.Find( sprites, sprite => sprite.name.Equals( "img1" ) );
			bg2.sprite2D = Array.Find( sprites, sprite => sprite.name.Equals( "img2" ) );
		}

		public void SetClearedNorma()
		{
			normaButton.normalSprite = ArenaUIUtil.GetNormIconName();
		}
	}

	private class GrpWeak
	{
		private UISprite elementIcon;
		private UILabel elementLabel;
		private UISprite boostIcon;
		private UILabel boostLabel;

		public GrpWeak( Art_GameObjectList objlist )
		{
			elementIcon = objlist.FindByName( "icon0" ).GetComponent<UISprite>();
			elementLabel = objlist.FindByName( "text0" ).GetComponent<UILabel>();
			boostIcon = objlist.FindByName( "icon1" ).GetComponent<UISprite>();
			boostLabel = objlist.FindByName( "text1" ).GetComponent<UILabel>();
		}

		public void SetElement( eSUBATTRIBUTE element )
		{
			// The sprite name ends with the enum's numeric value; for example, an element whose
			// value is 3 gives ico_small_element_3.
			elementIcon.spriteName = "ico_small_element_" + (byte)element;
			elementLabel.text = LANRIVEX.Tables.String.GetElementString( element );
		}

		public void SetBoost( eSPECIES species )
		{
			// Species icons follow the same numeric-suffix rule under the ico_small_tribe_ prefix.
			boostIcon.spriteName = "ico_small_tribe_" + (byte)species;
			boostLabel.text = LANRIVEX.Tables.String.GetSpeciesString( species );
		}
	}

}
