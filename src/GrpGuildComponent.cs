/*
 * Drives the guild top screen, which has a not-joined view and a joined view. The not-joined view
 * has a create button, a recommendation label and a scrolling list of guild summaries. The joined
 * view has a guild banner and a scrolling member list. SetupByGameObjectData builds a
 * GrpNotJoinTop helper from list0 and a GrpJoinTop helper from list1, and wires the ranking,
 * request control and search buttons to public actions. The public methods delegate to those
 * helpers, so list0 and list1 must be bound first. SetController and CleanupList touch both
 * helpers whatever mode is shown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX;

public class GrpGuildComponent : GameObjectListComponentBase
{
	public enum eMode : byte
	{
		NOTJOIN,
		MASTER,
		MEMBER,
	}

	protected override void Awake ()
	{
		base.Awake ();
	}

	public System.Action PushRanking;
	private UIButton rankingButton;
	private BoxCollider rankingCollider; 
	public System.Action PushRequestControl;
	private UIButton requestControlButton;
	private BoxCollider requestControlCollider; 
	public System.Action PushSearch;
	private UIButton searchButton;
	private BoxCollider searchCollider;
	/// <summary>
	/// Shown or hidden only through SetAlertActive.
	/// </summary>
	private UISprite requestControllAlert;

	private GameObject notjoinNode;
	private GrpNotJoinTop notJoinTop;
	/// <summary>
	/// A plain class, not a component, that holds references into the list0 hierarchy.
	/// </summary>
	private class GrpNotJoinTop
	{
		public System.Action PushCreateGuild;
		private UIButton createGuildButton;
		private BoxCollider createGuildCollider; 

		private UILabel recommendedLabel;
		private GuildBannerScrollComponent scroll;


		/// <summary>
		/// Looks up children by name, sets the recommendation label once from the string table, and
		/// adds a GuildBannerScrollComponent to the list's GameObject. Building this again would
		/// add another scroll component.
		/// </summary>
		public GrpNotJoinTop(Art_GameObjectList objlist)
		{
			createGuildButton = objlist.FindByName ("button0").GetComponent<UIButton> ();
			createGuildCollider = objlist.FindByName ("button0").GetComponent<BoxCollider> ();
			EventDelegate.Add(createGuildButton.onClick, OnPushCreateGuild);

			recommendedLabel = objlist.FindByName ("text0").GetComponent<UILabel> ();
			recommendedLabel.text = LANRIVEX.Tables.String.ConvertString (394269);

			scroll = objlist.gameObject.AddComponent<GuildBannerScrollComponent>();
			scroll.Initialize(objlist.FindByName("grid").GetComponent<UIGrid>(), objlist.FindByName("scrollview").GetComponent<UIScrollView>());
		}

		private void OnPushCreateGuild()
		{
			if (PushCreateGuild != null)
			{
				PushCreateGuild();
			}
		}

		/// <summary>
		/// The callback is assigned before the update starts, so the scroll component holds it for
		/// this update.
		/// </summary>
		public void UpdateGuildList(List<LANRIVEX.Api.GuildSummary> guildSummaries, System.Action OnComplete)
		{
			scroll.OnComplete = OnComplete;
			scroll.UpdateObjectList(guildSummaries);
		}

		public void SetController(GuildUIController controller)
		{
			scroll.SetController(controller);
		}

		public void CleanupList()
		{
			scroll.CleanupChild();
		}

	}


	private GameObject joinNode;
	private GrpJoinTop joinTop;
	/// <summary>
	/// Pairs the banner found in nested list0 with a friend scroll list added to this list's
	/// GameObject.
	/// </summary>
	private class GrpJoinTop
	{
		private GrpGuildBanner banner;
		private GuildFriendBannerScrollComponent scroll;

		public GrpJoinTop(Art_GameObjectList objlist)
		{
			banner = new GrpGuildBanner (objlist.FindByName ("list0").GetComponent<Art_GameObjectList> ());

			scroll = objlist.gameObject.AddComponent<GuildFriendBannerScrollComponent>();
			scroll.Initialize(objlist.FindByName("grid").GetComponent<UIGrid>(), objlist.FindByName("scrollview").GetComponent<UIScrollView>());

		}

		public void Set(LANRIVEX.Api.Guild guild)
		{
			banner.Set (guild);
		}

		public void SetAction(System.Action action)
		{
			banner.PushGuildInfo = action;
		}

		public void UpdateMemberList(List<LANRIVEX.Api.Friend> members, System.Action OnComplete)
		{
			scroll.OnComplete = OnComplete;
			scroll.UpdateObjectList(members);
		}

		public void SetController(GuildUIController controller)
		{
			scroll.SetController(controller);
		}

		public void CleanupList()
		{
			scroll.CleanupChild();
		}


	}
	/// <summary>
	/// Fills the joined view's banner. It shows the guild's Information text, where the guild list
	/// banner shows Introduction.
	/// </summary>
	private class GrpGuildBanner
	{
		private UILabel guildName;
		private UILabel nowMemberNum;
		private UILabel maxMemberNum;
		private UILabel notice;
		public System.Action PushGuildInfo;
		private UIButton guildButton;
		private BoxCollider guildCollider;

		public GrpGuildBanner(Art_GameObjectList objlist)
		{
			guildName = objlist.FindByName ("text0").GetComponent<UILabel> ();
			nowMemberNum = objlist.FindByName ("text1").GetComponent<UILabel> ();
			maxMemberNum = objlist.FindByName ("text2").GetComponent<UILabel> ();
			notice = objlist.FindByName ("text3").GetComponent<UILabel> ();
			guildButton = objlist.FindByName ("button0").GetComponent<UIButton> ();
			guildCollider = objlist.FindByName ("button0").GetComponent<BoxCollider> ();
			EventDelegate.Add ( guildButton.onClick, OnPushGuildInfo );
		}

		private void OnPushGuildInfo()
		{
			if (PushGuildInfo != null) {
				PushGuildInfo ();
			}
		}

		public void Set(LANRIVEX.Api.Guild guild)
		{
			guildName.text = guild.Name;
			nowMemberNum.text = guild.Members.Count.ToString();
			maxMemberNum.text = Constants.GUILD_MEMBER_MAXIMUM.ToString();
			notice.text = guild.Information;
		}
	}

	/// <summary>
	/// Child names map to the two view helpers, three buttons and an alert sprite; any other name
	/// is ignored after the base call.
	/// </summary>
	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);
		switch (obj.name) {
		case "list0":
			notjoinNode = obj.obj;
			notJoinTop = new GrpNotJoinTop (obj.obj.GetComponent<Art_GameObjectList> ());
			break;

		case "list1":
			joinNode = obj.obj;
			joinTop = new GrpJoinTop (obj.obj.GetComponent<Art_GameObjectList> ());
			break;

		case "button0":
			rankingButton = obj.obj.GetComponent<UIButton>();
			rankingCollider = obj.obj.GetComponent<BoxCollider> ();
			EventDelegate.Add(rankingButton.onClick, OnPushRanking);
			break;

		case "button1":
			requestControlButton = obj.obj.GetComponent<UIButton>();
			requestControlCollider = obj.obj.GetComponent<BoxCollider> ();
			EventDelegate.Add(requestControlButton.onClick, OnPushRequestControl);
			break;

		case "button2":
			searchButton = obj.obj.GetComponent<UIButton>();
			searchCollider = obj.obj.GetComponent<BoxCollider> ();
			EventDelegate.Add(searchButton.onClick, OnPushSearch);
			break;

		case "icon0":
			requestControllAlert = obj.obj.GetComponent<UISprite> ();
			break;
		}
	}

	private void OnPushRanking()
	{
		if (PushRanking != null)
		{
			PushRanking();
		}
	}

	private void OnPushRequestControl()
	{
		if (PushRequestControl != null)
		{
			PushRequestControl();
		}
	}

	private void OnPushSearch()
	{
		if (PushSearch != null)
		{
			PushSearch();
		}
	}

	public void SetMode(eGuildMode mode)
	{
		// MEMBER and MASTER both show the joined view; any other value leaves both nodes
		// unchanged.
		switch (mode) {
		case eGuildMode.NOTJOIN:
			notjoinNode.SetActive (true);
			joinNode.SetActive (false);
			break;

		case eGuildMode.MEMBER:
		case eGuildMode.MASTER:
			notjoinNode.SetActive (false);
			joinNode.SetActive (true);
			break;
		}
	}

	public void SetGuildCreateAction(System.Action action)
	{
		notJoinTop.PushCreateGuild = action;
	}

	/// <summary>
	/// Enables or disables the button and collider together, then applies the matching Normal or
	/// Disabled look instantly.
	/// </summary>
	public void SetRankingActive(bool flag)
	{
		rankingButton.enabled = flag;
		rankingCollider.enabled = flag;
		if (flag) {
			rankingButton.SetState (UIButtonColor.State.Normal, true);
		} else {
			rankingButton.SetState (UIButtonColor.State.Disabled, true);
		}
	}

	public void SetAlertActive(bool flag)
	{
		requestControllAlert.gameObject.SetActive (flag);
	}

	public void UpdateGuildList(List<LANRIVEX.Api.GuildSummary> guildSummaries, System.Action OnComplete)
	{
		notJoinTop.UpdateGuildList(guildSummaries, OnComplete);
	}

	public void SetGuildInfo(LANRIVEX.Api.Guild guild)
	{
		joinTop.Set (guild);
	}

	public void UpdateMemberList(List<LANRIVEX.Api.Friend> friends, System.Action OnComplete)
	{
		joinTop.UpdateMemberList(friends, OnComplete);
	}

	public void SetGuildInfoButton(System.Action action)
	{
		joinTop.SetAction (action);
	}

	public void SetController(GuildUIController controller)
	{
		// Both helpers get the controller, so both list0 and list1 must have been bound.
		notJoinTop.SetController (controller);
		joinTop.SetController (controller);
	}

	/// <summary>
	/// Clears both lists regardless of which view is active.
	/// </summary>
	public void CleanupList()
	{
		notJoinTop.CleanupList ();
		joinTop.CleanupList ();
	}

}
