/*
 * Lets a popup list choose the order of an item grid. Awake maps each localized sort-name string
 * to its numeric order. Initialize fills the popup, hooks its change event and shows the current
 * order's sprite. Each change, and each SortCurrent call, turns the selected string back into a
 * number and installs the matching comparer as the grid's custom sort. The comparers read the item
 * info from each grid child's IItemInfomation component.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LANRIVEX.UITemplate.View;
using UnityEngine;

/// <summary>
/// Item inventory sort button.Override Initialize for sorting.
/// </summary>
public class ItemInventorySortButton : MonoBehaviour
{
    /// <summary>
    /// Sort detail types.
    /// </summary>
    public enum eItemSortOrderType
    {
        /// <summary>
        /// Each value is both the offset added to the base string id in Awake and the two-digit
        /// suffix of the txt_sort sprite name, so the values must stay 0 to 12 and in step with
        /// those tables.
        /// </summary>
        WeaponPriority = 0,

        ArmorPriority = 1,

        AccessoryPriority = 2,

        AttackPriority = 3,

        DefensePriority = 4,

        AccuracyPriority = 5,

        EvasionPriority = 6,

        CriticalPriority = 7,

        TechniquePriority = 8,

        TechniqueAccuracyPriority = 9,

        NewItemPriority = 10,

        RarityPriority = 11,

        ItemLevelPriority = 12,
    }

    /// <summary>
    /// Current sort type sprite
    /// </summary>
    [SerializeField] private UISprite SortOrderNameSprite;

    /// <summary>
    /// Current sort type list
    /// </summary>
    [SerializeField] private UIPopupList currentSortOrderPopupList;

    /// <summary>
    /// Set only by Initialize, and SortList writes to it, so no sort may run before Initialize.
    /// </summary>
    private UIGrid uiGrid;

    /// <summary>
    /// Names of the sort order.
    /// </summary>
    private Dictionary<string, byte> SortOrderNames = new Dictionary<string, byte>();

    /// <summary>
    /// Names of the sort types.
    /// </summary>
    private Dictionary<ItemInventorySortButton.eItemSortOrderType, string> SortTypeNames = new Dictionary<ItemInventorySortButton.eItemSortOrderType, string>();

    /// <summary>
    /// 99 matches no order id, so the first SortList call always switches the grid to custom
    /// sorting.
    /// </summary>
    private byte currentSortOrder = 99;

    /// <summary>
    /// Awake this instance.Assigned sort names to dictionary.
    /// </summary>
    private void Awake()
    {
        // Ids 85537 to 85549 hold the 13 sort names, and inverting them lets a chosen popup string
        // become its order number. For i = 3 the key is the string at 85540 and the value is 3,
        // which is AttackPriority. If two ids share a string, the later index wins.
        for (byte i = 0; i < 13; i++)
        {
            SortOrderNames[G.stringsParamHolder.Param<string>(85537u + i)] = i;
        }

        // Maps the other way, from order to display string, over the same ids.
        // TechniqueAccuracyPriority (85546) has no entry, so looking it up throws
        // KeyNotFoundException.
        SortTypeNames = new Dictionary<eItemSortOrderType, string>
        {
            { ItemInventorySortButton.eItemSortOrderType.WeaponPriority, G.stringsParamHolder.Param<string>(85537) },
            { ItemInventorySortButton.eItemSortOrderType.ArmorPriority, G.stringsParamHolder.Param<string>(85538) },
            { ItemInventorySortButton.eItemSortOrderType.AccessoryPriority, G.stringsParamHolder.Param<string>(85539) },
            { ItemInventorySortButton.eItemSortOrderType.AttackPriority, G.stringsParamHolder.Param<string>(85540) },
            { ItemInventorySortButton.eItemSortOrderType.DefensePriority, G.stringsParamHolder.Param<string>(85541) },
            { ItemInventorySortButton.eItemSortOrderType.AccuracyPriority, G.stringsParamHolder.Param<string>(85542) },
            { ItemInventorySortButton.eItemSortOrderType.EvasionPriority, G.stringsParamHolder.Param<string>(85543) },
            { ItemInventorySortButton.eItemSortOrderType.CriticalPriority, G.stringsParamHolder.Param<string>(85544) },
            { ItemInventorySortButton.eItemSortOrderType.TechniquePriority, G.stringsParamHolder.Param<string>(85545) },
            { ItemInventorySortButton.eItemSortOrderType.NewItemPriority, G.stringsParamHolder.Param<string>(85547) },
            { ItemInventorySortButton.eItemSortOrderType.RarityPriority, G.stringsParamHolder.Param<string>(85548) },
            { ItemInventorySortButton.eItemSortOrderType.ItemLevelPriority, G.stringsParamHolder.Param<string>(85549) }
        };
    }

    /// <summary>
    /// Initialize the specified sortButton and grid.
    /// </summary>
    /// <param name="sortButton">Sort button.</param>
    /// <param name="grid">Item inventory grid.</param>
    public void Initialize(UISortPopupButtonComponent sortButton, UIGrid grid)
    {
        // The popup list and sprite come from the sort button's component data, and the grid comes
        // from the caller.
        Initialize(sortButton.componentData.currentSortOrderPopupList, grid, sortButton.componentData.SortOrderNameSprite);
    }

    /// <summary>
    /// Setup sorting parametar. params must be in parent object.
    /// Use setup sorting param from edit-component-unityinspector.
    /// </summary>
    /// <param name="sortOrderList">Sort order list.</param>
    /// <param name="grid">Grid.</param>
    /// <param name="sortNameSprite">Sort name sprite.</param>
    public void Initialize(UIPopupList sortOrderList, UIGrid grid, UISprite sortNameSprite)
    {
        // A null list falls back to a UIPopupList on this object. Only a list found one way or the
        // other gets the default items. The code below uses currentSortOrderPopupList either way,
        // so with neither found the inspector-assigned list is used.
        if (sortOrderList == null)
        {
            sortOrderList = this.GetComponent<UIPopupList>();
        }

        if (sortOrderList != null)
        {
            currentSortOrderPopupList = sortOrderList;
            SetupDefaultItemPopupListItems();
        }

        // Every change of the popup value runs PopupListOnChange, which re-sorts the grid.
        EventDelegate.Add(currentSortOrderPopupList.onChange, PopupListOnChange);

        if (sortNameSprite != null)
        {
            SortOrderNameSprite = sortNameSprite;
        }

        // With no sprite from the caller or the inspector, the sprite is looked up as Spr_sort_00
        // under the list's Symbol child.
        if (SortOrderNameSprite == null)
        {
            GameObject symbol = currentSortOrderPopupList.gameObject.FindChild("Symbol");

            this.SortOrderNameSprite = symbol.FindChild("Spr_sort_00").GetComponent<UISprite>();
        }

        this.uiGrid = grid;

        // Popup strings pass through DeleteInvisibleCharacter so they match the keys built in
        // Awake. An unknown value leaves the sprite unchanged instead of throwing. Index 4 gives
        // txt_sort_04.
        if (SortOrderNames.ContainsKey(currentSortOrderPopupList.value.DeleteInvisibleCharacter()))
        {
            var index = SortOrderNames[currentSortOrderPopupList.value.DeleteInvisibleCharacter()];
            SortOrderNameSprite.spriteName = String.Format("txt_sort_{0:D2}", (int)index);
        }

        // A UIButton is added when the popup lacks one, so the push sound has a button to attach
        // to.
        var button = currentSortOrderPopupList.GetComponent<UIButton>();
        if (button == null)
        {
            button = currentSortOrderPopupList.gameObject.AddComponent<UIButton>();
        }
        SoundTriggerComponent.AddSoundComponent(button, SoundTriggerComponent.eSoundType.SE_PUSH);
    }

    public void SortCurrent()
    {
        // Unlike Initialize, this indexes without ContainsKey, so a popup value missing from
        // SortOrderNames throws KeyNotFoundException.
        byte value = SortOrderNames[currentSortOrderPopupList.value.DeleteInvisibleCharacter()];
        SortList(value);
    }

    /// <summary>
    /// Events of the pup list change.
    /// Sorts the grid by the selected order.
    /// </summary>
    public void PopupListOnChange()
    {
        // UIPopupList.current is the list that raised the change.
        string value = UIPopupList.current.value.DeleteInvisibleCharacter();
        byte index = SortOrderNames[value];

        TriLogger.Log("New value is " + value + ", "+ index);

        // A value change while the list is closed plays no sound.
        if (UIPopupList.isOpen)
        {
            SoundTriggerComponent.PlaySound(SoundTriggerComponent.eSoundType.SE_PUSH, eSOUNDPRIORITY.SYSTEM_SE);
        }

        SortList(index);
    }

    /// <summary>
    /// Sets up popup list items.
    /// </summary>
    private void SetupDefaultItemPopupListItems()
    {
        // The popup order differs from the enum order: rarity comes fourth and
        // TechniqueAccuracyPriority is left out. Only display strings are added, and the number is
        // recovered through SortOrderNames, so the display order does not decide which comparer
        // runs.
        var itemList = new List<ItemInventorySortButton.eItemSortOrderType>()
        {
            ItemInventorySortButton.eItemSortOrderType.WeaponPriority,
            ItemInventorySortButton.eItemSortOrderType.ArmorPriority,
            ItemInventorySortButton.eItemSortOrderType.AccessoryPriority,
            ItemInventorySortButton.eItemSortOrderType.RarityPriority,
            ItemInventorySortButton.eItemSortOrderType.AttackPriority,
            ItemInventorySortButton.eItemSortOrderType.DefensePriority,
            ItemInventorySortButton.eItemSortOrderType.AccuracyPriority,
            ItemInventorySortButton.eItemSortOrderType.EvasionPriority,
            ItemInventorySortButton.eItemSortOrderType.CriticalPriority,
            ItemInventorySortButton.eItemSortOrderType.TechniquePriority,
            ItemInventorySortButton.eItemSortOrderType.NewItemPriority,
            ItemInventorySortButton.eItemSortOrderType.ItemLevelPriority,
        };

        SetupItemPopupListItems(itemList.Select(item => SortTypeNames[item]).ToList());
    }

    /// <summary>
    /// Lets callers show a subset or a reordering of sort orders. Every entry must have a
    /// SortTypeNames entry.
    /// </summary>
    public void SetupItemPopupListItems(List<ItemInventorySortButton.eItemSortOrderType> itemList)
    {
        SetupItemPopupListItems(itemList.Select(item => SortTypeNames[item]).ToList());
    }

    /// <summary>
    /// Sets up popup list items.
    /// </summary>
    /// <param name="itemList">Item list.</param>
    private void SetupItemPopupListItems(List<string> itemList)
    {
        // Clearing before adding leaves the list with exactly the given strings, in the given
        // order.
        this.currentSortOrderPopupList.Clear();
        itemList.ForEach((item) =>
        {
            this.currentSortOrderPopupList.AddItem(item);
        }
        );
    }

    private void SortList(byte id)
    {
        // The sprite name is the id in two digits, so 12 gives txt_sort_12. An id that matches no
        // branch keeps the previous comparer.
        this.SortOrderNameSprite.spriteName = String.Format("txt_sort_{0:D2}", (int)id);
        if (id == (byte)ItemInventorySortButton.eItemSortOrderType.WeaponPriority)
        {
            this.uiGrid.onCustomSort = this.SortByWeapon;
        }
        else if (id == (byte)ItemInventorySortButton.eItemSortOrderType.ArmorPriority)
        {
            this.uiGrid.onCustomSort = this.SortByArmor;
        }
        else if (id == (byte)ItemInventorySortButton.eItemSortOrderType.AccessoryPriority)
        {
            this.uiGrid.onCustomSort = this.SortByAccessory;
        }
        else if (id == (byte)ItemInventorySortButton.eItemSortOrderType.AttackPriority)
        {
            this.uiGrid.onCustomSort = this.SortByAttack;
        }
        else if (id == (byte)ItemInventorySortButton.eItemSortOrderType.DefensePriority)
        {
            this.uiGrid.onCustomSort = this.SortByDeffence;
        }
        else if (id == (byte)ItemInventorySortButton.eItemSortOrderType.AccuracyPriority)
        {
            this.uiGrid.onCustomSort = this.SortByAccuracy;
        }
        else if (id == (byte)ItemInventorySortButton.eItemSortOrderType.EvasionPriority)
        {
            this.uiGrid.onCustomSort = this.SortByEvasion;
        }
        else if (id == (byte)ItemInventorySortButton.eItemSortOrderType.CriticalPriority)
        {
            this.uiGrid.onCustomSort = this.SortByCritical;
        }
        else if (id == (byte)ItemInventorySortButton.eItemSortOrderType.TechniquePriority)
        {
            this.uiGrid.onCustomSort = this.SortByTechnique;
        }
        else if (id == (byte)ItemInventorySortButton.eItemSortOrderType.TechniqueAccuracyPriority)
        {
            this.uiGrid.onCustomSort = this.SortByTechniqueAccuracy;
        }
        else if (id == (byte)ItemInventorySortButton.eItemSortOrderType.RarityPriority)
        {
            this.uiGrid.onCustomSort = this.SortByRarity;
        }
        else if (id == (byte)ItemInventorySortButton.eItemSortOrderType.ItemLevelPriority)
        {
            this.uiGrid.onCustomSort = this.SortByLevel;
        }
        else if (id == (byte)ItemInventorySortButton.eItemSortOrderType.NewItemPriority)
        {
            this.uiGrid.onCustomSort = this.SortByCreateAt;
        }

        // The sorting mode and the enabled flag change only when the order changes. Re-selecting
        // the same order only reassigns the comparer.
        if (currentSortOrder != id)
        {
            this.uiGrid.sorting = UIGrid.Sorting.Custom;
            this.uiGrid.enabled = true;
        }

        currentSortOrder = id;
    }

    /// <summary>
    /// Children without IItemInfomation or without item info compare as equal. Items in the same
    /// main category are ordered by subCategory. Otherwise the item in sortCategory comes first,
    /// and any other pair is ordered by ascending main category. Remaining ties fall back to
    /// ascending Id. With sortCategory 2, a category-2 item gives -1 against a category-1 item,
    /// while categories 1 and 3 order 1 before 3.
    /// </summary>
    public int SortByMainCategory(byte sortCategory, Transform a, Transform b)
    {
        int compareValue = 0;
        IItemInfomation comp1 = a.GetComponent<IItemInfomation>();
        IItemInfomation comp2 = b.GetComponent<IItemInfomation>();

        if (comp1 == null || comp2 == null || comp1.currentItemInfo == null || comp2.currentItemInfo == null)
        {
            return 0;
        }

        LANRIVEX.Tables.Item item1 = comp1.currentItemInfo.Master;
        LANRIVEX.Tables.Item item2 = comp2.currentItemInfo.Master;

        if (item1.GetMainCategory() == item2.GetMainCategory())
        {
            compareValue = item1.subCategory.CompareTo(item2.subCategory);
        }
        else
        {
            compareValue = item1.GetMainCategory() == sortCategory
                                ? -1
                                : item2.GetMainCategory() == sortCategory ? 1 : item1.GetMainCategory().CompareTo(item2.GetMainCategory());
        }

        if (compareValue == 0)
        {
            compareValue = comp1.currentItemInfo.Id.CompareTo(comp2.currentItemInfo.Id);
        }

        return compareValue;
    }

    /// <summary>
    /// The chosen field decides first, then IsEquiped, then rarity, then CreateAt with the extra
    /// false argument. Unlike SortByMainCategory, this does not screen out a null currentItemInfo.
    /// </summary>
    public int SortByParams(ItemInfoCompareTo.eOrder type, Transform a, Transform b)
    {
        IItemInfomation comp1 = a.GetComponent<IItemInfomation>();
        IItemInfomation comp2 = b.GetComponent<IItemInfomation>();

        if (comp1 == null || comp2 == null)
        {
            return 0;
        }

        ItemInfo item1 = comp1.currentItemInfo;
        ItemInfo item2 = comp2.currentItemInfo;

        int compareValue = ItemInfoCompareTo.CompareTo(item1, item2, type);

        if (compareValue == 0)
        {
            // bool.CompareTo puts false before true, so on a tie an unequipped item comes first.
            compareValue = item1.IsEquiped().CompareTo(item2.IsEquiped());
        }

        if (compareValue == 0)
        {
            compareValue = ItemInfoCompareTo.CompareTo(item1, item2, ItemInfoCompareTo.eOrder.Rarity);
        }

        if (compareValue == 0)
        {
            compareValue = ItemInfoCompareTo.CompareTo(item1, item2, ItemInfoCompareTo.eOrder.CreateAt, false);
        }

        return compareValue;
    }

    public int SortByWeapon(Transform a, Transform b)
    {
        // The weapon, armor and accessory orders differ only in which main category value is
        // pulled to the front.
        return SortByMainCategory(1, a, b);
    }

    public int SortByArmor(Transform a, Transform b)
    {
        return SortByMainCategory(2, a, b);
    }

    public int SortByAccessory(Transform a, Transform b)
    {
        return SortByMainCategory(3, a, b);
    }

    public int SortByAttack(Transform a, Transform b)
    {
        return SortByParams(ItemInfoCompareTo.eOrder.Attack, a, b);
    }

    public int SortByDeffence(Transform a, Transform b)
    {
        return SortByParams(ItemInfoCompareTo.eOrder.Defense, a, b);
    }

    public int SortByAccuracy(Transform a, Transform b)
    {
        return SortByParams(ItemInfoCompareTo.eOrder.Accuracy, a, b);
    }

    public int SortByEvasion(Transform a, Transform b)
    {
        return SortByParams(ItemInfoCompareTo.eOrder.Evasion, a, b);
    }

    public int SortByCritical(Transform a, Transform b)
    {
        return SortByParams(ItemInfoCompareTo.eOrder.Critical, a, b);
    }

    public int SortByTechnique(Transform a, Transform b)
    {
        return SortByParams(ItemInfoCompareTo.eOrder.Technique, a, b);
    }

    public int SortByTechniqueAccuracy(Transform a, Transform b)
    {
        return SortByParams(ItemInfoCompareTo.eOrder.Accuracy, a, b);
    }

    public int SortByCreateAt(Transform a, Transform b)
    {
        // Creation time is the primary key here and also the last tie-breaker inside SortByParams.
        return SortByParams(ItemInfoCompareTo.eOrder.CreateAt, a, b);
    }

    public int SortByLevel(Transform a, Transform b)
    {
        return SortByParams(ItemInfoCompareTo.eOrder.Level, a, b);
    }

    public int SortByRarity(Transform a, Transform b)
    {
        return SortByParams(ItemInfoCompareTo.eOrder.Rarity, a, b);
    }
}
