/*
 * Reports the outcome of receiving one message: its id, the received abstract item and optional
 * error text. EqualsValue compares the id, then the item through AbstractItem.EqualsValue, then
 * Error, where a null error reads as empty.
 */
using System;
using System.Collections.Generic;

namespace LANRIVEX.Api
{
    [Serializable]
    public class MessageReceivedResult
    {
        [Belterio.Serialization.SerializeInfo("id")]
        public ulong Id { get; set; }
        [Belterio.Serialization.SerializeInfo("abstract_item")]
        public AbstractItem AbstractItem { get; set; }
        [Belterio.Serialization.SerializeInfo("error")]
        public string ErrorNullable { get; set; }
        /// <summary>
        /// Returning String.Empty for null gives the Equals call in EqualsValue a non-null
        /// receiver. It also makes null and empty errors compare equal.
        /// </summary>
        public string Error { get
        {
            {
                return this.ErrorNullable ?? String.Empty;
            }
        }
        }

        public bool EqualsValue(MessageReceivedResult messageReceivedResult)
        {
            if (!this.Id.Equals(messageReceivedResult.Id)) { return false; }
            // Both null counts as a match; one null and one set does not.
            if (this.AbstractItem == null)
            {
                if (messageReceivedResult.AbstractItem != null) { return false; }
            }
            else
            {
                if (messageReceivedResult.AbstractItem == null) { return false; }
                if (!this.AbstractItem.EqualsValue(messageReceivedResult.AbstractItem)) { return false; }
            }
            if (!this.Error.Equals(messageReceivedResult.Error)) { return false; }

            return true;
        }

        public class MessageReceivedResultEqualityComparer : EqualityComparer<MessageReceivedResult>
        {
            public override bool Equals(MessageReceivedResult v1, MessageReceivedResult v2)
            {
                return v1.EqualsValue(v2);
            }

            public override int GetHashCode(MessageReceivedResult messageReceivedResult)
            {
                // Equal results always share Id, so hashing by it agrees with EqualsValue.
                return messageReceivedResult.Id.GetHashCode();
            }
        }
    }
}
