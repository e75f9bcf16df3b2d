/*
 * Describes a named, numbered group of equipment that belongs to a character id, and compares two
 * such groups by value. EqualsValue checks the id, group number and name before walking the list.
 * The list is compared in order through Equipment's comparer.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace LANRIVEX.Api {
    [Serializable]
    public class EquipmentSet {
        public EquipmentSet() {
        }
        [Belterio.Serialization.SerializeInfo("character_id", false)]
        public int CharacterId { get; set; }
        [Belterio.Serialization.SerializeInfo("group_number", false)]
        public int GroupNumber { get; set; }
        [Belterio.Serialization.SerializeInfo("name", false)]
        public string Name { get; set; }
        [Belterio.Serialization.SerializeInfo("equipment", false)]
        public List<LANRIVEX.Api.Equipment> Equipment { get; set; }
        /// <summary>
        /// The argument must be non-null. Names compare ordinally and case-sensitively, and null
        /// names match only each other.
        /// </summary>
        public bool EqualsValue(LANRIVEX.Api.EquipmentSet equipmentSet) {
            if (CharacterId != equipmentSet.CharacterId) {
                return false;
            }
            if (GroupNumber != equipmentSet.GroupNumber) {
                return false;
            }
            if (Name != equipmentSet.Name) {
                return false;
            }
            // A null list equals only another null list, so a null list and an empty list differ.
            if (((object)Equipment == null)) {
                if (((object)equipmentSet.Equipment != null)) {
                    return false;
                }
            }
            else {
                if (((object)equipmentSet.Equipment == null)) {
                    return false;
                }
                // Order matters: the same entries in a different order make the sets unequal.
                if (!Equipment.SequenceEqual(equipmentSet.Equipment, new LANRIVEX.Api.Equipment.EquipmentEqualityComparer())) {
                    return false;
                }
            }
            return true;
        }
        public class EquipmentSetEqualityComparer : EqualityComparer<LANRIVEX.Api.EquipmentSet> {
            public EquipmentSetEqualityComparer() {
            }
            public override bool Equals(LANRIVEX.Api.EquipmentSet v1, LANRIVEX.Api.EquipmentSet v2) {
                return v1.EqualsValue(v2);
            }
            public override int GetHashCode(LANRIVEX.Api.EquipmentSet equipmentSet) {
                // Hashes by CharacterId, so all sets of one character share a hash. GroupNumber,
                // Name and the list then separate them in Equals.
                return equipmentSet.CharacterId;
            }
        }
    }
}
