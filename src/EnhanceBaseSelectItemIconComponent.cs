/*
 * Item icon for choosing the enhancement base. A tap posts this item's Id to the item-enhance task
 * as the new base, and the button is disabled for items whose master data marks them as material.
 */
using UnityEngine;

public class EnhanceBaseSelectItemIconComponent : ItemIconComponent
{
    public override void Initialize(ItemInfo info, bool isLocked)
    {
        base.Initialize(info,isLocked);

        SoundTriggerComponent soundTrigger = this.GetComponent<SoundTriggerComponent>();
        soundTrigger.Setdata(SoundTriggerComponent.eSoundType.SE_OK);
    }

    public override void OnItemButton()
    {
        G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.ItemEnhance, ItemEnhanceTask.MessageID_SetEnhanceBase, this.currentItemInfo.Id);
    }

    /// <summary>
    /// 素材は押せない
    /// </summary>
    /// <param name="info"></param>
    protected override void SetEnableButton(ItemInfo info)
    {
        GetComponent<UIButton>().isEnabled = !info.Master.IsMaterial;
    }
}
