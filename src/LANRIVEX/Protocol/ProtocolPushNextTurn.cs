/*
 * Carries the server's turn-advance push: turn counters, tier, character and enemy values, a faint
 * flag, damage, cost, command info, three user summaries and a variable-length list of newcomers.
 * Pack writes the fields in a fixed order, and Unpack reads them back in exactly that order.
 * Because the wire has no field names, any field that is added or moved must change both methods
 * at once. The default constructor allocates every nested object so a sender can fill the message
 * and pack it directly. Unpack builds each nested object fresh rather than merging into the
 * existing one.
 */
using System.Collections.Generic;
using System.Text;

namespace LANRIVEX.Protocol
{


    /// <summary>
    /// PUSH_TURN_NEXTの同意通知
    /// 
    ///    クルーの情報更新を通知
    ///    最終的に手札を通知、（ＤＥＣＫ更新）
    ///    各クルーがコマンドを決める
    /// 
    /// パケット構造  u8(byte)
    /// ---------HEADER---------
    /// パケットサイズ    u16
    /// パケットID
    /// ---------BODY-----------
    /// 現在のターン数
    /// 次のターン数
    ///
    /// </summary>
    public class ProtocolPushNextTurn : ProtocolBase
    {

        public byte turn;

        public byte nextTurn;

        public byte bossChargeTurn;

        public byte tierId;

        // プレイヤー・エネミーの数値情報
        public ProtocolCharacterInfo characterInfo;

        public ProtocolEnemyInfo enemyInfo;

        public bool isFaintOccurred;

        public ProtocolDamageInfo damageInfo;

        public byte cost;

        public ProtocolCommandInfo commands;

        public ProtocolUserSummary user1;

        public ProtocolUserSummary user2;

        public ProtocolUserSummary user3;

        public List<ProtocolUserInfo> newcomers;

        /// <summary>
        /// Allocates every nested member so Pack never meets a null reference on a freshly built
        /// message. newcomers starts empty, which packs as a count of zero.
        /// </summary>
        public ProtocolPushNextTurn()
        {
            this.characterInfo =  new ProtocolCharacterInfo();
            this.enemyInfo =  new ProtocolEnemyInfo();
            this.damageInfo =  new ProtocolDamageInfo();
            this.commands =  new ProtocolCommandInfo();
            this.user1 = new ProtocolUserSummary();
            this.user2 = new ProtocolUserSummary();
            this.user3 = new ProtocolUserSummary();
            this.newcomers = new List<ProtocolUserInfo>();
        }

        /// <summary>
        /// Allocates no nested objects itself; Unpack creates each one as it reads the body.
        /// </summary>
        public ProtocolPushNextTurn(byte[] pd) : base(pd)
        {
        }

        public override void Pack(LANRIVEX.Units.BinaryPacker pack)
        {

            // Stamps the message id before writing. The id is not among the fields this method
            // writes.
            this.pid = (ushort) PID.PushNextTurn;

            pack.PackU8(this.turn);

            pack.PackU8(this.nextTurn);

            pack.PackU8(this.bossChargeTurn);

            pack.PackU8(this.tierId);

            this.characterInfo.Pack(pack);

            this.enemyInfo.Pack(pack);

            pack.PackBool(this.isFaintOccurred);

            this.damageInfo.Pack(pack);

            pack.PackU8(this.cost);

            this.commands.Pack(pack);

            this.user1.Pack(pack);

            this.user2.Pack(pack);

            this.user3.Pack(pack);

            // The count is written as a ushort ahead of the entries, so the list must hold at most
            // 65535 items. A larger count would wrap in the cast and no longer match the number of
            // entries that follow.
            pack.PackVVal((ushort) this.newcomers.Count);
            foreach (ProtocolUserInfo info in this.newcomers)
            {
                info.Pack(pack);
            }
        }

        public override void Unpack(LANRIVEX.Units.BinaryUnpacker unpack)
        {

            this.turn = unpack.GetU8();

            this.nextTurn =  unpack.GetU8();

            this.bossChargeTurn = unpack.GetU8();

            this.tierId = unpack.GetU8();

            this.characterInfo =  new ProtocolCharacterInfo();
            this.characterInfo.Unpack(unpack);

            this.enemyInfo =  new ProtocolEnemyInfo();
            this.enemyInfo.Unpack(unpack);

            this.isFaintOccurred = unpack.GetBool();

            this.damageInfo =  new ProtocolDamageInfo();
            this.damageInfo.Unpack(unpack);

            this.cost = unpack.GetU8();

            this.commands =  new ProtocolCommandInfo();
            this.commands.Unpack(unpack);

            this.user1 = new ProtocolUserSummary();
            this.user1.Unpack(unpack);

            this.user2 = new ProtocolUserSummary();
            this.user2.Unpack(unpack);

            this.user3 = new ProtocolUserSummary();
            this.user3.Unpack(unpack);

            // Reads the count first, then exactly that many entries. A count of 0 leaves newcomers
            // as an empty list rather than null.
            ushort num = unpack.GetVVal();
            this.newcomers = new List<ProtocolUserInfo>();
            for (ushort i = 0; i < num; i++)
            {
                ProtocolUserInfo info = new ProtocolUserInfo();
                info.Unpack(unpack);
                this.newcomers.Add(info);
            }
        }

        public override string ToString()
        {
            StringBuilder str = new StringBuilder();
            str.Append("[PushTurnEnd turn=");
            str.Append(this.turn);
            str.Append(", nextTurn=");
            str.Append(this.nextTurn);
            str.Append(", bossChargeTurn=");
            str.Append(this.bossChargeTurn);
            str.Append(", tierId=");
            str.Append(this.tierId);
            str.Append(", characters={");
            // Flattens every character from each entry's Value collection into one brace-wrapped
            // list, each followed by a comma; two characters a and b print as {a,b,}.
            foreach (var item in this.characterInfo.characters)
            {
                foreach (var character in item.Value)
                {
                    str.Append(character.ToString());
                    str.Append(",");
                }
            }
            str.Append("}], enemyInfo="+this.enemyInfo);
            str.Append(", damageInfo="+this.damageInfo);
            // user1, user2 and user3 are printed as center, left and right, each with its
            // targetLocalNpcId and name.
            str.Append(", center={"+this.user1.targetLocalNpcId+","+this.user1.name+"}");
            str.Append(", left={"+this.user2.targetLocalNpcId+","+this.user2.name+"}");
            str.Append(", right="+this.user3.targetLocalNpcId+","+this.user3.name+"}");
            return str.ToString();
        }
    }
}
