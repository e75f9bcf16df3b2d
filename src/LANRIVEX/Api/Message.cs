/*
 * Carries one message entry: an item type, an optional master id, a title, quantity, expiry and
 * creation time. Equality goes through MasterId rather than the nullable property, so a missing
 * master id matches 0. MessageEqualityComparer hashes by Id for use in hashed collections.
 */
using System;
using System.Collections.Generic;

namespace LANRIVEX.Api
{
    [Serializable]
    public class Message
    {
        [Belterio.Serialization.SerializeInfo("id")]
        public ulong Id { get; set; }
        [Belterio.Serialization.SerializeInfo("item_type")]
        public LANRIVEX.Api.Message.MessageItemType ItemType { get; set; }
        [Belterio.Serialization.SerializeInfo("master_id")]
        public int? MasterIdNullable { get; set; }
        /// <summary>
        /// Maps a null master id to 0. For example, messages with master_id null and master_id 0
        /// compare equal if everything else matches.
        /// </summary>
        public int MasterId { get
        {
            {
                return this.MasterIdNullable ?? default(int);
            }
        }
        }
        [Belterio.Serialization.SerializeInfo("title")]
        public string Title { get; set; }
        [Belterio.Serialization.SerializeInfo("quantity")]
        public int Quantity { get; set; }
        [Belterio.Serialization.SerializeInfo("expires_at")]
        public int ExpiresAt { get; set; }
        [Belterio.Serialization.SerializeInfo("created_at")]
        public int CreatedAt { get; set; }

        public bool EqualsValue(Message message)
        {
            if (!this.Id.Equals(message.Id)) { return false; }
            if (!this.ItemType.Equals(message.ItemType)) { return false; }
            if (!this.MasterId.Equals(message.MasterId)) { return false; }
            // String != compares contents and handles null on either side.
            if (this.Title != message.Title) { return false; }
            if (!this.Quantity.Equals(message.Quantity)) { return false; }
            if (!this.ExpiresAt.Equals(message.ExpiresAt)) { return false; }
            if (!this.CreatedAt.Equals(message.CreatedAt)) { return false; }

            return true;
        }

        public class MessageEqualityComparer : EqualityComparer<Message>
        {
            public override bool Equals(Message v1, Message v2)
            {
                return v1.EqualsValue(v2);
            }

            public override int GetHashCode(Message message)
            {
                // Equal messages always share Id, so this hash agrees with EqualsValue.
                return message.Id.GetHashCode();
            }
        }

        /// <summary>
        /// Numbered 0 to 4. ItemType can still hold other numbers, because enums are not
        /// range-checked.
        /// </summary>
        public enum MessageItemType
        {
            FreeCp = 0,
            Gold = 1,
            Item = 2,
            Jewel = 3,
            StackedItem = 4,
        }
    }
}
