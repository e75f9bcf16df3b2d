/*
 * Holds the battle server address, port, own lane and a fixed timeout of 500, taken from the boss
 * battle start response or from explicit values.
 */
using LANRIVEX.Protocol;
using LANRIVEX.Units;
using LANRIVEX.Api;


namespace LANRIVEX.Task
{
	///サーバー情報
	public class ServerInfo
	{
		public string m_ipaddress;
		public ushort m_port;
		public eLANETYPE m_mylane;
		public ushort m_timeout;

		public ServerInfo(ApiBattleInfo api)
		{
			var work = api.ApiResponse.Value.BattleStartBoss;
			m_ipaddress = work.IpAddress;
			// Port and lane are narrowed by casts; in the default unchecked context an
			// out-of-range value wraps instead of throwing.
			m_port = (ushort)work.Port;
			m_mylane = (eLANETYPE)(byte)work.Lane;
			m_timeout = 500;
		}


		public ServerInfo(string ipaddress, ushort port, eLANETYPE lane)
		{
			m_ipaddress = ipaddress;
			m_port = port;
			m_mylane = lane;
			m_timeout = 500;
		}
	}
}
