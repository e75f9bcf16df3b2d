/*
 * Binds a character id to a list of equipment entries and compares two such records by value. The
 * ids are compared first, then the lists element by element in order.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace LANRIVEX.Api {
    [Serializable]
    public class CharacterEquipment {
        public CharacterEquipment() {
        }
        [Belterio.Serialization.SerializeInfo("character_id", false)]
        public int CharacterId { get; set; }
        [Belterio.Serialization.SerializeInfo("equipment", false)]
        public List<LANRIVEX.Api.Equipment> Equipment { get; set; }
        /// <summary>
        /// The argument must be non-null. A null list equals only another null list, and an empty
        /// list is not treated as null.
        /// </summary>
        public bool EqualsValue(LANRIVEX.Api.CharacterEquipment characterEquipment) {
            if (CharacterId != characterEquipment.CharacterId) {
                return false;
            }
            if (((object)Equipment == null)) {
                if (((object)characterEquipment.Equipment != null)) {
                    return false;
                }
            }
            else {
                if (((object)characterEquipment.Equipment == null)) {
                    return false;
                }
                // Each pair of entries goes through Equipment's comparer, which matches region,
                // slot and item id.
                if (!Equipment.SequenceEqual(characterEquipment.Equipment, new LANRIVEX.Api.Equipment.EquipmentEqualityComparer())) {
                    return false;
                }
            }
            return true;
        }
        public class CharacterEquipmentEqualityComparer : EqualityComparer<LANRIVEX.Api.CharacterEquipment> {
            public CharacterEquipmentEqualityComparer() {
            }
            public override bool Equals(LANRIVEX.Api.CharacterEquipment v1, LANRIVEX.Api.CharacterEquipment v2) {
                return v1.EqualsValue(v2);
            }
            public override int GetHashCode(LANRIVEX.Api.CharacterEquipment characterEquipment) {
                // Hashes by CharacterId, which EqualsValue also checks, so equal records give
                // equal hashes.
                return characterEquipment.CharacterId;
            }
        }
    }
}
