/// <summary>
/// configテーブル(G.configParamHolder)のキー
/// </summary>
public static class ConfigParamHolder
{
	/// <summary>
	/// These keys are plain uint constants, and ConfigParamID's ids carry on from 4098.
	/// </summary>
	public static class eParmeterIndex
	{
		/// <summary>スタミナ1回復の秒数</summary>
		public const uint STAMINA_RECOVERY_TIME = 4097;
	}
}
