/// <summary>
/// Sound ids (the AudioManager loads ids below 1000 from Sounds/BGM and the rest from Sounds/SE),
/// named as the draw screens call them. The tap sound is the 1000 the other screens play; the
/// rest are numbered after it, the sound table being absent.
/// </summary>
public static class CommonSE
{
	public enum ID : ushort
	{
		SYS_TAP_OTHER = 1000,
		SYS_RESULT_PANEL_DISPLAY = 1100,
		SYS_GACHA_CHECK_ITEM,
		PROD_UIMV_GACHA_MONOSTONE_HN,
		PROD_UIMV_GACHA_MONOSTONE_R,
		PROD_UIMV_GACHA_MONOSTONE_SR,
		PROD_UIMV_GACHA_R,
		PROD_UIMV_GACHA_SR,
		PROD_UIMV_GACHA_SSR,
	}
}

public static class BGM
{
	public enum ID : ushort
	{
		BGM_GACHA = 20,
		BGM_GACHAMOVIE_LOOP_01,
	}
}
