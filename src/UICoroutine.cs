/*
 * Chains two tween groups found by name in an Art_GameObjectList. It plays the start group, waits
 * on a coroutine after that group finishes, then plays the end group and passes the completion
 * callback to it.
 */
using System;
using System.Collections;
using UnityEngine;

public class UICoroutine : MonoBehaviour 
{
	// UI制御
	public void PlayTween(Art_GameObjectList objlist,string starttween,string endtween,float wait,Action complete = null,float startdelay = 0) 
	{
		// If the start object is not found, nothing plays and complete is never called.
		if(objlist.FindByName(starttween) == null) 
			return;

		// The delay is written only to tweeners whose tweenGroup matches the player's target ID,
		// and only when startdelay is positive.
		if(startdelay > 0) 
		{
			Art_UIPlayTweens tweens = objlist.FindByName(starttween).GetComponent<Art_UIPlayTweens>();
			var list = tweens.targetObject.GetComponentsInChildren<UITweener>();
			foreach(UITweener t in list) 
			{
				if(t.tweenGroup != tweens.twTargetID) 
					continue;

				t.delay = startdelay;
			}
		}

		objlist.FindByName(starttween).GetComponent<Art_UIPlayTweens>().Play(delegate ()
		{
			// The start delay is added to the wait. For example, wait 1.0 and startdelay 0.5 give
			// a 1.5-second wait after the start group's completion callback.
			StartCoroutine(WaitAction(objlist,endtween,wait + startdelay,complete));
		});
	}

	private IEnumerator WaitAction(Art_GameObjectList objlist,string endtween,float wait,Action complete)
	{
		yield return new WaitForSeconds(wait);
		// If the end object is not found, the coroutine stops and complete is never invoked.
		if(objlist.FindByName(endtween) == null) 
			yield break;

		objlist.FindByName(endtween).GetComponent<Art_UIPlayTweens>().Play(complete);
	}
}
