/*
 * Holds one damage entry with an amount, an effect type, a turn count and boss body damage. The
 * values are copied from a ProtocolEffectDamage, or left at zero and NONE by the parameterless
 * constructor. ToString prints the four values in brackets.
 */
using LANRIVEX.Protocol;
using LANRIVEX.Tables;

namespace LANRIVEX.Task
{
    /// <summary>
    /// トリリンクダメージ情報
    /// </summary>
    public class PrivavanDamage
    {
        public uint m_damage;
        public eEFFECTTYPE m_effectType;
        public byte m_turn;
        public uint m_bossdamage;

        public PrivavanDamage()
        {
            m_damage = 0;
            m_effectType = eEFFECTTYPE.NONE;
            m_turn = 0;
            m_bossdamage = 0;
        }

        /// <summary>
        /// Proto変換
        /// </summary>
        /// <param name="damage"></param>
        public PrivavanDamage(ProtocolEffectDamage damage)
        {
            m_damage = damage.damage;
            m_effectType = (eEFFECTTYPE)damage.effectType;
            m_turn = damage.actionCount;
            m_bossdamage = damage.bossBodyDamage;
        }

        /// <summary>
        /// 文字列化
        /// </summary>
        /// <returns>文字列</returns>
        public override string ToString()
        {
            string str = "[";
            // Example: damage 120, turn 2 and boss damage 30 print "[120,<effect>,2,30]".
            str += m_damage + "," + m_effectType + "," + m_turn + "," + m_bossdamage;
            str += "]";
            return str;
        }
    }
}
