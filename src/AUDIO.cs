/// <summary>
/// 効果音ID(SoundTriggerComponentと同じ番号)
/// </summary>
public static class AUDIO
{
	public static class SE_UI
	{
		/// <summary>
		/// Tap sound 1000: AudioEnum.SE.System_Next and CommonSE's SYS_TAP_OTHER use this same id.
		/// </summary>
		public const ushort SE_CO_UI_TAP_BASIC_CK = 1000;
		public const ushort SE_CO_UI_TAP_BASIC_NO = 1001;
		public const ushort SE_CO_UI_MOVE_INSIDE_SCREEN = 1002;
	}
}
