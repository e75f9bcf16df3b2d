/*
 * Pairs a Character with an AttributeInfo and compares such pairs by value. After matching the
 * null states, EqualsValue hands each member to that member's own EqualsValue, so equality goes as
 * deep as those types define it.
 */
using System;
using System.Collections.Generic;

namespace LANRIVEX.Api {
    [Serializable]
    public class CharacterAttributeInfo {
        public CharacterAttributeInfo() {
        }
        [Belterio.Serialization.SerializeInfo("character", false)]
        public LANRIVEX.Api.Character Character { get; set; }
        [Belterio.Serialization.SerializeInfo("attribute_info", false)]
        public LANRIVEX.Api.AttributeInfo AttributeInfo { get; set; }
        /// <summary>
        /// A null member equals only a null member on the other side, and when both are set the
        /// nested comparison decides. The argument itself must be non-null.
        /// </summary>
        public bool EqualsValue(LANRIVEX.Api.CharacterAttributeInfo characterAttributeInfo) {
            if ((this.Character == null)) {
                if ((characterAttributeInfo.Character != null)) {
                    return false;
                }
            }
            else {
                if ((characterAttributeInfo.Character == null)) {
                    return false;
                }
                // Runs Character's full comparison, which includes its ordered equipment list.
                if (!this.Character.EqualsValue(characterAttributeInfo.Character)) {
                    return false;
                }
            }
            if ((this.AttributeInfo == null)) {
                if ((characterAttributeInfo.AttributeInfo != null)) {
                    return false;
                }
            }
            else {
                if ((characterAttributeInfo.AttributeInfo == null)) {
                    return false;
                }
                if (!this.AttributeInfo.EqualsValue(characterAttributeInfo.AttributeInfo)) {
                    return false;
                }
            }
            return true;
        }
        public class CharacterAttributeInfoEqualityComparer : EqualityComparer<LANRIVEX.Api.CharacterAttributeInfo> {
            public CharacterAttributeInfoEqualityComparer() {
            }
            public override bool Equals(LANRIVEX.Api.CharacterAttributeInfo v1, LANRIVEX.Api.CharacterAttributeInfo v2) {
                return v1.EqualsValue(v2);
            }
            /// <summary>
            /// Returns the constant 0. This stays consistent with Equals for any two instances, but
            /// it puts every instance in one hash bucket, so lookups fall back to calling Equals on
            /// each entry.
            /// </summary>
            public override int GetHashCode(LANRIVEX.Api.CharacterAttributeInfo characterAttributeInfo) {
                return 0;
            }
        }
    }
}
