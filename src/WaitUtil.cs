/*
 * Runs an action at once, handing it a completion callback, and returns a coroutine that yields
 * every frame until that callback is called.
 */
using UnityEngine;
using System;
using System.Collections;

public class WaitUtil
{
	class WaitUtilImpl
	{
		bool			m_end;

		private void onEnd()
		{
			m_end = true;
		}

		public Coroutine Go(Action<Action> action)
		{
			action(onEnd);
			return G.dataloadManager.StartCoroutine(routine());
		}
		
		IEnumerator routine()
		{
			while(!m_end){
				yield return null;
			}
		}
	}
	
	public static Coroutine WaitFor(Action<Action> action)
	{
		WaitUtilImpl thisObj = new WaitUtilImpl();
		return thisObj.Go(action);
	}
}
