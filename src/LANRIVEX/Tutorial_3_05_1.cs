/*
 * Battle scenario that passes its scenario id to the base class and adds nothing on awake.
 */
using UnityEngine;
using System;

namespace LANRIVEX
{
	namespace TutorialPhase
	{
		public class Tutorial_3_05_1 : TutorialBattleScenario
		{
			public Tutorial_3_05_1(UInt16 scenarioId)
				: base(scenarioId)
			{
				
			}
			
			
			protected override void OnAwake()
			{

			}
		}
	}
}
