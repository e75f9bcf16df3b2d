/*
 * Material-selection list that marks each chosen material with a numbered check-mark sprite, up to
 * eight of them. Start looks up the eight marks under a fixed path, hides them, and hooks up the
 * bottom buttons. Those buttons only post fixed message ids to the ItemEnhance task. UpdateDetail
 * disables the current base item's icon, re-enables the previous base if the base has changed, and
 * then calls RepositionCheckMarks. Clean reparents the marks back to this object before the base
 * cleanup, because they may currently be children of item icons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MaterialSelectItemListComponent : ItemListComponent
{
    const string CheckMarkIconPath = "Grp_Bottom_Anim/Spr_icon_list_frame/Pnl_icon_list/Grp_CheckMark/Spr_CheckMark_{0}";
    /// <summary>
    /// Check marks are keyed from 1 up to this value.
    /// </summary>
    const byte materialLimit = 8;

    Dictionary<byte, GameObject> CheckMarkIcons = new Dictionary<byte, GameObject>();
    ulong? currentBaseItemId;

    void Start()
    {
        for(byte i = 1; i <= materialLimit; i++)
        {
            if (CheckMarkIcons.ContainsKey(i))
                continue;

            // For example, i = 3 resolves to the path ending in "Spr_CheckMark_3".
            var checkMark = gameObject.FindChild(String.Format(CheckMarkIconPath, i));
            CheckMarkIcons.Add(i, checkMark);
            checkMark.SetActive(false);
        }
            
        InitializeButtons();
    }

    public void UpdateDetail(ItemEnhanceData data)
    {
        ItemIconComponent sourceItem =
            ItemList.FirstOrDefault(item => item.currentItemInfo.Id == data.BaseItemId);

        if (sourceItem != null)
        {
            var button = sourceItem.GetComponent<UIButton>();
            button.SetState(UIButtonColor.State.Disabled, true);
            button.isEnabled = false;
        }

        // With no material ids, the method returns after disabling the base. The tracked base id
        // and the marks are left unchanged.
        if (data.MaterialIds == null)
        {
            TriLogger.Log("data.MaterialIds: " + (data.MaterialIds == null));
            return;
        }

        // The previous base icon is re-enabled only when a previous base exists and differs from
        // the new one.
        if (currentBaseItemId != null && (currentBaseItemId != data.BaseItemId || currentBaseItemId == null))
        {
            var beforeSourceItem =
                ItemList.FirstOrDefault(item => item.currentItemInfo.Id == currentBaseItemId.Value);

            if (beforeSourceItem != null)
                beforeSourceItem.GetComponent<UIButton>().isEnabled = true;
        }

        currentBaseItemId = data.BaseItemId;

        RepositionCheckMarks(data.MaterialIds);
    }

    public void RepositionCheckMarks(List<ulong> materialIds)
    {
        for (int i = 0; i < materialIds.Count; i++)
        {
            // List position 0 uses mark 1. Positions beyond eight have no mark and are skipped.
            var index = (byte)(i + 1);
            if (!CheckMarkIcons.ContainsKey(index))
            {
                continue;
            }

            var checkMarkIcon = CheckMarkIcons[index];
            var itemId = materialIds.ToArray()[i];

            var sourceItem = ItemList.FirstOrDefault(component => component.currentItemInfo.Id == itemId);
            // A selected material with no icon in the current list has its mark hidden.
            if (sourceItem == null)
            {
                checkMarkIcon.SetActive(false);
                continue;
            }

            var iconTransform = sourceItem.transform;
            checkMarkIcon.transform.parent = iconTransform;
            checkMarkIcon.transform.position = Vector3.zero;
            // After reparenting, a local position of zero centres the mark on the icon.
            checkMarkIcon.transform.localPosition = Vector3.zero;
            checkMarkIcon.SetActive(true);
        }

        // Clear CheckMark in unused position
        if (materialIds.Count < CheckMarkIcons.Where(item => item.Value.activeSelf).Count())
        {
            // For example, with five marks active and three ids, marks 4 and 5 are hidden.
            Func<KeyValuePair<byte, GameObject>, bool> f = item => item.Value.activeSelf && item.Key > materialIds.Count;
            foreach (var v in CheckMarkIcons.Where(f))
            {
                v.Value.SetActive(false);
            }
        }

        // At the limit, only icons whose ids are already selected stay enabled; below it, every
        // icon except the base is enabled. OldMaterialSelectItemIconComponent's setter still keeps
        // equipped and locked items disabled.
        if (materialIds.Count >= materialLimit)
        {
            ItemList.ForEach(item => item.IsEnabled = materialIds.Any(material => material == item.currentItemInfo.Id));
        }
        else 
        {
            ItemList.ForEach(item => item.IsEnabled = currentBaseItemId == null || item.currentItemInfo.Id != currentBaseItemId.Value);
        }
    }

    protected override ItemIconComponent SetItemIconComponent(GameObject icon)
    {
        var component = icon.AddComponent<OldMaterialSelectItemIconComponent>();
        return component;
    }

    void InitializeButtons()
    {
        var buttonPanel = gameObject.FindChild("Grp_Bottom_Anim/Grp_button");
        EventDelegate.Add(buttonPanel.FindChild("Btn_Recommend").GetComponent<UIButton>().onClick, OnRecommendButton);
        EventDelegate.Add(buttonPanel.FindChild("Btn_End").GetComponent<UIButton>().onClick, OnSelectDone);
        EventDelegate.Add(buttonPanel.FindChild("Btn_Cancell").GetComponent<UIButton>().onClick, OnAllRemoveSelectedItems);
    }

    protected override void Clean()
    {
        foreach (var checkMarkIcon in CheckMarkIcons.Values)
        {
            checkMarkIcon.transform.parent = transform;
            checkMarkIcon.transform.position = Vector3.zero;
        }

        base.Clean();
    }

    void OnAllRemoveSelectedItems()
    {
        G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.ItemEnhance, 10036);
    }

    void OnSelectDone()
    {
        G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.ItemEnhance, 10099);
    }

    void OnRecommendButton()
    {
        G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.ItemEnhance, 10035);
    }
}
