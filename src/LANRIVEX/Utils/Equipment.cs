/*
 * Keeps a character's equipped item ids as a map from region to slot number to item id, and turns
 * that map into flat lists, API records and combined battle stats. EQUIPMENT_MAXS sets the slot
 * counts, and walking it in ascending region order defines the flat slot order that Convert,
 * ItemIds, ViewedItemIds and ToString all share. Every write goes through EquipItem, which creates
 * a region's slot map the first time that region is used. The stat methods look up each equipped
 * id in Inventory, so Inventory must hold those items before any totals are asked for.
 */
using System;
using System.Collections.Generic;
using LANRIVEX.Tables;
using UniLinq;

namespace LANRIVEX.Utils
{
    public class Equipment
    {
        public enum eEQUIPMENT_REGION : byte
        {
            WEAPON = 0,
            HEAD = 1,
            BODY = 2,
            ACCESSORY = 3,
            ASSIST = 4
        }

        /// <summary>
        /// A region plus a 1-based slot number within that region. This matches the numbering that
        /// Convert and ItemIds use.
        /// </summary>
        public struct RegionSlot
        {
            public eEQUIPMENT_REGION Region;
            public byte              Slot;

            public RegionSlot(eEQUIPMENT_REGION region, byte slot)
            {
                Region = region;
                Slot = slot;
            }
        }

        /// <summary>
        /// Slot counts per region. Because this is a SortedDictionary, its keys are listed by enum
        /// value: WEAPON 3, HEAD 1, BODY 1, ACCESSORY 1, ASSIST 20, for 26 flat positions in all.
        /// Changing a count shifts every later flat index used by Convert and ItemIds.
        /// </summary>
        private static SortedDictionary<eEQUIPMENT_REGION, byte> EQUIPMENT_MAXS =
                new SortedDictionary<eEQUIPMENT_REGION, byte>
                {
                    {eEQUIPMENT_REGION.WEAPON, 3},
                    {eEQUIPMENT_REGION.HEAD, 1},
                    {eEQUIPMENT_REGION.BODY, 1},
                    {eEQUIPMENT_REGION.ACCESSORY, 1},
                    {eEQUIPMENT_REGION.ASSIST, 20},
                };
        /// <summary>
        /// Regions checked by IsExistEmptyMainSlot, in the order they are tested. ASSIST is not
        /// included.
        /// </summary>
        private static readonly eEQUIPMENT_REGION[] SlotCheckRegions =
        {
            eEQUIPMENT_REGION.HEAD,
            eEQUIPMENT_REGION.BODY,
            eEQUIPMENT_REGION.WEAPON,
            eEQUIPMENT_REGION.ACCESSORY,
        };

        public Equipment()
        {
            Items = new Dictionary<eEQUIPMENT_REGION, Dictionary<byte, ulong>>();
            // The parameterless form takes its inventory list from G instead of receiving one.
            Inventory = G.ItemInventory.Inventory;
        }

        public Equipment(List<LANRIVEX.Api.Equipment> equipment, List<ItemInfo> inventory)
        {
            Items = new Dictionary<eEQUIPMENT_REGION, Dictionary<byte, ulong>>();
            Inventory = inventory;

            // Entries are applied in list order, so a later entry for the same region and slot
            // overwrites an earlier one.
            foreach (var item in equipment)
            {
                EquipItem((eEQUIPMENT_REGION)item.Region, (byte)item.Slot, item.ItemId);
            }
        }

        public Dictionary<eEQUIPMENT_REGION, Dictionary<byte, ulong>> Items { get; set; }

        public List<ItemInfo> Inventory { get; private set; }

        /// <summary>
        /// Each per-region slot dictionary is copied too, so equipping through either object leaves
        /// the other alone.
        /// </summary>
        public void Copy(Equipment original)
        {
            Items = new Dictionary<eEQUIPMENT_REGION, Dictionary<byte, ulong>>();
            foreach (var region in original.Items)
            {
                Items[region.Key] = new Dictionary<byte, ulong>(region.Value);
            }

            // Only the list reference is copied, so both objects share the same inventory list.
            Inventory = original.Inventory;
        }

