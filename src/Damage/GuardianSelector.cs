/*
 * Picks a guardian for a lane by balancing load: each lane keeps a count of how often each
 * guardian id has been chosen. Select takes one of the least-used candidates, preferring the
 * conversion id when it is among them and otherwise drawing at random. Register must already have
 * added every candidate to the lane, or the lookups in Select throw.
 */
using System;
using System.Collections.Generic;

namespace Damage
{
    /** 防御担当者を決めるのに必要な情報を保持する */
    public class GuardianSelector
    {
        /** { lane -> { 防御者 -> 防御された回数 } }*/
        private IDictionary<byte, IDictionary<byte, byte>> parameters;
        private byte conversionLocalNpcId;

        public GuardianSelector(byte conversionLocalNpcId)
        {
            this.conversionLocalNpcId = conversionLocalNpcId;
            this.parameters = new Dictionary<byte, IDictionary<byte, byte>>();
        }

        /** 対象者の防御者を登録する */
        public void Register(byte lane, IList<byte> guardians)
        {
            if (!parameters.ContainsKey(lane))
            {
                parameters[lane] = new Dictionary<byte, byte>();
            }
            var laneGuardians = parameters[lane];
            foreach (var g in guardians)
            {
                if (!laneGuardians.ContainsKey(g))
                {
                    // Counts start at 0 and are not reset if the same guardian is registered
                    // again.
                    laneGuardians[g] = 0;
                }
            }
        }

        /** 対象者の防御者を決定する */
        public byte Select(byte lane, IList<byte> guardians)
        {
            var laneGuardians = parameters[lane];

            // 防御される回数が最も少ないプレイヤーを選択する
            byte target = byte.MaxValue;
            IList<byte> guardiansMinimum = new List<byte>();
            foreach (var guardian in guardians)
            {
                byte e = laneGuardians[guardian];
                // Tracks the running minimum; for example counts 2, 1, 1 for ids A, B, C end with
                // target 1 and the list [B, C].
                if (e < target)
                {
                    target = e;
                    guardiansMinimum.Clear();
                }
                if (e == target)
                {
                    guardiansMinimum.Add(guardian);
                }
            }

            // ランダムに選択する
            byte decidedGuardian = 0;
            // When the conversion id is among the least used, it is always taken and no random
            // draw happens.
            if (guardiansMinimum.Contains(conversionLocalNpcId)) {
                decidedGuardian = conversionLocalNpcId;
            } else {
                decidedGuardian = guardiansMinimum[CompatibleRandom.rand(guardiansMinimum.Count)];
            }
            // The count is a byte, so after 255 selections it wraps to 0 in the default unchecked
            // context.
            laneGuardians[decidedGuardian]++;

            return decidedGuardian;
        }
    }
}
