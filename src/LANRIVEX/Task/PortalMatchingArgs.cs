/*
 * Stage change arguments for portal matching: both constructors defer to StageChangeArgs, then set
 * m_isPortalMatching true after the base runs.
 */
using UnityEngine;

namespace LANRIVEX.Task
{
    /// ステージ遷移時に渡すパラメータ
    public class PortalMatchingArgs : StageChangeArgs
    {
        public PortalMatchingArgs(ushort stageid, Api.BattleStartInfo battleStartInfo) : base(stageid, battleStartInfo)
        {
            m_isPortalMatching = true;
		}

        public PortalMatchingArgs(ushort stageid, uint roomid) : base(stageid, roomid)
        {
            m_isPortalMatching = true;
        }
	}
}