        /// <summary>
        /// Produces one API record for each stored slot, including slots whose stored id is 0.
        /// Empty slots that were never written produce no record, unlike ItemIds, which pads them.
        /// </summary>
        public List<LANRIVEX.Api.Equipment> ToList()
        {
            var list = new List<LANRIVEX.Api.Equipment>();

            foreach (var region in Items)
            {
                foreach (var slot in region.Value)
                {
                    var equipment = new LANRIVEX.Api.Equipment();
                    equipment.Region = (byte)region.Key;
                    equipment.Slot = slot.Key;
                    equipment.ItemId = slot.Value;

                    list.Add(equipment);
                }
            }

            return list;
        }

        /// <summary>
        /// Creates the region's slot map if needed, then overwrites any id already stored in that
        /// slot.
        /// </summary>
        void EquipItem(eEQUIPMENT_REGION region, byte slot, ulong itemId)
        {
            if (!Items.ContainsKey(region))
            {
                Items[region] = new Dictionary<byte, ulong>();
            }

            Items[region][slot] = itemId;
        }

        public ulong Get(CharacterInfoForEquipment.eEQUIPMENT index)
        {
            return Get(Convert(index));
        }

        /// <summary>
        /// Returns 0 when the region or slot has never been written, so callers cannot tell an
        /// unset slot from one that stores 0.
        /// </summary>
        public ulong Get(RegionSlot regionSlot)
        {
            if (Items.ContainsKey(regionSlot.Region) && Items[regionSlot.Region].ContainsKey(regionSlot.Slot))
            {
                return Items[regionSlot.Region][regionSlot.Slot];
            }
            else
            {
                return 0;
            }
        }

        public bool IsEquipedItem(ulong itemId)
        {
            // EquipAll stores every value it is given, so after that call an id of 0 may also
            // count as equipped.
            return Items.Any(region => region.Value.Any(slot => slot.Value == itemId));
        }

        /// <summary>
        /// Exchanges the slots of two equipped items. Item A's slot gets B, and B's slot gets A.
        /// Only the first slot found for each id is used. If the two ids are equal, the same slot
        /// is written twice and nothing changes.
        /// </summary>
        public void Swap(ulong itemIdA, ulong itemIdB)
        {
            // Both ids must be present. Without this check, FirstOrDefault below would return a
            // default pair whose slot map is null.
            if ((Items.Any(region => region.Value.Any(slot => slot.Value == itemIdA)) == false)
                || (Items.Any(region => region.Value.Any(slot => slot.Value == itemIdB)) == false))
            {
                TriLogger.LogError("cant replace item. Either the Item does not not exist or you do not equipment both ");
                return;
            }

            var regionItemA = Items.FirstOrDefault(region => region.Value.Any(id => id.Value == itemIdA));
            var regionBslotA = regionItemA.Value.FirstOrDefault(id => id.Value == itemIdA).Key;
            var regionItemB = Items.FirstOrDefault(region => region.Value.Any(id => id.Value == itemIdB));
            var regionAslotB = regionItemB.Value.FirstOrDefault(id => id.Value == itemIdB).Key;

            // Both slot positions are read before either write, so the second lookup is not
            // affected by the first swap.
            EquipItem(regionItemA.Key, regionBslotA, itemIdB);
            EquipItem(regionItemB.Key, regionAslotB, itemIdA);
        }

        public ItemInfo GetItemInfo(CharacterInfoForEquipment.eEQUIPMENT index)
        {
            var id = Get(index);
            // List.Find returns null when no inventory item has the id. An empty slot looks up id
            // 0.
            return Inventory.Find(i => i.Id == id);
        }
        
        public void Equip(RegionSlot regionSlot, ulong itemId)
        {
            EquipItem(regionSlot.Region, regionSlot.Slot, itemId);
        }

        public void Equip(CharacterInfoForEquipment.eEQUIPMENT index, ulong itemId)
        {
            var regionSlot = Convert(index);
            Equip(regionSlot, itemId);
        }

        /// <summary>
        /// Throws away the current map, then treats list position i as the flat index value i. For
        /// example, position 3 maps through Convert to the position three steps past WEAPON1 (HEAD
        /// slot 1). Every value is stored, zeros included.
        /// </summary>
        public void EquipAll(List<uint> equipment)
        {
            Items = new Dictionary<eEQUIPMENT_REGION, Dictionary<byte, ulong>>();
            for (byte i = 0; i < equipment.Count; i++)
            {
                Equip((CharacterInfoForEquipment.eEQUIPMENT) i, equipment[i]);
            }
        }

