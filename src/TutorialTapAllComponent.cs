/*
 * Forwards clicks on the child named button0 to an action set by SetAction; a click with no action
 * set, or after it is set to null, does nothing.
 */
using System;
using UnityEngine;
public class TutorialTapAllComponent : GameObjectListComponentBase
{
	private Action action;

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);
		switch (obj.name)
		{
		case "button0":
			EventDelegate.Add(obj.obj.GetComponent<UIButton>().onClick, new EventDelegate.Callback(this.OnTapAll));
			break;
		}
	}

	private void OnTapAll()
	{
		if (this.action != null)
		{
			this.action();
		}
	}

	public void SetAction(Action action)
	{
		this.action = action;
	}
}
