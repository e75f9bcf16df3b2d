/*
 * Describes a character entry with a local NPC id, class, hair and face codes, an AttributeInfo,
 * an equipment list and a list of equipped items, and compares two entries by value. EqualsValue
 * checks the four integers first, then the AttributeInfo, then the two lists, and returns false at
 * the first mismatch. Nested objects and list elements are compared through their own EqualsValue
 * or comparers. Any change to Equipment, Item or AttributeInfo equality therefore changes this
 * result too.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace LANRIVEX.Api {
    [Serializable]
    public class CharacterBattleInfo {
        public CharacterBattleInfo() {
        }
        [Belterio.Serialization.SerializeInfo("local_npc_id", false)]
        public int LocalNpcId { get; set; }
        [Belterio.Serialization.SerializeInfo("class_code", false)]
        public int ClassCode { get; set; }
        [Belterio.Serialization.SerializeInfo("hair_code", false)]
        public int HairCode { get; set; }
        [Belterio.Serialization.SerializeInfo("face_code", false)]
        public int FaceCode { get; set; }
        [Belterio.Serialization.SerializeInfo("attribute_info", false)]
        public LANRIVEX.Api.AttributeInfo AttributeInfo { get; set; }
        [Belterio.Serialization.SerializeInfo("equipment", false)]
        public List<LANRIVEX.Api.Equipment> Equipment { get; set; }
        [Belterio.Serialization.SerializeInfo("equipped_items", false)]
        public List<LANRIVEX.Api.Item> EquippedItems { get; set; }
        /// <summary>
        /// The argument must be non-null. The integers are checked first, so a differing code
        /// returns before any list is walked.
        /// </summary>
        public bool EqualsValue(LANRIVEX.Api.CharacterBattleInfo characterBattleInfo) {
            if (LocalNpcId != characterBattleInfo.LocalNpcId) {
                return false;
            }
            if (ClassCode != characterBattleInfo.ClassCode) {
                return false;
            }
            if (HairCode != characterBattleInfo.HairCode) {
                return false;
            }
            if (FaceCode != characterBattleInfo.FaceCode) {
                return false;
            }
            // A null AttributeInfo matches only a null one; otherwise AttributeInfo.EqualsValue
            // decides.
            if ((this.AttributeInfo == null)) {
                if ((characterBattleInfo.AttributeInfo != null)) {
                    return false;
                }
            }
            else {
                if ((characterBattleInfo.AttributeInfo == null)) {
                    return false;
                }
                if (!this.AttributeInfo.EqualsValue(characterBattleInfo.AttributeInfo)) {
                    return false;
                }
            }
            // The casts to object keep these as reference null tests. A null list and an empty
            // list are not equal.
            if (((object)Equipment == null)) {
                if (((object)characterBattleInfo.Equipment != null)) {
                    return false;
                }
            }
            else {
                if (((object)characterBattleInfo.Equipment == null)) {
                    return false;
                }
                // Element order matters: the same equipment in a different order makes the lists
                // unequal.
                if (!Equipment.SequenceEqual(characterBattleInfo.Equipment, new LANRIVEX.Api.Equipment.EquipmentEqualityComparer())) {
                    return false;
                }
            }
            if (((object)EquippedItems == null)) {
                if (((object)characterBattleInfo.EquippedItems != null)) {
                    return false;
                }
            }
            else {
                if (((object)characterBattleInfo.EquippedItems == null)) {
                    return false;
                }
                // Items are compared with Item's own comparer, again in order and with equal
                // length required.
                if (!EquippedItems.SequenceEqual(characterBattleInfo.EquippedItems, new LANRIVEX.Api.Item.ItemEqualityComparer())) {
                    return false;
                }
            }
            return true;
        }
        public class CharacterBattleInfoEqualityComparer : EqualityComparer<LANRIVEX.Api.CharacterBattleInfo> {
            public CharacterBattleInfoEqualityComparer() {
            }
            public override bool Equals(LANRIVEX.Api.CharacterBattleInfo v1, LANRIVEX.Api.CharacterBattleInfo v2) {
                return v1.EqualsValue(v2);
            }
            public override int GetHashCode(LANRIVEX.Api.CharacterBattleInfo characterBattleInfo) {
                // Hashes by LocalNpcId only. EqualsValue also requires that field to match, so
                // equal objects hash alike, while instances that differ only elsewhere collide.
                return characterBattleInfo.LocalNpcId;
            }
        }
    }
}
