/*
 * Battle scenario that forwards its scenario id to the base class and does nothing extra on awake.
 */
using UnityEngine;
using System;

namespace LANRIVEX
{
	namespace TutorialPhase
	{
		public class Tutorial_3_09_1 : TutorialBattleScenario
		{
			public Tutorial_3_09_1(UInt16 scenarioId)
				: base(scenarioId)
			{
				
			}
			
			
			protected override void OnAwake()
			{
			}
		}
	}
}
