/*
 * Gives Japanese labels for lane indexes and converts each lane back to its interval index, the
 * reverse of eINTERVALINDEXExt.ToLaneIndex.
 */
namespace LANRIVEX.Task
{
	public static class eLANEINDEXExt
	{
		public static string Description(this eLANEINDEX eLaneIndex)
		{
			switch (eLaneIndex)
			{
			case eLANEINDEX.NORMAL:
				return "プレイヤーの配置レーン";
			case eLANEINDEX.LESSER:
				return "ザコの配置レーン";
			case eLANEINDEX.WIN:
				return "勝利時の配置レーン";
			case eLANEINDEX.PHOTO:
				return "撮影時の配置レーン";
			default:
				return "?";
			}
		}
		
		public static eINTERVALINDEX toIntervalIndex(this eLANEINDEX eLaneIndex)
		{
			switch (eLaneIndex)
			{
			case eLANEINDEX.NORMAL:
				return eINTERVALINDEX.NORMAL;
			case eLANEINDEX.LESSER:
				return eINTERVALINDEX.LESSER;
			case eLANEINDEX.WIN:
				return eINTERVALINDEX.WIN;
			case eLANEINDEX.PHOTO:
				return eINTERVALINDEX.PHOTO;
			default:
				// Unlisted lanes fall back to the NORMAL interval.
				return eINTERVALINDEX.NORMAL;
			}
		}
	}
}
