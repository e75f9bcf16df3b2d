/*
 * Carries the server's answer to a join-room request: a result code and room id first. On success
 * these are followed by the stage id, a lane byte, the first-turn flag, the tier, three user
 * records, enemy and command info, and one target byte per lane. Unpack reads past the room id
 * only when the result is success, and ToString follows the same rule, while Pack writes every
 * field whatever the result. UserInfos returns the three user records as a list in user1, user2,
 * user3 order.
 */
using System.Collections.Generic;
using System.Text;

namespace LANRIVEX.Protocol
{
    public class ProtocolResponseJoinRoom : ProtocolBase
    {
        /// <summary>
        /// The values are stored as the result byte on the wire. Only 0, the success value, makes
        /// Unpack read the detail fields.
        /// </summary>
        public enum eResponseLogin : byte
        {
            RESPONSE_JOIN_ROOM_SUCCESS = 0,
            RESPONSE_JOIN_ROOM_DATA_LOAD_ERROR = 1,
            RESPONSE_JOIN_ROOM_INVALID_LOGIN_CODE = 2,
        }

        public byte result;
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
        /// Allocates every nested object so a sender can pack the full message without null
        /// references.
        /// </summary>
        public ProtocolResponseJoinRoom()
        {
            this.user1 = new ProtocolUserInfo();
            this.user2 = new ProtocolUserInfo();
            this.user3 = new ProtocolUserInfo();

            this.enemyInfo = new ProtocolEnemyInfo();

            this.commandInfo =  new ProtocolCommandInfo();
        }

        public ProtocolResponseJoinRoom(byte[] pd) : base(pd)
        {

        }

        #region GetSet
        /// <summary>
        /// Casts without checking, so an unlisted code such as 3 simply fails the success
        /// comparison and the detail fields are skipped.
        /// </summary>
        public eResponseLogin Result { get { return (eResponseLogin)this.result;} }
        /// <summary>
        /// Creates a new list on each read holding the same three references. Changes to the list
        /// do not affect the fields, but edits to an entry do.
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

            this.pid = (ushort)PID.ResponseJoinRoom;

            // result and roomId lead the body. The remaining fields follow unconditionally in this
            // method.
            pack.PackU8(result);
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
            this.result = unpack.GetU8();
            this.roomId = unpack.GetU32();

            // 成功ならば詳細データを送信
            if (Result == eResponseLogin.RESPONSE_JOIN_ROOM_SUCCESS)
            {
                this.masterStageId = unpack.GetU16();
                this.lane = unpack.GetU8();
                this.isFirstTurn = unpack.GetBool();

                this.tierId = unpack.GetU8();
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
        }

        public override string ToString()
        {
            StringBuilder str = new StringBuilder();
            str.Append("[ResponseJoinRoom]");
            str.Append(this.result);
            str.Append(",");
            str.Append(this.roomId);

            // 成功ならば詳細データを送信
            if (Result == eResponseLogin.RESPONSE_JOIN_ROOM_SUCCESS)
            {
                str.Append(",");
                str.Append(this.masterStageId);
                str.Append(",");
                str.Append(this.isFirstTurn);
                str.Append(",");
                str.Append(this.tierId);
                str.Append(",");
                str.Append(this.user1.ToString());
                str.Append(",");
                str.Append(this.user2.ToString());
                str.Append(",");
                str.Append(this.user3.ToString());

                str.Append(",");
                str.Append(this.enemyInfo.ToString());

                str.Append(",");
                str.Append(this.commandInfo.ToString());
            }
            return str.ToString();
        }

    }
}
