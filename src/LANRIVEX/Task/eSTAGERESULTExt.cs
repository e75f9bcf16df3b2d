/*
 * Converts a stage result to the Tips stage state: WIN and LOSE map directly, and every other
 * result becomes NONE.
 */
using LANRIVEX.Tables;

namespace LANRIVEX.Task
{
	public static class eSTAGERESULTExt
	{
		public static Tips.eSTAGESTATE ToTipsStageState(this eSTAGERESULT eStageResult)
		{
			switch (eStageResult)
			{
			case eSTAGERESULT.WIN:
				return Tips.eSTAGESTATE.WIN;
			case eSTAGERESULT.LOSE:
				return Tips.eSTAGESTATE.LOSE;
			default:
				return Tips.eSTAGESTATE.NONE;
			}
		}
	}
}
