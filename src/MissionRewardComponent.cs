/*
 * Shows the reward dialog for a mission. It binds labels, the close button, two tweens, a
 * collision object and an item icon root from named children, setting fixed captions as they are
 * bound. Setup writes the title, the reward item's name and icon, and a newline-separated list of
 * shown missions whose condition is this mission. Open and Close toggle the collision object
 * together with the open and close tweens, and the close button raises OnClose.
 */
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX;

public class MissionRewardComponent : GameObjectListComponentBase
{
    enum eANIMATION
    {
        OPEN,
        CLOSE,
    }

    private GameObject collisionObject = null;
    private UILabel titleLabel = null;
    private UILabel itemNameLabel = null;
    private UILabel infoLabel = null;
    private UILabel openMissionNameLabel = null;
    private ItemIconComponent equipmentItemIcon = null;
    private EtcItemIconComponent etcItemIcon = null;
    private Dictionary<eANIMATION, Art_UIPlayTweens> anim = new Dictionary<eANIMATION, Art_UIPlayTweens>();

    #region delegate
    public Action OnClose { private get; set; }
    private void onClose()
    {
        if (OnClose != null) {
            OnClose();
        }
    }
    #endregion

    protected override void SetupByGameObjectData(GameObjectData obj) {
        switch (obj.name) {
            case "text0":
                titleLabel = obj.obj.GetComponent<UILabel>();
                break;
            case "text1":
                itemNameLabel = obj.obj.GetComponent<UILabel>();
                break;
            case "text2":
                openMissionNameLabel = obj.obj.GetComponent<UILabel>();
                break;
            case "loc0":
                infoLabel = obj.obj.GetComponent<UILabel>();
                // This caption and those at text3 and text4 are filled once at bind time, not by
                // Setup.
                infoLabel.text = G.stringsParamHolder.Param<string>(393419u, 1); 
                break;
            case "node0":
                AttachItemIcon(obj.obj.transform);
                break;
            case "button0":
                UIButton btn0 = obj.obj.GetComponent<UIButton>();
                EventDelegate.Add(btn0.onClick, new EventDelegate.Callback(onClose));
                break;
            case "tween0":
                anim.Add(eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "tween1":
                anim.Add(eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "collision":
                collisionObject = obj.obj;
                break;
            case "text3":
                UILabel prizeCaption = obj.obj.GetComponent<UILabel>();
                prizeCaption.text = LANRIVEX.Tables.String.ConvertString(393422U);
                break;
            case "text4":
                UILabel missionCaption = obj.obj.GetComponent<UILabel>();
                missionCaption.text = LANRIVEX.Tables.String.ConvertString(393423U);
                break;

        }
    }

    private void AttachItemIcon(Transform iconRootTr)
    {
        // Existing children of node0 are destroyed first so that only the two icons built here sit
        // under it.
        iconRootTr.gameObject.DestroyAllChildren();
        GameObject obj = GameObject.Instantiate(ItemIconComponent.ItemIconPrefab) as GameObject;
        obj.transform.SetParentAndReset(iconRootTr);
        equipmentItemIcon = obj.AddComponent<ItemIconComponent>();
        etcItemIcon = EtcItemIconComponent.MakeIcon(iconRootTr);
    }

    public void Setup(LANRIVEX.Api.ActiveMasterMission data)
    {
        titleLabel.text = data.Master.title;
        // The mission id is narrowed to ushort before it is compared with each mission's
        // condition_mission_id.
        openMissionNameLabel.text = GetUnlockMissionNames((ushort)data.Id);
        UpdateItem(data);
    }

    /// <summary>
    /// Walks every mission in G.missionDataHolder and keeps those of a shown tab type whose
    /// condition_mission_id equals the given id. For matches titled A and B, the result is A, a
    /// newline, then B; with no match, it is an empty string.
    /// </summary>
    private string GetUnlockMissionNames(ushort rewardMissionId)
    {
        bool isFirst = false;
        StringBuilder sb = new StringBuilder();
        foreach (KeyValuePair<ushort, LANRIVEX.Tables.Mission> pair in G.missionDataHolder) {
            LANRIVEX.Tables.Mission mission = pair.Value;
            if (IsShowingMission(mission.mission_type_for_tab) && mission.condition_mission_id == rewardMissionId) {
                // isFirst turns true after the first title, so each later title is preceded by a
                // line break.
                if (!isFirst) {
                    sb.Append(mission.title);
                    isFirst = true;
                } else {
                    sb.AppendLine();
                    sb.Append(mission.title);
                }
            }
        }
        return sb.ToString();
    }

    public bool IsShowingMission(LANRIVEX.Tables.Mission.eTYPE type)
    {
        // Only NORMAL, DAILY and EVENT missions count; any other type is left out of the unlock
        // list.
        return (type == LANRIVEX.Tables.Mission.eTYPE.NORMAL || type == LANRIVEX.Tables.Mission.eTYPE.DAILY || type == LANRIVEX.Tables.Mission.eTYPE.EVENT);
    }

    private void UpdateItem(LANRIVEX.Api.ActiveMasterMission data)
    {
        // The name label and icon come from the Item table for equipment and from EtcItemData for
        // every other reward type.
        bool isEquip = data.Master.reward_type == LANRIVEX.Tables.Mission.eREWARD_TYPE.EQUIPMENT;
        equipmentItemIcon.gameObject.SetActive(isEquip);
        etcItemIcon.gameObject.SetActive(!isEquip);
        if (isEquip) {
            LANRIVEX.Tables.Item masterItem = new LANRIVEX.Tables.Item(data.Master.reward_item_id);
            itemNameLabel.text = masterItem.name_str_id;
            equipmentItemIcon.Initialize(data.Master.reward_item_id);
        } else {
            EtcItemData masterData = EtcItemData.Get(data.Master.reward_item_id);
            itemNameLabel.text = masterData.name_str_id;
            etcItemIcon.Setup(masterData);
        }
    }

    public void Open()
    {
        // The collision object is switched on before the open tween starts and off before the
        // close tween starts.
        collisionObject.SetActive(true);
        anim[eANIMATION.OPEN].Play();
    }

    public void Close()
    {
        collisionObject.SetActive(false);
        anim[eANIMATION.CLOSE].Play();
    }
}
