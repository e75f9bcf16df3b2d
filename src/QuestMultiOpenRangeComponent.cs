/*
 * Shows a two-button choice whose clicks are relayed to OnClickPublic and OnClickInvite. Open
 * shows the back collision, reloads the title from the string table on every call and plays the
 * open tween. Close hides the collision only once the close tween finishes, then calls the
 * caller's callback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class QuestMultiOpenRangeComponent : GameObjectListComponentBase
{

	private enum eANIMATION : byte
	{
		OPEN,
		CLOSE,
	}
	private Dictionary<eANIMATION, Art_UIPlayTweens> anim = new Dictionary<eANIMATION, Art_UIPlayTweens>();

	private GameObject backCollision;

	private UILabel titleLabel;

	public Action OnClickPublic;
	public Action OnClickInvite;

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		switch (obj.name)
		{
			case "button0": {
				var btn = obj.obj.GetComponent<UIButton>();
				EventDelegate.Add(btn.onClick, new EventDelegate.Callback(this.ClickPublic));
			}	break;

			case "button1": {
				var btn = obj.obj.GetComponent<UIButton>();
				EventDelegate.Add(btn.onClick, new EventDelegate.Callback(this.ClickInvite));
			}	break;
			case "localize0":
				this.titleLabel = obj.obj.GetComponent<UILabel>();
				break;

			case "tween0":
				this.anim.Add(eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
				break;
			case "tween1":
				this.anim.Add(eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
				break;

			case "collision":
				this.backCollision = obj.obj;
				break;
		}
	}

	void ClickPublic()
	{
		if (OnClickPublic != null)
		{
			OnClickPublic();
		}
	}

	void ClickInvite()
	{
		if (OnClickInvite != null)
		{
			OnClickInvite();
		}
	}



	public void Open(Action onTweenEnd)
	{
		this.backCollision.SetActive(true);
		// The title is set on every Open rather than at wiring time, so it reflects the string
		// table at the moment the dialog opens.
		this.titleLabel.text = G.stringsParamHolder.Param<string>(86554, 1);
		this.anim[eANIMATION.OPEN].Play(onTweenEnd);
	}
	public void Close(Action onTweenEnd)
	{
		// The collision object stays active for the whole close tween and is turned off in its
		// completion callback. onTweenEnd may be null.
		this.anim[eANIMATION.CLOSE].Play(() => {
			this.backCollision.SetActive(false);
			if (onTweenEnd != null)
			{
				onTweenEnd();
			}
		});
	}

}
