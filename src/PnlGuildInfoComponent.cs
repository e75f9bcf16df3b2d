/*
 * Shows a guild's details in one of two layouts: an editable one for the master and a read-only
 * one for other members. SetupByGameObjectData builds a GrpMaster from list0 and a GrpMember from
 * list1, and each group finds its own children by fixed names. Set then shows one node, hides the
 * other and fills the shown group from the guild data. The static tables map initiation and
 * recruitment codes to popup text and sprite names, and the master group maps popup text back to
 * codes. Most public methods forward callbacks, input limits and getters to the master group, so
 * they need list0 to have been set up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PnlGuildInfoComponent : GameObjectListComponentBase
{
	/// <summary>
	/// Editable layout. Popups choose initiation and recruitment, text inputs edit the name, notice
	/// and introduction, and buttons raise the expulsion, master change and withdraw callbacks.
	/// </summary>
	private class GrpMaster
	{
		private UILabel guildName;
		private UILabel nowMemberNum;
		private UILabel maxMemberNum;
		private UILabel notice;
		private UILabel introduction;
		private UISprite initiationIcon;
		private UISprite recruitmentIcon;
		public Action PushExpulsion;
		private UIButton expulsionButton;
		private BoxCollider expulsionCollider;
		public Action ChangeInitiation;
		private UIPopupList initiationPopup;
		public Action ChangeRecruitment;
		private UIPopupList recruitmentPopup;
		public Action PushChangeMaster;
		private UIButton changeMasterButton;
		private BoxCollider changeMasterCollider;
		public Action PushWithDraw;
		private UIButton withDrawButton;
		private BoxCollider withDrawCollider;
		public Action SubmitGuildName;
		private UIInput guildNameInput;
		public Action SubmitNotice;
		private UIInput noticeInput;
		public Action SubmitIntroduction;
		private UIInput introductionInput;
		/// <summary>
		/// Every child name looked up here must exist in the list. button0, button3 and button4
		/// each supply both a UIButton and its BoxCollider, so the enable methods can switch both.
		/// </summary>
		public GrpMaster(Art_GameObjectList objlist)
		{
			this.guildName = objlist.FindByName("text0").GetComponent<UILabel>();
			this.guildName.text = string.Empty;
			this.nowMemberNum = objlist.FindByName("text1").GetComponent<UILabel>();
			this.maxMemberNum = objlist.FindByName("text2").GetComponent<UILabel>();
			this.notice = objlist.FindByName("text3").GetComponent<UILabel>();
			this.notice.text = string.Empty;
			this.introduction = objlist.FindByName("text4").GetComponent<UILabel>();
			this.introduction.text = string.Empty;
			this.initiationIcon = objlist.FindByName("icon0").GetComponent<UISprite>();
			this.recruitmentIcon = objlist.FindByName("icon1").GetComponent<UISprite>();
			this.expulsionButton = objlist.FindByName("button0").GetComponent<UIButton>();
			this.expulsionCollider = objlist.FindByName("button0").GetComponent<BoxCollider>();
			EventDelegate.Add(this.expulsionButton.onClick, new EventDelegate.Callback(this.OnPushExpulsion));
			this.initiationPopup = objlist.FindByName("button1").GetComponent<UIPopupList>();
			this.recruitmentPopup = objlist.FindByName("button2").GetComponent<UIPopupList>();
			EventDelegate.Add(this.initiationPopup.onChange, new EventDelegate.Callback(this.OnChangeInitiation));
			EventDelegate.Add(this.recruitmentPopup.onChange, new EventDelegate.Callback(this.OnChangeRecruitment));
			this.changeMasterButton = objlist.FindByName("button3").GetComponent<UIButton>();
			this.changeMasterCollider = objlist.FindByName("button3").GetComponent<BoxCollider>();
			EventDelegate.Add(this.changeMasterButton.onClick, new EventDelegate.Callback(this.OnPushChangeMaster));
			this.withDrawButton = objlist.FindByName("button4").GetComponent<UIButton>();
			this.withDrawCollider = objlist.FindByName("button4").GetComponent<BoxCollider>();
			EventDelegate.Add(this.withDrawButton.onClick, new EventDelegate.Callback(this.OnPushWithDraw));
			this.guildNameInput = objlist.FindByName("button5").GetComponent<UIInput>();
			this.noticeInput = objlist.FindByName("button6").GetComponent<UIInput>();
			this.introductionInput = objlist.FindByName("button7").GetComponent<UIInput>();
		}
		private void OnChangeInitiation()
		{
			// The popup's current text is mapped back to its code, then to a sprite. Selecting the
			// text stored under code 1 shows txt_sort_19. The icon changes before the callback
			// runs.
			this.initiationIcon.spriteName = PnlGuildInfoComponent.initiationIcons[this.GetInitiation()];
			if (this.ChangeInitiation != null)
			{
				this.ChangeInitiation();
			}
		}
		private void OnChangeRecruitment()
		{
			// Same mapping with the recruitment tables. Selecting the text under code 3 shows
			// txt_sort_23.
			this.recruitmentIcon.spriteName = PnlGuildInfoComponent.recruitmentIcons[this.GetRecruitment()];
			if (this.ChangeRecruitment != null)
			{
				this.ChangeRecruitment();
			}
		}
		private void OnPushExpulsion()
		{
			if (this.PushExpulsion != null)
			{
				this.PushExpulsion();
			}
		}
		private void OnPushChangeMaster()
		{
			if (this.PushChangeMaster != null)
			{
				this.PushChangeMaster();
			}
		}
		private void OnPushWithDraw()
		{
			if (this.PushWithDraw != null)
			{
				this.PushWithDraw();
			}
		}
		/// <summary>
		/// Makes a one-line input. Its submit handler copies the entered text into both the label
		/// and the value, then raises SubmitGuildName.
		/// </summary>
		public void SetupGuildNameInput(int namelimit)
		{
			this.guildNameInput.onReturnKey = UIInput.OnReturnKey.Default;
			this.guildNameInput.label.maxLineCount = 1;
			this.guildNameInput.characterLimit = namelimit;
			EventDelegate.Add(this.guildNameInput.onSubmit, delegate
			{
				this.guildNameInput.label.text = UIInput.current.value;
				this.guildNameInput.value = UIInput.current.value;
				if (this.SubmitGuildName != null)
				{
					this.SubmitGuildName();
				}
			});
		}
		public void SetupNoticeInput(int noticelimit)
		{
			// Unlike the other two inputs, the notice input uses Submit for the return key and
			// allows two label lines.
			this.noticeInput.onReturnKey = UIInput.OnReturnKey.Submit;
			this.noticeInput.label.maxLineCount = 2;
			this.noticeInput.characterLimit = noticelimit;
			EventDelegate.Add(this.noticeInput.onSubmit, delegate
			{
				this.noticeInput.label.text = UIInput.current.value;
				this.noticeInput.value = UIInput.current.value;
				if (this.SubmitNotice != null)
				{
					this.SubmitNotice();
				}
			});
		}
		public void SetupIntroductionInput(int introductionlimit)
		{
			this.introductionInput.onReturnKey = UIInput.OnReturnKey.Default;
			this.introductionInput.label.maxLineCount = 1;
			this.introductionInput.characterLimit = introductionlimit;
			EventDelegate.Add(this.introductionInput.onSubmit, delegate
			{
				this.introductionInput.label.text = UIInput.current.value;
				this.introductionInput.value = UIInput.current.value;
				if (this.SubmitIntroduction != null)
				{
					this.SubmitIntroduction();
				}
			});
		}
		/// <summary>
		/// Indexes the static tables with the guild's codes, so an initiation outside 0 to 2 or a
		/// recruitment outside 0 to 3 throws KeyNotFoundException. Each input gets the text in both
		/// label and value, so the getters return it before any edit.
		/// </summary>
		public void Set(global::LANRIVEX.Api.Guild guild)
		{
			this.guildNameInput.label.text = guild.Name;
			this.guildNameInput.value = guild.Name;
			this.nowMemberNum.text = guild.Members.Count.ToString();
			this.maxMemberNum.text = Constants.GUILD_MEMBER_MAXIMUM.ToString();
			this.noticeInput.label.text = guild.Information;
			this.noticeInput.value = guild.Information;
			this.introductionInput.label.text = guild.Introduction;
			this.introductionInput.value = guild.Introduction;
			this.initiationPopup.value = PnlGuildInfoComponent.initiationLabels[guild.Initiation];
			// The popup items are rebuilt from the label table's values on every call.
			this.initiationPopup.items = PnlGuildInfoComponent.initiationLabels.Values.ToList<string>();
			this.initiationIcon.spriteName = PnlGuildInfoComponent.initiationIcons[guild.Initiation];
			this.recruitmentPopup.value = PnlGuildInfoComponent.recruitmentLabels[guild.Recruitment];
			this.recruitmentPopup.items = PnlGuildInfoComponent.recruitmentLabels.Values.ToList<string>();
			this.recruitmentIcon.spriteName = PnlGuildInfoComponent.recruitmentIcons[guild.Recruitment];
		}
		public string GetGuildName()
		{
			return this.guildNameInput.value;
		}
		public string GetGuildNotice()
		{
			return this.noticeInput.value;
		}
		public string GetGuildIntroduction()
		{
			return this.introductionInput.value;
		}
		public int GetInitiation()
		{
			// First throws InvalidOperationException when the popup text matches no label.
			// Otherwise it returns the matching key, so the text stored under 2 gives 2.
			return PnlGuildInfoComponent.initiationLabels.First((KeyValuePair<int, string> tmp) => tmp.Value == this.initiationPopup.value).Key;
		}
		public int GetRecruitment()
		{
			return PnlGuildInfoComponent.recruitmentLabels.First((KeyValuePair<int, string> tmp) => tmp.Value == this.recruitmentPopup.value).Key;
		}
		public void SetExpulsionActive(bool flag)
		{
			// The button script and its collider are switched together, and the visual state is
			// set to Normal or Disabled to match.
			this.expulsionButton.enabled = flag;
			this.expulsionCollider.enabled = flag;
			if (flag)
			{
				this.expulsionButton.SetState(UIButtonColor.State.Normal, true);
			}
			else
			{
				this.expulsionButton.SetState(UIButtonColor.State.Disabled, true);
			}
		}
		public void SetMasterChangeActive(bool flag)
		{
			this.changeMasterButton.enabled = flag;
			this.changeMasterCollider.enabled = flag;
			if (flag)
			{
				this.changeMasterButton.SetState(UIButtonColor.State.Normal, true);
			}
			else
			{
				this.changeMasterButton.SetState(UIButtonColor.State.Disabled, true);
			}
		}
	}
	/// <summary>
	/// Read-only layout. It shows the same guild data as plain labels and offers only the withdraw
	/// button.
	/// </summary>
	private class GrpMember
	{
		private UILabel guildName;
		private UILabel nowMemberNum;
		private UILabel maxMemberNum;
		private UILabel notice;
		private UILabel introduction;
		private UILabel recruitment;
		private UILabel initiation;
		public Action PushWithDraw;
		private UIButton withDrawButton;
		private BoxCollider withDrawCollider;
		public GrpMember(Art_GameObjectList objlist)
		{
			this.guildName = objlist.FindByName("text0").GetComponent<UILabel>();
			this.nowMemberNum = objlist.FindByName("text1").GetComponent<UILabel>();
			this.maxMemberNum = objlist.FindByName("text2").GetComponent<UILabel>();
			this.notice = objlist.FindByName("text3").GetComponent<UILabel>();
			this.introduction = objlist.FindByName("text4").GetComponent<UILabel>();
			this.recruitment = objlist.FindByName("text5").GetComponent<UILabel>();
			this.initiation = objlist.FindByName("text6").GetComponent<UILabel>();
			this.withDrawButton = objlist.FindByName("button4").GetComponent<UIButton>();
			this.withDrawCollider = objlist.FindByName("button4").GetComponent<BoxCollider>();
			EventDelegate.Add(this.withDrawButton.onClick, new EventDelegate.Callback(this.OnPushWithDraw));
		}
		private void OnPushWithDraw()
		{
			if (this.PushWithDraw != null)
			{
				this.PushWithDraw();
			}
		}
		public void Set(global::LANRIVEX.Api.Guild guild)
		{
			this.guildName.text = guild.Name;
			this.nowMemberNum.text = guild.Members.Count.ToString();
			this.maxMemberNum.text = Constants.GUILD_MEMBER_MAXIMUM.ToString();
			this.notice.text = guild.Information;
			this.introduction.text = guild.Introduction;
			// Codes are turned into text with the same static tables, so the same key ranges apply
			// as in the master group.
			this.recruitment.text = PnlGuildInfoComponent.recruitmentLabels[guild.Recruitment];
			this.initiation.text = PnlGuildInfoComponent.initiationLabels[guild.Initiation];
		}
	}
	public Action PushDetail;
	private UIButton detailButton;
	private BoxCollider detailCollider;
	public Action PushClose;
	private UIButton closeButton;
	private BoxCollider closeCollider;
	private GameObject masterNode;
	private GameObject memberNode;
	private BoxCollider collision;
	private PnlGuildInfoComponent.GrpMaster master;
	private PnlGuildInfoComponent.GrpMember member;
	public enum eAnimationType : byte
	{
		OPEN,
		CLOSE
	}

	private enum eLabel : byte
	{
		GUILD_BONUS,
		GUILD_NOTICE,
		GUILD_INFO
	}

	/// <summary>
	/// Static tables are filled once, when the class is first used, so these string-table lookups
	/// run a single time. Initiation keys 0 to 2 and recruitment keys 0 to 3 must match the keys of
	/// the icon tables below.
	/// </summary>
	public static Dictionary<int, string> initiationLabels = new Dictionary<int, string>
	{
		{
			0,
			global::LANRIVEX.Tables.String.ConvertString(3276821u)
		},
		{
			1,
			global::LANRIVEX.Tables.String.ConvertString(3276822u)
		},
		{
			2,
			global::LANRIVEX.Tables.String.ConvertString(3276823u)
		}
	};
	public static Dictionary<int, string> recruitmentLabels = new Dictionary<int, string>
	{
		{
			0,
			global::LANRIVEX.Tables.String.ConvertString(3276811u)
		},
		{
			1,
			global::LANRIVEX.Tables.String.ConvertString(3276812u)
		},
		{
			2,
			global::LANRIVEX.Tables.String.ConvertString(3276813u)
		},
		{
			3,
			global::LANRIVEX.Tables.String.ConvertString(3276814u)
		}
	};
	/// <summary>
	/// Sprite name per initiation code. Code 0 uses the same sprite as code 0 in the recruitment
	/// icon table.
	/// </summary>
	public static Dictionary<int, string> initiationIcons = new Dictionary<int, string>
	{
		{
			0,
			"txt_sort_18"
		},
		{
			1,
			"txt_sort_19"
		},
		{
			2,
			"txt_sort_20"
		}
	};
	public static Dictionary<int, string> recruitmentIcons = new Dictionary<int, string>
	{
		{
			0,
			"txt_sort_18"
		},
		{
			1,
			"txt_sort_21"
		},
		{
			2,
			"txt_sort_22"
		},
		{
			3,
			"txt_sort_23"
		}
	};
	/// <summary>
	/// Tweens and Labels are keyed by enum, so a duplicate child name makes Add throw.
	/// </summary>
	private Dictionary<PnlGuildInfoComponent.eAnimationType, Art_UIPlayTweens> Tweens = new Dictionary<PnlGuildInfoComponent.eAnimationType, Art_UIPlayTweens>();
	private Dictionary<PnlGuildInfoComponent.eLabel, UILabel> Labels = new Dictionary<PnlGuildInfoComponent.eLabel, UILabel>();
	protected override void Awake()
	{
		base.Awake();
	}
	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);
		string name;
		switch (name = obj.name)
		{
		// list0 and list1 each carry their own object list, which the group constructors search by
		// child name.
		case "list0":
			this.masterNode = obj.obj;
			this.master = new PnlGuildInfoComponent.GrpMaster(obj.obj.GetComponent<Art_GameObjectList>());
			break;
		case "list1":
			this.memberNode = obj.obj;
			this.member = new PnlGuildInfoComponent.GrpMember(obj.obj.GetComponent<Art_GameObjectList>());
			break;
		case "text0":
			obj.obj.GetComponent<UILabel>().text = global::LANRIVEX.Tables.String.ConvertString(328702u);
			break;
		case "text1":
			obj.obj.GetComponent<UILabel>().text = global::LANRIVEX.Tables.String.ConvertString(394266u);
			break;
		case "text2":
			obj.obj.GetComponent<UILabel>().text = global::LANRIVEX.Tables.String.ConvertString(394241u);
			break;
		case "text3":
			obj.obj.GetComponent<UILabel>().text = global::LANRIVEX.Tables.String.ConvertString(394267u);
			break;
		case "text4":
			obj.obj.GetComponent<UILabel>().text = global::LANRIVEX.Tables.String.ConvertString(394268u);
			break;
		case "text5":
			this.Labels.Add(PnlGuildInfoComponent.eLabel.GUILD_BONUS, obj.obj.GetComponent<UILabel>());
			break;
		case "text6":
			this.Labels.Add(PnlGuildInfoComponent.eLabel.GUILD_NOTICE, obj.obj.GetComponent<UILabel>());
			break;
		case "text7":
			this.Labels.Add(PnlGuildInfoComponent.eLabel.GUILD_INFO, obj.obj.GetComponent<UILabel>());
			break;
		case "button0":
			this.detailButton = obj.obj.GetComponent<UIButton>();
			this.detailCollider = obj.obj.GetComponent<BoxCollider>();
			EventDelegate.Add(this.detailButton.onClick, new EventDelegate.Callback(this.OnPushDetail));
			break;
		case "button1":
			this.closeButton = obj.obj.GetComponent<UIButton>();
			this.closeCollider = obj.obj.GetComponent<BoxCollider>();
			EventDelegate.Add(this.closeButton.onClick, new EventDelegate.Callback(this.OnPushClose));
			break;
		case "tween0":
			this.Tweens.Add(PnlGuildInfoComponent.eAnimationType.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "tween1":
			this.Tweens.Add(PnlGuildInfoComponent.eAnimationType.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "collision":
			this.collision = obj.obj.GetComponent<BoxCollider>();
			break;
		}
	}
	private void OnPushDetail()
	{
		if (this.PushDetail != null)
		{
			this.PushDetail();
		}
	}
	private void OnPushClose()
	{
		if (this.PushClose != null)
		{
			this.PushClose();
		}
	}
	/// <summary>
	/// Collision object is on from the start of OPEN until the CLOSE tween completes. A type with
	/// no registered tween returns without calling the callback.
	/// </summary>
	public void PlayTween(PnlGuildInfoComponent.eAnimationType type, Action action = null)
	{
		if (!this.Tweens.ContainsKey(type))
		{
			return;
		}
		if (type == PnlGuildInfoComponent.eAnimationType.OPEN)
		{
			this.collision.gameObject.SetActive(true);
		}
		this.Tweens[type].Play(delegate
		{
			if (type == PnlGuildInfoComponent.eAnimationType.CLOSE)
			{
				this.collision.gameObject.SetActive(false);
			}
			if (action != null)
			{
				action();
			}
		});
	}
	/// <summary>
	/// Only the layout matching isMaster is filled. The hidden group keeps whatever text it held
	/// before.
	/// </summary>
	public void Set(bool isMaster, global::LANRIVEX.Api.Guild guild)
	{
		if (isMaster)
		{
			this.masterNode.SetActive(true);
			this.memberNode.SetActive(false);
			this.master.Set(guild);
		}
		else
		{
			this.masterNode.SetActive(false);
			this.memberNode.SetActive(true);
			this.member.Set(guild);
		}
		// The bonus label is set in both layouts, so a rate of 10 shows as 10%.
		this.Labels[PnlGuildInfoComponent.eLabel.GUILD_BONUS].text = guild.GuildBonusRate + "%";
	}
	public void SetMasterUpdateAction(Action action)
	{
		// All five editing events share one action, so the handler cannot tell which field
		// changed. It must read the current values through the getters.
		this.master.ChangeInitiation = action;
		this.master.ChangeRecruitment = action;
		this.master.SubmitGuildName = action;
		this.master.SubmitNotice = action;
		this.master.SubmitIntroduction = action;
	}
	public void SetMasterChangeAction(Action action)
	{
		// These setters replace, rather than add to, the master group's single callback for each
		// button.
		this.master.PushChangeMaster = action;
	}
	public void SetMasterExpulsionAction(Action action)
	{
		this.master.PushExpulsion = action;
	}
	public void SetMasterWithDrawAction(Action action)
	{
		this.master.PushWithDraw = action;
	}
	/// <summary>
	/// Each input setup method forwards its limit to the master group, which applies it as the
	/// character limit.
	/// </summary>
	public void SetMasterGuildNameInput(int limit)
	{
		this.master.SetupGuildNameInput(limit);
	}
	public void SetMasterNoticeInput(int limit)
	{
		this.master.SetupNoticeInput(limit);
	}
	public void SetMasterIntroductionInput(int limit)
	{
		this.master.SetupIntroductionInput(limit);
	}
	/// <summary>
	/// Only the member layout's withdraw button gets this action. The master layout has its own
	/// through SetMasterWithDrawAction.
	/// </summary>
	public void SetMemberWithDrawAction(Action action)
	{
		this.member.PushWithDraw = action;
	}
	/// <summary>
	/// These getters read the master group's inputs and popups, not the last guild passed to Set.
	/// </summary>
	public string GetGuildName()
	{
		return this.master.GetGuildName();
	}
	public string GetGuildNotice()
	{
		return this.master.GetGuildNotice();
	}
	public string GetGuildIntroduction()
	{
		return this.master.GetGuildIntroduction();
	}
	public int GetInitiation()
	{
		return this.master.GetInitiation();
	}
	public int GetRecruitment()
	{
		return this.master.GetRecruitment();
	}
	/// <summary>
	/// Like the other master forwarders, this needs list0 to have been set up.
	/// </summary>
	public void SetExpulsionActive(bool flag)
	{
		this.master.SetExpulsionActive(flag);
	}
	public void SetMasterChangeActive(bool flag)
	{
		this.master.SetMasterChangeActive(flag);
	}
}
