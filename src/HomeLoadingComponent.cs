/*
 * Runs the panel's open and close tweens as coroutines. A caller can yield on Open or Close and
 * resumes once the tween's completion callback fires.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HomeLoadingComponent : GameObjectListComponentBase
{
	public enum eANIMATION : byte
	{
		OPEN = 0x1,
		CLOSE,
	}

	private Dictionary<eANIMATION, Art_UIPlayTweens> anim = new Dictionary<eANIMATION, Art_UIPlayTweens>();

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);

		switch (obj.name)
		{
			case "tween0": anim.Add(eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>()); break;
			case "tween1": anim.Add(eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>()); break;
		}
	}

	public IEnumerator Open()
	{
		// The flag is cleared by the Play callback; the loop yields one frame at a time until
		// then. It needs the tween to have been registered during setup.
		bool waitTweenEnd = true;
		anim[eANIMATION.OPEN].Play(() =>
		{
			waitTweenEnd = false;
		});
		while (waitTweenEnd)
			yield return null;
		yield break;
	}

	public IEnumerator Close()
	{
		bool waitTweenEnd = true;
		anim[eANIMATION.CLOSE].Play(() =>
		{
			waitTweenEnd = false;
		});
		while (waitTweenEnd)
			yield return null;
		yield break;
	}
}
