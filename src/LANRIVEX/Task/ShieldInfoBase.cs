/*
 * Base for one shield entry, holding the acting unit id and the target id. The array constructor
 * reads them from indexes 0 and 1; protocol-based subclasses use the empty constructor and assign
 * them directly.
 */
using System.Collections;
using System.Collections.Generic;
using LANRIVEX.Protocol;
using LANRIVEX.Tables;

namespace LANRIVEX.Task
{
    /// <summary>
    /// シールド詳細情報Base
    /// </summary>
    public abstract class ShieldInfoBase
    {
        public byte m_actionid;
        public byte m_targetid;

        /// <summary>
        /// 受信
        /// </summary>
        /// <param name="data"></param>
        public ShieldInfoBase(IList data)
        {
            m_actionid = (byte)((long)data[0]);
            m_targetid = (byte)((long)data[1]);
        }

        public ShieldInfoBase()
        {
        }
    }
}
