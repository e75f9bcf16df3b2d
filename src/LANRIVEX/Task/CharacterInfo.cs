/*
 * Builds per-lane party snapshots from turn-end character data: PartyInfo walks each lane's list
 * and turns every entry into a CharacterInfo, which copies id and HP and wraps each buff and
 * debuff. Both ToString methods flatten the result into one comma-separated line.
 */
using System.Collections.Generic;

using Damage;

using LANRIVEX.Units;
using LANRIVEX.Protocol;



namespace LANRIVEX.Task
{
    /// キャラクターの情報
    public class CharacterInfo
    {
        public byte m_id;
        public uint m_hp;
        public uint m_maxhp;
        public List<Buff> m_buffs;
        public List<DeBuff> m_debuffs;

        //-------------------------------------------
        public CharacterInfo(ProtoCharacterForTurnEnd protocol)
        {
            m_id = protocol.localNpcId;
            m_hp = protocol.hp;
            m_maxhp = protocol.maxHp;
            m_buffs = new List<Buff>();
            foreach (var param in protocol.buffs)
            {
                m_buffs.Add(new Buff(param));
            }
            m_debuffs = new List<DeBuff>();
            foreach (var param in protocol.debuffs)
            {
                m_debuffs.Add(new DeBuff(param));
            }
        }
        /// <summary>
        /// The output ends with a trailing comma, e.g. id 3 with HP 80 of 100 and no buffs or
        /// debuffs gives "3,80,100,".
        /// </summary>
        public override string ToString()
        {
            var buffer = string.Empty;
            buffer += m_id + ",";
            buffer += m_hp + ",";
            buffer += m_maxhp + ",";
            foreach (var data in m_buffs)
                buffer += data.ToString() + ",";
            foreach (var data in m_debuffs)
                buffer += data.ToString() + ",";

            return buffer;
        }
    }

    /// パーティ情報
    public class PartyInfo
    {
        public Dictionary<eLANETYPE, List<CharacterInfo>> m_party = new Dictionary<eLANETYPE, List<CharacterInfo>>();

        //-------------------------------------------
        public PartyInfo()
        {
            m_party = new Dictionary<eLANETYPE, List<CharacterInfo>>();
        }

        //-------------------------------------------
        public PartyInfo(Dictionary<eLANETYPE, List<ProtoCharacterForTurnEnd>> protocol)
        {
            foreach(var lane in protocol)
            {
                var info = new List<CharacterInfo>();
                foreach(var data in lane.Value)
                {
                    info.Add(new CharacterInfo(data));
                }
                m_party.Add(lane.Key, info);
            }
        }
        /// <summary>
        /// Writes each lane key followed by its characters, so the last character of one lane runs
        /// straight into the next lane's key.
        /// </summary>
        public override string ToString()
        {
            var buffer = string.Empty;
            foreach (var Lanedata in m_party)
            {
                buffer += Lanedata.Key + ",";
                foreach (var Characterdata in Lanedata.Value)
                {
                    buffer += Characterdata.ToString() + ",";
                }
            }

            return buffer;
        }
    }
}
