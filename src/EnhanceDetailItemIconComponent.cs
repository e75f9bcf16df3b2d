/*
 * Item icon whose tap asks the item-enhance task to show base selection, with no payload.
 */
using UnityEngine;

public class EnhanceDetailItemIconComponent : ItemIconComponent
{
    public override void OnItemButton()
    {
        G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.ItemEnhance, ItemEnhanceTask.MessageID_ShowBaseSelect, null);
    }
}
