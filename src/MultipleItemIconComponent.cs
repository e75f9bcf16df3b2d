/*
 * Holds up to three icon children on one object (equipment, stacked or etc, and jewel) and shows
 * whichever one matches the item given to Setup. Each icon is created on first use with a
 * UIDragScrollView, so drags on it scroll the parent view. On later calls the existing icon is
 * just reactivated. Setup never hides the other kinds of icon, while Clear deactivates all three
 * without destroying them. SetupPackage reuses the etc icon.
 */
using System;
using UnityEngine;

public class MultipleItemIconComponent : MonoBehaviour
{
    ItemIconComponent equipmentItemIcon;
    EtcItemIconComponent etcItemIcon;
    JewelIconComponent jewelItemIcon;
    
    public void Setup(ItemInfo item)
    {
        if (equipmentItemIcon == null)
        {
            var iconAsset = UnityEngine.Object.Instantiate(ItemIconComponent.ItemIconPrefab);
            // SetParentAndReset places the new icon under this transform.
            iconAsset.transform.SetParentAndReset(transform);
            
            equipmentItemIcon = iconAsset.AddComponent<ItemIconComponent>();
            iconAsset.AddComponent<UIDragScrollView>();
        }
        else
        {
            equipmentItemIcon.gameObject.SetActive(true);
        }

        equipmentItemIcon.Initialize(item);
    }

    public void Setup(StackedItemInfo item)
    {
        if (etcItemIcon == null)
        {
            etcItemIcon = EtcItemIconComponent.MakeIcon(transform);
            etcItemIcon.gameObject.AddComponent<UIDragScrollView>();
        }
        else
        {
            etcItemIcon.gameObject.SetActive(true);
        }

        var data = EtcItemData.Get(item.MasterStackedItemId);
        // A count of 0 uses the overload without a count; a count of 5, for example, is passed
        // through as 5.
        if (item.Count != 0)
            etcItemIcon.Setup(data, (int)item.Count);
        else
            etcItemIcon.Setup(data);
    }

    public void Setup(JewelInfo item)
    {
        if (jewelItemIcon == null)
        {
            // The jewel icon is built from this component's own GameObject, whereas the other icon
            // kinds are built from its transform.
            jewelItemIcon = JewelIconComponent.InstantiateComponent(gameObject, true);
            jewelItemIcon.gameObject.AddComponent<UIDragScrollView>();
        }
        else
        {
            jewelItemIcon.gameObject.SetActive(true);
        }

        jewelItemIcon.Initialize(item);
    }

    public void SetupPackage (string packageIconName, byte rarity)
    {
        if (etcItemIcon == null)
        {
            etcItemIcon = EtcItemIconComponent.MakeIcon(transform);
            etcItemIcon.gameObject.AddComponent<UIDragScrollView>();
        }
        else
        {
            etcItemIcon.gameObject.SetActive(true);
        }

        etcItemIcon.SetupPackage(packageIconName, rarity);
    }

    public void LockLongTap(bool isActive)
    {
        // GetComponentsInChildren without includeInactive skips inactive objects, so only the
        // long-tap components on currently shown icons are toggled.
        var buttons = transform.GetComponentsInChildren<UIButtonLongTapComponent>();
        foreach (var button in buttons)
        {
            button.enabled = isActive;
        }
    }

    public void Clear()
    {
        if (equipmentItemIcon != null)
        {
            equipmentItemIcon.gameObject.SetActive(false);
        }

        if (etcItemIcon != null)
        {
            etcItemIcon.gameObject.SetActive(false);
        }

        if (jewelItemIcon != null)
        {
            jewelItemIcon.gameObject.SetActive(false);
        }
    }
}
