/// <summary>
/// 効果音ID(SoundTriggerComponentと同じ番号)
/// </summary>
public static class AudioEnum
{
	public static class SE
	{
		/// <summary>
		/// Same id as AUDIO.SE_UI.SE_CO_UI_TAP_BASIC_CK, the common tap sound.
		/// </summary>
		public const ushort System_Next = 1000;
	}
}
