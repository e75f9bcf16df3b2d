/*
 * Runs a two-stage screen wipe. PlayWipe starts a coroutine that plays the start tween and polls
 * each frame until that tween's completion callback clears a flag. It then starts the end tween
 * and immediately invokes the caller's callback.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class WipeBlackComponent : GameObjectListComponentBase {

	public enum eAnimationType : int {
		WipeStart = 1,
		WipeEnd = 2,
	}

	Dictionary<eAnimationType, Art_UIPlayTweens> animations = new Dictionary<eAnimationType, Art_UIPlayTweens>();
	
	protected override void SetupByGameObjectData(GameObjectData obj) {
		base.SetupByGameObjectData(obj);

		switch (obj.name) {
		case "tween0":
			animations.Add(eAnimationType.WipeStart, obj.obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "tween1":
			animations.Add(eAnimationType.WipeEnd, obj.obj.GetComponent<Art_UIPlayTweens>());
			break;
		}
	}

	void PlayAnimation(eAnimationType type, Action OnAnimationEnd) {
		animations[type].Play(OnAnimationEnd);
	}

	public void PlayWipe(Action onDirectionEnd) {
		StartCoroutine(WipeDirection(onDirectionEnd));
	}

	IEnumerator WipeDirection(Action onDirectionEnd) {
		bool isAnimationWait = true;
		PlayAnimation(eAnimationType.WipeStart, () => {
			isAnimationWait = false;
		});
		// If the start tween never calls back, this loop keeps waiting and the end stage never
		// runs.
		while (isAnimationWait) {
			yield return null;
		}

		PlayAnimation(eAnimationType.WipeEnd, null);
		// Invoked right after WipeEnd begins, not when it finishes; a null callback throws here.
		onDirectionEnd();
	}

}
