/*
 * Converts an enemy snapshot from the server into lookup tables: EnemyInfo copies the enemy's
 * tiredness, faint and lane state, then builds one PartsInfo per boss part and one ZakoInfo per
 * small enemy, each keyed by its local npc id. PartsInfo copies HP, weakness state and buff lists,
 * and ZakoInfo adds a position. The ToString methods flatten everything into one string.
 */
using System.Collections.Generic;

using LANRIVEX.Units;
using LANRIVEX.Protocol;


namespace LANRIVEX.Task
{
    ///ケネル情報
    public class PartsInfo
    {
        public byte m_id;
        public uint m_hp;
        public uint m_maxhp;
        public eWEAKNESSSTAT m_weaknessStat;
        public List<Buff> m_buffs;
        public List<DeBuff> m_debuffs;

        //--------------------------------------------
        public PartsInfo(ProtocolEnemy enemy)
        {
            m_id = enemy.localNpcId;
            m_hp = enemy.hp;
            m_maxhp = enemy.maxHp;
            m_weaknessStat = (eWEAKNESSSTAT)enemy.weaknessStat;

            m_buffs = new List<Buff>();
            foreach (var param in enemy.buffs)
            {
                m_buffs.Add(new Buff(param));
            }
            m_debuffs = new List<DeBuff>();
            foreach (var param in enemy.debuffs)
            {
                m_debuffs.Add(new DeBuff(param));
            }
        }
        /// <summary>
        /// Writes id, HP and weakness state; the buff and debuff strings follow with no separator
        /// between them.
        /// </summary>
        public override string ToString()
        {
            var buffer = string.Empty;
            buffer += m_id + ",";
            buffer += m_hp + ",";
            buffer += m_weaknessStat + ",";
            foreach (var data in m_buffs)
                buffer += data.ToString();
            foreach (var data in m_debuffs)
                buffer += data.ToString();

            return buffer;
        }
    }

    /// 雑魚敵情報
    public class ZakoInfo : PartsInfo
    {
        public byte m_position;
        /// <summary>
        /// The base constructor runs first, so the shared enemy fields are read before the position
        /// is added.
        /// </summary>
        public ZakoInfo(ProtocolEnemyZako zakoinfos) : base(zakoinfos)
        {
            m_position = zakoinfos.position;
        }
        /// <summary>
        /// Appends a comma and the position after the base string.
        /// </summary>
        public override string ToString()
        {
            var buffer = string.Empty;
            buffer += base.ToString() + "," + m_position;
            return buffer;
        }
    }

    /// 敵情報
    public class EnemyInfo
    {
        public byte m_mainTarget;
        public byte m_tiredness;
        public bool m_isTierChanged;
        public bool m_isFaint;
        public byte m_faintRemainingTurn;
        public byte m_faintScene;
        public bool m_faintOccurred;
        public eLANETYPE m_lane;
        /// <summary>
        /// Both dictionaries are created by their initializers, so an EnemyInfo from the empty
        /// constructor has empty tables rather than null ones.
        /// </summary>
        public Dictionary<byte, PartsInfo> m_parts = new Dictionary<byte, PartsInfo>();
        public Dictionary<byte, ZakoInfo> m_zakos = new Dictionary<byte, ZakoInfo>();

        //--------------------------------------------
        public EnemyInfo()
        {
        }

        //--------------------------------------------
        public EnemyInfo(ProtocolEnemyInfo enemyinfos)
        {
            m_tiredness = enemyinfos.tiredness;
            m_isFaint = enemyinfos.faint;
            m_faintRemainingTurn = enemyinfos.faintRemainingTurn;
            m_lane = (eLANETYPE)enemyinfos.lane;
            m_isTierChanged = enemyinfos.tireChanged;
            //失神演出座標情報の取得
            m_faintScene = enemyinfos.faintScene;
            //失神演出中フラグの取得
            m_faintOccurred = enemyinfos.faintOccurred;

            foreach (var boss in enemyinfos.bosses)
            {
                var part = new PartsInfo(boss);
                m_parts.Add(part.m_id, part);
            }

            foreach (var zako in enemyinfos.zakos)
            {
                var zakoinfo = new ZakoInfo(zako);
                m_zakos.Add(zakoinfo.m_id, zakoinfo);
            }
        }
        /// <summary>
        /// Each table entry is written as key, comma, then the entry's own string, with nothing
        /// between entries.
        /// </summary>
        public override string ToString()
        {
            var buffer = string.Empty;
            buffer += m_tiredness + ",";
            buffer += m_isFaint + ",";
            buffer += m_faintRemainingTurn + ",";
            buffer += m_lane + ",";
            foreach (var data in m_parts)
                buffer += data.Key + "," + data.Value.ToString();
            foreach (var data in m_zakos)
                buffer += data.Key + "," + data.Value.ToString();
            return buffer;
        }
    }
}
