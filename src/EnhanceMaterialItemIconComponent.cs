/// <summary>
/// Material-slot item icon that is disabled when its item is equipped, and after each Initialize
/// also when locked.
/// </summary>
public class EnhanceMaterialItemIconComponent : ItemIconComponent
{
	protected override void SetEnableButton(ItemInfo info)
	{
		base.IsEnabled = !info.IsEquiped();
	}

	public override void Initialize(ItemInfo info)
	{
		base.Initialize(info);
		ResetIsEnabled();
	}

	public void ResetIsEnabled()
	{
		base.IsEnabled = !currentItemInfo.IsEquiped() && !currentItemInfo.IsLocked();
	}
}
