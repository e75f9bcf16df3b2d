/*
 * Holds an item bundle read from serialized data, made of three optional parts: a list of items,
 * one stacked item and a list of jewels, each mapped from its own key. EqualsValue compares two
 * bundles part by part, and the nested comparer offers that comparison to collections and LINQ. No
 * part gets a default value, so any of them may be null after deserialization.
 */
using System.Collections.Generic;
using System.Linq;

using Belterio.Serialization;

namespace LANRIVEX.Api
{
    [System.Serializable]
    public class AbstractItem
    {
        public AbstractItem()
        {
        }

        [SerializeInfo("items", false)]
        public List<LANRIVEX.Api.Item> Items { get; set; }

        [SerializeInfo("stacked_item", false)]
        public LANRIVEX.Api.StackedItem StackedItemNullable { get; set; }

        /// <summary>
        /// Returns the stored value unchanged, so callers must still check for null. Unlike the
        /// numeric and string wrappers in the other types, it substitutes no default.
        /// </summary>
        public LANRIVEX.Api.StackedItem StackedItem
        {
            get
            {
                return StackedItemNullable;
            }
        }

        [SerializeInfo("jewels", false)]
        public List<LANRIVEX.Api.Jewel> Jewels { get; set; }

        public class AbstractItemEqualityComparer : EqualityComparer<AbstractItem>
        {
            public override bool Equals(AbstractItem v1, AbstractItem v2)
            {
                return v1.EqualsValue(v2);
            }

            /// <summary>
            /// Every bundle hashes to 0, which can never contradict EqualsValue. Hash sets and
            /// dictionaries then fall back to EqualsValue for every candidate.
            /// </summary>
            public override int GetHashCode(AbstractItem abstractItem)
            {
                return 0;
            }
        }

        /// <summary>
        /// A null part matches only a null part, so a null list and an empty list differ. Lists
        /// match only when they have equal length and equal elements in the same order, judged by
        /// each element type's own comparer. The method returns false at the first part that
        /// differs.
        /// </summary>
        public bool EqualsValue(AbstractItem abstractItem)
        {
            if (Items == null)
            {
                if (abstractItem.Items != null)
                {
                    return false;
                }
            }
            else
            {
                if (abstractItem.Items == null)
                {
                    return false;
                }
                if (!Items.SequenceEqual(abstractItem.Items, new LANRIVEX.Api.Item.ItemEqualityComparer()))
                {
                    return false;
                }
            }
            if (StackedItem == null)
            {
                if (abstractItem.StackedItem != null)
                {
                    return false;
                }
            }
            else
            {
                if (abstractItem.StackedItem == null)
                {
                    return false;
                }
                if (!StackedItem.EqualsValue(abstractItem.StackedItem))
                {
                    return false;
                }
            }
            if (Jewels == null)
            {
                if (abstractItem.Jewels != null)
                {
                    return false;
                }
            }
            else
            {
                if (abstractItem.Jewels == null)
                {
                    return false;
                }
                if (!Jewels.SequenceEqual(abstractItem.Jewels, new LANRIVEX.Api.Jewel.JewelEqualityComparer()))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
