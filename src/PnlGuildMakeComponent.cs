/*
 * Drives the guild creation panel: it shows a title, user name and info text, and takes a guild
 * name through a text input. It raises PushClose or PushCreate when the matching button is
 * pressed. SetupByGameObjectData caches children by name, so the setters and SetupGuildNameInput
 * work only after the matching child was set up. The create handler passes no data; the listener
 * reads the entered name through GetInputGuildName.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PnlGuildMakeComponent : GameObjectListComponentBase
{
	private UILabel title;
	private UILabel username;
	private UILabel guildname;
	private UILabel info;
	public Action PushClose;
	private UIButton closeButton;
	private BoxCollider closeCollider;
	public Action PushCreate;
	private UIButton createButton;
	private BoxCollider createCollider;
	private BoxCollider collision;
	private UIInput guildNameInput;
	public enum eAnimationType : byte
	{
		OPEN,
		CLOSE
	}

	/// <summary>
	/// Holds one tween set per animation type, so a duplicate tween0 or tween1 child makes Add
	/// throw.
	/// </summary>
	private Dictionary<PnlGuildMakeComponent.eAnimationType, Art_UIPlayTweens> Tweens = new Dictionary<PnlGuildMakeComponent.eAnimationType, Art_UIPlayTweens>();
	protected override void Awake()
	{
		base.Awake();
	}
	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);
		string name;
		switch (name = obj.name)
		{
		case "text0":
			this.title = obj.obj.GetComponent<UILabel>();
			this.title.text = global::LANRIVEX.Tables.String.ConvertString(328689u);
			break;
		case "text1":
			this.username = obj.obj.GetComponent<UILabel>();
			break;
		case "text2":
			this.guildname = obj.obj.GetComponent<UILabel>();
			break;
		case "text3":
			this.info = obj.obj.GetComponent<UILabel>();
			break;
		case "button0":
			// The name input is found under a button name, not a text name.
			this.guildNameInput = obj.obj.GetComponent<UIInput>();
			break;
		case "button1":
			this.closeButton = obj.obj.GetComponent<UIButton>();
			this.closeCollider = obj.obj.GetComponent<BoxCollider>();
			EventDelegate.Add(this.closeButton.onClick, new EventDelegate.Callback(this.OnPushClose));
			break;
		case "button2":
			this.createButton = obj.obj.GetComponent<UIButton>();
			this.createCollider = obj.obj.GetComponent<BoxCollider>();
			EventDelegate.Add(this.createButton.onClick, new EventDelegate.Callback(this.OnPushCreate));
			break;
		case "tween0":
			this.Tweens.Add(PnlGuildMakeComponent.eAnimationType.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "tween1":
			this.Tweens.Add(PnlGuildMakeComponent.eAnimationType.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "collision":
			this.collision = obj.obj.GetComponent<BoxCollider>();
			break;
		}
	}
	private void OnPushClose()
	{
		if (this.PushClose != null)
		{
			this.PushClose();
		}
	}
	private void OnPushCreate()
	{
		if (this.PushCreate != null)
		{
			this.PushCreate();
		}
	}
	/// <summary>
	/// With no tween registered for the type, this returns at once without calling the callback.
	/// Otherwise the collision object stays on from the start of OPEN until CLOSE finishes.
	/// </summary>
	public void PlayTween(PnlGuildMakeComponent.eAnimationType type, Action action = null)
	{
		if (!this.Tweens.ContainsKey(type))
		{
			return;
		}
		if (type == PnlGuildMakeComponent.eAnimationType.OPEN)
		{
			this.collision.gameObject.SetActive(true);
		}
		this.Tweens[type].Play(delegate
		{
			if (type == PnlGuildMakeComponent.eAnimationType.CLOSE)
			{
				this.collision.gameObject.SetActive(false);
			}
			if (action != null)
			{
				action();
			}
		});
	}
	public void SetUserName(string name)
	{
		this.username.text = name;
	}
	public void SetInfo(string value)
	{
		this.info.text = value;
	}
	public void SetupGuildNameInput(int namelimit, string defaultname)
	{
		// The input shows defaultText while it is empty. The name is limited to namelimit
		// characters on one line.
		this.guildNameInput.defaultText = defaultname;
		this.guildNameInput.onReturnKey = UIInput.OnReturnKey.Default;
		this.guildNameInput.label.maxLineCount = 1;
		this.guildNameInput.characterLimit = namelimit;
		// On submit, the entered text is copied into both the label and the value, keeping the two
		// in step.
		EventDelegate.Add(this.guildNameInput.onSubmit, delegate
		{
			this.guildNameInput.label.text = UIInput.current.value;
			this.guildNameInput.value = UIInput.current.value;
		});
	}
	public string GetInputGuildName()
	{
		// Returns the input's value, which the submit handler keeps matched to the label.
		return this.guildNameInput.value;
	}
}
