/*
 * Gives Japanese labels for interval (standing-position) indexes and converts them to lane
 * indexes. The conversion is used alongside eLANEINDEXExt.toIntervalIndex.
 */
namespace LANRIVEX.Task
{
	public static class eINTERVALINDEXExt
	{
		public static string Description(this eINTERVALINDEX eIntervalIndex)
		{
			switch (eIntervalIndex)
			{
			case eINTERVALINDEX.NORMAL:
				return "プレイヤーの配置位置";
			case eINTERVALINDEX.WIN:
				return "勝利時の立ち位置";
			case eINTERVALINDEX.LESSER:
				return "ザコの配置位置";
			case eINTERVALINDEX.GUARD:
				return "ガード時の立ち位置";
			case eINTERVALINDEX.PHOTO:
				return "撮影時の立ち位置";
			default:
				return "?";
			}
		}
		
		public static eLANEINDEX ToLaneIndex(this eINTERVALINDEX eIntervalIndex)
		{
			switch (eIntervalIndex)
			{
			case eINTERVALINDEX.NORMAL:
				return eLANEINDEX.NORMAL;
			case eINTERVALINDEX.LESSER:
				return eLANEINDEX.LESSER;
			case eINTERVALINDEX.GUARD:
				// GUARD has no lane of its own and shares NORMAL. So
				// GUARD.ToLaneIndex().toIntervalIndex() yields NORMAL, not GUARD.
				return eLANEINDEX.NORMAL;
			case eINTERVALINDEX.WIN:
				return eLANEINDEX.WIN;
			case eINTERVALINDEX.PHOTO:
				return eLANEINDEX.PHOTO;
			default:
				// Unlisted values fall back to NORMAL rather than failing.
				return eLANEINDEX.NORMAL;
			}
		}
	}
}
