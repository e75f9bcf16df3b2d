/*
 * Builds the tabbed company panel from named child objects passed to SetupByGameObjectData. A list
 * of four toggles becomes the tab bar, and four nodes each receive a sub-list prefab loaded from
 * Resources and attached as a child. Two tween objects are stored as the open and close
 * animations. When a tab toggle turns on while active, a push sound plays and TabState is set, so
 * code observing TabState reacts to tab changes. Open and Close play the stored tweens, and the
 * sub-list properties stay null until their node has been set up.
 */
using System.Collections.Generic;
using UniRx;
using UnityEngine;

/// <summary>
/// 企業の統合画面で使っているパネル
/// </summary>
public class CompanyTopPanelComponent : GameObjectListComponentBase
{
	#region Constants

	/// <summary>
	/// Keys the animations dictionary; Open is registered from "tween0" and Close from "tween1".
	/// </summary>
	public enum AnimationType
	{
		Open,
		Close,
	}

	#endregion

	#region Static Members

	public static string TopPrefabPath
	{
		get
		{
			return "UI/Common/Component/pre_Pnl_CompanyTop";
		}
	}

	/// <summary>
	/// The nodes map to prefabs as node0 friend list, node1 team history, node2 block list and
	/// node3 guild, which is not the same order as the tab buttons in list0.
	/// </summary>
	public static string BlockListPrefabPath
	{
		get
		{
			return "UI/Common/Component/pre_Grp_company_block";
		}
	}

	public static string TeamHistoryPrefabPath
	{
		get
		{
			return "UI/Common/Component/pre_Grp_company_teamHistory";
		}
	}

	public static string FriendListPrefabPath
	{
		get
		{
			return "UI/Common/Component/pre_Grp_company_friendList";
		}
	}

	public static string GuildPrefabPath
	{
		get
		{
			return "UI/Common/Component/pre_Grp_company_guild";
		}
	}

	#endregion

	#region Properties

	/// <summary>
	/// Each is the Art_GameObjectList on the prefab instance added under its node, and it is null
	/// until that node has been set up.
	/// </summary>
	public Art_GameObjectList FriendListGameObjectList { get; private set; }
	public Art_GameObjectList TeamHistoryGameObjectList { get; private set; }
	public Art_GameObjectList BlockListGameObjectList { get; private set; }
	public Art_GameObjectList GuildGameObjectList { get; private set; }

	#endregion

	#region Fields

	/// <summary>
	/// Holds at most one tween per type, and the first registration wins because both the tween
	/// cases and InitializeAnimation skip existing keys.
	/// </summary>
	private Dictionary<AnimationType, Art_UIPlayTweens> animations = new Dictionary<AnimationType, Art_UIPlayTweens>();

	/// <summary>
	/// Filled with Add in the list0 case, so list0 must be set up only once; Dictionary.Add throws
	/// on a repeated key.
	/// </summary>
	public Dictionary<CompanyTaskModel.UIStateType, UIToggle> TabButtons = new Dictionary<CompanyTaskModel.UIStateType, UIToggle>();

	/// <summary>
	/// Starts at Friend, which matches button0. ReactiveProperty notifies only when the value
	/// differs, so setting the already selected tab again raises no new notification.
	/// </summary>
	public UniRx.ReactiveProperty<CompanyTaskModel.UIStateType> TabState = new UniRx.ReactiveProperty<CompanyTaskModel.UIStateType>(CompanyTaskModel.UIStateType.Friend);

