/*
 * Binds a guild banner's labels, filter sprites and detail button from named child objects, then
 * fills them from either a guild summary or a full guild record. SetupByGameObjectData stores each
 * recognised child and hooks the detail button's click. SetGuildInfo stores the guild ID, and a
 * later click passes that ID to PushGuildDetail, so the ID stays 0 until SetGuildInfo has run.
 */
using System;
using UnityEngine;
using LANRIVEX;

public class GrpGuildBannerComponent : GameObjectListComponentBase
{
	protected override void Awake ()
	{
		base.Awake ();
	}

	/// <summary>
	/// Stays 0 until a SetGuildInfo overload assigns it, and is the value sent to PushGuildDetail.
	/// </summary>
	private int guildID;

	public System.Action<int> PushGuildDetail;
	private UIButton guildDetailButton;
	private BoxCollider guildDetailCollider; 
	private UILabel guildName;
	private UILabel nowMemberNum;
	private UILabel maxMemberNum;
	private UILabel guildInfo;

	private UISprite	filterTerms;
	private UISprite	filterMember;
	private UISprite	detailIcon;



	/// <summary>
	/// Each recognised child name fills one field, and unrecognised names are ignored; only button0
	/// gets a click handler.
	/// </summary>
	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);
		switch (obj.name) {
		case "button0":
			guildDetailButton = obj.obj.GetComponent<UIButton> ();
			guildDetailCollider = obj.obj.GetComponent<BoxCollider> ();
			EventDelegate.Add(guildDetailButton.onClick, OnPushGuildDetail);
			break;

		case "text0":
			guildName = obj.obj.GetComponent<UILabel> ();
			break;

		case "text1":
			nowMemberNum = obj.obj.GetComponent<UILabel> ();
			break;

		case "text2":
			maxMemberNum = obj.obj.GetComponent<UILabel> ();
			break;

		case "text3":
			guildInfo = obj.obj.GetComponent<UILabel> ();
			break;

		case "icon0":
			filterTerms = obj.obj.GetComponent<UISprite> ();
			break;

		case "icon1":
			filterMember = obj.obj.GetComponent<UISprite> ();
			break;

		case "icon2":
			detailIcon = obj.obj.GetComponent<UISprite> ();
			break;
		}
	}

	/// <summary>
	/// Turns off both the button and its collider so taps stop reaching it, and hides the detail
	/// icon; button0 and icon2 must already be bound.
	/// </summary>
	public void SetDisableDetail()
	{
		guildDetailButton.enabled = false;
		guildDetailCollider.enabled = false;
		detailIcon.gameObject.SetActive (false);
	}

	/// <summary>
	/// Does nothing when no listener is assigned.
	/// </summary>
	private void OnPushGuildDetail()
	{
		if (PushGuildDetail != null)
		{
			PushGuildDetail(guildID);
		}
	}

	/// <summary>
	/// 募集条件を取得
	/// </summary>
	private string GetTermsSpriteName(int initiation)
	{
		// Any value other than 0, 1 or 2 returns string.Empty.
		switch (initiation)
		{
			case 0: // どなたでも
				return "txt_guildFilter_anyone";

			case 1: // 承認制
				return "txt_guildFilter_approval";

			case 2: // 参加させない
				return "txt_guildFilter_notjoin";
		}
		return string.Empty;
	}

	/// <summary>
	/// メンバーフィルターを取得
	/// </summary>
	private string GetMemberSpriteName(int recruitment)
	{
		// Value 0 reuses the same sprite name as initiation 0; values outside 0 to 3 return
		// string.Empty.
		switch (recruitment)
		{
			case 0: // なんでもOK
				return "txt_guildFilter_anyone";

			case 1: // 初心者歓迎
				return "txt_guildFilter_begginer";

			case 2: // 中級者歓迎
				return "txt_guildFilter_intermediate";
			
			case 3: // 高級者歓迎
				return "txt_guildFilter_senior";
		}
		return string.Empty;
	}

	/// <summary>
	/// 探すやおすすめタブの情報セット
	/// </summary>
	public void SetGuildInfo(LANRIVEX.Api.GuildSummary guildSummary)
	{
		guildID = guildSummary.Id;
		guildName.text = guildSummary.Name;
		nowMemberNum.text = guildSummary.MemberCount.ToString();
		// The maximum shown is a shared constant, not a value from the guild data.
		maxMemberNum.text = Constants.GUILD_MEMBER_MAXIMUM.ToString();
		guildInfo.text = guildSummary.Introduction;
		filterTerms.spriteName = GetTermsSpriteName (guildSummary.Initiation);
		filterMember.spriteName = GetMemberSpriteName (guildSummary.Recruitment);
	}

	public void SetGuildInfo(LANRIVEX.Api.Guild guild)
	{
		guildID = guild.Id;
		guildName.text = guild.Name;
		// Counts entries in the Members list, where the summary overload reads a MemberCount
		// field.
		nowMemberNum.text = guild.Members.Count.ToString();
		maxMemberNum.text = Constants.GUILD_MEMBER_MAXIMUM.ToString();
		guildInfo.text = guild.Introduction;
		filterTerms.spriteName = GetTermsSpriteName (guild.Initiation);
		filterMember.spriteName = GetMemberSpriteName (guild.Recruitment);
	}

}
