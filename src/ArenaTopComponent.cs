/*
 * Drives the arena top screen. SetupByGameObjectData binds named child objects to buttons, labels,
 * sprites, tweens and two helper groups, and each button press is forwarded to a public Action
 * that the owner assigns. The owner then fills the screen through the Set methods, using
 * ArenaMenuInfo, ArenaData and player values; GrpPlayerDetail and GrpArenaTitle resolve their own
 * widgets from nested object lists. A player model passed to SetMyCharacterModel is parented under
 * the model node and ticked from Update. UpdateNextOpenTime stops any earlier countdown coroutine
 * before it starts a new one, and the countdown rewrites its label every half second until the
 * target time passes.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UniLinq;

using LANRIVEX.Controller;
using LANRIVEX.Tables;
using LANRIVEX.Units;

public class ArenaTopComponent : GameObjectListComponentBase
{
	/// <summary>
	/// Keys for Tweens: SetupByGameObjectData maps "tween0" to OPEN and "tween1" to CLOSE.
	/// </summary>
	public enum eAnimationType : byte
	{
		OPEN = 0,
		CLOSE,
	}

	/// <summary>
	/// Wraps the player detail list ("list0"). The constructor resolves its labels, record button
	/// and icons by fixed child names once, and the setters write into them.
	/// </summary>
	private class GrpPlayerDetail
	{
		public enum eLabel : byte
		{
			RANKING = 0,
			SCORE,
			USERNAME,
			LEVEL,
			TOTALPOWER,
		}

		/// <summary>
		/// Invoked when the record button is clicked. SetRecordAction assigns it, and the click is
		/// skipped while it is null.
		/// </summary>
		public Action PushRecord;

		private UIButton recordButton;
		private BoxCollider recordCollider;

		private Dictionary<eLabel, UILabel> labels = new Dictionary<eLabel, UILabel>();

		private UISprite hair;
		private UISprite face;

		private UISprite rankIcon;

		public GrpPlayerDetail( Art_GameObjectList objlist )
		{
			labels.Add( eLabel.RANKING, objlist.FindByName( "text0" ).GetComponent<UILabel>() );
			labels.Add( eLabel.SCORE, objlist.FindByName( "text1" ).GetComponent<UILabel>() );
			labels.Add( eLabel.USERNAME, objlist.FindByName( "text2" ).GetComponent<UILabel>() );
			labels.Add( eLabel.LEVEL, objlist.FindByName( "text3" ).GetComponent<UILabel>() );
			labels.Add( eLabel.TOTALPOWER, objlist.FindByName( "text4" ).GetComponent<UILabel>() );

			recordButton = objlist.FindByName( "button0" ).GetComponent<UIButton>();
			recordCollider = objlist.FindByName( "button0" ).GetComponent<BoxCollider>();
			EventDelegate.Add( recordButton.onClick, OnPushRecord );

			hair = objlist.FindByName( "icon0" ).GetComponent<UISprite>();
			face = objlist.FindByName( "icon1" ).GetComponent<UISprite>();

			rankIcon = objlist.FindByName( "icon2" ).GetComponent<UISprite>();
		}

		private void OnPushRecord()
		{
			if( null != PushRecord )
			{
				PushRecord();
			}
		}

		/// <summary>
		/// Each ID is split into three bytes by NyIDParser and formatted as "pc_", two digits, "_",
		/// three digits, "_", three digits. For example, bytes 1, 2 and 3 give "pc_01_002_003".
		/// Hair and face use the same pattern.
		/// </summary>
		public void SetCharacterFace( uint hairid, uint faceid )
		{
			byte[] bytesid = NyIDParser.PcNpcBytesFromID( hairid );

			hair.spriteName	= "pc_" + bytesid[0].ToString( "D2" ) + "_" + bytesid[1].ToString( "D3" ) + "_" + bytesid[2].ToString( "D3" );

			bytesid = NyIDParser.PcNpcBytesFromID( faceid );

			face.spriteName	= "pc_" + bytesid[0].ToString( "D2" ) + "_" + bytesid[1].ToString( "D3" ) + "_" + bytesid[2].ToString( "D3" );
		}

		private void SetLabel( eLabel label, string value )
		{
			if( false == labels.ContainsKey( label ) ) return;

			labels[label].text = value;
		}

		public void SetUserName( string name )
		{
			SetLabel( eLabel.USERNAME, name );
		}
		public void SetLevel( ushort level )
		{
			SetLabel( eLabel.LEVEL, level.ToString() );
		}
		public void SetTotalPower( uint power )
		{
			// "#,0" adds group separators, so 1234567 shows as 1,234,567 in a culture that groups
			// digits with commas.
			SetLabel( eLabel.TOTALPOWER, power.ToString( "#,0" ) );
		}
		public void SetArenaScore( int score )
		{
			SetLabel( eLabel.SCORE, score.ToString() );
		}
		public void SetRanking( int ranking )
		{
			SetLabel( eLabel.RANKING, "-" );
		}

		/// <summary>
		/// The rank is zero-padded to two digits, so rank 3 selects "ico_arena_rank_03".
		/// </summary>
		public void SetRankIcon( int rank )
		{
			rankIcon.spriteName	= string.Format( "ico_arena_rank_{0}", rank.ToString( "D2" ) );
		}
	}
	/// <summary>
	/// Wraps the arena title list ("list2"). The name, appeal and end labels come from the outer
	/// list. The element and boost labels and icons come from its nested "list0", and that list's
	/// game object is the node SetArenaOpen toggles.
	/// </summary>
	private class GrpArenaTitle
	{
		public enum eLabel : byte
		{
			ARENA_NAME = 0,
			ELEMENT,
			BOOST,
			APPEAL,
			ARENA_END,
		}

		private Dictionary<eLabel, UILabel> Labels = new Dictionary<eLabel, UILabel>();

		private UITexture obeliskTexture;

		private UI2DSprite bg1;
		private UI2DSprite bg2;

		private GameObject appealNode;

		public Action PushDetail;
		private UIButton detailButton;
		private BoxCollider detailCollider;

		private GameObject openNode;
		private GameObject closeNode;

		private GameObject elementNode;
		public Action PushNorm;
		private UIButton normaButton;
		private UISprite elementIcon;
		private UISprite boostIcon;

		public GrpArenaTitle( Art_GameObjectList objlist )
		{
			Labels.Add( eLabel.ARENA_NAME, objlist.FindByName( "text0" ).GetComponent<UILabel>() );
			Labels.Add( eLabel.APPEAL, objlist.FindByName( "text3" ).GetComponent<UILabel>() );
			Labels.Add( eLabel.ARENA_END, objlist.FindByName( "text4" ).GetComponent<UILabel>() );

			obeliskTexture	= objlist.FindByName( "texture0" ).GetComponent<UITexture>();

			bg1 = objlist.FindByName( "sprite0" ).GetComponent<UI2DSprite>();
			bg2 = objlist.FindByName( "sprite1" ).GetComponent<UI2DSprite>();

			appealNode	= objlist.FindByName( "node0" );

			detailButton = objlist.FindByName( "button0" ).GetComponent<UIButton>();
			detailCollider = objlist.FindByName( "button0" ).GetComponent<BoxCollider>();
			EventDelegate.Add( detailButton.onClick, OnPushDetail );

			openNode = objlist.FindByName( "node1" );
			closeNode = objlist.FindByName( "node2" );

			Art_GameObjectList subobjlist	= objlist.FindByName( "list0" ).GetComponent<Art_GameObjectList>();

			elementNode = subobjlist.gameObject;
			normaButton	= subobjlist.FindByName( "button0" ).GetComponent<UIButton>();
			elementIcon	= subobjlist.FindByName( "icon0" ).GetComponent<UISprite>();
			boostIcon	= subobjlist.FindByName( "icon1" ).GetComponent<UISprite>();

			Labels.Add( eLabel.ELEMENT, subobjlist.FindByName( "text0" ).GetComponent<UILabel>() );
			Labels.Add( eLabel.BOOST, subobjlist.FindByName( "text1" ).GetComponent<UILabel>() );

			EventDelegate.Add( normaButton.onClick, OnPushNorm );
		}
		private void OnPushDetail()
		{
			if( null != PushDetail )
			{
				PushDetail();
			}
		}
		private void OnPushNorm()
		{
			if( null != PushNorm )
			{
				PushNorm();
			}
		}

		private void SetLabel( eLabel label, string value )
		{
			if( false == Labels.ContainsKey( label ) ) return;

			Labels[label].text = value;
		}
		public void SetArenaName( string name )
		{
			SetLabel( eLabel.ARENA_NAME, name );
		}

		public void SetElement( eSUBATTRIBUTE element )
		{
			// The byte value is appended without padding, so an element with value 2 selects
			// "ico_small_element_2". The label text comes from the string table.
			elementIcon.spriteName	= "ico_small_element_" + (byte)element;
			SetLabel( eLabel.ELEMENT, LANRIVEX.Tables.String.GetElementString( element ) );
		}
		public void SetBoost( eSPECIES species )
		{
			boostIcon.spriteName	= "ico_small_tribe_" + (byte)species;
			SetLabel( eLabel.BOOST, LANRIVEX.Tables.String.GetSpeciesString( species ) );
		}

		public void SetAppeal( string appeal )
		{
			// A null or empty appeal hides the whole appeal node; the label is written either way.
			appealNode.SetActive( !string.IsNullOrEmpty( appeal ) );
			SetLabel( eLabel.APPEAL, appeal );
		}

		/// <summary>
		/// Open shows openNode and the element node and hides closeNode; closed does the reverse.
		/// </summary>
		public void SetArenaOpen( bool flag )
		{
			if( flag )
			{
				openNode.SetActive( true );
				closeNode.SetActive( false );
				elementNode.SetActive( true );
			}
			else
			{
				openNode.SetActive( false );
				closeNode.SetActive( true );
				elementNode.SetActive( false );
			}
		}

		public void SetObeliskTexture( uint modelid )
		{
			obeliskTexture.mainTexture = G.dataloadManager.LoadAsBossImage( modelid );
		}
		public void SetMapImages( ushort modelid )
		{
			// Only the first element parsed from the model ID chooses the area image set. The two
			// backgrounds are the sprites named "img1" and "img2" in that set, and Array.Find
			// leaves a background null if no sprite has that name.
			ushort[] elements = NyIDParser.MapElementsFromID( modelid );

			Sprite[] bgs = G.dataloadManager.LoadAsAreaImages( (byte)elements[0] );

			bg1.sprite2D = System.Array.Find( bgs, ( sprite ) => sprite.name.Equals( "img1" ) );
			bg2.sprite2D = System.Array.Find( bgs, ( sprite ) => sprite.name.Equals( "img2" ) );
		}

		public void SetNorma( ArenaData data )
		{
			// The norm button is shown only when arena data is passed, and its sprite is set only
			// in that case.
			normaButton.gameObject.SetActive( null != data );

			if( null != data )
			{
				normaButton.normalSprite	= ArenaUIUtil.GetNormIconName();
			}
		}
	}

	/// ranking
	private UIButton	rankingButton;
	private BoxCollider	rankingCollider;
	/// <summary>
	/// Set by the owner and invoked by OnPushRanking on click; the click is skipped while it is
	/// null. pushStore, pushEntry, pushNorma and pushDetail follow the same pattern.
	/// </summary>
	public Action pushRanking = null;

	/// store
	private UIButton	storeButton;
	private BoxCollider	storeCollider;
	public Action pushStore = null;

	/// entry
	private UIButton	entryButton;
	private BoxCollider	entryCollider;
	public Action pushEntry = null;

	/// norma
	public Action pushNorma = null;

	private GameObject nextArenaNode;
	private GameObject playerModelNode;

	private UILabel nextArenaCountDown;
	private UILabel arenaPoint;
	private UILabel nextArenaTime;
	private UISprite rankingBanner;
	private GrpPlayerDetail playerDetail;

	public Action pushDetail = null;

	private GrpArenaTitle arenaTitle;

	private UISprite stopArenaInfoSprite;

	/// <summary>
	/// Set by SetMyCharacterModel. While it is non-null, Update advances the model every frame.
	/// </summary>
	private PlayerModel showCharacter;

	/// <summary>
	/// Handle to the running UpdateCountDown coroutine, kept so UpdateNextOpenTime can stop it.
	/// UpdateCountDown clears it itself when the countdown runs out.
	/// </summary>
	private IEnumerator countdownProgress;

	/// <summary>
	/// Entries are added with Dictionary.Add, so a second object named "tween0" or "tween1" throws.
	/// </summary>
	private Dictionary<eAnimationType, Art_UIPlayTweens> Tweens = new Dictionary<eAnimationType, Art_UIPlayTweens>();

	protected override void Awake()
	{
		base.Awake();
	}

	/// <summary>
	/// Calls the model's LateUpdate from this Update, so the model is ticked once per frame, and
	/// only while this component is active.
	/// </summary>
	void Update()
	{
		if( null != showCharacter )
		{
			showCharacter.LateUpdate();
		}
	}

	/// <summary>
	/// Called once per named child object. The switch binds each known name to its field and
	/// ignores other names, and buttons get their click handlers registered here. The Set methods
	/// dereference these fields, so they must run after binding.
	/// </summary>
	protected override void SetupByGameObjectData( GameObjectData obj )
	{
		base.SetupByGameObjectData( obj );

		switch( obj.name )
		{
			// ranking
			case "button0":
				rankingButton = obj.obj.GetComponent<UIButton>();
				rankingCollider = obj.obj.GetComponent<BoxCollider>();
				EventDelegate.Add( rankingButton.onClick, OnPushRanking );
				break;

			// store
			case "button1":
				storeButton = obj.obj.GetComponent<UIButton>();
				storeCollider = obj.obj.GetComponent<BoxCollider>();
				EventDelegate.Add( storeButton.onClick, OnPushStore );
				break;

			// entry
			case "button2":
				entryButton = obj.obj.GetComponent<UIButton>();
				entryCollider = obj.obj.GetComponent<BoxCollider>();
				EventDelegate.Add( entryButton.onClick, OnPushEntry );
				break;

			case "node0":
				nextArenaNode = obj.obj;
				break;
			case "node1":
				playerModelNode = obj.obj;
				break;

			case "text0":
				nextArenaCountDown = obj.obj.GetComponent<UILabel>();
				break;
			case "text1":
				arenaPoint = obj.obj.GetComponent<UILabel>();
				break;
			case "text2":
				nextArenaTime = obj.obj.GetComponent<UILabel>();
				break;

			case "icon0":
				rankingBanner = obj.obj.GetComponent<UISprite>();
				break;

			case "icon1":
				stopArenaInfoSprite = obj.obj.GetComponent<UISprite>();
				break;

			case "list0":
				playerDetail = new GrpPlayerDetail( obj.obj.GetComponent<Art_GameObjectList>() );
				break;

			case "list2":
				arenaTitle = new GrpArenaTitle( obj.obj.GetComponent<Art_GameObjectList>() );
				// The title group's detail and norm presses are routed through this component's
				// own handlers to pushDetail and pushNorma.
				arenaTitle.PushDetail = OnPushDetail;
				arenaTitle.PushNorm = OnPushNorma;
				break;

			case "tween0":
				Tweens.Add( eAnimationType.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>() );
				break;

			case "tween1":
				Tweens.Add( eAnimationType.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>() );
				break;
		}
	}

	private void OnPushRanking()
	{
		if( null != pushRanking )
		{
			pushRanking();
		}
	}

	private void OnPushStore()
	{
		if( null != pushStore )
		{
			pushStore();
		}
	}

	private void OnPushEntry()
	{
		if( null != pushEntry )
		{
			pushEntry();
		}
	}

	private void OnPushNorma()
	{
		if( null != pushNorma )
		{
			pushNorma();
		}
	}

	private void OnPushDetail()
	{
		if( null != pushDetail )
		{
			pushDetail();
		}
	}

	/// <summary>
	/// Does nothing if no tween was bound for this type; otherwise it plays the tween and passes
	/// action on to Play.
	/// </summary>
	public void PlayTween( eAnimationType type, Action action = null )
	{
		if( Tweens.ContainsKey( type ) == false ) return ;

		Tweens[type].Play( action );
	}

	/// <summary>
	/// Parents the model under playerModelNode and resets its local transform, so it sits at the
	/// node's origin with unit scale and no rotation. The idle motion is DEFENSE when the arena is
	/// open and IDLE otherwise, and Fighting is called after that. The face sprites are read from
	/// the model, and the model is then put on the GUI layer.
	/// </summary>
	public	void	SetMyCharacterModel( PlayerModel character, bool isArenaOpen )
	{
		character.UnitObject.transform.parent = this.playerModelNode.transform;
		character.UnitObject.transform.localPosition	= Vector3.zero;
		character.UnitObject.transform.localScale	= Vector3.one;
		character.UnitObject.transform.localRotation	= Quaternion.Euler( Vector3.zero );
		if( isArenaOpen)
		{
			character.SetIdleMotion( LANRIVEX.Units.eUNITMOTION.DEFENSE );
		}
		else
		{
			character.SetIdleMotion( LANRIVEX.Units.eUNITMOTION.IDLE );
		}
		character.Fighting();

		this.showCharacter	= character;

		playerDetail.SetCharacterFace( this.showCharacter.HairId, this.showCharacter.FaceId );

		ShowPlayerModel( false );
	}

	/// <summary>
	/// Requires SetMyCharacterModel to have run first, because showCharacter is dereferenced. true
	/// moves the model to the DEFAULT layer and false moves it to the GUI layer.
	/// </summary>
	public	void	ShowPlayerModel( bool isShow )
	{
		ChangeLayer.Change( this.showCharacter.UnitObject, isShow ? ChangeLayer.eLAYER.DEFAULT : ChangeLayer.eLAYER.GUI, true );
	}

	public	void	UnsetMyCharacterModel()
	{
		G.cachedObjectManager.RecoveryMyCharacterModel();
	}

	/// <summary>
	/// The next-arena node is shown only when an arena exists, its door is not open and it has a
	/// nearest time zone. In that case IsPlayable chooses which of the two info sprites is shown.
	/// </summary>
	public	void	SetNextArena( ArenaMenuInfo activeInfo )
	{
		if( activeInfo.Exists )
		{
			if( activeInfo.IsOpenDoor )
			{
				nextArenaNode.SetActive( false );
				return;
			}

			if( null == activeInfo.NearestTimeZone )
			{
				nextArenaNode.SetActive( false );
				return;
			}

			nextArenaNode.SetActive( true );

			if ( activeInfo.IsPlayable )
			{
				stopArenaInfoSprite.spriteName = "txt_gachaSizeWide_nextMeeting";
			}
			else
			{
				stopArenaInfoSprite.spriteName = "txt_gachaSizeWide_cancelled";
			}
		}
		else
		{
			nextArenaNode.SetActive( false );
		}
	}

	public	void	SetArenaPoint( uint point )
	{
		arenaPoint.text	= point.ToString();
	}

	/// <summary>
	/// The button and its collider are enabled together, and SetState switches the button's look to
	/// Normal or Disabled to match. SetActiveStore and SetActiveEntry follow the same pattern.
	/// </summary>
	public	void	SetActiveRanking( bool flag )
	{
		rankingButton.enabled = flag;
		rankingCollider.enabled = flag;

		if( flag )
		{
			rankingButton.SetState( UIButtonColor.State.Normal, true );
		}
		else
		{
			rankingButton.SetState( UIButtonColor.State.Disabled, true );
		}
	}

	public	void	SetActiveStore( bool flag )
	{
		storeButton.enabled = flag;
		storeCollider.enabled = flag;

		if( flag )
		{
			storeButton.SetState( UIButtonColor.State.Normal, true );
		}
		else
		{
			storeButton.SetState( UIButtonColor.State.Disabled, true );
		}
	}

	public	void	SetActiveEntry( bool flag )
	{
		entryButton.enabled = flag;
		entryCollider.enabled = flag;

		if( flag )
		{
			entryButton.SetState( UIButtonColor.State.Normal, true );
		}
		else
		{
			entryButton.SetState( UIButtonColor.State.Disabled, true );
		}
	}

	/// <summary>
	/// ranking is passed to SetRanking, while rank chooses the rank icon.
	/// </summary>
	public	void	SetPlayerDetail( string username, uint totalpower, ushort level, int score, int ranking, int rank )
	{
		playerDetail.SetUserName( username );
		playerDetail.SetTotalPower( totalpower );
		playerDetail.SetLevel( level );
		playerDetail.SetArenaScore( score );
		playerDetail.SetRanking( ranking );
		playerDetail.SetRankIcon( rank );
	}

	public	void	SetRecordAction( Action action )
	{
		playerDetail.PushRecord = action;
	}

	/// <summary>
	/// Without an existing arena, only the name is cleared and the appeal node hidden. Element,
	/// boost, obelisk and map images keep their last values, and SetArenaOpen(false) hides the
	/// element node.
	/// </summary>
	public	void	SetArenaTitle( ArenaMenuInfo info )
	{
		if( info.Exists )
		{
			ArenaData  data	= info.arenaData;

			arenaTitle.SetArenaName( data.boss_name_str_id );
			arenaTitle.SetElement( data.sub_attribute );
			arenaTitle.SetBoost( data.species );

			arenaTitle.SetObeliskTexture( data.model_npc_id );

			arenaTitle.SetMapImages( data.boss_model_id );

			arenaTitle.SetAppeal( info.MasterInfo.AppealMessage );

			arenaTitle.SetNorma( data );
		}
		else
		{
			arenaTitle.SetArenaName( string.Empty );
			arenaTitle.SetAppeal( null );
		}

		arenaTitle.SetArenaOpen( info.Exists );
	}

	/// <summary>
	/// Picks the time text in this order. An active arena with a nearest time zone shows its start
	/// and end as HH:mm, and an active arena without one gets a fixed table string. Otherwise an
	/// existing nearest arena shows its start and end dates, converted from Unix time, as
	/// yyyy/MM/dd. If neither exists, another table string is used. NearestTimeZone is read with
	/// the start at index 0 and the end at index 1.
	/// </summary>
	public	void	SetNextTimeZone( ArenaMenuInfo activeinfo, ArenaMenuInfo nearestInfo )
	{
		if( activeinfo.Exists )
		{
			if( null != activeinfo.NearestTimeZone )
			{
				DateTime start = activeinfo.NearestTimeZone[0];
				DateTime end = activeinfo.NearestTimeZone[1];

				nextArenaTime.text = LANRIVEX.Tables.String.Format( 331697u, start.ToString("HH:mm"), end.ToString("HH:mm") );
			}
			else
			{
				nextArenaTime.text = LANRIVEX.Tables.String.ConvertString( 331699u );
			}
		}
		else if ( nearestInfo.Exists )
		{
			nextArenaTime.text = LANRIVEX.Tables.String.Format( 331697u,
					nearestInfo.MasterInfo.StartAt.UnixTimeToDateTime().ToString( "yyyy/MM/dd" ),
					nearestInfo.MasterInfo.EndAt.UnixTimeToDateTime().ToString( "yyyy/MM/dd" ) );
		}
		else
		{
			nextArenaTime.text = LANRIVEX.Tables.String.ConvertString( 331700u );
		}
	}

	/// <summary>
	/// A countdown runs only for an existing, playable arena with a nearest time zone, and any
	/// earlier countdown is stopped first so that two coroutines never write the label. Otherwise
	/// the running countdown is stopped and the label cleared.
	/// </summary>
	public	void	UpdateNextOpenTime( ArenaMenuInfo info )
	{
		if( info.Exists && info.IsPlayable && null != info.NearestTimeZone )
		{
			if( null != countdownProgress )
			{
				StopCoroutine( countdownProgress );
			}

			countdownProgress = UpdateCountDown( info.NearestTimeZone[0] );

			StartCoroutine( countdownProgress );
		}
		else
		{
			if( null != countdownProgress )
			{
				StopCoroutine( countdownProgress );

				countdownProgress = null;
			}

			nextArenaCountDown.text = string.Empty;
		}
	}

	/// <summary>
	/// Shows whole hours and minutes until targetTime, refreshing every half second. Hours come
	/// from TotalHours, so they do not wrap at a day: 26 h 5 min 40 s shows "26:05". The label is
	/// written before the remaining time is recomputed, so each shown value can be up to half a
	/// second old. When the time passes, the label is cleared and countdownProgress is reset.
	/// </summary>
	private	IEnumerator		UpdateCountDown( DateTime targetTime )
	{
		TimeSpan timeSpan;

		timeSpan = targetTime - G.gameDateTime.Now;

		nextArenaCountDown.text = string.Empty;

		while( 0.0 < timeSpan.TotalSeconds )
		{
			nextArenaCountDown.text = string.Format( "{0:D2}:{1:D2}", (int)timeSpan.TotalHours, timeSpan.Minutes );

			timeSpan = targetTime - G.gameDateTime.Now;

			yield return new WaitForSeconds( 0.5f );
		}

		nextArenaCountDown.text = string.Empty;

		countdownProgress = null;
	}
}
