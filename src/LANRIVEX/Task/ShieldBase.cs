/*
 * Common base for shield results. It holds the scene and the shield effect type each subclass
 * sets, and makes every subclass supply its own ToString.
 */
using LANRIVEX.Protocol;
using LANRIVEX.Tables;

namespace LANRIVEX.Task
{
    /// <summary>
    /// シールド情報ベース
    /// </summary>
    public abstract class ShieldBase
    {
        public byte m_scene;
        public eEFFECTTYPE m_seffecttype;

        /// <summary>
        /// 文字列化
        /// </summary>
        /// <returns>文字列</returns>
        public abstract override string ToString();
    }
}
