/*
 * Timer phase that finishes once the duration given to the constructor has passed, or on the next
 * LateUpdate after the static skipFlag is set. Awake restarts the timer and clears the flag, so a
 * skip set before Awake has no effect.
 */
using UnityEngine;

namespace LANRIVEX.Phase
{
	public class DummyPhase : PhaseBase
	{
		private float waitTimeConst;
		private float waitTime;
		public static bool skipFlag;

		public DummyPhase(float _waitTime)
		{
			this.waitTimeConst = _waitTime;
		}

		public void Awake()
		{
			this.waitTime = this.waitTimeConst;
			skipFlag = false;
		}

		public void LateUpdate()
		{
			this.waitTime -= Time.deltaTime;

			if ( skipFlag )
			{
				this.waitTime = 0.0f;
			}
		}

		public bool IsFinished()
		{
			if( this.waitTime <= 0 )
			{
				return true;
			}
			
			return false;
		}

	}
}
