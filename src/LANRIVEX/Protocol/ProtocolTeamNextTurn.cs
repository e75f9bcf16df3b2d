/*
 * Carries the next-turn state for a team: the nine lane-sorted characters, a counted list of user
 * summaries, then the obelisk, front and kill records. Pack writes these in the order Unpack reads
 * them. The character block has no count of its own, so it must hold nine entries to keep the
 * stream aligned.
 */
using System;
using System.Collections.Generic;
using LANRIVEX.Units;

namespace LANRIVEX.Protocol
{
    public class ProtocolTeamNextTurn
    {
        public ProtocolCharacterInfo characterInfo;
        public List<ProtocolUserSummary> userSummaries;
        public ProtocolObeliskInfo obelisk;
        public ProtocolFrontInfo front;
        public ProtocolKillInfo killInfo;
        public ProtocolTeamNextTurn()
        {
            // A fresh characterInfo has no character map until Unpack runs, so Pack expects this
            // object to have been unpacked or filled first.
            this.characterInfo = new ProtocolCharacterInfo();
            this.userSummaries = new List<ProtocolUserSummary>();
            this.obelisk = new ProtocolObeliskInfo();
            this.front = new ProtocolFrontInfo();
            this.killInfo = new ProtocolKillInfo();
        }
        public void Pack(BinaryPacker pack)
        {
            this.characterInfo.Pack(pack);
            pack.PackVVal((ushort)this.userSummaries.Count);
            foreach (ProtocolUserSummary i in this.userSummaries)
            {
                i.Pack(pack);
            }
            this.obelisk.Pack(pack);
            this.front.Pack(pack);
            this.killInfo.Pack(pack);
        }
        public void Unpack(BinaryUnpacker unpack)
        {
            this.characterInfo = new ProtocolCharacterInfo();
            this.characterInfo.Unpack(unpack);
            this.userSummaries = new List<ProtocolUserSummary>();
            // A count of 0 leaves the summary list empty; the list is rebuilt on each unpack.
            int num = (int)unpack.GetVVal();
            for (int i = 0; i < num; i++)
            {
                ProtocolUserSummary value = new ProtocolUserSummary();
                value.Unpack(unpack);
                this.userSummaries.Add(value);
            }
            this.obelisk = new ProtocolObeliskInfo();
            this.obelisk.Unpack(unpack);
            this.front = new ProtocolFrontInfo();
            this.front.Unpack(unpack);
            this.killInfo = new ProtocolKillInfo();
            this.killInfo.Unpack(unpack);
        }
    }
}
