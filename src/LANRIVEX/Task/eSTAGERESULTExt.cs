using LANRIVEX.Tables.Tips;

namespace LANRIVEX.Task
{
	public static class eSTAGERESULTExt
	{
		/// <summary>
		/// Only WIN and LOSE have a tips state; any other result maps to NONE.
		/// </summary>
		public static eSTAGESTATE ToTipsStageState(this eSTAGERESULT eStageResult)
		{
			switch (eStageResult)
			{
			case eSTAGERESULT.WIN:
				return eSTAGESTATE.WIN;
			case eSTAGERESULT.LOSE:
				return eSTAGESTATE.LOSE;
			default:
				return eSTAGESTATE.NONE;
			}
		}
	}
}
