/*
 * Decodes and encodes the enemy side of a battle: a list of bosses, a list of zako entries, then a
 * run of single-byte and boolean fields. Unpack and Pack follow the same order, with each list
 * sent as a GetVVal/PackVVal count followed by its entries, so any new field must go in the same
 * spot in both methods. Unpack also logs each boss and zako as it is read.
 */
using System.Collections.Generic;
using LANRIVEX.Units;
using Damage;

namespace LANRIVEX.Protocol
{
    public class ProtocolEnemyInfo
    {

        public List<ProtocolEnemy> bosses;
        public List<ProtocolEnemyZako> zakos;
        public byte tiredness;
        public bool faint;
        public byte faintScene;
        public byte faintRemainingTurn;
        public byte lane;
        public byte turnForChangeDirection;

        public bool tireChanged;

        public bool drop1BossIdBroken;
        public bool drop2BossIdBroken;
        /// <summary>
        /// faintOccurred is neither read by Unpack nor written by Pack. It keeps whatever value was
        /// set on the object, false by default, and appears only in ToString.
        /// </summary>
        public bool faintOccurred;



        public ProtocolEnemyInfo() { }

        public void Unpack(BinaryUnpacker unpack)
        {
            // ボス系
            bosses = new List<ProtocolEnemy>();
            // Counts are read as ushort, so each list holds at most 65535 entries. Each boss
            // consumes its own bytes before the next one starts.
            ushort boss_num = unpack.GetVVal();
            for (int i = 0; i < boss_num; i++)
            {
                ProtocolEnemy boss = new ProtocolEnemy();
                boss.Unpack(unpack);
                bosses.Add(boss);
                TriLogger.Log("boss:" + boss.ToString());
            }

            // ザコ系
            zakos = new List<ProtocolEnemyZako>();
            ushort zako_num = unpack.GetVVal();
            for (int i = 0; i < zako_num; i++)
            {
                ProtocolEnemyZako zako = new ProtocolEnemyZako();
                zako.Unpack(unpack);
                zakos.Add(zako);
                TriLogger.Log("zako:" + zako.ToString());
            }

            // These scalars come straight after the last zako with no count or tag, so they are
            // found only by position. Reordering any of them here without the same change in Pack
            // shifts every field after it.
            tiredness = unpack.GetU8();
            faint = unpack.GetBool();
            faintScene = unpack.GetU8();
            faintRemainingTurn = unpack.GetU8();
            lane = unpack.GetU8();
            turnForChangeDirection = unpack.GetU8();
            tireChanged = unpack.GetBool();
            drop1BossIdBroken = unpack.GetBool();
            drop2BossIdBroken = unpack.GetBool();
        }
        public void Pack(BinaryPacker pack)
        {
            // List counts are cast to ushort to fit PackVVal, the same width Unpack reads them
            // back as.
            pack.PackVVal((ushort)bosses.Count);
            foreach (ProtocolEnemy boss in bosses)
            {
                boss.Pack(pack);
            }
            pack.PackVVal((ushort)zakos.Count);
            foreach (ProtocolEnemyZako zako in zakos)
            {
                zako.Pack(pack);
            }
            pack.PackU8(tiredness);
            pack.PackBool(faint);
            pack.PackU8(faintScene);
            pack.PackU8(faintRemainingTurn);
            pack.PackU8(lane);
            pack.PackU8(turnForChangeDirection);
            pack.PackBool(tireChanged);
            pack.PackBool(drop1BossIdBroken);
            pack.PackBool(drop2BossIdBroken);
        }

        public override string ToString()
        {
            var s = new System.Text.StringBuilder();
            // A comma follows every boss and zako, including the last, so two bosses print as
            // bosses={A,B,}.
            s.Append("[ProtocolEnemyInfo: bosses={");
            foreach (var b in bosses)
            {
                s.Append(b.ToString());
                s.Append(",");
            }
            s.Append("}, zakos={");
            
            foreach (var z in zakos)
            {
                s.Append(z.ToString());
                s.Append(",");
            }
            s.Append("}, tiredness=");
            s.Append(tiredness);
            s.Append(", faint=");
            s.Append(faint);
            s.Append(", faintScene=");
            s.Append(faintScene);
            s.Append(", faintRemainingTurn=");
            s.Append(faintRemainingTurn);
            s.Append(", lane=");
            s.Append(lane);
            s.Append(", turnForChangeDirection=");
            s.Append(turnForChangeDirection);
            s.Append(", tireChanged=");
            s.Append(tireChanged);
            s.Append(", drop1BossIdBroken=");
            s.Append(drop1BossIdBroken);
            s.Append(", drop2BossIdBroken=");
            s.Append(drop2BossIdBroken);
            s.Append(", faintOccurred=");
            s.Append(faintOccurred);
            s.Append("]");
            return s.ToString();
        }
    }
}