	#endregion

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);

		switch (obj.name)
		{
			case "list0":
				// The buttons are found by name inside the list: button0 to button3 map to Friend,
				// Guild, TeamHistory and BlockList in that order.
				var rootList = obj.GetComponent<Art_GameObjectList>();
				this.TabButtons.Add(
					CompanyTaskModel.UIStateType.Friend,
					rootList.FindByName("button0").GetComponent<UIToggle>()
					);

				this.TabButtons.Add(
					CompanyTaskModel.UIStateType.Guild,
					rootList.FindByName("button1").GetComponent<UIToggle>()
					);

				this.TabButtons.Add(
					CompanyTaskModel.UIStateType.TeamHistory,
					rootList.FindByName("button2").GetComponent<UIToggle>()
					);

				this.TabButtons.Add(
					CompanyTaskModel.UIStateType.BlockList,
					rootList.FindByName("button3").GetComponent<UIToggle>()
					);

				// ChangeAsObservable fires both when the toggle turns on and when it turns off.
				// The Where passes only events where this toggle is now on, so a tab switch
				// reaches OnTapTabState only through the newly checked toggle.
				this.TabButtons[CompanyTaskModel.UIStateType.Friend].ChangeAsObservable()
					.Where(x => this.TabButtons[CompanyTaskModel.UIStateType.Friend].value)
					.Subscribe(_=>
					{
						// UIToggle.current is the toggle raising the change. Changes raised while
						// it is inactive or disabled are ignored, so no sound plays and TabState
						// keeps its value.
						if(UIToggle.current.isActiveAndEnabled)
						{
							this.OnTapTabState(CompanyTaskModel.UIStateType.Friend);
						}
					});

				this.TabButtons[CompanyTaskModel.UIStateType.Guild].ChangeAsObservable()
					.Where(x => this.TabButtons[CompanyTaskModel.UIStateType.Guild].value)
					.Subscribe(_ =>
					{
						if( UIToggle.current.isActiveAndEnabled)
						{ 
							this.OnTapTabState(CompanyTaskModel.UIStateType.Guild);
						}
					});

				this.TabButtons[CompanyTaskModel.UIStateType.TeamHistory].ChangeAsObservable()
					.Where(x => this.TabButtons[CompanyTaskModel.UIStateType.TeamHistory].value)
					.Subscribe(_ =>
					{
						if (UIToggle.current.isActiveAndEnabled)
						{
							this.OnTapTabState(CompanyTaskModel.UIStateType.TeamHistory);
						}
					});

				this.TabButtons[CompanyTaskModel.UIStateType.BlockList].ChangeAsObservable()
					.Where(x => this.TabButtons[CompanyTaskModel.UIStateType.BlockList].value)
					.Subscribe(_ =>
					{
						if (UIToggle.current.isActiveAndEnabled)
						{
							this.OnTapTabState(CompanyTaskModel.UIStateType.BlockList);
						}
					});

				break;

			case "node0":
				// The prefab is instantiated as a child of the node, and its root
				// Art_GameObjectList is exposed; node1 to node3 repeat the same pattern with their
				// own prefab paths.
				var friendListPrefab = Resources.Load(FriendListPrefabPath) as GameObject;
				var friendListObj = NGUITools.AddChild(obj.obj, friendListPrefab);
				this.FriendListGameObjectList = friendListObj.GetComponent<Art_GameObjectList>();
				break;

			case "node1":
				var teamHistoryPrefab = Resources.Load(TeamHistoryPrefabPath) as GameObject;
				var teamHistoryObj = NGUITools.AddChild(obj.obj, teamHistoryPrefab);
				this.TeamHistoryGameObjectList = teamHistoryObj.GetComponent<Art_GameObjectList>();
				break;

			case "node2":
				var blockListPrefab = Resources.Load(BlockListPrefabPath) as GameObject;
				var blockListObj = NGUITools.AddChild(obj.obj, blockListPrefab);
				this.BlockListGameObjectList = blockListObj.GetComponent<Art_GameObjectList>();
				break;

			case "node3":
				var GuildPrefab = Resources.Load(GuildPrefabPath) as GameObject;
				var GuildObj = NGUITools.AddChild(obj.obj, GuildPrefab);
				this.GuildGameObjectList = GuildObj.GetComponent<Art_GameObjectList>();
				break;

			case "tween0":
				// If tween0 appears more than once, this check and the one in InitializeAnimation
				// keep the first tween found.
				if (!this.animations.ContainsKey(AnimationType.Open))
				{
					this.InitializeAnimation(
						AnimationType.Open,
						obj.GetComponent<Art_UIPlayTweens>()
						);
				}
				break;

			case "tween1":
				if (!this.animations.ContainsKey(AnimationType.Close))
				{
					this.InitializeAnimation(
						AnimationType.Close,
						obj.GetComponent<Art_UIPlayTweens>()
						);
				}
				break;
		}
	}

	/// <summary>
	/// Shared by all four tabs: the push sound is started before TabState changes, so TabState
	/// subscribers run after the sound has been triggered.
	/// </summary>
	private void OnTapTabState(CompanyTaskModel.UIStateType stateType)
	{
		SoundTriggerComponent.PlaySound(
		 SoundTriggerComponent.eSoundType.SE_PUSH,
		 eSOUNDPRIORITY.SYSTEM_SE
		 );

		this.TabState.Value = stateType;
	}

	#region Animations

	private void InitializeAnimation(AnimationType type, Art_UIPlayTweens tween)
	{
		if (!this.animations.ContainsKey(type))
		{
			this.animations.Add(type, tween);
		}
	}

	/// <summary>
	/// Does nothing if no tween0 was registered, so the panel then gets no open animation.
	/// </summary>
	public void Open()
	{
		if (this.animations.ContainsKey(AnimationType.Open))
		{
			this.animations[AnimationType.Open].Play();
		}
	}

	/// <summary>
	/// Likewise, without tween1 a close call plays nothing.
	/// </summary>
	public void Close()
	{
		if (this.animations.ContainsKey(AnimationType.Close))
		{
			this.animations[AnimationType.Close].Play();
		}
	}

	#endregion
}
