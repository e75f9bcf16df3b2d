/*
 * Carries the server's reply to a rejoin request: room id, stage id, lane, first-turn flag, tier,
 * three user records, enemy and command info, and one target byte per lane. Its layout is the join
 * response's layout without the leading result byte. Unpack reads every field unconditionally, so
 * there is no failure branch. Pack and Unpack walk the same fixed order, which any change must
 * keep in step.
 */
using System.Collections.Generic;
using System.Text;

namespace LANRIVEX.Protocol
{
    public class ProtocolResponseRejoinRoom : ProtocolBase
    {
        public uint roomId;
        public ushort masterStageId;

        public byte lane;
        public bool isFirstTurn;

        public byte tierId;
        public ProtocolUserInfo user1;
        public ProtocolUserInfo user2;
        public ProtocolUserInfo user3;

        public ProtocolEnemyInfo enemyInfo;

        public ProtocolCommandInfo commandInfo;

        public byte laneCenterTarget;
        public byte laneLeftTarget;
        public byte laneRightTarget;

        /// <summary>
        /// Allocates all nested objects so Pack can run on a freshly built reply.
        /// </summary>
        public ProtocolResponseRejoinRoom()
        {
            this.user1 = new ProtocolUserInfo();
            this.user2 = new ProtocolUserInfo();
            this.user3 = new ProtocolUserInfo();
            this.enemyInfo = new ProtocolEnemyInfo();
            this.commandInfo =  new ProtocolCommandInfo();
        }

        public ProtocolResponseRejoinRoom(byte[] pd) : base(pd)
        {

        }

        #region GetSet
        /// <summary>
        /// Builds a fresh list on each read with the same three references in user1, user2, user3
        /// order. ToString iterates this list.
        /// </summary>
        public List<ProtocolUserInfo> UserInfos
        {
            get
            {
                List<ProtocolUserInfo> users = new List<ProtocolUserInfo>();
                users.Add(user1);
                users.Add(user2);
                users.Add(user3);
                return users;
            }
        }
        #endregion

        public override void Pack(LANRIVEX.Units.BinaryPacker pack)
        {

            this.pid = (ushort)PID.ResponseRejoinRoom;

            pack.PackU32(this.roomId);

            pack.PackU16(this.masterStageId);
            pack.PackU8(this.lane);
            pack.PackBool(this.isFirstTurn);

            pack.PackU8(this.tierId);
            this.user1.Pack(pack);
            this.user2.Pack(pack);
            this.user3.Pack(pack);

            this.enemyInfo.Pack(pack);

            this.commandInfo.Pack(pack);

            pack.PackU8(this.laneCenterTarget);
            pack.PackU8(this.laneLeftTarget);
            pack.PackU8(this.laneRightTarget);
        }

        public override void Unpack(LANRIVEX.Units.BinaryUnpacker unpack)
        {
            this.roomId = unpack.GetU32();

            this.masterStageId = unpack.GetU16();
            this.lane = unpack.GetU8();
            this.isFirstTurn = unpack.GetBool();

            this.tierId = unpack.GetU8();
            // Each user record is created anew before unpacking, so no state from an earlier read
            // leaks in.
            this.user1 = new ProtocolUserInfo();
            this.user1.Unpack(unpack);
            this.user2 = new ProtocolUserInfo();
            this.user2.Unpack(unpack);
            this.user3 = new ProtocolUserInfo();
            this.user3.Unpack(unpack);

            this.enemyInfo = new ProtocolEnemyInfo();
            this.enemyInfo.Unpack(unpack);

            this.commandInfo = new ProtocolCommandInfo();
            this.commandInfo.Unpack(unpack);

            this.laneCenterTarget = unpack.GetU8();
            this.laneLeftTarget = unpack.GetU8();
            this.laneRightTarget = unpack.GetU8();
        }

        public override string ToString()
        {
            StringBuilder str = new StringBuilder();
            // lane and the per-lane target bytes are left out of this text form.
            str.Append("[ResponseRejoinRoom]");
            str.Append(this.roomId);
            str.Append(",");
            str.Append(this.masterStageId);
            str.Append(",");
            str.Append(this.isFirstTurn);
            str.Append(",");
            str.Append(this.tierId);
            str.Append(",");

            // Each user record is followed by a comma, which also separates the last one from the
            // enemy info.
            foreach (var userInfo in this.UserInfos)
            {
                str.Append(userInfo.ToString());
                str.Append(",");
            }

            str.Append(this.enemyInfo.ToString());
            str.Append(",");
            str.Append(this.commandInfo.ToString());

            return str.ToString();
        }
    }
}
