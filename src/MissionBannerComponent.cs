/*
 * Drives one mission banner in a list. It binds named child objects of its prefab to labels,
 * buttons, state badges and a time-limit widget, then fills them from the ActiveMasterMission
 * passed to Setup. Setup dereferences every bound field, so binding must come first. Setup also
 * stores the mission so the banner and reward buttons can hand it back through OnClickBanner and
 * OnClickRewardGet. The status decides which badge, detail block, progress row and reward button
 * show; the tab type picks the background, and the reward type picks between an equipment icon and
 * an other-item icon.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX;

public class MissionBannerComponent : GameObjectListComponentBase
{
    /// <summary>
    /// Which state badge is shown; NONE has no entry in stateIcons, so choosing it hides every
    /// badge.
    /// </summary>
    private enum eICONSTATE
    {
        NONE,
        NEW,
        CLEARED,
        COMPLETED,
    }

    /// <summary>
    /// Mission stored by the last Setup call and passed back to both click callbacks; it is null
    /// until Setup runs.
    /// </summary>
    private LANRIVEX.Api.ActiveMasterMission viewData = null;

    private UILabel titleLabel = null;
    private UILabel detailLabel = null;
    private GameObject detailRoot = null;
    private UILabel progressLabel = null;
    private UILabel rewardCountLabel = null;
    private UISprite bgSprite = null;
    private UIButton bannerButton = null;
    private UIButton rewardGetButton = null;
    private GameObject remainingTimeRoot = null;
    private UISprite remainingTimeDigitSprite = null;
    private UILabel remainingTimeLabel = null;
    private GameObject progressRoot = null;

    /// <summary>
    /// Badge objects keyed by state, filled from icon0 to icon2 during binding; Dictionary.Add
    /// throws if one of those names is bound twice.
    /// </summary>
    private Dictionary<eICONSTATE, GameObject> stateIcons = new Dictionary<eICONSTATE, GameObject>();

    private ItemIconComponent equipmentItemIcon = null;
    private EtcItemIconComponent etcItemIcon = null;

    #region delegate
    /// <summary>
    /// Setter-only callback raised by the banner button with viewData; if no handler is set, the
    /// click does nothing.
    /// </summary>
    public Action<LANRIVEX.Api.ActiveMasterMission> OnClickBanner
    {
        private get;
        set;
    }

    private void onClickBanner()
    {
        if (OnClickBanner != null) {
            OnClickBanner(viewData);
        }
    }

    /// <summary>
    /// Setter-only callback raised by the reward-get button with viewData; a missing handler is
    /// skipped.
    /// </summary>
    public Action<LANRIVEX.Api.ActiveMasterMission> OnClickRewardGet
    {
        private get;
        set;
    }

    private void onClickRewardGet()
    {
        if (OnClickRewardGet != null) {
            OnClickRewardGet(viewData);
        }
    }
    #endregion

    /// <summary>
    /// Called for each named child object after the base class has seen it; the name picks which
    /// field or handler the object feeds, and unlisted names are ignored.
    /// </summary>
    protected override void SetupByGameObjectData(GameObjectData obj) {
        base.SetupByGameObjectData(obj);

        switch (obj.name) {
            case "text0":
                titleLabel = obj.obj.GetComponent<UILabel>();
                break;
            case "text1":
                detailLabel = obj.obj.GetComponent<UILabel>();
                break;
            case "icon0":
                stateIcons.Add(eICONSTATE.NEW, obj.obj);
                break;
            case "icon1":
                stateIcons.Add(eICONSTATE.CLEARED, obj.obj);
                break;
            case "icon2":
                stateIcons.Add(eICONSTATE.COMPLETED, obj.obj);
                break;
            case "button0":
                bannerButton = obj.obj.GetComponent<UIButton>();
                EventDelegate.Add(bannerButton.onClick, new EventDelegate.Callback(onClickBanner));
                break;
            case "text2":
                progressLabel = obj.obj.GetComponent<UILabel>();
                break;
            case "text3":
                rewardCountLabel = obj.obj.GetComponent<UILabel>();
                break;
            case "list0":
                // The icons are built under the parent of list0, not under list0 itself.
                AttachItemIcon(obj.obj.transform.parent);
                break;
            case "icon3":
                bgSprite = obj.obj.GetComponent<UISprite>();
                break;
            case "node0":
                detailRoot = obj.obj;
                break;
            case "button1":
                rewardGetButton = obj.obj.GetComponent<UIButton>();
                EventDelegate.Add(rewardGetButton.onClick, new EventDelegate.Callback(onClickRewardGet));
                break;
            case "list1":
                // list1 is a nested object list whose own icon0 and text0 become the unit sprite
                // and number label of the remaining time.
                AttachTimeLimit(obj.obj.GetComponent<Art_GameObjectList>());
                break;
            case "node1":
                progressRoot = obj.obj;
                break;
        }
    }

    private void AttachTimeLimit(Art_GameObjectList objList)
    {
        remainingTimeRoot = objList.gameObject;
        remainingTimeDigitSprite = objList.FindByName("icon0").GetComponent<UISprite>();
        remainingTimeLabel = objList.FindByName("text0").GetComponent<UILabel>();
    }

    private void AttachItemIcon(Transform iconRootTr)
	{
		// Both icon kinds are created once under the same root; UpdateItemIcon later keeps only
		// one of them active.
		GameObject obj = GameObject.Instantiate(ItemIconComponent.ItemIconPrefab) as GameObject;
        obj.transform.SetParentAndReset(iconRootTr);
        equipmentItemIcon = obj.AddComponent<ItemIconComponent>();
        etcItemIcon = EtcItemIconComponent.MakeIcon(iconRootTr);
    }

    public void Setup(LANRIVEX.Api.ActiveMasterMission data)
    {
        viewData = data;

        gameObject.SetActive(true);
        titleLabel.text = viewData.Master.title;
        UpdateDetail(viewData);
        UpdateRewardButton(viewData);
        UpdateStatusIcon(viewData);
        UpdateTimeLimit(viewData);
        // The progress row hides once the reward has been received, even when the master wants
        // progress shown. The text below is still written: current 3 and target 10 give 3/10.
        progressRoot.SetActive(data.Master.IsProgressShow() && viewData.Status != LANRIVEX.Api.ActiveMasterMission.eSTATUS.REWORD_RECEIVED);
        if (data.Master.IsProgressShow()) {
            progressLabel.text = string.Format("{0}/{1}", viewData.Progress.Current, viewData.Progress.Target);
        }
        rewardCountLabel.text = data.Master.reward_amount.ToString();
        UpdateBGSprite(viewData);
        UpdateItemIcon(viewData);
    }

    /// <summary>
    /// Locking disables the banner button and greys out the reward button. Unlocking goes through
    /// UpdateRewardButton, using the viewData of the last Setup, so the reward button reappears
    /// only for a CLEARED mission.
    /// </summary>
    public void SetRewardButtonLock(bool isLock)
    {
        bannerButton.enabled = !isLock;
        if (isLock) {
            rewardGetButton.isEnabled = !isLock;
        } else {
            UpdateRewardButton(viewData);
        }
    }

    /// <summary>
    /// An unviewed mission in progress shows the NEW badge, but a DAILY one in progress shows none.
    /// CLEARED shows the cleared badge and REWORD_RECEIVED the completed one; any other status
    /// shows none.
    /// </summary>
    private void UpdateStatusIcon(LANRIVEX.Api.ActiveMasterMission data)
    {
        eICONSTATE eIconState = eICONSTATE.NONE;
        if (data.Status == LANRIVEX.Api.ActiveMasterMission.eSTATUS.INPROGRESS) {
            if (data.Master.mission_type_for_tab == LANRIVEX.Tables.Mission.eTYPE.DAILY) {
                eIconState = eICONSTATE.NONE;
            } else {
                eIconState = (data.Viewed ? eICONSTATE.NONE : eICONSTATE.NEW);
            }
        } else if (data.Status == LANRIVEX.Api.ActiveMasterMission.eSTATUS.CLEARED) {
            eIconState = eICONSTATE.CLEARED;
        } else if (data.Status == LANRIVEX.Api.ActiveMasterMission.eSTATUS.REWORD_RECEIVED) {
            eIconState = eICONSTATE.COMPLETED;
        }
        // Every badge is switched, so a badge left on by an earlier Setup is turned off.
        foreach(KeyValuePair<eICONSTATE, GameObject> pair in stateIcons) {
            pair.Value.SetActive(pair.Key == eIconState);
        }
    }

    private void UpdateBGSprite(LANRIVEX.Api.ActiveMasterMission data)
    {
        bgSprite.spriteName = GetMissionBGSpriteName(data.Master.mission_type_for_tab);
    }

    /// <summary>
    /// Shared with MissionClearComponent; types other than the three listed fall back to the same
    /// sprite as NORMAL.
    /// </summary>
    public static string GetMissionBGSpriteName(LANRIVEX.Tables.Mission.eTYPE type) {
        switch (type) {
            case LANRIVEX.Tables.Mission.eTYPE.DAILY:
                return "bg_missionBanner_daily";
            case LANRIVEX.Tables.Mission.eTYPE.EVENT:
                return "bg_missionBanner_event";
            case LANRIVEX.Tables.Mission.eTYPE.NORMAL:
                return "bg_missionBanner_mission";
        }
        return "bg_missionBanner_mission";
    }

    private void UpdateDetail(LANRIVEX.Api.ActiveMasterMission data)
    {
        detailLabel.text = data.Master.Explanation;
        // The explanation block hides only while the mission is CLEARED, the same status in which
        // UpdateRewardButton shows the reward button.
        detailRoot.SetActive(data.Status != LANRIVEX.Api.ActiveMasterMission.eSTATUS.CLEARED);
    }

    private void UpdateRewardButton(LANRIVEX.Api.ActiveMasterMission data)
    {
        rewardGetButton.gameObject.SetActive(data.Status == LANRIVEX.Api.ActiveMasterMission.eSTATUS.CLEARED);
        // Re-enabled every time, which undoes a lock set by SetRewardButtonLock.
        rewardGetButton.isEnabled = true;
    }

    private void UpdateTimeLimit(LANRIVEX.Api.ActiveMasterMission data)
    {
        TimeSpan remainingTime = data.RemainingTime;
        // The timer shows only for EVENT missions, judged by mission_type rather than the tab
        // type, and only when the remaining time is non-zero.
        if (data.Master.mission_type != LANRIVEX.Tables.Mission.eTYPE.EVENT || remainingTime.Ticks == 0L) {
            remainingTimeRoot.SetActive(false);
        } else {
            remainingTimeRoot.SetActive(true);
            // Only the largest non-zero unit is shown, truncated. 2 days 5 hours shows 2 with the
            // day sprite, 3 hours 40 minutes shows 3 with the hour sprite, 45 minutes shows 45
            // with the minute sprite, and under a minute shows 0 minutes.
            if (remainingTime.Days != 0) {
                remainingTimeLabel.text = remainingTime.Days.ToString();
                remainingTimeDigitSprite.spriteName = "txt_atTimeSmall_post_day";
            } else if (remainingTime.Hours != 0) {
                remainingTimeLabel.text = remainingTime.Hours.ToString();
                remainingTimeDigitSprite.spriteName = "txt_atTimeSmall_post_hour";
            } else {
                remainingTimeLabel.text = remainingTime.Minutes.ToString();
                remainingTimeDigitSprite.spriteName = "txt_atTimeSmall_post_min";
            }
        }
    }

    private void UpdateItemIcon(LANRIVEX.Api.ActiveMasterMission data)
    {
        // Any reward type other than EQUIPMENT uses the other-item icon, looked up by
        // reward_item_id through EtcItemData.Get.
        bool isEquip = data.Master.reward_type == LANRIVEX.Tables.Mission.eREWARD_TYPE.EQUIPMENT;
        equipmentItemIcon.gameObject.SetActive(isEquip);
        etcItemIcon.gameObject.SetActive(!isEquip);
        if (isEquip) {
            equipmentItemIcon.Initialize(data.Master.reward_item_id);
        } else {
            etcItemIcon.Setup(EtcItemData.Get(data.Master.reward_item_id));
        }
    }

    /// <summary>
    /// Only hides the banner; bound fields and viewData stay, and the next Setup shows it again.
    /// </summary>
    public void Reset()
    {
        gameObject.SetActive(false);
    }
}
