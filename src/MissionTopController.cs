/*
 * Runs the mission top screen. UpdateMissionList sorts the missions it is given into buckets keyed
 * by tab type and by whether the reward was received, and MissionTopComponent is fed the bucket
 * for the current tab and filter. The controller also builds banners for that component, wiring
 * each banner's clicks either to jumping to linked content or to claiming a reward. A claim checks
 * for inventory overflow, sends a receive-reward request and shows the reward panel; when that
 * panel closes, the mission moves into the received bucket. Switching tabs or closing reports
 * unviewed missions to the server, and OnInitialize must run before any other call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX;
using LANRIVEX.Api;
using LANRIVEX.Tables;
using LANRIVEX.Task;

public class MissionTopController : MissionTopComponent.IBannerGenerator
{
	private const string topPrefabName = "UI/Common/Component/pre_Pnl_Mission_Top";
	private const string bannerPrefabName = "UI/Common/Component/pre_Grp_missionBanner";
	private const string rewardResultPrefabName = "UI/Common/Component/pre_Pnl_Mission_Reward";

	public enum eFILTER
	{
		NONE,
		UNACHIEVED,
		RECEIVED
	}
	/// <summary>
	/// Each of these tab types gets a bucket and a badge count. A mission whose tab type is not
	/// listed here is dropped by UpdateMissionList.
	/// </summary>
	public static Mission.eTYPE[] ListupMissionTypes = 
	{
		Mission.eTYPE.DAILY,
		Mission.eTYPE.EVENT,
		Mission.eTYPE.NORMAL
	};
	/// <summary>
	/// These filter keys get a bucket inside each tab. NONE never gets one, and the filter toggle
	/// only alternates between these two.
	/// </summary>
	private static eFILTER[] fliters =
	{
		eFILTER.RECEIVED,
		eFILTER.UNACHIEVED
	};

	private UIManager uiManager;
	private ushort pnlMissionTopId;

	private MissionTopComponent topComponent;
	private GameObject bannerPrefab;

	private ushort pnlMissionRewardId;
	private MissionRewardComponent rewardComponent;
	/// <summary>
	/// Holds the mission whose reward request is pending or whose reward panel is open. It is
	/// cleared when that panel closes.
	/// </summary>
	private ActiveMasterMission rewardRequestMission;

	private Mission.eTYPE currentMissionType = Mission.eTYPE.NORMAL;
	private eFILTER currentFilter = eFILTER.UNACHIEVED;

	/// <summary>
	/// Buckets keyed by tab type, then by filter. ClearMissionList rebuilds them empty before each
	/// fill, and the indexed lookups elsewhere assume UpdateMissionList has already run.
	/// </summary>
	private Dictionary<Mission.eTYPE, Dictionary<eFILTER, List<ActiveMasterMission>>> missionList = new Dictionary<Mission.eTYPE, Dictionary<eFILTER, List<ActiveMasterMission>>>();
	private LoadingUIControl loadingUI;

	public void OnInitialize()
	{
		this.uiManager = new UIManager();
		this.pnlMissionTopId = this.uiManager.addPanel(MissionTopController.topPrefabName);
		this.topComponent = this.uiManager.getTransform(this.pnlMissionTopId).gameObject.AddComponent<MissionTopComponent>();
		this.topComponent.OnClickMissionTab = new Action(this.OnClickMissionTab);
		this.topComponent.OnClickEventTab = new Action(this.OnClickEventTab);
		this.topComponent.OnClickDailyTab = new Action(this.OnClickDailyTab);
		this.topComponent.OnClickAcceptFilter = new Action(this.OnClickAcceptFilter);
		this.topComponent.SetGenerator(this);
		this.pnlMissionRewardId = this.uiManager.addPanel(MissionTopController.rewardResultPrefabName);
		this.rewardComponent = this.uiManager.getTransform(this.pnlMissionRewardId).gameObject.AddComponent<MissionRewardComponent>();
		this.loadingUI = new LoadingUIControl(this.topComponent.transform);
		// Starts with the loading overlay hidden.
		this.SetLoadingActive(false);
	}

	public void OnRelease()
	{
		this.uiManager.cleanUp();
		if (this.bannerPrefab != null)
		{
			this.bannerPrefab = null;
		}
		if (this.loadingUI != null)
		{
			this.loadingUI.OnRelease();
			this.loadingUI = null;
		}
	}

	/// <summary>
	/// Passing true shows the loading overlay and false hides it; LoadingUIControl keeps repeated
	/// calls from stacking.
	/// </summary>
	public void SetLoadingActive(bool isLock)
	{
		this.loadingUI.SetActive(isLock);
	}

	private void OnClickMissionTab()
	{
		this.SwitchTab(Mission.eTYPE.NORMAL);
	}

	private void OnClickEventTab()
	{
		this.SwitchTab(Mission.eTYPE.EVENT);
	}

	private void OnClickDailyTab()
	{
		this.SwitchTab(Mission.eTYPE.DAILY);
	}

	/// <summary>
	/// The tab being left is marked viewed before the switch, so its unviewed missions are reported
	/// as the user moves away.
	/// </summary>
	private void SwitchTab(Mission.eTYPE type)
	{
		G.audioManager.PlaySE(1002, eSOUNDPRIORITY.SYSTEM_SE);
		this.SetViewed(this.currentMissionType);
		this.currentMissionType = type;
		this.topComponent.SwitchMissionTab(type);
		this.topComponent.UpdateBanner(this.activeMissionList);
	}

	/// <summary>
	/// Only the current filter's bucket of the given tab is checked. Every mission there is flagged
	/// viewed locally, but only those not yet viewed are sent, and with none no request is made.
	/// Example: three missions with one unviewed send a single id.
	/// </summary>
	private void SetViewed(Mission.eTYPE type)
	{
		List<int> ids = new List<int>();
		List<ActiveMasterMission> missions = this.missionList[type][this.currentFilter];
		foreach (ActiveMasterMission current in missions)
		{
			if (!current.Viewed)
			{
				ids.Add(current.Id);
			}
			current.Viewed = true;
		}
		if (ids.Count == 0)
		{
			return;
		}
		this.RequestMissionView(type, ids);
	}

	private void RequestMissionView(Mission.eTYPE type, List<int> ids)
	{
		MissionViewRequest missionViewRequest = new MissionViewRequest();
		missionViewRequest.MissionIds = ids;
		ApiMissionView apiMissionView = new ApiMissionView(missionViewRequest);
		apiMissionView.Initialize(this.MissionTypeToApiScreenId(type), new ApiCompleteCallback(this.ApiMissionViewComplete), new ApiErrorCallback(this.ApiMissionReceiveRewardError));
		WebRequestManager.WebRequest(apiMissionView);
	}

	private void ApiMissionViewComplete(ApiBase data)
	{
	}

	private void ApiMissionViewError(ApiBase data, ApiErrorConfig.eACTION selecedAction)
	{
	}

	private void OnClickAcceptFilter()
	{
		G.audioManager.PlaySE(1002, eSOUNDPRIORITY.SYSTEM_SE);
		// Toggles between UNACHIEVED and RECEIVED; any other value also becomes UNACHIEVED.
		this.currentFilter = ((this.currentFilter != eFILTER.UNACHIEVED) ? eFILTER.UNACHIEVED : eFILTER.RECEIVED);
		this.topComponent.UpdateAcceptFilter(this.currentFilter);
		this.topComponent.UpdateBanner(this.activeMissionList);
	}

	/// <summary>
	/// The bucket shown on screen for the current tab and filter.
	/// </summary>
	private List<ActiveMasterMission> activeMissionList
	{
		get
		{
			return this.missionList[this.currentMissionType][this.currentFilter];
		}
	}

	private void ClearMissionList()
	{
		this.missionList.Clear();
		Mission.eTYPE[] listupMissionTypes = MissionTopController.ListupMissionTypes;
		for (int i = 0; i < listupMissionTypes.Length; i++)
		{
			Mission.eTYPE key = listupMissionTypes[i];
			Dictionary<eFILTER, List<ActiveMasterMission>> dictionary = new Dictionary<eFILTER, List<ActiveMasterMission>>();
			eFILTER[] array = MissionTopController.fliters;
			for (int j = 0; j < array.Length; j++)
			{
				eFILTER key2 = array[j];
				dictionary.Add(key2, new List<ActiveMasterMission>());
			}
			this.missionList.Add(key, dictionary);
		}
	}

	/// <summary>
	/// Invalid missions are skipped, and so are missions whose tab type has no bucket. The rest go
	/// to RECEIVED if their reward was received, otherwise to UNACHIEVED. Received buckets are
	/// ordered by id, while unachieved buckets put CLEARED missions first and then order by id.
	/// Condition flags are then recomputed before the component gets the badges and the visible
	/// list.
	/// </summary>
	public void UpdateMissionList(List<ActiveMasterMission> originalList)
	{
		this.ClearMissionList();
		using (List<ActiveMasterMission>.Enumerator enumerator = originalList.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				ActiveMasterMission current = enumerator.Current;
				if (current.IsValid)
				{
					Dictionary<eFILTER, List<ActiveMasterMission>> dictionary = null;
					if (this.missionList.TryGetValue(current.Master.mission_type_for_tab, out dictionary))
					{
						List<ActiveMasterMission> list = null;
						eFILTER key = (!current.RewardReceived) ? eFILTER.UNACHIEVED : eFILTER.RECEIVED;
						if (!dictionary.TryGetValue(key, out list))
						{
							continue;
						}
						list.Add(current);
					}
				}
			}
		}
		using (Dictionary<Mission.eTYPE, Dictionary<eFILTER, List<ActiveMasterMission>>>.ValueCollection.Enumerator enumerator2 = this.missionList.Values.GetEnumerator())
		{
			while (enumerator2.MoveNext())
			{
				Dictionary<eFILTER, List<ActiveMasterMission>> current2 = enumerator2.Current;
				using (Dictionary<eFILTER, List<ActiveMasterMission>>.Enumerator enumerator3 = current2.GetEnumerator())
				{
					while (enumerator3.MoveNext())
					{
						KeyValuePair<eFILTER, List<ActiveMasterMission>> current3 = enumerator3.Current;
						if (current3.Key == eFILTER.RECEIVED)
						{
							current3.Value.Sort(new Comparison<ActiveMasterMission>(this.SortById));
						}
						else
						{
							current3.Value.Sort(new Comparison<ActiveMasterMission>(this.UnachievedSort));
						}
					}
				}
			}
		}
		this.HideBeforeMissionUnacceptedMission();
		this.topComponent.Setup(this.currentMissionType, this.GetBadgeCounts(), this.currentFilter, this.activeMissionList);
	}

	/// <summary>
	/// Only the EVENT tab is checked, and a condition_mission_id of zero means no condition. An
	/// unachieved event mission with a nonzero condition is flagged while no mission in the event
	/// RECEIVED bucket has that id. Example: condition 12 with received ids 10 and 11 is flagged,
	/// and the flag clears once 12 is received.
	/// </summary>
	private void HideBeforeMissionUnacceptedMission()
	{
		List<ActiveMasterMission> unachievedMissionList = this.missionList[Mission.eTYPE.EVENT][eFILTER.UNACHIEVED];
		List<ActiveMasterMission> searchMissionList = this.missionList[Mission.eTYPE.EVENT][eFILTER.RECEIVED];
		unachievedMissionList.ForEach(delegate(ActiveMasterMission item)
		{
			ushort condition_mission_id = item.Master.condition_mission_id;
			if (condition_mission_id != 0 && !searchMissionList.Exists((ActiveMasterMission searchItem) => searchItem.Id == (int)condition_mission_id))
			{
				item.IsConditionMissionInprogress = true;
			}
			else
			{
				item.IsConditionMissionInprogress = false;
			}
		});
	}

	/// <summary>
	/// For each listed tab, counts the unachieved missions whose status is CLEARED. A tab without a
	/// bucket gets 0.
	/// </summary>
	private Dictionary<Mission.eTYPE, int> GetBadgeCounts()
	{
		Dictionary<Mission.eTYPE, int> dictionary = new Dictionary<Mission.eTYPE, int>();
		Mission.eTYPE[] listupMissionTypes = MissionTopController.ListupMissionTypes;
		for (int i = 0; i < listupMissionTypes.Length; i++)
		{
			Mission.eTYPE eTYPE = listupMissionTypes[i];
			int badge = 0;
			Dictionary<eFILTER, List<ActiveMasterMission>> dictionary2;
			if (this.missionList.TryGetValue(eTYPE, out dictionary2))
			{
				dictionary2[eFILTER.UNACHIEVED].ForEach(delegate(ActiveMasterMission item)
				{
					if (item.Status == ActiveMasterMission.eSTATUS.CLEARED)
					{
						badge++;
					}
				});
			}
			dictionary.Add(eTYPE, badge);
		}
		return dictionary;
	}

	/// <summary>
	/// Orders missions by ascending Id.
	/// </summary>
	private int SortById(ActiveMasterMission x, ActiveMasterMission y)
	{
		return (x.Id >= y.Id) ? 1 : -1;
	}

	/// <summary>
	/// Missions with the same status fall back to id order. Otherwise a CLEARED mission sorts
	/// first; for example, a CLEARED id 9 comes before an uncleared id 2.
	/// </summary>
	private int UnachievedSort(ActiveMasterMission x, ActiveMasterMission y)
	{
		if (x.Status == y.Status)
		{
			return this.SortById(x, y);
		}
		return (x.Status != ActiveMasterMission.eSTATUS.CLEARED) ? 1 : -1;
	}

	public void Open()
	{
		this.topComponent.Open();
	}

	/// <summary>
	/// Closing also reports the current tab's unviewed missions, as a tab switch does.
	/// </summary>
	public void Close()
	{
		this.topComponent.Close();
		this.SetViewed(this.currentMissionType);
	}

	public bool IsOpend
	{
		get
		{
			return this.topComponent.IsOpend;
		}
	}

	public bool IsClosed
	{
		get
		{
			return this.topComponent.IsClosed;
		}
	}

	/// <summary>
	/// Implements IBannerGenerator for the component registered in OnInitialize. The prefab is
	/// loaded once and reused, and each call instantiates a new banner with its click handlers
	/// bound to this controller.
	/// </summary>
	public MissionBannerComponent Generate()
	{
		if (this.bannerPrefab == null)
		{
			this.bannerPrefab = (Resources.Load("UI/Common/Component/pre_Grp_missionBanner") as GameObject);
		}
		GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.bannerPrefab);
		MissionBannerComponent missionBannerComponent = gameObject.AddComponent<MissionBannerComponent>();
		missionBannerComponent.OnClickBanner = new Action<ActiveMasterMission>(this.JumpContent);
		missionBannerComponent.OnClickRewardGet = new Action<ActiveMasterMission>(this.RequestGetMissionReward);
		return missionBannerComponent;
	}

	/// <summary>
	/// Banners with no link, and completed missions, do nothing. Otherwise the mission's link type
	/// is sent to the quest task.
	/// </summary>
	private void JumpContent(ActiveMasterMission clickItem)
	{
		if (clickItem.Master.link_type == Mission.eLINK.NONE)
		{
			return;
		}
		if (clickItem.Completed)
		{
			return;
		}
		G.audioManager.PlaySE(1000, eSOUNDPRIORITY.SYSTEM_SE);
		G.taskScheduler.SendMessage(TaskType.QuestTask, 10101, clickItem.Master.link_type);
	}

	/// <summary>
	/// Stops a reward with a dialog before any request if it would overflow the inventory.
	/// Equipment is checked against the general item inventory. A stacked lump reward is converted
	/// to a gold amount and checked against gold, while other stacked items are checked at their
	/// reward amount; either stacked check runs only when the item's mission_check is set. Other
	/// reward types go straight to the request.
	/// </summary>
	private void RequestGetMissionReward(ActiveMasterMission clickItem)
	{
		G.audioManager.PlaySE(1000, eSOUNDPRIORITY.SYSTEM_SE);
		if (clickItem.Master.reward_type == Mission.eREWARD_TYPE.EQUIPMENT)
		{
			if (G.ItemInventory.IsItemOverflow())
			{
				CommonUITask.ShowItemOverflowDialog(G.taskScheduler.GetTask(TaskType.QuestTask), null);
				return;
			}
		}
		else if (clickItem.Master.reward_type == Mission.eREWARD_TYPE.STACKED)
		{
			if (EtcItemData.Gold.IsLumpItem(clickItem.Master.reward_item_id))
			{
				EtcItemData etcItemData = EtcItemData.Get(EtcItemData.Gold.ItemId);
				uint num = EtcItemData.Gold.LumpToGoldAmount(clickItem.Master.reward_item_id);
				if (etcItemData.mission_check && G.StackedItemInventory.IsItemOverflow(EtcItemData.Gold.ItemId, num))
				{
					CommonUITask.ShowBackDialog(G.stringsParamHolder.Param<string>(393723u, 1));
					return;
				}
			}
			else
			{
				EtcItemData etcItemData2 = EtcItemData.Get(clickItem.Master.reward_item_id);
				if (etcItemData2.mission_check && G.StackedItemInventory.IsItemOverflow(clickItem.Master.reward_item_id, clickItem.Master.reward_amount))
				{
					CommonUITask.ShowBackDialog(G.stringsParamHolder.Param<string>(393723u, 1));
					return;
				}
			}
		}
		this.RequestMissionReceiveReward(clickItem);
	}

	/// <summary>
	/// Locks the reward buttons so a second claim cannot start while this one is pending. The lock
	/// is released on error or when the reward panel closes.
	/// </summary>
	private void RequestMissionReceiveReward(ActiveMasterMission data)
	{
		this.topComponent.SetLockRewardGetButton(true);
		this.rewardRequestMission = data;
		MissionReceiveRewardRequest missionReceiveRewardRequest = new MissionReceiveRewardRequest();
		missionReceiveRewardRequest.MissionId = this.rewardRequestMission.Id;
		ApiMissionReceiveReward apiMissionReceiveReward = new ApiMissionReceiveReward(missionReceiveRewardRequest);
		apiMissionReceiveReward.Initialize(this.MissionTypeToApiScreenId(this.rewardRequestMission.Master.mission_type), new ApiCompleteCallback(this.ApiMissionReceiveRewardComplete), new ApiErrorCallback(this.ApiMissionReceiveRewardError));
		WebRequestManager.WebRequest(apiMissionReceiveReward);
	}

	/// <summary>
	/// Picks the error screen id from the mission type; any type other than the three tabs maps to
	/// UNSUPPORTED.
	/// </summary>
	private ApiErrorConfig.eSCREENID MissionTypeToApiScreenId(Mission.eTYPE type)
	{
		Mission.eTYPE eTYPE = type;
		if (eTYPE == Mission.eTYPE.DAILY)
		{
			return ApiErrorConfig.eSCREENID.MISSION_DAILY;
		}
		if (eTYPE == Mission.eTYPE.EVENT)
		{
			return ApiErrorConfig.eSCREENID.MISSION_EVENT;
		}
		if (eTYPE != Mission.eTYPE.NORMAL)
		{
			return ApiErrorConfig.eSCREENID.UNSUPPORTED;
		}
		return ApiErrorConfig.eSCREENID.MISSION_NORMAL;
	}

	/// <summary>
	/// Adds the granted item to the user's data, then shows the reward panel for the mission saved
	/// in rewardRequestMission.
	/// </summary>
	private void ApiMissionReceiveRewardComplete(ApiBase data)
	{
		ApiMissionReceiveReward apiMissionReceiveReward = data as ApiMissionReceiveReward;
		G.UserInfo.AddItem(apiMissionReceiveReward.ApiResponse.Value.AbstractItem);
		this.rewardComponent.Setup(this.rewardRequestMission);
		this.rewardComponent.OnClose = new Action(this.OnReceiveRewardUIClose);
		this.rewardComponent.Open();
	}

	/// <summary>
	/// Takes the claimed mission out of the current tab's unachieved bucket and appends it, without
	/// re-sorting, to the received bucket if it is still valid. Condition flags and badges are then
	/// recomputed before the buttons unlock.
	/// </summary>
	private void OnReceiveRewardUIClose()
	{
		G.audioManager.PlaySE(1000, eSOUNDPRIORITY.SYSTEM_SE);
		this.rewardComponent.Close();
		this.rewardRequestMission.RewardReceived = true;
		if (this.rewardRequestMission.IsValid)
		{
			this.missionList[this.currentMissionType][eFILTER.RECEIVED].Add(this.rewardRequestMission);
		}
		this.missionList[this.currentMissionType][eFILTER.UNACHIEVED].Remove(this.rewardRequestMission);
		this.HideBeforeMissionUnacceptedMission();
		this.topComponent.SetLockRewardGetButton(false);
		this.topComponent.RefreshBadgeAndList(this.GetBadgeCounts(), this.activeMissionList);
		this.rewardRequestMission = null;
	}

	/// <summary>
	/// Unlocks the buttons on any error. When the chosen action is REFRESH, it also sends message
	/// 10100 to the quest task.
	/// </summary>
	private void ApiMissionReceiveRewardError(ApiBase data, ApiErrorConfig.eACTION selecedAction)
	{
		this.topComponent.SetLockRewardGetButton(false);
		if (selecedAction == ApiErrorConfig.eACTION.REFRESH)
		{
			G.taskScheduler.SendMessage(TaskType.QuestTask, 10100, null);
		}
	}

	/// <summary>
	/// Wraps the global loading overlay by keeping the handle returned by LoadingUITask.Show. Show
	/// and Hide then run at most once per lock cycle, and repeating a call with the same value does
	/// nothing.
	/// </summary>
	private class LoadingUIControl
	{
		private byte? loadingFlag;

		public LoadingUIControl(Transform basedUI)
		{
			this.SetActive(false);
		}

		public void SetActive(bool isLock)
		{
			if (isLock && this.loadingFlag == null)
			{
				this.loadingFlag = new byte?(LoadingUITask.Show());
			}
			else if (!isLock && this.loadingFlag != null)
			{
				LoadingUITask.Hide(this.loadingFlag.Value);
				this.loadingFlag = null;
			}
		}

		public void OnRelease()
		{
			this.SetActive(false);
		}
	}
}
