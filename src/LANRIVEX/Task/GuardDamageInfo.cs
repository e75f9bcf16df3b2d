/*
 * Records the outcome of one guard action: whether it succeeded, whether it continues, and the
 * damage lists for the guarding unit and for the unit it protected. It is filled either from a
 * six-element decoded array or from a ProtocolGuardDamagePerEffect. GuardSkillInfo holds lists of
 * these for its main and sub effects.
 */
using System.Collections;
using System.Collections.Generic;
using LANRIVEX.Protocol;
using LANRIVEX.Tables;

namespace LANRIVEX.Task
{
    /// <summary>
    /// ガードダメージ情報
    /// </summary>
    public class GuardDamageInfo
    {
        /// <summary>
        /// True when the guard succeeded, taken from isSuccess in the protocol form. m_iscontinue
        /// comes from isContinue.
        /// </summary>
        public bool m_isguard;
        public bool m_iscontinue;
        /// <summary>
        /// Id of the guarding unit, with its damage entries in m_guardDamage.
        /// </summary>
        public byte m_guardid;
        public List<CommandSkillDamageInfo> m_guardDamage;
        /// <summary>
        /// Id of the guarded unit (guardedLocalNpcId), with its own damage entries in
        /// m_supportDamage.
        /// </summary>
        public byte m_supportid;
        public List<CommandSkillDamageInfo> m_supportDamage;

        /// <summary>
        /// 受信
        /// </summary>
        /// <param name="data"></param>
        public GuardDamageInfo(IList data)
        {
            // Expected layout: [0] bool, [1] bool, [2] guard id, [3] list of damage arrays, [4]
            // support id, [5] list of damage arrays. The ids must be boxed longs and are narrowed
            // to byte.
            m_isguard = (bool)data[0];
            m_iscontinue = (bool)data[1];
            m_guardid = (byte)((long)data[2]);
            m_guardDamage = new List<CommandSkillDamageInfo>();

            IList guardArray = (IList)data[3];
            foreach (IList damage in guardArray)
            {
                m_guardDamage.Add(new CommandSkillDamageInfo(damage));
            }

            m_supportid = (byte)((long)data[4]);
            m_supportDamage = new List<CommandSkillDamageInfo>();

            IList supportArray = (IList)data[5];
            foreach (IList damage in supportArray)
            {
                m_supportDamage.Add(new CommandSkillDamageInfo(damage));
            }
        }

        /// <summary>
        /// Proto変換
        /// </summary>
        /// <param name="effect"></param>
        public GuardDamageInfo(ProtocolGuardDamagePerEffect effect)
        {
            m_isguard = effect.isSuccess;
            m_iscontinue = effect.isContinue;
            m_guardid = effect.guardianLocalNpcId;
            m_guardDamage = new List<CommandSkillDamageInfo>();
            foreach (ProtocolEffectDamage damage in effect.guardianDamages)
            {
                m_guardDamage.Add(new CommandSkillDamageInfo(damage));
            }

            m_supportid = effect.guardedLocalNpcId;
            m_supportDamage = new List<CommandSkillDamageInfo>();
            foreach (ProtocolEffectDamage damage in effect.guardedDamages)
            {
                m_supportDamage.Add(new CommandSkillDamageInfo(damage));
            }
        }

        /// <summary>
        /// 文字列化
        /// </summary>
        /// <returns>文字列</returns>
        public override string ToString()
        {
            // Example shape: "True,False,guard:3,<damage>,support:5,<damage>,". Every damage entry
            // is followed by a comma.
            string str = string.Empty;

            str += m_isguard + ",";
            str += m_iscontinue + ",";
            str += "guard:" + m_guardid + ",";
            foreach (CommandSkillDamageInfo damage in m_guardDamage)
            {
                str += damage.ToString() + ",";
            }

            str += "support:" + m_supportid + ",";
            foreach (CommandSkillDamageInfo damage in m_supportDamage)
            {
                str += damage.ToString() + ",";
            }

            return str;
        }
    }
}
