/*
 * Builds a sound options panel with three volume sliders (BGM, sound effects, voice). Each slider
 * starts from the audio manager's current level, and dragging it sets that volume and swaps an
 * on/off icon. SetupByGameObjectData is called once per named child and stores the sliders, icons,
 * guide labels, the modal collider and the open and close tweens. After that,
 * InitializeAfterSetupGameObjectList wires the close button and Start fills the guide labels, so
 * both depend on setup having run first. Open and Close play the stored tweens and post messages
 * to the option task, and the modal collider stays active from Open until the close tween
 * finishes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class OptionSoundComponent : GameObjectListComponentBase
{
	public enum eAnimationType
	{
		Open,
		Close
	}

	private GameObject bgmIcoOff;

	private GameObject bgmIcoOn;

	private GameObject seIcoOff;

	private GameObject seIcoOn;

	private GameObject voiceIcoOff;

	private GameObject voiceIcoOn;

	private BoxCollider modalBgCollision;

	private UILabel bgmGuideLabel;

	private UILabel seGuideLabel;

	private UILabel voiceGuildeLabel;

	/// <summary>
	/// Filled from the children named tween0 and tween1. Dictionary.Add throws if either name
	/// appears twice, and PlayAnimation throws KeyNotFoundException for a type that was never
	/// registered.
	/// </summary>
	private Dictionary<OptionSoundComponent.eAnimationType, Art_UIPlayTweens> m_animations = new Dictionary<OptionSoundComponent.eAnimationType, Art_UIPlayTweens>();

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);
		string name;
		if (null != (name = obj.name))
		{
			switch (name)
			{
			case "BGM_objectList":
			{
				Art_GameObjectList component = obj.obj.GetComponent<Art_GameObjectList>();
				UISlider component2 = component.FindByName("slider").GetComponent<UISlider>();
				// The slider takes a linear value converted from the stored decibel level. It is
				// assigned before the onChange callback is added a few lines below, so this first
				// assignment cannot reach OnChangeBgmSlider and write the volume back.
				component2.value = G.audioManager.ConvertDecibelToLinearValue(eVOLUME.BGM);
				this.bgmIcoOff = component.FindByName("ico_off");
				this.bgmIcoOn = component.FindByName("ico_on");
				// Shows the off icon only when the restored value is exactly zero.
				this.SetIcons(component2.value, this.bgmIcoOff, this.bgmIcoOn);
				EventDelegate.Add(component2.onChange, new EventDelegate.Callback(this.OnChangeBgmSlider));
				break;
			}
			case "effect_objectList":
			{
				Art_GameObjectList component3 = obj.obj.GetComponent<Art_GameObjectList>();
				UISlider component4 = component3.FindByName("slider").GetComponent<UISlider>();
				// Same order as the BGM branch: seed the slider from the stored SE level, look up
				// the icons, sync them, then register the change handler last.
				component4.value = G.audioManager.ConvertDecibelToLinearValue(eVOLUME.SE);
				this.seIcoOff = component3.FindByName("ico_off");
				this.seIcoOn = component3.FindByName("ico_on");
				this.SetIcons(component4.value, this.seIcoOff, this.seIcoOn);
				EventDelegate.Add(component4.onChange, new EventDelegate.Callback(this.OnChangeEffectSlider));
				break;
			}
			case "Voice_objectList":
			{
				Art_GameObjectList component5 = obj.obj.GetComponent<Art_GameObjectList>();
				UISlider component6 = component5.FindByName("slider").GetComponent<UISlider>();
				component6.value = G.audioManager.ConvertDecibelToLinearValue(eVOLUME.VOICE);
				this.voiceIcoOff = component5.FindByName("ico_off");
				this.voiceIcoOn = component5.FindByName("ico_on");
				this.SetIcons(component6.value, this.voiceIcoOff, this.voiceIcoOn);
				EventDelegate.Add(component6.onChange, new EventDelegate.Callback(this.OnChangeVoiceSlider));
				break;
			}
			case "collision":
				this.modalBgCollision = obj.obj.GetComponent<BoxCollider>();
				break;
			case "text0":
				this.bgmGuideLabel = obj.obj.GetComponent<UILabel>();
				break;
			case "text1":
				this.seGuideLabel = obj.obj.GetComponent<UILabel>();
				break;
			case "text2":
				this.voiceGuildeLabel = obj.obj.GetComponent<UILabel>();
				break;
			case "tween0":
				this.m_animations.Add(OptionSoundComponent.eAnimationType.Open, obj.obj.GetComponent<Art_UIPlayTweens>());
				break;
			case "tween1":
				this.m_animations.Add(OptionSoundComponent.eAnimationType.Close, obj.obj.GetComponent<Art_UIPlayTweens>());
				break;
			case "text3":
			{
				UILabel component7 = obj.obj.GetComponent<UILabel>();
				// This text comes from the string table by id, unlike the guide labels, which
				// Start fills from the string parameter holder.
				component7.text = LANRIVEX.Tables.String.ConvertString(347711u);
				break;
			}
			}
		}
	}

	protected override void InitializeAfterSetupGameObjectList()
	{
		base.InitializeAfterSetupGameObjectList();
		Art_GameObjectList cur = this.CurrentGameObjectList;
		// button0 is looked up in the finished list here, because SetupByGameObjectData only ever
		// receives one named child per call.
		EventDelegate.Add(cur.FindByName("button0").GetComponent<UIButton>().onClick, new EventDelegate.Callback(this.OnClickCloseButton));
	}

	/// <summary>
	/// The labels are captured during setup. If text0, text1 or text2 was missing, the matching
	/// field is still null and this throws.
	/// </summary>
	private void Start()
	{
		this.bgmGuideLabel.text = G.stringsParamHolder.Param<string>(393617u, 1);
		this.seGuideLabel.text = G.stringsParamHolder.Param<string>(393618u, 1);
		this.voiceGuildeLabel.text = G.stringsParamHolder.Param<string>(393619u, 1);
	}

	public void Open()
	{
		// The flag true is posted before the open tween, and the same message with false is posted
		// from the tween's completion callback. The option task therefore sees a true/false pair
		// around the animation.
		G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.OptionTask, 10026, true);
		this.PlayAnimation(OptionSoundComponent.eAnimationType.Open, delegate
		{
			G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.OptionTask, 10026, false);
		});
		// The modal collider is switched on at once, while the tween is still running. It is
		// switched off only in OnCloseAnimationFinished.
		NGUITools.SetActive(this.modalBgCollision.gameObject, true);
	}

	private void OnClickCloseButton()
	{
		G.audioManager.PlaySE(1001, eSOUNDPRIORITY.SYSTEM_SE);
		// Only plays the click sound and posts a message. The panel is animated out when Close is
		// called.
		G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.OptionTask, 10022, null);
	}

	public void Close()
	{
		G.taskScheduler.PostMessage(LANRIVEX.Task.TaskType.OptionTask, 10008, null);
		// The message is posted before the tween starts, and the collider stays active until
		// OnCloseAnimationFinished runs at the end of the tween.
		this.PlayAnimation(OptionSoundComponent.eAnimationType.Close, new Action(this.OnCloseAnimationFinished));
	}

	private void OnCloseAnimationFinished()
	{
		NGUITools.SetActive(this.modalBgCollision.gameObject, false);
	}

	public void PlayAnimation(OptionSoundComponent.eAnimationType type)
	{
		this.m_animations[type].Play();
	}

	public void PlayAnimation(OptionSoundComponent.eAnimationType type, Action onComplete)
	{
		this.m_animations[type].Play(onComplete);
	}

	private void OnChangeBgmSlider()
	{
		// Reads UIProgressBar.current instead of a stored slider, so it depends on current being
		// the BGM slider while this onChange callback runs. The icon is updated first, then the
		// linear value is converted to decibels and applied. For example, dragging to 0 shows
		// ico_off and sets the BGM level from ConvertLinearValueToDecibel(BGM, 0).
		this.SetIcons(UIProgressBar.current.value, this.bgmIcoOff, this.bgmIcoOn);
		G.audioManager.SetVolume(eVOLUME.BGM, G.audioManager.ConvertLinearValueToDecibel(eVOLUME.BGM, UIProgressBar.current.value));
	}

	private void OnChangeEffectSlider()
	{
		// Same steps as the BGM handler, applied to the SE icons and the SE volume.
		this.SetIcons(UIProgressBar.current.value, this.seIcoOff, this.seIcoOn);
		G.audioManager.SetVolume(eVOLUME.SE, G.audioManager.ConvertLinearValueToDecibel(eVOLUME.SE, UIProgressBar.current.value));
	}

	private void OnChangeVoiceSlider()
	{
		this.SetIcons(UIProgressBar.current.value, this.voiceIcoOff, this.voiceIcoOn);
		G.audioManager.SetVolume(eVOLUME.VOICE, G.audioManager.ConvertLinearValueToDecibel(eVOLUME.VOICE, UIProgressBar.current.value));
	}

	private void SetIcons(float value, GameObject icoOff, GameObject icoOn)
	{
		// Exact float comparison, so 0.001 still counts as on and only a slider at its very bottom
		// shows the off icon. For any value, exactly one of the two icons is active.
		icoOff.SetActive(value == 0f);
		icoOn.SetActive(value != 0f);
	}
}
