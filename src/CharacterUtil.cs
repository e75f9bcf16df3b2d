/*
 * Chooses and applies equipment for the characters held in G.charactersEquipmentInfo. A per-class
 * table lists the category bytes allowed in each slot, and inventory items are matched by the
 * first byte NyIDParser gets from their master item ID. Recommendation methods rank matching items
 * by TotalBattlePower with jewel effects and keep as many as G.RestrictionFeature allows per
 * region. The Api methods edit a Clone, send it, and only on server success write it back into
 * G.charactersEquipmentInfo and force a notify through G.rpCharactersEquipmentInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LANRIVEX;
using LANRIVEX.Tables;
using LANRIVEX.Api;
using LANRIVEX.Utils;
using Equipment = LANRIVEX.Utils.Equipment;

public static class CharacterUtil
{
    /// <summary>
    /// Category byte lists for one class's weapon, body, head and accessory slots, matched against
    /// the first byte parsed from a master item ID.
    /// </summary>
    public class EquipItemIds
    {
        public List<byte> weapon;
        public List<byte> body;
        public List<byte> head;
        public List<byte> accessory;

        public EquipItemIds(byte[] weapon, byte[] body, byte[] head, byte[] accessory)
        {
            this.weapon = weapon.ToList();
            this.body = body.ToList();
            this.head = head.ToList();
            this.accessory = accessory.ToList();
        }

        /// <summary>
        /// All three weapon slots share one list. SUB1 gets a new empty list, so no item matches
        /// it. The other cases return the stored list itself, so callers must not modify it.
        /// </summary>
        public List<byte> GetEquipmentTypeIds(CharacterInfoForEquipment.eEQUIPMENT eEquipmentType)
        {
            switch (eEquipmentType)
            {
                case CharacterInfoForEquipment.eEQUIPMENT.WEAPON1:
                case CharacterInfoForEquipment.eEQUIPMENT.WEAPON2:
                case CharacterInfoForEquipment.eEQUIPMENT.WEAPON3:
                    return this.weapon;
                case CharacterInfoForEquipment.eEQUIPMENT.BODY:
                    return this.body;
                case CharacterInfoForEquipment.eEQUIPMENT.HEAD:
                    return this.head;
                case CharacterInfoForEquipment.eEQUIPMENT.ACCESSORY:
                    return this.accessory;
                default:
                    return new List<byte>();
            }
        }

        public List<byte> GetEquipmentTypeIdsByRegion(Equipment.eEQUIPMENT_REGION region)
        {
            switch (region)
            {
                case Equipment.eEQUIPMENT_REGION.WEAPON:
                    return this.weapon;
                case Equipment.eEQUIPMENT_REGION.BODY:
                    return this.body;
                case Equipment.eEQUIPMENT_REGION.HEAD:
                    return this.head;
                case Equipment.eEQUIPMENT_REGION.ACCESSORY:
                    return this.accessory;
                // ASSIST accepts any of the class's categories: a new list of accessory, head,
                // body and then weapon codes, e.g. for KNIGHT 18, 12, 13, 0, 1, 2, 3.
                case Equipment.eEQUIPMENT_REGION.ASSIST:
                    var ret = new List<byte>();
                    ret.AddRange(this.accessory);
                    ret.AddRange(this.head);
                    ret.AddRange(this.body);
                    ret.AddRange(this.weapon);
                    return ret;
                default:
                    return new List<byte>();
            }
        }
    }
    /// <summary>
    /// Only KNIGHT, HEALER and HUNTER have entries; looking up any other class through the indexer
    /// throws KeyNotFoundException.
    /// </summary>
    readonly static Dictionary<eCLASS, EquipItemIds> equipItemIds = new Dictionary<eCLASS, EquipItemIds>() {
        { 
            eCLASS.KNIGHT , 
            new EquipItemIds( 
                weapon: new byte[] { 0, 1, 2, 3 },
                body: new byte[] { 13 },
                head: new byte[] { 12 },
                accessory: new byte[] { 18 }
            )
        },
        { 
            eCLASS.HEALER,
            new EquipItemIds(
                weapon: new byte[] { 4, 5, 6, 7 },
                body: new byte[] { 15 },
                head: new byte[] { 14 },
                accessory: new byte[] { 19 }
            )
        },
        {
            eCLASS.HUNTER,
            new EquipItemIds(
                weapon: new byte[] { 8, 9, 10, 11 },
                body: new byte[] { 17 },
                head: new byte[] { 16 },
                accessory: new byte[] { 20 }
            )
        }
    };


    public readonly static List<Equipment.RegionSlot> EquipmentMustRegionSlot = new List<Equipment.RegionSlot>() {
        new Equipment.RegionSlot(Equipment.eEQUIPMENT_REGION.WEAPON, 1),
        new Equipment.RegionSlot(Equipment.eEQUIPMENT_REGION.BODY, 1)
    };

    /// <summary>
    /// WEAPON maps to WEAPON1 only; ASSIST and any unlisted region fall to SUB1.
    /// </summary>
    public static CharacterInfoForEquipment.eEQUIPMENT RegionToEquipmentType(LANRIVEX.Utils.Equipment.eEQUIPMENT_REGION region)
    {
        switch (region)
        {
            case Equipment.eEQUIPMENT_REGION.WEAPON:
                return CharacterInfoForEquipment.eEQUIPMENT.WEAPON1;
            case Equipment.eEQUIPMENT_REGION.HEAD:
                return CharacterInfoForEquipment.eEQUIPMENT.HEAD;
            case Equipment.eEQUIPMENT_REGION.BODY:
                return CharacterInfoForEquipment.eEQUIPMENT.BODY;
            case Equipment.eEQUIPMENT_REGION.ACCESSORY:
                return CharacterInfoForEquipment.eEQUIPMENT.ACCESSORY;
            case Equipment.eEQUIPMENT_REGION.ASSIST:
            default:
                return CharacterInfoForEquipment.eEQUIPMENT.SUB1;
        }
    }

    /// <summary>
    /// Lists inventory items whose category fits the given slot for the class, leaving out the item
    /// currently in that slot. Items equipped in other slots are not excluded here. The class must
    /// have an entry in G.charactersEquipmentInfo.
    /// </summary>
    public static List<ItemInfo> GetEquipItems(CharacterInfoForEquipment.eEQUIPMENT eEquipmentType, eCLASS classcode)
    {
        List<ItemInfo> retlist = new List<ItemInfo>();

        //武器そうびのカテゴリを調べてそう
        List<byte> eitems = equipItemIds[classcode].GetEquipmentTypeIds(eEquipmentType);

        CharacterInfoForEquipment equip = G.charactersEquipmentInfo.FirstOrDefault(info => info.ClassCode == (byte)classcode);
        // Indexed by the eEQUIPMENT value below, e.g. HEAD (3) reads the fourth entry, so ItemIds
        // must hold at least that many entries.
        ulong[] currentEquipments = equip.Equipment.ItemIds.ToArray();


        //保持装備ループ
        foreach (var item in G.ItemInventory.Inventory)
        {
            //装備中
            if (currentEquipments[(int)eEquipmentType] == item.Id)
            {
                TriLogger.Log("now equipment:" + item.Id + "," + item.MasterItemId);
            }
            else
            {
                // Only the first parsed byte, the category, is compared with the slot's list.
                var bytes = NyIDParser.PcNpcBytesFromID(item.MasterItemId);
                if (eitems.Exists(tmp => tmp == bytes[0]))
                {
                    retlist.Add(item);
                }
            }
        }

        return retlist;
    }

    /// <summary>
    /// Unlike the slot overload, this drops every item equipped anywhere on the class's character
    /// before filtering by region.
    /// </summary>
    public static List<ItemInfo> GetEquipItems(LANRIVEX.Utils.Equipment.eEQUIPMENT_REGION region, eCLASS classcode)
    {
        var equipment = G.charactersEquipmentInfo.FirstOrDefault(equip => equip.ClassCode == (byte)classcode);
        var items = G.ItemInventory.Inventory.Where(item => !equipment.Equipment.IsEquipedItem(item.Id)).ToList();
        return GetFilterdItems(region, classcode, items);
    }

    public static List<ItemInfo> GetFilterdItems(LANRIVEX.Utils.Equipment.eEQUIPMENT_REGION region, eCLASS classcode, List<ItemInfo> items)
    {
        var ids = equipItemIds[classcode].GetEquipmentTypeIdsByRegion(region);
        // Parses each item's master ID and keeps the item when its first byte is in the region's
        // list; the input order is kept.
        return items.Where(item => ids.Exists(tmp => tmp == NyIDParser.PcNpcBytesFromID(item.MasterItemId)[0])).ToList();
    }

    /// <summary>
    /// Builds a proposed loadout without sending it. The class's current info is cloned, its
    /// ItemIds emptied, and weapon, head, body and accessory are filled from class items for which
    /// IsSubEquiped is false. Main-equipped items stay candidates, and ASSIST is left unfilled.
    /// </summary>
    public static CharacterInfoForEquipment GetRecommendEquipment(eCLASS classcode)
    {
        var poches = G.ItemInventory.Inventory
            .Where(item => !item.IsSubEquiped());

        var equipInfo = G.charactersEquipmentInfo.FirstOrDefault(item => item.ClassCode == (byte)classcode).Clone();
        equipInfo.Equipment.ItemIds.Clear();

        // クラスに合った武器防具のみを抽出
        var classItems = poches.Where(item => item.Master.GetClassCode() == classcode).ToList();

        Action<LANRIVEX.Utils.Equipment.eEQUIPMENT_REGION> execAutoEquipByRegion = (LANRIVEX.Utils.Equipment.eEQUIPMENT_REGION region) => {
            var result = GetRecommendEquippmentByRegion(classcode, region, classItems);
            // Slots are numbered from 1: with two weapon slots available and candidates of battle
            // power 900, 700 and 500, slot 1 gets the 900 item and slot 2 the 700 one.
            for (int i = 0; i < G.RestrictionFeature.GetAvailableEquipmentSlotCont(region) && i < result.Count; ++i) {
                equipInfo.Equipment.Equip(new LANRIVEX.Utils.Equipment.RegionSlot(region, (byte) (i + 1)), result[i].Id);
            }
        };

        execAutoEquipByRegion(Equipment.eEQUIPMENT_REGION.WEAPON);
        execAutoEquipByRegion(Equipment.eEQUIPMENT_REGION.HEAD);
        execAutoEquipByRegion(Equipment.eEQUIPMENT_REGION.BODY);
        execAutoEquipByRegion(Equipment.eEQUIPMENT_REGION.ACCESSORY);

        return equipInfo;
    }

    public static List<ItemInfo> GetRecommendEquippmentByRegion(eCLASS classcode, Equipment.eEQUIPMENT_REGION region, List<ItemInfo> classItems)
    {
        var resultList = GetFilterdItems(region, classcode, classItems);
        // Highest TotalBattlePower with jewel effects comes first, so the cap below keeps the
        // strongest items.
        resultList = resultList.OrderByDescending(item => item.CurrentLevelStatusWithJewelEffect().TotalBattlePower).ToList();

        // スロット数制限をかける
        var filterdList = new List<ItemInfo>();
        // Caps the list at the region's available slot count; fewer candidates simply give a
        // shorter list.
        int count = G.RestrictionFeature.GetAvailableEquipmentSlotCont(region);
        for (int i = 0; i < count && i < resultList.Count; ++i)
        {
            filterdList.Add(resultList[i]);
        }

        return filterdList;
    }

    /// <summary>
    /// Moves afterItemId into regionSlot on a clone and sends the whole equipment; an id of 0
    /// instead removes that slot's entry.
    /// </summary>
    public static void ApiChangeEquipment(eCLASS classcode/*キャラクター指定*/, Equipment.RegionSlot regionSlot, ulong afterItemId, Action callback = null)
    {
        var equipmentInfo = G.charactersEquipmentInfo.FirstOrDefault(equip => equip.ClassCode == (byte)classcode);
        var equipment = equipmentInfo.Clone();

        if (afterItemId != 0)
        {
            // If the item already sits elsewhere, its old position receives whatever regionSlot
            // currently holds, making a swap. Item A at index 3 (HEAD) going into a weapon slot
            // holding B leaves B at HEAD and A in the weapon slot.
            int itemIndex = equipmentInfo.Equipment.ItemIds.IndexOf(afterItemId);
            if (itemIndex != -1)
            {
                equipment.Equipment.Equip((CharacterInfoForEquipment.eEQUIPMENT)(byte)itemIndex, equipmentInfo.Equipment.Get(regionSlot));
            }
            equipment.Equipment.Equip(regionSlot, afterItemId);
        }
        else
        {
            // 何か変更していたらその配列は消してあげる
            equipment.Equipment.Items[regionSlot.Region].Remove(regionSlot.Slot);
        }

        ApiChangeEquipment((int)equipmentInfo.Id, equipment.Equipment, callback);
    }

    /// <summary>
    /// Empties every assist slot and sends the change. When the character has no ASSIST region, or
    /// it is already empty, it returns without a request and without calling callback.
    /// </summary>
    public static void ApiRemoveSubEquipmentAll(eCLASS classcode, Action callback = null)
    {
        var equipmentInfo = G.charactersEquipmentInfo.FirstOrDefault(equip => equip.ClassCode == (byte)classcode);
        var equipment = equipmentInfo.Clone();

        // 補助スロットのみ開放
        if (equipment.Equipment.Items.ContainsKey(Equipment.eEQUIPMENT_REGION.ASSIST))
        {
            if (equipment.Equipment.Items[Equipment.eEQUIPMENT_REGION.ASSIST].Count == 0)
            {
                return;
            }
            equipment.Equipment.Items[Equipment.eEQUIPMENT_REGION.ASSIST].Clear();
        }
        else
        {
            return;
        }

        ApiChangeEquipment((int)equipmentInfo.Id, equipment.Equipment, callback);
    }

    /// <summary>
    /// Refills the assist slots from scratch. ASSIST is cleared or created, then the class's items
    /// that are not main-equipped go in by descending battle power. With three assist slots and
    /// five candidates, the top three fill slots 1 to 3, and items previously in assist slots are
    /// candidates again.
    /// </summary>
    public static void ApiAutoSubEquipmentAll(eCLASS classcode, Action callback = null)
    {
        var equipmentInfo = G.charactersEquipmentInfo.FirstOrDefault(equip => equip.ClassCode == (byte)classcode);
        var equipment = equipmentInfo.Clone();
        if (equipment.Equipment.Items.ContainsKey(Equipment.eEQUIPMENT_REGION.ASSIST))
        {
            equipment.Equipment.Items[Equipment.eEQUIPMENT_REGION.ASSIST].Clear();
        }
        else
        {
            equipment.Equipment.Items.Add(Equipment.eEQUIPMENT_REGION.ASSIST, new Dictionary<byte, ulong>());
        }

        var items = G.ItemInventory.Inventory
            .Where(item => item.Master.GetClassCode() == classcode && !item.IsMainEquiped())
            .OrderByDescending(item => item.CurrentLevelStatusWithJewelEffect().TotalBattlePower)
            .ToList();

        for (int i = 0; i < G.RestrictionFeature.GetAvailableEquipmentSlotCont(Equipment.eEQUIPMENT_REGION.ASSIST) && i < items.Count; ++i)
        {
            equipment.Equipment.Items[Equipment.eEQUIPMENT_REGION.ASSIST][(byte)(i + 1)] = items[i].Id;
        }

        ApiChangeEquipment((int)equipmentInfo.Id, equipment.Equipment, callback);
    }

    /// <summary>
    /// Sends one character's equipment; entries with Slot 0 are left out of the request.
    /// </summary>
    public static void ApiChangeEquipment(int characterId, Equipment equipment, Action callback = null)
    {
        var request = new CharacterEquipRequest();
        request.CharacterEquipment = new CharacterEquipment();
        request.CharacterEquipment.CharacterId = characterId;
        request.CharacterEquipment.Equipment = equipment.ToList().Where(item => item.Slot != 0).ToList();

        var api = new ApiCharacterEquip(request);
        api.Initialize(
            ApiErrorConfig.eSCREENID.EQUIP_TOP,
            (ApiBase data) => {
                // Local state changes only after the server accepts, which is why callers edit a
                // Clone; the passed Equipment object itself becomes the character's.
                G.charactersEquipmentInfo.FirstOrDefault(equip => equip.Id == characterId).Equipment = equipment;

                // Forces a notify so subscribers refresh even though the list reference is
                // unchanged.
                G.rpCharactersEquipmentInfo.SetValueAndForceNotify(G.charactersEquipmentInfo);

                if (callback != null)
                {
                    callback();
                }
            },
            null
            );
        WebRequestManager.WebRequest(api);
    }

    /// <summary>
    /// Sends every listed character's equipment in one request, dropping Slot 0 entries as the
    /// single-character version does.
    /// </summary>
    public static void ApiChangeEquipmentAll(List<CharacterInfoForEquipment> equipmentInfoList, Action callback = null)
    {
        var request = new CharacterEquipAllRequest();
        request.CharacterEquipments = equipmentInfoList.Select(info =>
        {
            var equipment = new CharacterEquipment();
            equipment.CharacterId = (int)info.Id;
            equipment.Equipment = info.Equipment.ToList().Where(item => item.Slot != 0).ToList();
            return equipment;
        }).ToList();

        var api = new ApiCharacterEquipAll(request);
        api.Initialize(
            ApiErrorConfig.eSCREENID.EQUIP_TOP,
            (ApiBase data) => {
                // On success the passed list replaces G.charactersEquipmentInfo outright, so any
                // character missing from it is gone from local state.
                G.charactersEquipmentInfo = equipmentInfoList;

                G.rpCharactersEquipmentInfo.SetValueAndForceNotify(G.charactersEquipmentInfo);
                
                if (callback != null)
                {
                    callback();
                }
            },
            null
            );
        WebRequestManager.WebRequest(api);
    }
}
