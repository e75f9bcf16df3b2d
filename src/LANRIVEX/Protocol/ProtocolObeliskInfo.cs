/*
 * Reads and writes the obelisk's state: an embedded base enemy record followed by its tier,
 * tiredness and faint fields. The enemy is the base ProtocolEnemy, so no position byte follows its
 * buff lists.
 */
using LANRIVEX.Units;

namespace LANRIVEX.Protocol
{
    public class ProtocolObeliskInfo
    {
        public ProtocolEnemy enemy;
        public byte tierId;
        public byte tiredness;
        public bool faint;
        public byte faintRemainingTurn;
        public bool tierChanged;
        public bool faintOccurred;

        public ProtocolObeliskInfo()
        {
        }

        /// <summary>
        /// Field order must mirror Pack. enemy is only created here, so Pack expects an instance
        /// that has been unpacked or had enemy set.
        /// </summary>
        public virtual void Unpack(BinaryUnpacker unpack)
        {
            this.enemy = new ProtocolEnemy();
            this.enemy.Unpack(unpack);
            this.tierId = unpack.GetU8();
            this.tiredness = unpack.GetU8();
            this.faint = unpack.GetBool();
            this.faintRemainingTurn = unpack.GetU8();
            this.tierChanged = unpack.GetBool();
            this.faintOccurred = unpack.GetBool();
        }
        public void Pack(BinaryPacker pack)
        {
            this.enemy.Pack(pack);
            pack.PackU8(this.tierId);
            pack.PackU8(this.tiredness);
            pack.PackBool(this.faint);
            pack.PackU8(this.faintRemainingTurn);
            pack.PackBool(this.tierChanged);
            pack.PackBool(this.faintOccurred);
        }
    }
}
