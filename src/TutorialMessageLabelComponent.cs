/*
 * Drives a tutorial message: a label, a triangle marker and up to three tweens keyed by animation
 * type, all taken from named children during setup. SetMessage writes text, either given or looked
 * up from a string-table id, and shows or hides the triangle; PlayTween plays the tween for a type
 * and passes on an optional completion action.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class TutorialMessageLabelComponent : GameObjectListComponentBase
{
	private UILabel Label;

	private GameObject MessageTriangle;

	private Dictionary<TutorialMessageLabelComponent.eAnimationType, Art_UIPlayTweens> Tweens = new Dictionary<TutorialMessageLabelComponent.eAnimationType, Art_UIPlayTweens>();

	public enum eAnimationType : byte
	{
		OPEN,
		CLOSE,
		CHANGE
	}

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);
		switch (obj.name)
		{
		case "text":
			this.Label = obj.obj.GetComponent<UILabel>();
			break;
		case "tween0":
			// Dictionary.Add throws if the same key is added twice, so each tween name must appear
			// once in the object list.
			this.Tweens.Add(TutorialMessageLabelComponent.eAnimationType.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "tween1":
			this.Tweens.Add(TutorialMessageLabelComponent.eAnimationType.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "tween2":
			this.Tweens.Add(TutorialMessageLabelComponent.eAnimationType.CHANGE, obj.obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "node0":
			this.MessageTriangle = obj.obj;
			break;
		}
	}

	public void SetMessage(string text, bool triangle)
	{
		this.Label.text = text;
		this.MessageTriangle.SetActive(triangle);
	}

	public void SetMessage(uint id, bool triangle)
	{
		this.SetMessage(LANRIVEX.Tables.String.ConvertString(id), triangle);
	}

	public void PlayTween(TutorialMessageLabelComponent.eAnimationType type, Action action = null)
	{
		// A type with no registered tween does nothing, and the completion action is then never
		// called.
		if (!this.Tweens.ContainsKey(type))
		{
			return;
		}
		this.Tweens[type].Play(action);
	}
}