        public List<ulong> WeaponItemIds
        {
            get
            {
                return Items
                        .Where(i => i.Key == eEQUIPMENT_REGION.WEAPON)
                        .SelectMany(i => i.Value.Values)
                        .ToList();
            }
        }

        /**
         * 装備中のアクセサリ・盾以外のアイテムのリスト
         */

        public List<ulong> MainItemIds
        {
            get
            {
                return Items
                        .Where(i =>
                                i.Key == eEQUIPMENT_REGION.WEAPON
                                || i.Key == eEQUIPMENT_REGION.HEAD
                                || i.Key == eEQUIPMENT_REGION.BODY
                                || i.Key == eEQUIPMENT_REGION.ACCESSORY)
                        .SelectMany(i => i.Value.Values)
                        .ToList();
            }
        }

        /**
         * 装備中のアクセサリ・盾のリスト
         */

        public List<ulong> SubItemIds
        {
            get
            {
                return Items
                        .Where(i => i.Key == eEQUIPMENT_REGION.ASSIST)
                        .SelectMany(i => i.Value.Values)
                        .ToList();
            }
        }
        
        /// <summary>
        /// Always 26 entries in flat Convert order, with 0 for any empty slot. For example, a map
        /// holding only WEAPON slot 2 = 7 yields 0, 7, then 24 zeros. Slot keys outside 1..max for
        /// their region are left out.
        /// </summary>
        public List<ulong> ItemIds
        {
            get
            {
                var list = new List<ulong>();
                foreach (var region in EQUIPMENT_MAXS.Keys)
                {
                    var slot_max = EQUIPMENT_MAXS[region];
                    if (Items.ContainsKey(region))
                    {
                        var row = Items[region];
                        for (byte i = 1; i <= slot_max; i++)
                        {
                            list.Add(row.ContainsKey(i) ? row[i] : 0);
                        }
                    }
                    else
                    {
                        for (byte i = 1; i <= slot_max; i++)
                        {
                            list.Add(0);
                        }
                    }
                }

                return list;
            }
        }

        /// <summary>
        /// Same layout as ItemIds but with the 20 ASSIST entries dropped, leaving 6 values: 3
        /// weapon slots, then head, body and accessory.
        /// </summary>
        public List<ulong> ViewedItemIds
        {
            get
            {
                var list = new List<ulong>();
                foreach (var region in EQUIPMENT_MAXS.Keys)
                {
                    // 盾（サブ装備枠）は表示しないので無視
                    if (region == eEQUIPMENT_REGION.ASSIST)
                    {
                        continue;
                    }

                    var slot_max = EQUIPMENT_MAXS[region];
                    if (Items.ContainsKey(region))
                    {
                        var row = Items[region];
                        for (byte i = 1; i <= slot_max; i++)
                        {
                            list.Add(row.ContainsKey(i) ? row[i] : 0);
                        }
                    }
                    else
                    {
                        for (byte i = 1; i <= slot_max; i++)
                        {
                            list.Add(0);
                        }
                    }
                }

                return list;
            }
        }

        /// <summary>
        /// Counts forward from WEAPON1 through the regions in EQUIPMENT_MAXS order until the
        /// counter equals index. WEAPON1+0 to +2 map to WEAPON slots 1 to 3, +3 to HEAD 1, +4 to
        /// BODY 1, +5 to ACCESSORY 1, and +6 to +25 to ASSIST 1 to 20. Any index lower than WEAPON1
        /// or past +25 reaches the throw.
        /// </summary>
        public static RegionSlot Convert(CharacterInfoForEquipment.eEQUIPMENT index)
        {
            var now = CharacterInfoForEquipment.eEQUIPMENT.WEAPON1;
            foreach (var region in EQUIPMENT_MAXS.Keys)
            {
                var slot_max = EQUIPMENT_MAXS[region];
                for (byte i = 1; i <= slot_max; i++)
                {
                    if (now == index)
                    {
                        return new RegionSlot
                               {
                                       Region = region,
                                       Slot = i,
                               };
                    }

                    // Advances the enum value by one. Every value from WEAPON1 onward is therefore
                    // treated as one flat slot, in order.
                    now++;
                }
            }

            throw new Exception("invalid index " + index);
        }

        public override string ToString()
        {
            var builder = new System.Text.StringBuilder();
            builder.Append("[");
            // Every padded entry is printed with a comma after it, giving a result like
            // "[0,0,...,0,]".
            foreach (var id in ItemIds)
            {
                builder.Append(id);
                builder.Append(",");
            }

            builder.Append("]");
            return builder.ToString();
        }

