/*
 * Answers whether game features are unlocked and how many equipment slots each region has open.
 * Unlock checks look up fixed feature IDs in the Feature list passed to Initialize. Slot counts
 * add a region's default to the number of its expansion stack item held, then cap the sum at the
 * region's limit. One overload reads the global stacked-item inventory and the other reads a
 * supplied list.
 */
using LANRIVEX.Api;
using System.Collections.Generic;
using System.Linq;
using static LANRIVEX.Utils.Equipment;

public class RestrictionFeatureModel
{
    /// <summary>
    /// Null until Initialize runs, and every unlock property returns false until then.
    /// </summary>
    private List<Feature> Features;

    /// <summary>
    /// Covers five regions. A region missing from this or the other two tables makes the slot
    /// methods throw KeyNotFoundException.
    /// </summary>
    public readonly Dictionary<eEQUIPMENT_REGION, int> DefaultOpenEquipmentSlotCount =
        new Dictionary<eEQUIPMENT_REGION, int>
    {
        {eEQUIPMENT_REGION.WEAPON, 1},
        {eEQUIPMENT_REGION.BODY, 1},
        {eEQUIPMENT_REGION.ACCESSORY, 0},
        {eEQUIPMENT_REGION.HEAD, 0},
        {eEQUIPMENT_REGION.ASSIST, 0}
    };

    public readonly Dictionary<eEQUIPMENT_REGION, int> EquipmentSlotAvailableLimit =
        new Dictionary<eEQUIPMENT_REGION, int>
    {
        {eEQUIPMENT_REGION.WEAPON, 3},
        {eEQUIPMENT_REGION.BODY, 1},
        {eEQUIPMENT_REGION.ACCESSORY, 1},
        {eEQUIPMENT_REGION.HEAD, 1},
        {eEQUIPMENT_REGION.ASSIST, 20}
    };

    /// <summary>
    /// The stack item whose held count adds slots for each region.
    /// </summary>
    private static Dictionary<eEQUIPMENT_REGION, uint> EquipmentSlotAvailableStackItemIds =
        new Dictionary<eEQUIPMENT_REGION, uint>
    {
        {eEQUIPMENT_REGION.WEAPON, 16138272},
        {eEQUIPMENT_REGION.BODY, 16138304},
        {eEQUIPMENT_REGION.ACCESSORY, 16138336},
        {eEQUIPMENT_REGION.HEAD, 16138368},
        {eEQUIPMENT_REGION.ASSIST, 16138240}
    };

    /// <summary>
    /// Compared with Feature.Id. A feature counts as unlocked when any entry has the ID.
    /// </summary>
    private readonly int unlockCharacterBasicFeatureId = 11;
    private readonly int unlockGachaFeatureId = 12;
    private readonly int unlockShopFeatureId = 13;
    private readonly int unlockHeaderMenuFeatureId = 14;
    private readonly int unlockMessageFeatureId = 15;
    private readonly int unlockOtherProfileFeatureId = 16;
    private readonly int unlockFellowshipFeatureId = 17;
    private readonly int unlockLobiFeatureId = 18;
    private readonly int unlockLobbyMenuFeatureId = 20;
    private readonly int unlockStageSelectFeatureId = 21;
    private readonly int unlockArenaFeatureId = 23;
    private readonly int unlockBETFeatureId = 24;
    private readonly int unlockCassNavigationId = 27;

    /// <summary>
    /// Each read scans the whole list again.
    /// </summary>
    public bool IsUnlockCharacterBasicFeature { get { return IsUnlockFeature(unlockCharacterBasicFeatureId); } }
    public bool IsUnlockGachaFeature { get { return IsUnlockFeature(unlockGachaFeatureId); } }
    public bool IsUnlockShopFeature { get { return IsUnlockFeature(unlockShopFeatureId); } }
    public bool IsUnlockHeaderMenuFeature { get { return IsUnlockFeature(unlockHeaderMenuFeatureId); } }
    public bool IsUnlockMessageFeature { get { return IsUnlockFeature(unlockMessageFeatureId); } }
    public bool IsUnlockOtherProfileFeature { get { return IsUnlockFeature(unlockOtherProfileFeatureId); } }
    public bool IsUnlockFellowshipFeature { get { return IsUnlockFeature(unlockFellowshipFeatureId); } }
    public bool IsUnlockLobiFeature { get { return IsUnlockFeature(unlockLobiFeatureId); } }
    public bool IsUnlockLobbyMenuFeature { get { return IsUnlockFeature(unlockLobbyMenuFeatureId); } }
    public bool IsUnlockStageSelectFeature { get { return IsUnlockFeature(unlockStageSelectFeatureId); } }
    public bool IsUnlockArenaFeature { get { return IsUnlockFeature(unlockArenaFeatureId); } }
    public bool IsUnlockBETFeature { get { return IsUnlockFeature(unlockBETFeatureId); } }
    public bool IsUnlockCassNavigation { get { return IsUnlockFeature(unlockCassNavigationId); } }

    public void Initialize(List<Feature> features)
    {
        // Keeps the caller's list itself, so later changes to it affect the results.
        Features = features;
    }

    /// <summary>
    /// Open slots = default + held expansion items, capped at the limit. Example: weapon 1 + 5 items
    /// = 6, capped to 3.
    /// </summary>
    public int GetAvailableEquipmentSlotCont(eEQUIPMENT_REGION region)
    {
        var bagItem = G.StackedItemInventory.Inventory.GetStackedItemInfoById(EquipmentSlotAvailableStackItemIds[region]);
        // A missing item adds nothing, leaving just the default.
        var slotCont = DefaultOpenEquipmentSlotCount[region] + (int) (bagItem == null ? 0 : bagItem.Count);
        // For example, assist has default 0; holding 25 items gives 25, which is capped to 20.
        return slotCont <= EquipmentSlotAvailableLimit[region] ? slotCont : EquipmentSlotAvailableLimit[region];
    }

    /// <summary>
    /// Same sum and cap but searches the given list. An empty list yields the default, and a null
    /// list throws.
    /// </summary>
    public int GetAvailableEquipmentSlotCont(eEQUIPMENT_REGION region, List<StackedItem> bagItems)
    {
        var bagItem = bagItems.Find(bag => bag.MasterStackedItemId == EquipmentSlotAvailableStackItemIds[region]);
        var slotCont = DefaultOpenEquipmentSlotCount[region] + (bagItem == null ? 0 : bagItem.Count);
        return slotCont <= EquipmentSlotAvailableLimit[region] ? slotCont : EquipmentSlotAvailableLimit[region];
    }

    private bool IsUnlockFeature(int featureId)
    {
        // Any returns true on the first matching ID.
        return Features != null && Features.Any(feature => feature.Id == featureId);
    }
}
