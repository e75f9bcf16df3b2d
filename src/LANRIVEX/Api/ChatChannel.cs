/*
 * Holds a host, a port and a channel id and compares them by value. Its hash mixes all three
 * fields.
 */
using System;
using System.Collections.Generic;

namespace LANRIVEX.Api {
    [Serializable]
    public class ChatChannel {
        public ChatChannel() {
        }
        [Belterio.Serialization.SerializeInfo("host", false)]
        public string Host { get; set; }
        [Belterio.Serialization.SerializeInfo("port", false)]
        public int Port { get; set; }
        [Belterio.Serialization.SerializeInfo("channel_id", false)]
        public int ChannelId { get; set; }
        public bool EqualsValue(LANRIVEX.Api.ChatChannel chatChannel) {
            // String != compares contents ordinally and case-sensitively, and two null hosts are
            // equal.
            if (Host != chatChannel.Host) {
                return false;
            }
            if (Port != chatChannel.Port) {
                return false;
            }
            if (ChannelId != chatChannel.ChannelId) {
                return false;
            }
            return true;
        }
        public class ChatChannelEqualityComparer : EqualityComparer<LANRIVEX.Api.ChatChannel> {
            public ChatChannelEqualityComparer() {
            }
            public override bool Equals(LANRIVEX.Api.ChatChannel v1, LANRIVEX.Api.ChatChannel v2) {
                return v1.EqualsValue(v2);
            }
            public override int GetHashCode(LANRIVEX.Api.ChatChannel chatChannel) {
                // unchecked lets the multiply-and-add wrap on overflow instead of throwing in a
                // checked build.
                unchecked {
                    int hash = chatChannel.Host == null ? 0 : chatChannel.Host.GetHashCode();
                    // Example: a null host, port 80 and channel 2 give 0*31+80 = 80, then 80*31+2
                    // = 2482.
                    hash = hash * 31 + chatChannel.Port;
                    return hash * 31 + chatChannel.ChannelId;
                }
            }
        }
    }
}
