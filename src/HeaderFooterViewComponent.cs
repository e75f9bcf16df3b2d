/*
 * Plays the slide-in and slide-out tweens of the header and footer together, mapping four named
 * tween children to open and close animation types. IsShow records the last requested state. It is
 * set before the tweens start, so it changes at once rather than when they finish.
 */
using UnityEngine;
using System.Collections.Generic;

public class HeaderFooterViewComponent : GameObjectListComponentBase {

	public enum eAnimationType : int {
		OpenHeader = 1,
		CloseHeader = 2,
		OpenFooter = 3,
		CloseFooter = 4,
	}

	Dictionary<eAnimationType, Art_UIPlayTweens> animations = new Dictionary<eAnimationType, Art_UIPlayTweens>();
	
	public bool IsShow { get; private set; }

	protected override void SetupByGameObjectData(GameObjectData obj) {
		base.SetupByGameObjectData(obj);

		switch (obj.name) {
		case "tween0":
			animations.Add(eAnimationType.OpenHeader, obj.obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "tween1":
			animations.Add(eAnimationType.CloseHeader, obj.obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "tween2":
			animations.Add(eAnimationType.OpenFooter, obj.obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "tween3":
			animations.Add(eAnimationType.CloseFooter, obj.obj.GetComponent<Art_UIPlayTweens>());
			break;
		}
	}

	/// <summary>
	/// Throws if the matching tween child was not registered. Each show or hide call plays the
	/// header and footer tweens back to back in the same frame.
	/// </summary>
	void PlayAnimation(eAnimationType type) {
		animations[type].Play();
	}

	public void HideHeaderFooterAllWithAnimation() {
		IsShow = false;
		PlayAnimation(eAnimationType.CloseHeader);
		PlayAnimation(eAnimationType.CloseFooter);
	}

	public void ShowHeaderFooterAllWithAnimation() {
		IsShow = true;
		PlayAnimation(eAnimationType.OpenHeader);
		PlayAnimation(eAnimationType.OpenFooter);
	}

}
