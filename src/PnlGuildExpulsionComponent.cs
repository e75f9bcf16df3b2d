/*
 * Drives a panel that lists guild members in a scrollable grid and shows current and maximum
 * member counts. SetupByGameObjectData receives child objects by name and caches the labels, grid,
 * scroll view, tweens and collider. InitializeAfterSetupGameObjectList then builds the scroll
 * component from the cached grid and scroll view. SetController and UpdateMemberList forward to
 * that component, so they only work after that initialization.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PnlGuildExpulsionComponent : GameObjectListComponentBase
{
	private GuildFriendBigBannerScrollComponent scroll;
	private UILabel nowMember;
	private UILabel maxMember;
	private UILabel information;
	public Action PushClose;
	private UIButton closeButton;
	private UIGrid grid;
	private UIScrollView scrollView;
	private BoxCollider collision;
	public enum eAnimationType : byte
	{
		OPEN,
		CLOSE
	}

	/// <summary>
	/// Holds one tween set per animation type. A second child named tween0 or tween1 makes Add
	/// throw, because the key already exists.
	/// </summary>
	private Dictionary<PnlGuildExpulsionComponent.eAnimationType, Art_UIPlayTweens> Tweens = new Dictionary<PnlGuildExpulsionComponent.eAnimationType, Art_UIPlayTweens>();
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
		case "text0":
			obj.obj.GetComponent<UILabel>().text = global::LANRIVEX.Tables.String.ConvertString(394245u);
			break;
		case "text1":
			this.nowMember = obj.obj.GetComponent<UILabel>();
			break;
		case "text2":
			this.maxMember = obj.obj.GetComponent<UILabel>();
			break;
		case "text3":
			this.information = obj.obj.GetComponent<UILabel>();
			break;
		case "button0":
			this.closeButton = obj.obj.GetComponent<UIButton>();
			EventDelegate.Add(this.closeButton.onClick, new EventDelegate.Callback(this.OnPushClose));
			break;
		case "scrollview":
			this.scrollView = obj.obj.GetComponent<UIScrollView>();
			break;
		case "grid":
			this.grid = obj.obj.GetComponent<UIGrid>();
			break;
		case "tween0":
			this.Tweens.Add(PnlGuildExpulsionComponent.eAnimationType.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "tween1":
			this.Tweens.Add(PnlGuildExpulsionComponent.eAnimationType.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "collision":
			this.collision = obj.obj.GetComponent<BoxCollider>();
			break;
		}
	}
	protected override void InitializeAfterSetupGameObjectList()
	{
		// The scroll component is attached here. It relies on grid and scrollView having been
		// cached by earlier SetupByGameObjectData calls.
		this.scroll = base.gameObject.AddComponent<GuildFriendBigBannerScrollComponent>();
		this.scroll.Initialize(this.grid, this.scrollView);
	}
	private void OnPushClose()
	{
		if (this.PushClose != null)
		{
			this.PushClose();
		}
	}
	public void SetController(GuildUIController controller, GuildFriendBigBannerScrollComponent.eMode mode)
	{
		this.scroll.SetController(controller, mode);
	}
	public void UpdateMemberList(List<global::LANRIVEX.Api.Friend> friends, Action OnComplete)
	{
		// The callback is stored before the list update, so the scroll component already holds it
		// when UpdateObjectList runs.
		this.scroll.OnComplete = OnComplete;
		this.scroll.UpdateObjectList(friends);
		// The shown count is one more than the list length, so 4 friends display as 5.
		int num = friends.Count + 1;
		this.nowMember.text = num.ToString();
		this.maxMember.text = Constants.GUILD_MEMBER_MAXIMUM.ToString();
	}
	public void PlayTween(PnlGuildExpulsionComponent.eAnimationType type, Action action = null)
	{
		// With no tween registered for the type, this returns at once and the callback is never
		// invoked.
		if (!this.Tweens.ContainsKey(type))
		{
			return;
		}
		if (type == PnlGuildExpulsionComponent.eAnimationType.OPEN)
		{
			// The collision object is switched on before the open tween starts and switched off
			// only in the completion callback of the close tween.
			this.collision.gameObject.SetActive(true);
		}
		this.Tweens[type].Play(delegate
		{
			if (type == PnlGuildExpulsionComponent.eAnimationType.CLOSE)
			{
				this.collision.gameObject.SetActive(false);
			}
			if (action != null)
			{
				action();
			}
		});
	}
	public void SetInformation(string info)
	{
		this.information.text = info;
	}
}
