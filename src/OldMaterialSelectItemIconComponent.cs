/// <summary>
/// Material-selection icon where a tap posts the item id to the ItemEnhance task. Setting IsEnabled
/// to false always applies, but setting it to true is recomputed, so equipped or locked items stay
/// disabled.
/// </summary>
public class OldMaterialSelectItemIconComponent : ItemIconComponent
{
    public override void OnItemButton()
    {
        G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.ItemEnhance, 10031, currentItemInfo.Id);
    }

    protected override void SetEnableButton(ItemInfo info)
    {
        IsEnabled = !info.IsEquiped();
    }

    public override bool IsEnabled
    {
        get
        {
            return base.IsEnabled;
        }
        set
        {
            if (value)
                base.IsEnabled = !(currentItemInfo.IsEquiped() || currentItemInfo.IsLocked());
            else
                base.IsEnabled = value;
        }
    }
}
