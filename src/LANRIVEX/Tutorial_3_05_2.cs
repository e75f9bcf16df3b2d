/*
 * Starts the players' come-running coroutine on the data-load manager, and stays unfinished until
 * that coroutine calls OnEndDirection back.
 */
using UnityEngine;




namespace LANRIVEX
{
	namespace Phase
	{
		public class Tutorial_3_05_2 : PhaseBase
		{
			private bool IsMoveEnd;

			public Tutorial_3_05_2()
			{
				
			}
			

			public void Awake()
			{
				IsMoveEnd = false;
				G.dataloadManager.StartCoroutine(G.g_stageTask.PlayersComeRunning(OnEndDirection));
			}
			

			public void LateUpdate()
			{

			}


			public bool IsFinished()
			{
				if (IsMoveEnd)
				{
					return true;
				}
				return false;
			}

			void OnEndDirection()
			{
				IsMoveEnd = true;
			}
		}
	}
}
