/*
 * Holds a job code, a hair code and a face code and compares two instances field by field.
 * Friend.EqualsValue uses this comparison for its Leader.
 */
using System;
using System.Collections.Generic;

namespace LANRIVEX.Api {
    [Serializable]
    public class CharacterFace {
        public CharacterFace() {
        }
        [Belterio.Serialization.SerializeInfo("job_code", false)]
        public int JobCode { get; set; }
        [Belterio.Serialization.SerializeInfo("hair_code", false)]
        public int HairCode { get; set; }
        [Belterio.Serialization.SerializeInfo("face_code", false)]
        public int FaceCode { get; set; }
        /// <summary>
        /// Returns true only when all three codes match. The argument must be non-null.
        /// </summary>
        public bool EqualsValue(LANRIVEX.Api.CharacterFace characterFace) {
            if (JobCode != characterFace.JobCode) {
                return false;
            }
            if (HairCode != characterFace.HairCode) {
                return false;
            }
            if (FaceCode != characterFace.FaceCode) {
                return false;
            }
            return true;
        }
        public class CharacterFaceEqualityComparer : EqualityComparer<LANRIVEX.Api.CharacterFace> {
            public CharacterFaceEqualityComparer() {
            }
            public override bool Equals(LANRIVEX.Api.CharacterFace v1, LANRIVEX.Api.CharacterFace v2) {
                return v1.EqualsValue(v2);
            }
            public override int GetHashCode(LANRIVEX.Api.CharacterFace characterFace) {
                // Hashes by JobCode alone. Instances with the same job code but different hair or
                // face codes collide, and Equals tells them apart.
                return characterFace.JobCode;
            }
        }
    }
}
