/*
 * Describes one pickup entry by order, job and a list of master item ids. Equality checks order
 * and job first. It then requires the id lists to be both null, or equal element by element in
 * order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LANRIVEX.Api
{
    [Serializable]
    public class PickupItem
    {
        [Belterio.Serialization.SerializeInfo("pickup_order")]
        public int PickupOrder { get; set; }
        [Belterio.Serialization.SerializeInfo("job")]
        public int Job { get; set; }
        [Belterio.Serialization.SerializeInfo("master_item_ids")]
        public List<int> MasterItemIds { get; set; }

        public bool EqualsValue(PickupItem pickupItem)
        {
            if (!this.PickupOrder.Equals(pickupItem.PickupOrder)) { return false; }
            if (!this.Job.Equals(pickupItem.Job)) { return false; }
            if (this.MasterItemIds == null)
            {
                if (pickupItem.MasterItemIds != null) { return false; }
            }
            else
            {
                if (pickupItem.MasterItemIds == null) { return false; }
                // Elements are compared as ints in sequence, so [10, 20] and [20, 10] are unequal,
                // and so are null and an empty list.
                if (!this.MasterItemIds.SequenceEqual(pickupItem.MasterItemIds)) { return false; }
            }

            return true;
        }

        public class PickupItemEqualityComparer : EqualityComparer<PickupItem>
        {
            public override bool Equals(PickupItem v1, PickupItem v2)
            {
                return v1.EqualsValue(v2);
            }

            public override int GetHashCode(PickupItem pickupItem)
            {
                // Equal entries always share PickupOrder, so this hash agrees with EqualsValue.
                return pickupItem.PickupOrder;
            }
        }
    }
}
