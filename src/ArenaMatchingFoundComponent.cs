/*
 * Drives the panel shown when an arena match is found. Named child objects arrive one at a time
 * through SetupByGameObjectData, which stores the decide and cancel buttons, the title group, the
 * open/close tweens and the touch-blocking collider. Setup then fills the title and the owner's
 * player row from the queue info through the nested GrpTitle, which owns a GrpPlayer. Clicks are
 * forwarded to the public PushDecide and PushCancel actions. PlayTween shows the blocking collider
 * for the open tween and hides it when the close tween finishes, so Setup, SetArenaTitle,
 * SetPlayerInfo and PlayTween must run only after the matching children have been registered.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using LANRIVEX;

/// <summary>
/// ArenaMatchingFoundComponent
/// </summary>
public class ArenaMatchingFoundComponent : GameObjectListComponentBase
{
	// ボタンをクリックしたときに呼ばれるイベント
	public System.Action PushDecide;
	private UIButton decideButton;
	private BoxCollider decideCollider;

	// ボタンをクリックしたときに呼ばれるイベント
	public System.Action PushCancel;
	private UIButton cancelButton;
	private BoxCollider cancelCollider;

	// タッチ防止コライダー
	private BoxCollider collision;
	// アニメーション種類
	public enum eAnimationType : byte
	{
		OPEN,
		CLOSE,
	}

	// アニメーションリスト
	private Dictionary<eAnimationType, Art_UIPlayTweens> Tweens = new Dictionary<eAnimationType, Art_UIPlayTweens>();

	private GrpTitle title;

	protected override void Awake()
	{
		base.Awake();
	}

	/// <summary>
	/// Sets up by game object data.
	/// </summary>
	protected override void SetupByGameObjectData( GameObjectData obj )
	{
		base.SetupByGameObjectData( obj );


		// Names not listed here are ignored; the tweens are added with Dictionary.Add, so a second
		// object named "tween0" or "tween1" would throw ArgumentException.
		switch(obj.name)
		{
		case "button0":
			decideButton = obj.obj.GetComponent<UIButton>();
			decideCollider = obj.obj.GetComponent<BoxCollider>();
			// The NGUI click delegate calls a private forwarder rather than PushDecide itself, so
			// the owner can assign or replace PushDecide after setup.
			EventDelegate.Add(decideButton.onClick, OnPushDecide);
			break;
		case "button1":
			cancelButton = obj.obj.GetComponent<UIButton>();
			cancelCollider = obj.obj.GetComponent<BoxCollider>();
			EventDelegate.Add(cancelButton.onClick, OnPushCancel);
			break;
		case "list0":
			// title stays null until the "list0" child is seen, and SetArenaTitle and
			// SetPlayerInfo dereference it without a check.
			title = new GrpTitle( obj.obj.GetComponent<Art_GameObjectList>() );
			break;
		case "tween0":
			Tweens.Add(eAnimationType.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "tween1": 
			Tweens.Add(eAnimationType.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "collision":
			collision = obj.obj.GetComponent<BoxCollider>();
			break;
		}
		
	}

	/// <summary>
	/// 対戦待ち情報で更新
	/// </summary>
	/// <param name="info">Info.</param>
	public void Setup( LANRIVEX.Api.QueueInfo info, LANRIVEX.Tables.ArenaData data )
	{
		
		//タイトル情報更新
		SetArenaTitle( data, info.Members.Count, Constants.ARENA_QUEUE_MEMBER_LIMIT );
		
		//自分情報取得
		var owner = info.Members.Find( item => item.FriendCode == info.OwnerFriendCode );
		
		//自分情報更新
		SetPlayerInfo( owner.Name, (ushort)owner.Level, (uint)owner.TotalPower, false, false, (uint)owner.Leader.HairCode, (uint)owner.Leader.FaceCode, owner.ArenaRank );
	}

	/// <summary>
	/// ボタンをクリックしたときに動作する関数
	/// </summary>
	void OnPushDecide()
	{
		// With no listener assigned, a click does nothing.
		if(PushDecide != null){ PushDecide(); }
	}

	/// <summary>
	/// ボタンをクリックしたときに動作する関数
	/// </summary>
	void OnPushCancel()
	{
		if(PushCancel != null){ PushCancel(); }
	}

	/// <summary>
	/// アリーナMAPタイトルのセット
	/// </summary>
	public void SetArenaTitle( LANRIVEX.Tables.ArenaData data, int now, int max )
	{
		// The background images depend only on the arena's boss model id, while the counts come
		// from the live queue.
		title.SetMapImages( data.boss_model_id );
		title.SetMemberNum(now, max);
	}

	/// <summary>
	/// プレイヤー情報のセット
	/// </summary>
	public void SetPlayerInfo( string username, ushort level, uint totalpower, bool isGuild, bool isFriend, uint hairid, uint faceid ,int rank)
	{
		title.SetPlayerInfo(username, level, totalpower, isGuild, isFriend, hairid, faceid, rank);
	}

	/// <summary>
	/// アニメーションの再生
	/// </summary>
	/// <param name="type">Type.</param>
	public void PlayTween( eAnimationType type, Action action = null )
	{
		// An unregistered tween type returns at once: the collider is untouched and the completion
		// action is never called.
		if( Tweens.ContainsKey( type ) == false ){ return; }

		if( type == eAnimationType.OPEN )
		{
			// Blocking touches starts before the open animation plays, so input cannot reach the
			// panel while it slides in.
			collision.gameObject.SetActive( true );
		}

		// The lambda passed to Play hides the collider only for CLOSE, then runs the caller's
		// action; for OPEN the collider stays up until a later close.
		Tweens[type].Play
		(
			() =>
			{
				if( type == eAnimationType.CLOSE ){ collision.gameObject.SetActive( false ); }
				
				if(action != null){ action(); }
			}
		);
	}

	/// <summary>
	/// Wraps the title list: member count labels, found message, two background sprites and the
	/// nested player row, all looked up by fixed child names.
	/// </summary>
	class GrpTitle
	{
		private GrpPlayer player;

		private UILabel nowMemberNum;
		private UILabel maxMemberNum;
		private UILabel foundMessage;
		private UI2DSprite bg1;
		private UI2DSprite bg2;

		public GrpTitle(Art_GameObjectList objlist)
		{
			player = new GrpPlayer(objlist.FindByName("list0").GetComponent<Art_GameObjectList>());

			nowMemberNum = objlist.FindByName("text0").GetComponent<UILabel>();
			maxMemberNum = objlist.FindByName("text1").GetComponent<UILabel>();
			foundMessage = objlist.FindByName("text2").GetComponent<UILabel>();
			bg1 = objlist.FindByName("sprite0").GetComponent<UI2DSprite>();
			bg2 = objlist.FindByName("sprite1").GetComponent<UI2DSprite>();
		}

		public void SetMemberNum(int now, int max)
		{
			// Both counts are written as plain integers, e.g. now 3 and max 4 show as "3" and "4".
			nowMemberNum.text = now.ToString();
			maxMemberNum.text = max.ToString();
		}

		public void SetFoundMessage(string message)
		{
			foundMessage.text = message;
		}

		public void SetMapImages( ushort modelid )
		{
			// The first parsed element, narrowed to byte, selects which area image set is loaded;
			// each background gets the sprite named img1 or img2, or null if the set has no sprite
			// with that name.
			ushort[] ee = NyIDParser.MapElementsFromID(modelid);
			var images = G.dataloadManager.LoadAsAreaImages((byte)ee[0]);
			bg1.sprite2D = Array.Find( images, sprite => sprite.name.Equals("img1") );
			bg2.sprite2D = Array.Find( images, sprite => sprite.name.Equals("img2") );
		}

		public void SetPlayerInfo( string username, ushort level, uint totalpower, bool isGuild, bool isFriend, uint hairid, uint faceid ,int rank)
		{
			player.SetUserName( username );
			player.SetLevel( level );
			player.SetTotalPower( totalpower );
			player.SetActiveGuild( isGuild );
			player.SetActiveFriend( isFriend );
			player.SetCharacterFace( hairid, faceid );
			player.SetRankIcon(rank);
		}
	}

	/// <summary>
	/// Holds the labels and sprites of one player row, found by fixed child names in its own object
	/// list.
	/// </summary>
	class GrpPlayer
	{
		private UILabel username;
		private UILabel level;
		private UILabel totalPower;
		private UILabel arenaRate;

		private UISprite guildIcon;
		private UISprite friendIcon;
		private UISprite hair;
		private UISprite face;
		private UISprite arenaRank;

		public GrpPlayer(Art_GameObjectList objlist)
		{
			username =	objlist.FindByName("text0").GetComponent<UILabel>();
			level = objlist.FindByName("text1").GetComponent<UILabel>();
			totalPower = objlist.FindByName("text2").GetComponent<UILabel>();
			arenaRate = objlist.FindByName("text3").GetComponent<UILabel>();

			guildIcon = objlist.FindByName("icon0").GetComponent<UISprite>();
			friendIcon =  objlist.FindByName("icon1").GetComponent<UISprite>();
			hair = objlist.FindByName("icon2").GetComponent<UISprite>();
			face = objlist.FindByName("icon3").GetComponent<UISprite>();
			arenaRank = objlist.FindByName("icon4").GetComponent<UISprite>();
		}

		public void SetUserName(string value)
		{
			username.text = value;
		}

		public void SetLevel(ushort value)
		{
			level.text = value.ToString();
		}

		public void SetTotalPower(uint value)
		{
			// The "#,0" format groups thousands, so 1234567 shows as 1,234,567 in a culture that
			// uses comma separators, and zero shows as 0.
			totalPower.text = value.ToString("#,0");
		}

		public void SetArenaRate(uint value)
		{
			arenaRate.text = value.ToString();
		}

		public void SetActiveGuild(bool flag)
		{
			guildIcon.gameObject.SetActive( flag );
		}

		public void SetActiveFriend(bool flag)
		{
			friendIcon.gameObject.SetActive( flag );
		}
		
		public void SetCharacterFace( uint hairid, uint faceid )
		{
			byte[] hbytes = NyIDParser.PcNpcBytesFromID(hairid);
			// Each sprite name joins the three parsed bytes, padding the first to two digits and
			// the others to three; bytes 1, 2, 3 give "pc_01_002_003".
			hair.spriteName = "pc_" + hbytes[0].ToString("D2") + "_" + hbytes[1].ToString("D3") + "_" + hbytes[2].ToString("D3");
			byte[] fbytes = NyIDParser.PcNpcBytesFromID(faceid);
			face.spriteName = "pc_" + fbytes[0].ToString("D2") + "_" + fbytes[1].ToString("D3") + "_" + fbytes[2].ToString("D3");
		}

		public void SetRankIcon(int rank)
		{
			// The rank is padded to two digits, so rank 5 selects "ico_arena_rank_05", and rank 12
			// selects "ico_arena_rank_12".
			arenaRank.spriteName = string.Format("ico_arena_rank_{0}",rank.ToString("D2"));
		}
	}
}
