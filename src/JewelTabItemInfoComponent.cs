/*
 * Pairs one equipment item icon with its jewel-socket view. SetItemInfo refreshes both from the
 * same item, and jewel taps on a real item open the socket detail view.
 */
using UnityEngine;

public class JewelTabItemInfoComponent : MonoBehaviour {

    public EquipItemIconComponent ItemIcon;
    public SmallJewelSocketViewComponent JewelSocketView;

	/// <summary>
	/// The slot is read live from the item icon, so Initialize must run before this is used.
	/// </summary>
	public LANRIVEX.Utils.Equipment.RegionSlot RegionSlot { get { return ItemIcon.RegionSlot; } }
	
	public void Initialize(EquipItemIconComponent icon, SmallJewelSocketViewComponent socket, bool isLock)
	{
		ItemIcon = icon;
		JewelSocketView = socket;
	}
	
	public void SetItemInfo( ItemInfo iteminfo, bool isLock )
	{
		ItemIcon.Initialize( iteminfo, isLock );
        JewelSocketView.UpdateSocketView(iteminfo ,OnJewelButton);
	}
	
	public void OnJewelButton( ItemInfo item )
	{
		// Null items and items with Id 0 are ignored.
		if ( item != null && item.Id != 0 )
		{
            LANRIVEX.Task.CommonUITask.OpenItemSocketDetail(item);
		}
	}
}
