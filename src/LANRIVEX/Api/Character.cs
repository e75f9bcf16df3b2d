/*
 * Holds a character's id, name, class, hair and face codes and an equipment list, and defines
 * value equality over them. EqualsValue walks the fields in declaration order and returns false at
 * the first difference. The nested comparer wraps EqualsValue so collections and LINQ can use the
 * same rule. The equipment list is compared element by element through Equipment's comparer, so
 * list order matters.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace LANRIVEX.Api {
    [Serializable]
    public class Character {
        public Character() {
        }
        [Belterio.Serialization.SerializeInfo("id", false)]
        public int Id { get; set; }
        [Belterio.Serialization.SerializeInfo("name", false)]
        public string Name { get; set; }
        [Belterio.Serialization.SerializeInfo("class_code", false)]
        public int ClassCode { get; set; }
        [Belterio.Serialization.SerializeInfo("hair_code", false)]
        public int HairCode { get; set; }
        [Belterio.Serialization.SerializeInfo("face_code", false)]
        public int FaceCode { get; set; }
        [Belterio.Serialization.SerializeInfo("equipment", false)]
        public List<LANRIVEX.Api.Equipment> Equipment { get; set; }
        /// <summary>
        /// Returns true when every scalar field matches and the equipment lists are equal. The
        /// argument must be non-null, because its fields are read without a check.
        /// </summary>
        public bool EqualsValue(LANRIVEX.Api.Character character) {
            if (Id != character.Id) {
                return false;
            }
            if (Name != character.Name) {
                return false;
            }
            if (ClassCode != character.ClassCode) {
                return false;
            }
            if (HairCode != character.HairCode) {
                return false;
            }
            if (FaceCode != character.FaceCode) {
                return false;
            }
            // Casting to object makes this a plain reference null check. Two null lists count as
            // equal, but a null list and an empty list do not.
            if (((object)Equipment == null)) {
                if (((object)character.Equipment != null)) {
                    return false;
                }
            }
            else {
                if (((object)character.Equipment == null)) {
                    return false;
                }
                // SequenceEqual needs the same length and the same order, so lists [A, B] and [B,
                // A] are unequal.
                if (!Equipment.SequenceEqual(character.Equipment, new LANRIVEX.Api.Equipment.EquipmentEqualityComparer())) {
                    return false;
                }
            }
            return true;
        }
        public class CharacterEqualityComparer : EqualityComparer<LANRIVEX.Api.Character> {
            public CharacterEqualityComparer() {
            }
            public override bool Equals(LANRIVEX.Api.Character v1, LANRIVEX.Api.Character v2) {
                // Calls EqualsValue on v1, so v1 must be non-null.
                return v1.EqualsValue(v2);
            }
            /// <summary>
            /// Hashes on Id alone. EqualsValue also requires Id to match, so equal objects share a
            /// hash as EqualityComparer needs.
            /// </summary>
            public override int GetHashCode(LANRIVEX.Api.Character character) {
                return character.Id;
            }
        }
    }
}
