/*
 * Identifies one equipment entry by region, slot and a 64-bit item id. Its comparer is used by
 * Character, CharacterBattleInfo, CharacterEquipment and EquipmentSet to compare their equipment
 * lists.
 */
using System;
using System.Collections.Generic;

namespace LANRIVEX.Api {
    [Serializable]
    public class Equipment {
        public Equipment() {
        }
        [Belterio.Serialization.SerializeInfo("region", false)]
        public int Region { get; set; }
        [Belterio.Serialization.SerializeInfo("slot", false)]
        public int Slot { get; set; }
        [Belterio.Serialization.SerializeInfo("item_id", false)]
        public ulong ItemId { get; set; }
        /// <summary>
        /// Returns true only when region, slot and item id all match. The argument must be
        /// non-null.
        /// </summary>
        public bool EqualsValue(LANRIVEX.Api.Equipment equipment) {
            if (Region != equipment.Region) {
                return false;
            }
            if (Slot != equipment.Slot) {
                return false;
            }
            if (ItemId != equipment.ItemId) {
                return false;
            }
            return true;
        }
        public class EquipmentEqualityComparer : EqualityComparer<LANRIVEX.Api.Equipment> {
            public EquipmentEqualityComparer() {
            }
            public override bool Equals(LANRIVEX.Api.Equipment v1, LANRIVEX.Api.Equipment v2) {
                return v1.EqualsValue(v2);
            }
            public override int GetHashCode(LANRIVEX.Api.Equipment equipment) {
                // Hashes by Region alone. Entries in the same region collide, and Equals then
                // checks slot and item id.
                return equipment.Region;
            }
        }
    }
}
