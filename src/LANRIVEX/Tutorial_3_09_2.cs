/*
 * Sets the current turn's tier id to 10 on awake and finishes at the first IsFinished check.
 */
using UnityEngine;




namespace LANRIVEX
{
	namespace Phase
	{
		public class Tutorial_3_09_2 : PhaseBase
		{
			public Tutorial_3_09_2()
			{
				
			}
			

			public void Awake()
			{
				G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierID = 10;
			}
			

			public void LateUpdate()
			{

			}


			public bool IsFinished()
			{
				return true;
			}
		}
	}
}