        /// <summary>
        /// 装備総合ステータス値を取得
        /// </summary>
        /// <returns>装備総合ステータス値</returns>
        public ItemBattleStatus GetTotalStatus()
        {
            ItemBattleStatus mainStatus = ItemBattleStatus.zero;
            ItemBattleStatus subStatus = ItemBattleStatus.zero;

            // Both lists skip id 0 in GetItemInfoList, so empty slots add nothing.
            List<ItemInfo> mainItems = this.GetItemInfoList(this.MainItemIds);
            List<ItemInfo> subItems = this.GetItemInfoList(this.SubItemIds);

            // Main items include jewel effects. Sub items below only add their plain current-level
            // status.
            mainItems.Select(item => item.CurrentLevelStatusWithJewelEffect()).ToList().ForEach(status => {
                mainStatus += status;
            });
            subItems.Select(item => item.CurrentLevelStatus()).ToList().ForEach(status => {
                subStatus += status;
            });

            return mainStatus + subStatus;
        }

        /// <summary>
        /// 装備初期ステータス値を取得
        /// </summary>
        /// <returns>装備初期ステータス値</returns>
        public ItemBattleStatus GetDefaultStatus()
        {
            ItemBattleStatus mainStatus = ItemBattleStatus.zero;
            ItemBattleStatus subStatus = ItemBattleStatus.zero;

            List<ItemInfo> mainItems = this.GetItemInfoList(this.MainItemIds);
            List<ItemInfo> subItems = this.GetItemInfoList(this.SubItemIds);

            // Passing false here is what separates the default total from GetTotalStatus for main
            // items. Sub items use the same call in both methods.
            mainItems.Select(item => item.CurrentLevelStatus(false)).ToList().ForEach(status => {
                mainStatus += status;
            });
            subItems.Select(item => item.CurrentLevelStatus()).ToList().ForEach(status => {
                subStatus += status;
            });

            return mainStatus + subStatus;
        }

        /// <summary>
        /// 装備宝石効果ステータス値を取得
        /// </summary>
        /// <returns>装備宝石効果ステータス値</returns>
        public ItemBattleStatus GetJewelEffectStatus()
        {
            ItemBattleStatus mainStatus = ItemBattleStatus.zero;

            // Only main items are used. Each one adds its per-item jewel effect and then its jewel
            // set effect.
            List<ItemInfo> mainItems = this.GetItemInfoList(this.MainItemIds);

            mainItems.Select(item => item.CurrentLevelJewelEffect()).ToList().ForEach(status => {
                mainStatus += status;
            });
            mainItems.Select(item => item.CurrentLevelJewelSetEffect()).ToList().ForEach(status => {
                mainStatus += status;
            });

            return mainStatus;
        }

        /// <summary>
        /// 装備増加ステータス値を取得
        /// </summary>
        /// <returns>装備増加ステータス値</returns>
        public ItemBattleStatus GetDiffStatus()
        {
            // Sub-item stats come from the same call in both totals, so this difference shows the
            // change in main-item stats between the two calls.
            return this.GetTotalStatus() - this.GetDefaultStatus();
        }

        private List<ItemInfo> GetItemInfoList(List<ulong> list)
        {
            // Ids of 0 are skipped. Each remaining id is looked up with GetItemInfoById on
            // Inventory, and one result is kept for each id, in list order.
            return list.Where(id => id != 0).Select(id => { return this.Inventory.GetItemInfoById(id); }).ToList();
        }

        /// <summary>
        /// 装備欄踏破チェック
        /// </summary>
        /// <returns>開放済みの装備欄の装備に1つでも空きがあれば真, 無ければ偽</returns>
        public bool IsExistEmptyMainSlot()
        {
            // Returns true as soon as any checked region holds fewer stored slot entries than
            // G.RestrictionFeature reports as available. For example, WEAPON with 2 available and
            // 1 entry gives true. The count is of entries, not of nonzero ids, so slots stored
            // with id 0 count as filled.
            foreach (eEQUIPMENT_REGION ePart in SlotCheckRegions)
            {
                int enableNum = G.RestrictionFeature.GetAvailableEquipmentSlotCont(ePart);
                int eqipNum = 0;
                if (this.Items.ContainsKey(ePart))
                {
                    eqipNum = Items[ePart].Count;
                }

                if (eqipNum < enableNum)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
