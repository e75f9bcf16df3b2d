/*
 * Holds one reward or store entry sent by the server as a kind, id, count and name, each filled by
 * the serializer from the key in its attribute. The three Is… properties each test the kind
 * against a single MessageItemType value, so at most one of them is true for a given item.
 */
using System;
using System.Collections.Generic;

namespace LANRIVEX.Api {
    /// <summary>
    /// A master item as the server names it in stores and draws: its kind, id and count.
    /// </summary>
    [Serializable]
    public class MasterAbstractItem {
        public MasterAbstractItem() {
        }
        [Belterio.Serialization.SerializeInfo("item_type", false)]
        public LANRIVEX.Api.Message.MessageItemType ItemType { get; set; }
        [Belterio.Serialization.SerializeInfo("id", false)]
        public int Id { get; set; }
        [Belterio.Serialization.SerializeInfo("count", false)]
        public int Count { get; set; }
        [Belterio.Serialization.SerializeInfo("name", false)]
        public string ItemName { get; set; }
        public bool IsItem {
            get {
                return ItemType == LANRIVEX.Api.Message.MessageItemType.Item;
            }
        }
        public bool IsStackedItem {
            get {
                return ItemType == LANRIVEX.Api.Message.MessageItemType.StackedItem;
            }
        }
        public bool IsJewelItem {
            get {
                return ItemType == LANRIVEX.Api.Message.MessageItemType.Jewel;
            }
        }
        /// <summary>
        /// Compares the four fields rather than references. A null argument throws, and ItemName is
        /// compared by string value, so two null names count as equal.
        /// </summary>
        public bool EqualsValue(LANRIVEX.Api.MasterAbstractItem masterAbstractItem) {
            return ItemType == masterAbstractItem.ItemType && Id == masterAbstractItem.Id && Count == masterAbstractItem.Count && ItemName == masterAbstractItem.ItemName;
        }
    }
}
