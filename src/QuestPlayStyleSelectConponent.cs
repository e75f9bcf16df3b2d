/*
 * Offers a free-play button and three multiplayer room buttons, and relays each click to its
 * public action. Buttons 1 to 3 are kept in fields so their colliders can be switched by the
 * stage-select unlock flag. Each Open reapplies that lock state along with the title and lock
 * text, then plays the open tween. Close hides the back collision only after the close tween ends.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class QuestPlayStyleSelectConponent : GameObjectListComponentBase
{

	private UIButton findRoomButton;

	private UIButton createRoomButton;

	private UIButton inputRoomCodeButton;

	private GameObject lockIcon;

	private UILabel lockLabel;

	private enum eANIMATION : byte
	{
		OPEN,
		CLOSE,
	}
	private Dictionary<eANIMATION, Art_UIPlayTweens> anim = new Dictionary<eANIMATION, Art_UIPlayTweens>();

	private GameObject backCollision;

	private UILabel titleLabel;

	public Action OnClickCreateFreePlay;
	public Action OnClickFindRoom;
	public Action OnClickCreateMultiRoom;
	public Action OnClickInputRoomCode;

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		switch (obj.name)
		{
			case "button0": {
				var btn = obj.obj.GetComponent<UIButton>();
				// Button0 is not stored, so UnlockMultiPlayButtons never disables it and free play
				// stays selectable.
				EventDelegate.Add(btn.onClick, new EventDelegate.Callback(this.onClickCreateFreePlay));
			}	break;

			case "button1":
			{
				this.findRoomButton = obj.obj.GetComponent<UIButton>();
				EventDelegate.Add(this.findRoomButton.onClick,new EventDelegate.Callback(this.onClickFindRoom));
				break;
			}

			case "button2":
			{
				this.createRoomButton = obj.obj.GetComponent<UIButton>();
				EventDelegate.Add(this.createRoomButton.onClick,new EventDelegate.Callback(this.onClickCreateMultiRoom));
				break;
			}

			case "button3":
			{
				this.inputRoomCodeButton = obj.obj.GetComponent<UIButton>();
				EventDelegate.Add(this.inputRoomCodeButton.onClick,new EventDelegate.Callback(this.onClickInputRoomCode));
				break;
			}

			case "localize0":
				this.titleLabel = obj.obj.GetComponent<UILabel>();
				break;

			case "unlock0":
				this.lockIcon = obj.obj;

				// The lock label is found inside the unlock0 object's own Art_GameObjectList,
				// under its child "text0".
				this.lockLabel = this.lockIcon.GetComponent<Art_GameObjectList>().FindByName ("text0").GetComponent<UILabel> ();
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

	void onClickCreateFreePlay()
	{
		if (this.OnClickCreateFreePlay != null)
		{
			this.OnClickCreateFreePlay();
		}
	}

	void onClickFindRoom()
	{
		if (this.OnClickFindRoom != null)
		{
			this.OnClickFindRoom();
		}
	}

	void onClickCreateMultiRoom()
	{
		if (this.OnClickCreateMultiRoom != null)
		{
			this.OnClickCreateMultiRoom();
		}
	}

	void onClickInputRoomCode()
	{
		if (this.OnClickInputRoomCode != null)
		{
			this.OnClickInputRoomCode();
		}
	}



	public void Open(System.Action onTweenEnd)
	{
		this.backCollision.SetActive(true);
		this.titleLabel.text = G.stringsParamHolder.Param<string>(86537, 1);

		// The unlock flag is read on each Open, so a change takes effect the next time the panel
		// opens. This call needs "unlock0" and button1 to button3 to have been wired.
		UnlockMultiPlayButtons (G.RestrictionFeature.IsUnlockStageSelectFeature);
		this.anim[eANIMATION.OPEN].Play(onTweenEnd);
	}
	public void Close(Action onTweenEnd)
	{
		// The collision object stays active until the close tween's completion callback, and then
		// onTweenEnd runs if it was given.
		this.anim[eANIMATION.CLOSE].Play(() => {
			this.backCollision.SetActive(false);
			if (onTweenEnd != null)
			{
				onTweenEnd();
			}
		});
	}

	/// <summary>
	/// When isUnlock is true, the lock icon is hidden and all three room buttons' colliders are
	/// enabled. When it is false, the icon shows and those colliders are disabled so the buttons
	/// ignore taps. The lock text is set in both cases.
	/// </summary>
	private void UnlockMultiPlayButtons( bool isUnlock ) {
		this.lockIcon.SetActive (!isUnlock);
		this.lockLabel.text = G.stringsParamHolder.Param<string>(3276853, 1);
		this.findRoomButton.GetComponent<Collider> ().enabled = isUnlock;
		this.createRoomButton.GetComponent<Collider> ().enabled = isUnlock;
		this.inputRoomCodeButton.GetComponent<Collider> ().enabled = isUnlock;
	}

}
